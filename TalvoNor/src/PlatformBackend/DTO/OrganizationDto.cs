/*
 * Request bodies for organizations: a create shape, a patch shape for the member role, and patch
 * shapes at two levels of access. The admin shape extends an inherited owner shape with a backend
 * system id and a billing id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// Every setting here except the credit limit is nullable. LimitCreditConsumption is a plain
  /// bool, so a patch built from this type always carries it, as false when unset.
  /// </summary>
  public class OrganizationPatchAdministratorDto
  {
    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }

    [JsonProperty("allow_sharing")]
    public bool? AllowSharing { get; set; }

    [JsonProperty("allow_link_sharing")]
    public bool? AllowLinkSharing { get; set; }

    [JsonProperty("allow_expose_email")]
    public bool? AllowExposeEmail { get; set; }

    [JsonProperty("website")]
    public string Website { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Sent as a JSON array of domain strings.
    /// </summary>
    [JsonProperty("accessdomains")]
    public List<string> Accessdomains { get; set; }

    [JsonProperty("force_require_token")]
    public bool? ForceRequireToken { get; set; }

    [JsonProperty("backend_system_alias")]
    public string BackendSystemAlias { get; set; }

    [JsonProperty("limit_credit_consumption")]
    public bool LimitCreditConsumption { get; set; }
  }

  /// <summary>
  /// Adds a backend system id and a billing id to the fields it inherits.
  /// </summary>
  public class OrganizationPatchAdminDto : OrganizationPatchOwnerDto
  {
    [JsonProperty("backend_system_id")]
    public string BackendSystemId { get; set; }

    [JsonProperty("chargebee_customer_id")]
    public string ChargebeeCustomerId { get; set; }
  }

  public class OrganizationPatchMemberDto
  {
    [JsonProperty("organization_role")]
    public OrganizationRoleEnum? OrganizationRole { get; set; }
  }

  public class OrganizationCreateDto
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("avatar")]
    public string Avatar { get; set; }

    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }

    [JsonProperty("allow_sharing")]
    public bool? AllowSharing { get; set; }

    [JsonProperty("allow_link_sharing")]
    public bool? AllowLinkSharing { get; set; }

    [JsonProperty("allow_expose_email")]
    public bool? AllowExposeEmail { get; set; }

    [JsonProperty("website")]
    public string Website { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }
    
    /// <summary>
    /// Plain bool here too, so a created organization gets false unless the caller sets it.
    /// </summary>
    [JsonProperty("limit_credit_consumption")]
    public bool LimitCreditConsumption { get; set; }
  }
}
