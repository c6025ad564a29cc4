using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// A DTO class that represents a tag.
  /// </summary>
  public class TagDto
  {
    /// <summary>
    /// Unique id
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>
    /// Tag name
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a tag from the perspective of a platform admin.
  /// </summary>
  public class TagAdminDto : TagDto
  {
    /// <summary>
    /// Number of related models
    /// </summary>
    [JsonProperty("models_count")]
    public int? ModelsCount;

    /// <summary>
    /// When the resource was created
    /// </summary>
    [JsonProperty("created_at")]
    public long? CreatedAt;

    /// <summary>
    /// When the resource was updated
    /// </summary>
    [JsonProperty("updated_at")]
    public long? UpdatedAt;

    /// <summary>
    /// When the resource was deleted
    /// </summary>
    [JsonProperty("deleted_at")]
    public long? DeletedAt;
  }
}
