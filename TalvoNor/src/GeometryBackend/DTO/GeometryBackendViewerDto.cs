/*
 * Wraps the viewer config JSON object as an untyped JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	public class GeometryBackendViewerDto
	{
		[JsonProperty("config")]
		public JObject? Config { get; set; }
	}
}
