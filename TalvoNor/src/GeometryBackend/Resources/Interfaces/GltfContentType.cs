using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Inputs for the gltf upload content type
	/// </summary>
	public enum GltfContentType
	{
		/// <summary>
		/// Uses <c>application/octet-stream</c> as default
		/// </summary>
		[EnumMember(Value = "model/gltf-binary")]
		Binary
	}
}
