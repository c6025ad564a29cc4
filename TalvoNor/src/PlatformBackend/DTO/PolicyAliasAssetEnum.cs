using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy alias asset enum.
    ///
    [JsonConverter(typeof(PolicyAliasAssetEnumConverter))]
    public enum PolicyAliasAssetEnum
    {
        /// <summary>
        /// Unknown is value 0. The wire string is in PascalCase and matches the member name, unlike
        /// the snake_case permission strings.
        /// </summary>
        Unknown,
        [EnumMember(Value = "AdminAssetPolicy")] AdminAssetPolicy,
    }
}
