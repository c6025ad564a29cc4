/*
 * Request body for creating an API client, bound to snake_case keys by Newtonsoft.Json. The bool?
 * and int? fields let a caller leave a setting unset as null instead of sending false or 0. No
 * per-property null handling is set, so the serializer settings decide whether nulls are written.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO.Request
{
    public class ApiClientCreateDto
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
