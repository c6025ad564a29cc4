/*
 * Request bodies for API tokens. The patch shape has three nullable fields, so any subset of them
 * can be set. The create shape also carries the list of scopes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class ApiTokenPatchDto
  {
    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("valid_until")]
    public int? ValidUntil { get; set; }

    [JsonProperty("active")]
    public bool? Active { get; set; }
  }

  public class ApiTokenCreateDto
  {
    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("scope")]
    public List<ApiTokenScopesEnum> Scope { get; set; }

    [JsonProperty("valid_until")]
    public int? ValidUntil { get; set; }
  }
}
