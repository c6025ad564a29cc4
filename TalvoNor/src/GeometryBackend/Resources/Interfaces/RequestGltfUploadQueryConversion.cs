using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Value of the <c>conversion</c> query of the gltf upload
	/// </summary>
	public enum RequestGltfUploadQueryConversion
	{
		/// <summary>
		/// The uploaded asset is stored as it is
		/// </summary>
		[EnumMember(Value = "none")]
		NONE
	}
}
