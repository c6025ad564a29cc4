/*
 * Names visibility values and, compared with VisibilityEnum, adds Shared and leaves out Unlisted.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the visibility filter enum.
    ///
    [JsonConverter(typeof(VisibilityFilterEnumConverter))]
    public enum VisibilityFilterEnum
    {
        /// <summary>
        /// Implicit values give Organization 2 here against 5 in VisibilityEnum, so integer casts
        /// between the two types do not line up.
        /// </summary>
        Unknown,
        [EnumMember(Value = "private")] Private,
        [EnumMember(Value = "organization")] Organization,
        [EnumMember(Value = "public")] Public,
        [EnumMember(Value = "shared")] Shared,
    }
}
