/*
 * Data shape for an API client record exchanged as JSON. Newtonsoft.Json reads and writes each
 * property under the snake_case key named in its JsonProperty attribute, so that string, not the
 * C# name, is the wire format.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class ApiClientDto
  {
    [JsonProperty("client_id")]
    public string ClientId { get; set; }

    [JsonProperty("client_name")]
    public string ClientName { get; set; }

    [JsonProperty("client_secret")]
    public string ClientSecret { get; set; }

    [JsonProperty("refresh_token")]
    public bool RefreshToken { get; set; }

    /// <summary>
    /// Nullable so that a lifetime absent from the JSON stays null instead of becoming 0.
    /// </summary>
    [JsonProperty("access_token_lifetime")]
    public int? AccessTokenLifetime { get; set; }

    [JsonProperty("refresh_token_lifetime")]
    public int? RefreshTokenLifetime { get; set; }

    [JsonProperty("refresh_token_limit")]
    public int? RefreshTokenLimit { get; set; }

    [JsonProperty("required_feature")]
    public string RequiredFeature { get; set; }

    [JsonProperty("allowed_origins")]
    public List<string> AllowedOrigins { get; set; }
}
}
