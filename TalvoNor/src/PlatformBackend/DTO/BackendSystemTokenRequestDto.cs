/*
 * Request body that names a backend system by id and lists the scope strings wanted for its token.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class BackendSystemTokenRequestDto
  {
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("scopes")]
    public List<string> Scopes { get; set; }
  }
}
