/*
 * Lists the named policies for organizations, one each for Admin, OrgAdmin, OrgManager, OrgMember,
 * OrgOwner and Public. Each EnumMember string equals its member name.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy alias organization enum.
    ///
    [JsonConverter(typeof(PolicyAliasOrganizationEnumConverter))]
    public enum PolicyAliasOrganizationEnum
    {
        /// <summary>
        /// Unknown is 0, the default.
        /// </summary>
        Unknown,
        [EnumMember(Value = "AdminOrgPolicy")] AdminOrgPolicy,
        [EnumMember(Value = "OrgAdminOrgPolicy")] OrgAdminOrgPolicy,
        [EnumMember(Value = "OrgManagerOrgPolicy")] OrgManagerOrgPolicy,
        [EnumMember(Value = "OrgMemberOrgPolicy")] OrgMemberOrgPolicy,
        [EnumMember(Value = "OrgOwnerOrgPolicy")] OrgOwnerOrgPolicy,
        [EnumMember(Value = "PublicOrgPolicy")] PublicOrgPolicy,
    }
}
