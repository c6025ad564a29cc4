using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
	/// <summary>
	/// The content type of data to be uploaded.
	/// </summary>
	[JsonConverter(typeof(RequestSdtfUploadPartTypeEnumConverter))]
	public enum RequestSdtfUploadPartTypeEnum
	{
		/// <summary>
		/// Unknown mime type
		/// </summary>
		Unknown,

		/// <summary>
		/// The SDTF content type
		/// </summary>
		[EnumMember(Value = "model/vnd.sdtf")]
		Sdtf
	}
}
