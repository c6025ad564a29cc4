using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// A DTO class that represents a backend model.
  /// </summary>
  public class ModelBaseDto
  {
    /// <summary>
    /// Model description, may be longer and may include HTML tags
    /// </summary>
    [JsonProperty("description")] public string Description { get; set; }

    /// <summary>
    /// Unique id
    /// </summary>
    [JsonProperty("id")] public string Id { get; set; }

    /// <summary>
    /// A unique title identifier to be used in URLs.
    /// </summary>
    [JsonProperty("slug")] public string Slug { get; set; }

    /// <summary>
    /// Nice model title
    /// </summary>
    [JsonProperty("title")] public string Title { get; set; }

    /// <summary>
    /// URL to the model thumbnail
    /// </summary>
    [JsonProperty("thumbnail_url")] public string ThumbnailUrl { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a backend model to be used in the public API.
  /// </summary>
  public class ModelPublicDto : PolicyPermissionsDto<PolicyAliasModelEnum, PermissionModelEnum>
  {
    /// <summary>
    /// Model description, may be longer and may include HTML tags
    /// </summary>
    [JsonProperty("description")] public string Description { get; set; }

    /// <summary>
    /// Unique id
    /// </summary>
    [JsonProperty("id")] public string Id { get; set; }

    /// <summary>
    /// A unique title identifier to be used in URLs.
    /// </summary>
    [JsonProperty("slug")] public string Slug { get; set; }

    /// <summary>
    /// Nice model title
    /// </summary>
    [JsonProperty("title")] public string Title { get; set; }

    /// <summary>
    /// URL to the model thumbnail
    /// </summary>
    [JsonProperty("thumbnail_url")] public string ThumbnailUrl { get; set; }

    /// <summary>
    /// Images attached to the model, each one a separate ImagePublicDto. Null when the reply does
    /// not include them, so check before iterating.
    /// </summary>
    [JsonProperty("decoration")] public List<ImagePublicDto> Decoration { get; set; }

    /// <summary>
    /// Model author, if requested
    /// </summary>
    [JsonProperty("user")] public UserMinimalDto User { get; set; }

    /// <summary>
    /// Tags, if requested
    /// </summary>
    [JsonProperty("tags")] public List<TagDto> Tags { get; set; }

    /// <summary>
    /// Backend system, if requested
    /// </summary>
    [JsonProperty("backend_system")] public BackendSystemDto BackendSystem { get; set; }

    /// <summary>
    /// Embed information of the bookmark, if requested
    /// </summary>
    [JsonProperty("bookmark")] public BookmarkDto Bookmark { get; set; }

    /// <summary>
    /// The ticket for the model, if requested
    /// </summary>
    [JsonProperty("ticket")] public ModelTicketDto Ticket { get; set; }

    /// <summary>
    /// Visibility of the model
    /// </summary>
    [JsonProperty("visibility")] public VisibilityEnum Visibility { get; set; }

    /// <summary>
    /// What the user entered to be nominal visibility
    /// </summary>
    [JsonProperty("visibility_nominal")] public VisibilityEnum VisibilityNominal { get; set; }

    /// <summary>
    /// Unique id of the geometry backend
    /// </summary>
    [JsonProperty("guid")] public string GeometryBackendId { get; set; }

    /// <summary>
    /// Organization model belongs to (if any)
    /// </summary>
    [JsonProperty("organization")] public OrganizationPublicDto Organization { get; set; }

    /// <summary>
    /// Model featured state
    /// </summary>
    [JsonProperty("featured")] public bool? Featured { get; set; }
  }

  /// <summary>
  /// A model as seen by its owner. It adds status, timestamps, tickets and access-domain settings
  /// to the public view. The timestamps are nullable longs and are null when the reply omits them.
  /// Accessdomains holds only this model's own domains. GlobalAccessdomains is a separate list and
  /// is switched on through UseGlobalAccessdomains.
  /// </summary>
  public class ModelDto : ModelPublicDto
  {
    /// <summary>
    /// Model status
    /// </summary>
    [JsonProperty("status")] public ModelStatusEnum Status { get; set; }

    /// <summary>
    /// When the resource was created
    /// </summary>
    [JsonProperty("created_at")] public long? CreatedAt { get; set; }

    /// <summary>
    /// When the resource was updated
    /// </summary>
    [JsonProperty("updated_at")] public long? UpdatedAt { get; set; }

    /// <summary>
    /// Backend properties (settings and messages), if requested
    /// </summary>
    [JsonProperty("backend_properties")] public ModelBackendPropertiesDto BackendProperties { get; set; }

    /// <summary>
    /// Backend ticket, if requested
    /// </summary>
    [JsonProperty("backend_ticket")] public ModelTicketDto BackendTicket { get; set; }

    /// <summary>
    /// Author ticket, if requested
    /// </summary>
    [JsonProperty("author_ticket")] public ModelTicketDto AuthorTicket { get; set; }

    /// <summary>
    /// Access domains, if requested
    /// </summary>
    [JsonProperty("accessdomains")] public List<DomainDto> Accessdomains { get; set; }

    /// <summary>
    /// Global access domains
    /// </summary>
    [JsonProperty("global_accessdomains")] public List<DomainDto> GlobalAccessdomains { get; set; }

    /// <summary>
    /// If global access domains should be used
    /// </summary>
    [JsonProperty("use_global_accessdomains")] public bool? UseGlobalAccessdomains { get; set; }

    /// <summary>
    /// A slug for link sharing
    /// </summary>
    [JsonProperty("link_sharing_slug")] public string LinkSharingSlug { get; set; }

    /// <summary>
    /// Backend access
    /// </summary>
    [JsonProperty("backend_access")] public bool? BackendAccess { get; set; }

    /// <summary>
    /// Require the Authentication HTTP header for backend access
    /// </summary>
    [JsonProperty("require_token")] public bool? RequireToken { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a backend model to be used by platform admins.
  /// </summary>
  public class ModelAdminDto : ModelDto
  {
    /// <summary>
    /// When the resource was deleted
    /// </summary>
    [JsonProperty("deleted_at")] public long? DeletedAt { get; set; }
  }
}
