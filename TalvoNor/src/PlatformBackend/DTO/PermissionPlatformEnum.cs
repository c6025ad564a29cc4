/*
 * Names the platform-level permissions, grouped by resource: api clients, backend systems, http
 * logs and policies. Their verbs include query, create, patch and delete. Each member maps through
 * EnumMember to a snake_case string, and the type is bound to PermissionPlatformEnumConverter.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the permission platform enum.
    ///
    [JsonConverter(typeof(PermissionPlatformEnumConverter))]
    public enum PermissionPlatformEnum
    {
        /// <summary>
        /// Unknown takes value 0 and is what an unassigned field of this type holds.
        /// </summary>
        Unknown,
        [EnumMember(Value = "actions_run_all")] ActionsRunAll,
        [EnumMember(Value = "api_client_query")] ApiClientQuery,
        [EnumMember(Value = "api_client_create")] ApiClientCreate,
        [EnumMember(Value = "api_client_patch")] ApiClientPatch,
        [EnumMember(Value = "api_client_delete")] ApiClientDelete,
        [EnumMember(Value = "backend_system_query")] BackendSystemQuery,
        [EnumMember(Value = "backend_system_create")] BackendSystemCreate,
        [EnumMember(Value = "backend_system_patch")] BackendSystemPatch,
        [EnumMember(Value = "backend_system_delete")] BackendSystemDelete,
        [EnumMember(Value = "backend_system_token")] BackendSystemToken,
        /// <summary>
        /// Callers must spell this member HttpLogsQUery, while its string is http_logs_query.
        /// </summary>
        [EnumMember(Value = "http_logs_query")] HttpLogsQUery,
        [EnumMember(Value = "policy_query")] PolicyQuery,
        [EnumMember(Value = "policy_get")] PolicyGet,
        [EnumMember(Value = "policy_create")] PolicyCreate,
        [EnumMember(Value = "policy_patch")] PolicyPatch,
        [EnumMember(Value = "policy_delete")] PolicyDelete,
    }
}
