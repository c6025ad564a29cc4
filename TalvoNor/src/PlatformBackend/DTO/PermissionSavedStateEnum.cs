/*
 * Names the permissions on a saved state: reading its model at public, admin, owner or minimal
 * level, updating, deleting, and getting or putting its sharing. Each member is tied to a
 * snake_case string.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the permission saved state enum.
    ///
    [JsonConverter(typeof(PermissionSavedStateEnumConverter))]
    public enum PermissionSavedStateEnum
    {
        Unknown,
        [EnumMember(Value = "get_rest_model_public")] GetRestModelPublic,
        [EnumMember(Value = "get_rest_model_admin")] GetRestModelAdmin,
        [EnumMember(Value = "get_rest_model_owner")] GetRestModelOwner,
        [EnumMember(Value = "delete")] Delete,
        [EnumMember(Value = "update")] Update,
        [EnumMember(Value = "get_sharing_all")] GetSharingAll,
        [EnumMember(Value = "put_sharing_all")] PutSharingAll,
        /// <summary>
        /// GetRestModelMinimal sits last, so its implicit value is 8 even though it reads with the
        /// other get_rest_model entries.
        /// </summary>
        [EnumMember(Value = "get_rest_model_minimal")] GetRestModelMinimal,
    }
}
