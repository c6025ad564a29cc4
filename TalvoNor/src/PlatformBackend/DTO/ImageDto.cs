using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// A DTO class that represents an image.
  /// </summary>
  public class ImagePublicDto
  {
    /// <summary>
    /// Image unqiue id
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>
    /// URL to the actual image resource
    /// </summary>
    [JsonProperty("url")]
    public string Url { get; set; }

    /// <summary>
    /// Purpose for which this image will be embedded
    /// </summary>
    [JsonProperty("alias")]
    public string Alias { get; set; }

    /// <summary>
    /// The alt response if there was an issue retrieving the image
    /// </summary>
    [JsonProperty("alt")]
    public string AlternateText { get; set; }

    /// <summary>
    /// An explicit public parameterless constructor. Deserialization needs one to create the object
    /// before it fills the properties.
    /// </summary>
    public ImagePublicDto() { }
  }

  /// <summary>
  /// A DTO class that represents an image to be used by the platform admin.
  /// </summary>
  public class ImageDto : ImagePublicDto
  {
    /// <summary>
    /// User uploader's unique id
    /// </summary>
    [JsonProperty("user_id")]
    public string UserId;

    /// <summary>
    /// User uploader's details
    /// </summary>
    [JsonProperty("user")]
    public UserPublicDto user;

    /// <summary>
    /// Model the image belongs to
    /// </summary>
    [JsonProperty("models")]
    public List<string> ModelIds;

    /// <summary>
    /// When the resource was created
    /// </summary>
    [JsonProperty("created_at")]
    public long? CreatedAt;

    /// <summary>
    /// When the resource was last updated
    /// </summary>
    [JsonProperty("updated_at")]
    public long? UpdatedAt;
  }

  /// <summary>
  /// A DTO class that represents an image from the perspective of a platform admin.
  /// </summary>
  public class ImageAdminDto : ImageDto
  {
  }
}
