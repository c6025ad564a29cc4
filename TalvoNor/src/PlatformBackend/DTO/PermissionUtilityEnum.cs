/*
 * Names the permissions for utility resources, split by prefix into domain, tag and notification
 * groups. Each member is bound to a snake_case string through EnumMember and serialized through
 * PermissionUtilityEnumConverter.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the permission utility enum.
    ///
    [JsonConverter(typeof(PermissionUtilityEnumConverter))]
    public enum PermissionUtilityEnum
    {
        /// <summary>
        /// Unknown has value 0, the default.
        /// </summary>
        Unknown,
        [EnumMember(Value = "domain_get_rest_model_admin")] DomainGetRestModelAdmin,
        [EnumMember(Value = "domain_create")] DomainCreate,
        [EnumMember(Value = "domain_patch")] DomainPatch,
        [EnumMember(Value = "domain_delete")] DomainDelete,
        [EnumMember(Value = "tag_get_rest_model_admin")] TagGetRestModelAdmin,
        [EnumMember(Value = "tag_delete")] TagDelete,
        [EnumMember(Value = "notification_create")] NotificationCreate,
        [EnumMember(Value = "notification_delete")] NotificationDelete,
    }
}
