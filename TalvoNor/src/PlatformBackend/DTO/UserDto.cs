using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// A DTO class that represents a user identities.
  /// </summary>
  public class UserIdentitiesDto
  {
    /// <summary>
    /// Unique id
    /// </summary>
    [JsonProperty("sub")]
    public string Sub { get; set; }

    /// <summary>
    /// Timestamp of the authentication
    /// </summary>
    [JsonProperty("auth_time")]
    public long AuthTime { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a user reduced to a minimum.
  /// </summary>
  public class UserMinimalDto : PolicyPermissionsDto<PolicyAliasUserEnum, PermissionUserEnum>
  {
    /// <summary>
    /// Unique id
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>
    /// A unique username used for authentication
    /// </summary>
    [JsonProperty("username")]
    public string Username { get; set; }

    /// <summary>
    /// URL to the profile picture
    /// </summary>
    [JsonProperty("avatar_url")]
    public string AvatarUrl { get; set; }

    /// <summary>
    /// Unique identifier of the user that can be used in URLs
    /// </summary>
    [JsonProperty("slug")]
    public string Slug { get; set; }

    /// <summary>
    /// First name
    /// </summary>
    [JsonProperty("first_name")]
    public string FirstName { get; set; }

    /// <summary>
    /// Last name
    /// </summary>
    [JsonProperty("last_name")]
    public string LastName { get; set; }

    /// <summary>
    /// User visibility mode. Determines what data is presented to users who are not the user or an admin.
    ///  
    /// </summary>
    [JsonProperty("visibility")]
    public VisibilityEnum Visibility { get; set; }

    /// <summary>
    /// What the user entered to be nominal visibility
    ///  
    /// </summary>
    [JsonProperty("visibility_nominal")]
    public VisibilityEnum VisibilityNominal { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a user without personally identifiable information.
  /// </summary>
  public class UserPublicDto : UserMinimalDto
  {
    /// <summary>
    /// A users email address
    /// </summary>
    [JsonProperty("email")]
    public string Email { get; set; }

    /// <summary>
    /// A location set by the user
    /// </summary>
    [JsonProperty("location")]
    public string Location { get; set; }

    /// <summary>
    /// A URL set by the user
    /// </summary>
    [JsonProperty("website")]
    public string Website { get; set; }

    /// <summary>
    /// The users facebook id
    /// </summary>
    [JsonProperty("facebook_id")]
    public string FacebookId { get; set; }

    /// <summary>
    /// The users instagram id
    /// </summary>
    [JsonProperty("instagram_id")]
    public string InstagramId { get; set; }

    /// <summary>
    /// The users mcneel id
    /// </summary>
    [JsonProperty("mcneel_id")]
    public string McneelId { get; set; }

    /// <summary>
    /// The users linkedin id
    /// </summary>
    [JsonProperty("linkedin_id")]
    public string LinkedinId { get; set; }
    /// <summary>
    /// Twitter id set by the user. Null when the user has not set one.
    /// </summary>
    [JsonProperty("twitter_id")]
    public string TwitterId { get; set; }

    /// <summary>
    /// Free-text biography set by the user.
    /// </summary>
    [JsonProperty("bio")]
    public string Bio { get; set; }

    /// <summary>
    /// Kept as a string, unlike the numeric timestamps elsewhere. Do not read it as a long.
    /// </summary>
    [JsonProperty("member_since")]
    public string MemberSince { get; set; }

    /// <summary>
    /// Organization the user belongs to (if any)
    /// </summary>
    [JsonProperty("organization")]
    public OrganizationPublicDto Organization { get; set; }
  }
  
  /// <summary>
  /// A DTO class that represents a organization member.
  /// </summary>
  public class UserOrganizationMemberDto : UserPublicDto
  {
    /// <summary>
    /// The organization role for the specific user (
    /// "pending": invitation sent, not accepted or refused. Can be cancelled.
    /// "member": member of an organization
    /// "admin": member of an organization with admin rights
    /// ) 
    /// </summary>
    [JsonProperty("organization_role")]
    public OrganizationRoleEnum OrganizationRole { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a user.
  /// </summary>
  public class UserDto : UserOrganizationMemberDto
  {
    /// <summary>
    /// A list of domains that are available to all of the users models that have the authentication of this user enabled
    /// </summary>
    [JsonProperty("global_accessdomains")]
    public List<DomainDto> GlobalAccessdomains { get; set; }

    /// <summary>
    /// When the resource was created
    /// </summary>
    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }

    /// <summary>
    /// When the resource was updated
    /// </summary>
    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }

    /// <summary>
    /// When has the profile first been confirmed by the user;  Timestamp, if present (contains date and time) or Date (contains date, but no time) in ISO 8601 format (UTC)
    ///  
    /// </summary>
    [JsonProperty("confirmed_at")]
    public long? ConfirmedAt { get; set; }

    /// <summary>
    /// Newsletter subscription of the user. Null when the reply leaves it out.
    /// </summary>
    [JsonProperty("newsletter_subscribed")]                     public bool? NewsletterSubscribed { get; set; }

    /// <summary>
    /// List of features
    /// </summary>
    [JsonProperty("Features")]
    public FeaturesDto Features { get; set; }

    /// <summary>
    /// Reference to associated backend system
    /// </summary>
    [JsonProperty("backend_system_id")]
    public string BackendSystemId { get; set; }

    /// <summary>
    /// The backend system associated with this user
    /// </summary>
    [JsonProperty("backend_system")]
    public BackendSystemDto BackendSystem { get; set; }

    /// <summary>
    /// A country set by the user
    /// </summary>
    [JsonProperty("country")]
    public string Country { get; set; }

    /// <summary>
    /// A company name set by the user
    /// </summary>
    [JsonProperty("company_name")]
    public string CompanyName { get; set; }

    /// <summary>
    /// A using reason set by the user
    /// </summary>
    [JsonProperty("using_reason")]
    public string UsingReason { get; set; }

    /// <summary>
    ///  How did you come know about Elvidex? - A source set by the user
    /// </summary>
    [JsonProperty("know_source")]
    public string KnowSource { get; set; }

    /// <summary>
    ///  How experienced are you with Grasshopper - Rookie/Experienced - A grasshopper knowhow set by the user
    /// </summary>
    [JsonProperty("grasshopper_knowhow")]
    public string GrasshopperKnowhow { get; set; }

    /// <summary>
    ///  For what industry are you using Elvidex? - An industry set by the user
    /// </summary>
    [JsonProperty("industry")]
    public string Industry { get; set; }

    /// <summary>
    /// Credits consumed this month. Compare with FeaturesLimitDto.MaxCreditsPerMonth to find the
    /// remaining budget.
    /// </summary>
    [JsonProperty("used_credits")]
    public UsedCreditsDto UsedCredits { get; set; }

    /// <summary>
    /// Allow other users sharing this users models
    /// </summary>
    [JsonProperty("allow_sharing")]
    public bool? AllowSharing { get; set; }

    /// <summary>
    /// Allow link sharing of the user's models
    /// </summary>
    [JsonProperty("allow_link_sharing")]
    public bool? AllowLinkSharing { get; set; }

    /// <summary>
    /// Other users can see the user's email address
    /// </summary>
    [JsonProperty("expose_email")]
    public bool? ExposeEmail { get; set; }

    /// <summary>
    /// The users list of assigned alias groups and their permissions
    /// </summary>
    [JsonProperty("roles")]
    public List<string> Roles { get; set; }

    /// <summary>
    /// Force sessions with 'Require Token'
    /// </summary>
    [JsonProperty("force_require_token")]
    public bool? ForceRequireToken { get; set; }

    /// <summary>
    /// Mailing options, other options may be available if enabled in the backend
    /// </summary>
    [JsonProperty("mailing")]
    public Dictionary<string, bool> Mailing { get; set; }

    /// <summary>
    /// Limit users credit consumption
    /// </summary>
    [JsonProperty("limit_credit_consumption")]
    public bool LimitCreditConsumption { get; set; }

    /// <summary>
    /// Whether the user accepts model transfers from any other user. This is a non-nullable bool,
    /// so an absent value reads as false. The same holds for LimitCreditConsumption and the other
    /// transfer flags.
    /// </summary>
    [JsonProperty("transfers_accept_any")]
    public bool TransfersAcceptAny { get; set; }

    /// <summary>
    /// Remove existing sharings of transferred models 
    /// </summary>
    [JsonProperty("transfers_clear_sharing")]
    public bool TransfersClearSharings { get; set; }

    /// <summary>
    /// Accept sharing back of transferred models 
    /// </summary>
    [JsonProperty("transfers_accept_shareback")]
    public bool TransfersAcceptShareback { get; set; }

    /// <summary>
    /// Login identities, one entry per key of the JSON "identities" object. Each value holds the
    /// subject id and the authentication time.
    /// </summary>
    [JsonProperty("identities")]
    public Dictionary<string, UserIdentitiesDto> Identities { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a user from the platform admins perspective.
  /// </summary>
  public class UserAdminDto : UserDto
  {
    /// <summary>
    /// If the user active and enabled, or unlocked or verified
    /// </summary>
    [JsonProperty("active")]
    public bool? Active { get; set; }

    /// <summary>
    /// When the resource was deleted
    /// </summary>
    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; set; }

    /// <summary>
    /// Chargebee ID of a customer, if existing
    /// </summary>
    [JsonProperty("chargebee_customer_id")]
    public string ChargebeeCustomerId { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a user refresh token.
  /// </summary>
  public class UserRefreshTokenDto
  {
    /// <summary>
    /// ID of the refresh token. May also be used to get a new refresh token
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>
    /// Client that received the refresh token
    /// </summary>
    [JsonProperty("client_id")]
    public string ClientId { get; set; }

    /// <summary>
    /// Client name, if configured
    /// </summary>
    [JsonProperty("client_name")]
    public string ClientName { get; set; }

    /// <summary>
    /// Last update time of the refresh token
    /// </summary>
    [JsonProperty("updated_at")]
    public long UpdatedAt { get; set; }

    /// <summary>
    /// Creation time of the refresh token
    /// </summary>
    [JsonProperty("created_at")]
    public long CreatedAt { get; set; }

    /// <summary>
    /// Expire time of the refresh token
    /// </summary>
    [JsonProperty("expire_at")]
    public long ExpireAt { get; set; }

    /// <summary>
    /// Successful location of requests using this refresh token
    /// </summary>
    [JsonProperty("location")]
    public string Location { get; set; }

    /// <summary>
    /// Number of successful requests using this refresh token
    /// </summary>
    [JsonProperty("num_requests")]
    public int NumRequests { get; set; }

    /// <summary>
    /// Number of max successful requests using this refresh token
    /// </summary>
    [JsonProperty("max_requests")]
    public int MaxRequests { get; set; }
  }

  /// <summary>
  /// A DTO class that represents used credits.
  /// </summary>
  public class UsedCreditsDto
  {
    /// <summary>
    /// Credits consumed for current month
    /// </summary>
    [JsonProperty("used_credits_current_month")]
    public int UsedCreditsCurrentMonth { get; set; }
  }

  /// <summary>
  /// A DTO class that represents the licensing
  /// </summary>
  public class FeaturesLimitDto
  {
    /// <summary>
    /// Priority for computations. Higher priority values are processed first.
    /// </summary>
    [JsonProperty("computation_priority")]
    public int? ComputationPriority { get; set; }

    /// <summary>
    /// Maximum computing time in milliseconds
    /// </summary>
    [JsonProperty("max_comp_time")]
    public int? MaxCompTime { get; set; }

    /// <summary>
    /// The maximal size for exports from node script components (3dm, stl) in kilobytes
    /// </summary>
    [JsonProperty("max_export_size")]
    public int? MaxExportSize { get; set; }

    /// <summary>
    /// Maximum size for returned assets (e.g. JSON dump) in kilobytes
    /// </summary>
    [JsonProperty("max_output_size")]
    public int? MaxOutputSize { get; set; }

    /// <summary>
    /// Maximum amount of access domains
    /// </summary>
    [JsonProperty("max_accessdomains")]
    public int? MaxAccessdomains { get; set; }

    /// <summary>
    /// Maximum amount of access domains for testing purpose. Access domains ending on .local
    /// </summary>
    [JsonProperty("max_accessdomains_testing")]
    public int? MaxAccessdomainsTesting { get; set; }

    /// <summary>
    /// Maximum amount of credits per month
    /// </summary>
    [JsonProperty("max_credits_per_month")]
    public int? MaxCreditsPerMonth { get; set; }

    /// <summary>
    /// Maximum (uploaded) model size in kilobytes
    /// </summary>
    [JsonProperty("max_model_size")]
    public int? MaxModelSize { get; set; }

    /// <summary>
    /// Maximum asset size in kilobytes
    /// </summary>
    [JsonProperty("max_asset_size")]
    public int? MaxAssetSize { get; set; }

    /// <summary>
    /// Maximum amount of users, firstpartners and admins or users, firstpartners, moderators and admins
    /// </summary>
    [JsonProperty("max_users")]
    public int? MaxUsers { get; set; }

    /// <summary>
    /// Maximum texture size in kilobytes
    /// </summary>
    [JsonProperty("max_texture_size")]
    public int? MaxTextureSize { get; set; }
  }
}
