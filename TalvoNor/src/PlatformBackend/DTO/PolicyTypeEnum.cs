/*
 * Names the kinds of policy, with strings equal to the member names. Each kind has a matching
 * PolicyAlias enum in this namespace, such as ModelPolicy with PolicyAliasModelEnum and
 * AssetPolicy with PolicyAliasAssetEnum.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy type enum.
    ///
    [JsonConverter(typeof(PolicyTypeEnumConverter))]
    public enum PolicyTypeEnum
    {
        Unknown,
        [EnumMember(Value = "ModelPolicy")] ModelPolicy,
        [EnumMember(Value = "OrganizationPolicy")] OrganizationPolicy,
        [EnumMember(Value = "UserPolicy")] UserPolicy,
        [EnumMember(Value = "SavedStatePolicy")] SavedStatePolicy,
        [EnumMember(Value = "UtilityPolicy")] UtilityPolicy,
        [EnumMember(Value = "PlatformPolicy")] PlatformPolicy,
        [EnumMember(Value = "AssetPolicy")] AssetPolicy,
    }
}
