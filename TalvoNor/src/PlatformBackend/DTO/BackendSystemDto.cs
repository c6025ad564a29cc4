/*
 * Request bodies for backend systems, serialized as JSON with snake_case names. The create shape
 * and the patch shape carry the same nine fields and differ only in that the patch shape makes the
 * three flags nullable.
 */
using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class BackendSystemCreateDto
  {
    [JsonProperty("model_mgmt_url")]
    public string ModelMgmtUrl { get; set; }

    [JsonProperty("model_view_url")]
    public string ModelViewUrl { get; set; }

    [JsonProperty("alias")]
    public string Alias { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Plain bool, so a create request that leaves these three flags unset still sends false for
    /// each of them.
    /// </summary>
    [JsonProperty("use_token_authentication")]
    public bool UseTokenAuthentication { get; set; }

    [JsonProperty("use_by_default")]
    public bool UseByDefault { get; set; }

    [JsonProperty("is_production")]
    public bool IsProduction { get; set; }

    [JsonProperty("max_max_comp_time")]
    public int? MaxMaxCompTime { get; set; }

    [JsonProperty("max_num_loaded_max")]
    public int? MaxNumLoadedMax { get; set; }
  }

  public class BackendSystemPatchDto
  {
    [JsonProperty("model_mgmt_url")]
    public string ModelMgmtUrl { get; set; }

    [JsonProperty("model_view_url")]
    public string ModelViewUrl { get; set; }

    [JsonProperty("alias")]
    public string Alias { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Nullable here, unlike in the create shape, so a patch can leave a flag unset instead of
    /// forcing it to false.
    /// </summary>
    [JsonProperty("use_token_authentication")]
    public bool? UseTokenAuthentication { get; set; }

    [JsonProperty("use_by_default")]
    public bool? UseByDefault { get; set; }

    [JsonProperty("is_production")]
    public bool? IsProduction { get; set; }

    /// <summary>
    /// Both limits are nullable in the create and patch shapes alike.
    /// </summary>
    [JsonProperty("max_max_comp_time")]
    public int? MaxMaxCompTime { get; set; }

    [JsonProperty("max_num_loaded_max")]
    public int? MaxNumLoadedMax { get; set; }
  }
}
