/*
 * Lists the named policies for saved states. The EnumMember strings equal the member names, and
 * serialization goes through PolicyAliasSavedStateEnumConverter.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy alias saved state enum.
    ///
    [JsonConverter(typeof(PolicyAliasSavedStateEnumConverter))]
    public enum PolicyAliasSavedStateEnum
    {
        /// <summary>
        /// Unknown holds value 0 and has no string.
        /// </summary>
        Unknown,
        [EnumMember(Value = "AdminSavedStatePolicy")] AdminSavedStatePolicy,
        [EnumMember(Value = "OrgManagerSavedStatePolicy")] OrgManagerSavedStatePolicy,
        /// <summary>
        /// Some entries end in View or Minimal, while AdminSavedStatePolicy,
        /// OrgManagerSavedStatePolicy and OwnedSavedStatePolicy carry no suffix.
        /// </summary>
        [EnumMember(Value = "OrgMemberSavedStatePolicyView")] OrgMemberSavedStatePolicyView,
        [EnumMember(Value = "OwnedSavedStatePolicy")] OwnedSavedStatePolicy,
        [EnumMember(Value = "PublicSavedStatePolicyView")] PublicSavedStatePolicyView,
        [EnumMember(Value = "SharedSavedStatePolicyMinimal")] SharedSavedStatePolicyMinimal,
        [EnumMember(Value = "SharedSavedStatePolicyView")] SharedSavedStatePolicyView,
    }
}
