/*
 * Request body for patching an API client, with the same keys and types as ApiClientCreateDto.
 * Which fields a patch changes depends on what is serialized: with Newtonsoft.Json's default
 * settings, an unset null property is still written as JSON null rather than omitted.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO.Request
{
    public class ApiClientPatchDto
    {
        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; set; }

        [JsonProperty("refresh_token")]
        public bool? RefreshToken { get; set; }

        [JsonProperty("allowed_origins")]
        public List<string> AllowedOrigins { get; set; }

        [JsonProperty("access_token_lifetime")]
        public int? AccessTokenLifetime { get; set; }

        [JsonProperty("refresh_token_lifetime")]
        public int? RefreshTokenLifetime { get; set; }

        [JsonProperty("refresh_token_limit")]
        public int? RefreshTokenLimit { get; set; }

        [JsonProperty("required_feature")]
        public string RequiredFeature { get; set; }
    }
}
