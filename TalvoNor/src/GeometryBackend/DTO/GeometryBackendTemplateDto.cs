/*
 * Holds a named template with a title and an untyped Data payload. Nested JSON in Data arrives as
 * Json.NET tokens.
 */
using Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO
{
    public class GeometryBackendTemplateDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("data")]
        public object Data { get; set; }
    }
}
