/*
 * Lists the permission names that organization operations can carry. Each C# member is paired with
 * the snake_case string in its EnumMember attribute. The JsonConverter attribute makes
 * Newtonsoft.Json hand this type to PermissionOrganizationEnumConverter whenever it is serialized
 * or read.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the permission organization enum.
    ///
    [JsonConverter(typeof(PermissionOrganizationEnumConverter))]
    public enum PermissionOrganizationEnum
    {
        /// <summary>
        /// Unknown is the first member, so it has value 0 and is what an unset field of this type
        /// holds. It carries no EnumMember string.
        /// </summary>
        Unknown,
        /// <summary>
        /// Values are implicit and count up from 0 in declaration order, so inserting a member
        /// above another shifts that member's integer.
        /// </summary>
        [EnumMember(Value = "get_rest_model_public")] GetRestModelPublic,
        [EnumMember(Value = "get_rest_model_organization_member")] GetRestModelOrganizationMember,
        [EnumMember(Value = "get_rest_model_organization_admin")] GetRestModelOrganizationAdmin,
        [EnumMember(Value = "get_rest_model_organization_owner")] GetRestModelOrganizationOwner,
        [EnumMember(Value = "get_rest_model_admin")] GetRestModelAdmin,
        [EnumMember(Value = "update_organization_admin")] UpdateOrganizationAdmin,
        [EnumMember(Value = "update_organization_owner")] UpdateOrganizationOwner,
        [EnumMember(Value = "update_all")] UpdateAll,
        [EnumMember(Value = "embed_access_domains")] EmbedAccessDomains,
        [EnumMember(Value = "embed_members")] EmbedMembers,
        [EnumMember(Value = "embed_chargebee_customer")] EmbedChargebeeCustomer,
        [EnumMember(Value = "embed_chargebee_subscription")] EmbedChargebeeSubscription,
        [EnumMember(Value = "embed_chargebee_plan")] EmbedChargebeePlan,
        [EnumMember(Value = "embed_chargebee_addons")] EmbedChargebeeAddons,
        [EnumMember(Value = "create")] Create,
        [EnumMember(Value = "delete")] Delete,
    }
}
