/*
 * Deserialization target for a features object: limit and feature sub-objects plus three string
 * lists, each bound to its JSON key. A key missing from the payload leaves its property null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class FeaturesDto
    {
        [JsonProperty("limit")]
        public FeaturesLimitDto Limit { get; set; }

        [JsonProperty("feature")]
        public FeaturesFeatureDto Feature { get; set; }

        [JsonProperty("plugin")]
        public List<string> Plugin { get; set; }

        [JsonProperty("client")]
        public List<string> Client { get; set; }

        [JsonProperty("backend")]
        public List<string> Backend { get; set; }
    }
}
