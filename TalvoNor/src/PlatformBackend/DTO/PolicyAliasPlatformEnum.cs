using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy alias platform enum.
    ///
    [JsonConverter(typeof(PolicyAliasPlatformEnumConverter))]
    public enum PolicyAliasPlatformEnum
    {
        /// <summary>
        /// Unknown is value 0, so it is what an unset field holds. The only alias string is
        /// PascalCase, matching the member name.
        /// </summary>
        Unknown,
        [EnumMember(Value = "AdminPlatformPolicy")] AdminPlatformPolicy,
    }
}
