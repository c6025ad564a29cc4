/*
 * Carries upload and download strings from JSON, each null when its key is missing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	public class GeometryBackendFileDto
	{
		[JsonProperty("upload")]
		public string? Upload { get; set; }

		[JsonProperty("download")]
		public string? Download { get; set; }
	}
}
