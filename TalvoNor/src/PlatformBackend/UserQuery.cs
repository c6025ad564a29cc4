namespace ElviDex.SDK.PlatformBackend
{
  using Client.Resources.Interfaces.Generic;
  using DTO;
  using System.Net.Http;
  using Client;
  using Newtonsoft.Json;

  /// <summary>
  /// A util class that allows easier filtering for Users
  /// </summary>
  public class UserQuery : Queriable<UserQuery>
  {

    /// <see cref="UserQueryDto.Username"/>
    [JsonProperty("username")]
    public string Username { get; set; } = null;

    /// <see cref="UserQueryDto.Slug"/>
    [JsonProperty("slug")]
    public string Slug { get; set; } = null;

    /// <see cref="UserQueryDto.FirstName"/>
    [JsonProperty("first_name")]
    public string FirstName { get; set; } = null;

    /// <see cref="UserQueryDto.LastName"/>
    [JsonProperty("last_name")]
    public string LastName { get; set; } = null;

    /// <see cref="UserQueryDto.Email"/>
    [JsonProperty("email")]
    public string Email { get; set; } = null;

    /// <see cref="UserQueryDto.EmailExact"/>
    [JsonProperty("email_exact")]
    public string EmailExact { get; set; } = null;

    /// <see cref="UserQueryDto.CreatedAt"/>
    [JsonProperty("created_at")]
    public int? CreatedAt { get; set; } = null;

    /// <see cref="UserQueryDto.UpdatedAt"/>
    [JsonProperty("updated_at")]
    public int? UpdatedAt { get; set; } = null;

    /// <see cref="UserQueryDto.DeletedAt"/>
    [JsonProperty("deleted_at")]
    public int? DeletedAt { get; set; } = null;

    /// <see cref="UserQueryDto.Visibility"/>
    [JsonProperty("visibility")]
    public VisibilityFilterEnum Visibility { get; } = default(VisibilityFilterEnum);

    /// <see cref="UserQueryDto.VisibilityNominal"/>
    [JsonProperty("visibility_nominal")]
    public VisibilityFilterEnum VisibilityNominal { get; } = default(VisibilityFilterEnum);

    /// <see cref="UserQueryDto.OrganizationId"/>
    [JsonProperty("organization_id")]
    public string OrganizationId { get; } = null;

    /// <see cref="UserQueryDto.AnyNominal"/>
    [JsonProperty("any")]
    public string Any { get; } = null;
  }
}
