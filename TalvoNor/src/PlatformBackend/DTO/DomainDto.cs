using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// A DTO class that represents a domain.
  /// </summary>
  public class DomainDto
  {
    /// <summary>
    /// Unique id
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>
    /// Domain name
    /// <list type="bullet">
    /// <item>*.domain.com</item>
    /// <item>hostname.domain.com</item>
    /// <item>localhost:8081</item>
    /// </list>
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a domain from the perspective of a platform admin.
  /// </summary>
  public class DomainAdminDto : DomainDto
  {
    /// <summary>
    /// Number of related models
    /// </summary>
    [JsonProperty("models_count")] public int? ModelsCount;

    /// <summary>
    /// List of related models
    /// </summary>
    [JsonProperty("models")] public System.Collections.Generic.List<ModelBaseDto> Models;

    /// <summary>
    /// When the resource was created
    /// </summary>
    [JsonProperty("created_at")] public long? CreatedAt;

    /// <summary>
    /// When the resource was updated
    /// </summary>
    [JsonProperty("updated_at")] public long? UpdatedAt;

    /// <summary>
    /// When the resource was deleted
    /// </summary>
    [JsonProperty("deleted_at")] public long? DeletedAt;
  }
}
