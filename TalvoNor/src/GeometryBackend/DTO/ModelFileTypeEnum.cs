using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the model file type
	/// </summary>
	[JsonConverter(typeof(ModelFileTypeEnumConverter))]
	public enum ModelFileTypeEnum
	{
		/// <summary>
		/// The file type is not known at this time
		/// </summary>
		Unknown = -1,
		/// <summary>
		/// Binary type
		/// </summary>
		[EnumMember(Value = "gh")]
		GrasshopperBinary = 0,

		/// <summary>
		/// XML type
		/// </summary>
		[EnumMember(Value = "ghx")]
		GrasshopperXml = 1
	}
}
