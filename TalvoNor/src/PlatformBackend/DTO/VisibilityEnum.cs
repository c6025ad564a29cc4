/*
 * Gives a visibility level with explicit numbers, so numeric order runs Private, Organization,
 * Unlisted, Public.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the visibility enum.
    ///
    [JsonConverter(typeof(VisibilityEnumConverter))]
    public enum VisibilityEnum
    {
        /// <summary>
        /// Unknown is -1, so default(VisibilityEnum) is 0, which is Private.
        /// </summary>
        Unknown = -1,
        [EnumMember(Value = "private")] Private = 0,
        [EnumMember(Value = "organization")] Organization = 5,
        [EnumMember(Value = "unlisted")] Unlisted = 7,
        [EnumMember(Value = "public")] Public = 10,
    }
}
