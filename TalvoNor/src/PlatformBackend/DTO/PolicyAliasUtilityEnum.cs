using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy alias utility enum.
    ///
    [JsonConverter(typeof(PolicyAliasUtilityEnumConverter))]
    public enum PolicyAliasUtilityEnum
    {
        /// <summary>
        /// Unknown is value 0, so it is what an unset field holds. The only alias string matches
        /// the member name.
        /// </summary>
        Unknown,
        [EnumMember(Value = "AdminUtilityPolicy")] AdminUtilityPolicy,
    }
}
