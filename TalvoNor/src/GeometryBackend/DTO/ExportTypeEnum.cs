using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the type of export
	/// </summary>
	[JsonConverter(typeof(ExportTypeEnumConverter))]
	public enum ExportTypeEnum
	{
		/// <summary>
		/// Unknown export type
		/// </summary>
		Unknown,
		
		/// <summary>
		/// The export can be downloaded
		/// </summary>
		[EnumMember(Value = "download")]
		Download,

		/// <summary>
		/// Unsupported at this time
		/// </summary>
		[EnumMember(Value = "email")]
		Email,

		/// <summary>
		/// Unsupported at this time
		/// </summary>
		[EnumMember(Value = "shapeways")]
		Shapeways
	}
}
