using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the type of model clean up process. Triggered by GH web service API's <c>Clear Cache</c> endpoint
	/// and <c>Download Textures</c> endpoint.
	/// </summary>
	[JsonConverter(typeof(ModelCleanupProcessTypeEnumConverter))]
	public enum ModelCleanupProcessTypeEnum
	{
		/// <summary>
		/// Unknown cleanup process,
		/// </summary>
		Unknown,

		/// <summary>
		/// Remove export versions
		/// </summary>
		[EnumMember(Value = "delete_export_version")]
		DeleteExportVersion,

		/// <summary>
		/// Remove textures
		/// </summary>
		[EnumMember(Value = "delete_model_texture")]
		DeleteModelTexture,

		/// <summary>
		/// Remove output versions
		/// </summary>
		[EnumMember(Value = "delete_output_version")]
		DeleteOutputVersion
	}
}
