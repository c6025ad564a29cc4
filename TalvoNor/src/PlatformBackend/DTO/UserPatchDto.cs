/*
 * Request bodies for patching a user. UserPatchDto groups profile, personal, visibility, token,
 * mailing, transfer and password fields, and UserPatchAdminDto inherits all of them and adds
 * active state, roles, a billing id and organization membership. Every field is a reference type
 * or nullable, so each starts null and a caller sets only the fields it wants changed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class UserPatchDto
  {
    #region User profile fields

    [JsonProperty("username")]
    public string Username { get; set; }

    [JsonProperty("avatar")]
    public string Avatar { get; set; }

    [JsonProperty("location")]
    public string Location { get; set; }

    [JsonProperty("website")]
    public string Website { get; set; }

    [JsonProperty("facebook_id")]
    public string FacebookId { get; set; }

    [JsonProperty("instagram_id")]
    public string InstagramId { get; set; }

    [JsonProperty("mcneel_id")]
    public string McneelId { get; set; }

    [JsonProperty("linkedin_id")]
    public string LinkedinId { get; set; }

    [JsonProperty("twitter_id")]
    public string TwitterId { get; set; }

    [JsonProperty("bio")]
    public string Bio { get; set; }

    #endregion
    #region Personal details

    /// <summary>
    /// Sent as a JSON array of domain strings, in the same form as an organization's accessdomains.
    /// </summary>
    [JsonProperty("global_accessdomains")]
    public List<string> GlobalAccessdomains { get; set; }

    [JsonProperty("newsletter_subscribed")]
    public bool? NewsletterSubscribed { get; set; }

    [JsonProperty("first_name")]
    public string FirstName { get; set; }

    [JsonProperty("last_name")]
    public string LastName { get; set; }

    [JsonProperty("country")]
    public string Country { get; set; }

    [JsonProperty("company_name")]
    public string CompanyName { get; set; }

    [JsonProperty("using_reason")]
    public string UsingReason { get; set; }

    [JsonProperty("know_source")]
    public string KnowSource { get; set; }

    [JsonProperty("grasshopper_knowhow")]
    public string GrasshopperKnowhow { get; set; }

    [JsonProperty("industry")]
    public string Industry { get; set; }

    [JsonProperty("expose_email")]
    public bool? ExposeEmail { get; set; }

    #endregion
    #region Visibility and sharing settings

    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }

    [JsonProperty("allow_sharing")]
    public bool? AllowSharing { get; set; }

    [JsonProperty("allow_link_sharing")]
    public bool? AllowLinkSharing { get; set; }

    [JsonProperty("slug")]
    public string Slug { get; set; }

    #endregion
    #region Token Auth and Access Domains

    [JsonProperty("force_require_token")]
    public bool? ForceRequireToken { get; set; }

    /// <summary>
    /// Both the id and the alias of a backend system can be set, and the type itself does nothing
    /// to keep them exclusive.
    /// </summary>
    [JsonProperty("backend_system_id")]
    public string BackendSystemId { get; set; }

    [JsonProperty("backend_system_alias")]
    public string BackendSystemAlias { get; set; }

    #endregion
    #region Email notification settings

    /// <summary>
    /// Serialized as a JSON object that maps each mailing key to true or false.
    /// </summary>
    [JsonProperty("mailing")]
    public Dictionary<string, bool> Mailing { get; set; }

    #endregion
    #region Misc

    [JsonProperty("limit_credit_consumption")]
    public bool? LimitCreditConsumption { get; set; }

    [JsonProperty("transfers_accept_any")]
    public bool? TransfersAcceptAny { get; set; }

    /// <summary>
    /// The JSON key is singular, unlike the property name, so code that searches by either name
    /// must use the matching one.
    /// </summary>
    [JsonProperty("transfers_clear_sharing")]
    public bool? TransfersClearSharings { get; set; }

    [JsonProperty("transfers_accept_shareback")]
    public bool? TransfersAcceptShareback { get; set; }

    #endregion
    #region Authentication

    /// <summary>
    /// The three password fields travel together in one patch, and the type does not compare the
    /// new password with its confirmation.
    /// </summary>
    [JsonProperty("old_password")]
    public string OldPassword { get; set; }

    [JsonProperty("new_password")]
    public string NewPassword { get; set; }

    [JsonProperty("new_password_confirmation")]
    public string NewPasswordConfirmation { get; set; }

    #endregion
  }

  /// <summary>
  /// Inherits every user field, so one admin patch can change profile fields and permissions
  /// together.
  /// </summary>
  public class UserPatchAdminDto : UserPatchDto
  {
    #region Permissions

    [JsonProperty("active")]
    public bool? Active { get; set; }

    /// <summary>
    /// Roles are plain strings, unlike the enum-typed organization role below.
    /// </summary>
    [JsonProperty("roles")]
    public List<string> Roles { get; set; }

    #endregion
    #region Billing

    [JsonProperty("chargebee_customer_id")]
    public string ChargebeeCustomerId { get; set; }

    #endregion
    #region Organization related

    [JsonProperty("organization_id")]
    public string OrganizationId { get; set; }

    /// <summary>
    /// Nullable enum of the same type that OrganizationPatchMemberDto uses for a member's role.
    /// </summary>
    [JsonProperty("organization_role")]
    public OrganizationRoleEnum? OrganizationRole { get; set; }

    #endregion
  }
}
