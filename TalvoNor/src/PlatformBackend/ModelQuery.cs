namespace ElviDex.SDK.PlatformBackend
{
  using Client.Resources.Interfaces.Generic;
  using DTO;
  using System.Net.Http;
  using Client;
  using Newtonsoft.Json;

  /// <summary>
  /// A util class that allows easier filtering for Models
  /// </summary>
  public class ModelQuery : Queriable<ModelQuery>
  {

    /// <see cref="ModelQueryDto.Id"/>
    [JsonProperty("uuid")]
    public string Id { get; } = null;

    /// <see cref="ModelQueryDto.Title"/>
    [JsonProperty("title")]
    public string Title { get; } = null;

    /// <see cref="ModelQueryDto.Slug"/>
    [JsonProperty("slug")]
    public string Slug { get; } = null;

    /// <see cref="ModelQueryDto.Description"/>
    [JsonProperty("description")]
    public string Description { get; } = null;

    /// <see cref="ModelQueryDto.Status"/>
    [JsonProperty("status")]
    public ModelStatusEnum Status { get; } = default(ModelStatusEnum);

    /// <see cref="ModelQueryDto.UserId"/>
    [JsonProperty("user_id")]
    public string UserId { get; } = null;

    /// <see cref="ModelQueryDto.OrganizationId"/>
    [JsonProperty("organization_id")]
    public string OrganizationId { get; } = null;

    /// <see cref="ModelQueryDto.Visibility"/>
    [JsonProperty("visibility")]
    public VisibilityFilterEnum Visibility { get; } = default(VisibilityFilterEnum);

    /// <see cref="ModelQueryDto.VisibilityNominal"/>
    [JsonProperty("visibility_nominal")]
    public VisibilityFilterEnum VisibilityNominal { get; } = default(VisibilityFilterEnum);

    /// <see cref="ModelQueryDto.VisibilityUserId"/>
    [JsonProperty("visibility_user_id")]
    public string VisibilityUserId { get; } = null;

    /// <see cref="ModelQueryDto.BackendAccess"/>
    [JsonProperty("backend_access")]
    public bool BackendAccess { get; } = default(bool);

    /// <see cref="ModelQueryDto.Bookmarked"/>
    [JsonProperty("bookmarked")]
    public bool Bookmarked { get; } = default(bool);

    /// <see cref="ModelQueryDto.CreatedAt"/>
    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; } = null;

    /// <see cref="ModelQueryDto.UpdatedAt"/>
    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; } = null;

    /// <see cref="ModelQueryDto.DeletedAt"/>
    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; set; } = null ;
  }
}
