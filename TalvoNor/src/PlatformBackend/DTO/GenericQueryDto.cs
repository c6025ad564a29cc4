/*
 * Query body for list requests, with paging by limit and a string offset, embed names, and sort
 * and filter maps keyed by field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class GenericQueryDto
  {
    /// <summary>
    /// Limit and StrictLimit are value types, so an unset query sends 0 and false.
    /// </summary>
    [JsonProperty("limit")]
    public int Limit { get; set; }

    [JsonProperty("strict_limit")]
    public bool StrictLimit { get; set; }

    [JsonProperty("offset")]
    public string Offset { get; set; }

    [JsonProperty("embed")]
    public IEnumerable<string> Embed { get; set; }

    [JsonProperty("sorters")]
    public Dictionary<string, string> Sorters { get; set; }

    [JsonProperty("filters")]
    public Dictionary<string, object> Filters { get; set; }
  }
}
