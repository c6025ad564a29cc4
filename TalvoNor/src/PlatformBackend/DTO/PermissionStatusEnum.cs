/*
 * Gives the outcome of a permission check as no_permission, allowed or denied, with Unknown at 0
 * as the default.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the permission status enum.
    ///
    [JsonConverter(typeof(PermissionStatusEnumConverter))]
    public enum PermissionStatusEnum
    {
        Unknown,
        [EnumMember(Value = "no_permission")] NoPermission,
        [EnumMember(Value = "allowed")] Allowed,
        [EnumMember(Value = "denied")] Denied,
    }
}
