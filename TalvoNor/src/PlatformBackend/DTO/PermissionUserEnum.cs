/*
 * Names the permissions on user records. They cover reading the user model at several levels and
 * embedding related data such as backend systems, customer, subscription, plan and addon records,
 * credits and organization. They also cover updating, querying users by fields, querying their
 * models, images and saved states, and deleting. Each member carries a snake_case EnumMember
 * string, and the type is bound to PermissionUserEnumConverter for Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the permission user enum.
    ///
    [JsonConverter(typeof(PermissionUserEnumConverter))]
    public enum PermissionUserEnum
    {
        /// <summary>
        /// Unknown is value 0, the default, and has no wire string.
        /// </summary>
        Unknown,
        [EnumMember(Value = "get_rest_model_public_minimal")] GetRestModelPublicMinimal,
        [EnumMember(Value = "get_rest_model_public")] GetRestModelPublic,
        [EnumMember(Value = "get_rest_model_self")] GetRestModelSelf,
        [EnumMember(Value = "get_rest_model_admin")] GetRestModelAdmin,
        [EnumMember(Value = "embed_backend_system")] EmbedBackendSystem,
        [EnumMember(Value = "embed_chargebee_customer")] EmbedChargebeeCustomer,
        [EnumMember(Value = "embed_chargebee_subscription")] EmbedChargebeeSubscription,
        [EnumMember(Value = "embed_chargebee_plan")] EmbedChargebeePlan,
        [EnumMember(Value = "embed_chargebee_addons")] EmbedChargebeeAddons,
        [EnumMember(Value = "embed_global_access_domains")] EmbedGlobalAccessDomains,
        [EnumMember(Value = "embed_used_credits")] EmbedUsedCredits,
        [EnumMember(Value = "update_default_backend_system")] UpdateDefaultBackendSystem,
        [EnumMember(Value = "update_self")] UpdateSelf,
        [EnumMember(Value = "update_all")] UpdateAll,
        [EnumMember(Value = "query_by_username")] QueryByUsername,
        [EnumMember(Value = "query_by_first_name")] QueryByFirstName,
        [EnumMember(Value = "query_by_last_name")] QueryByLastName,
        [EnumMember(Value = "query_by_all")] QueryByAll,
        [EnumMember(Value = "find_by_query")] FindByQuery,
        [EnumMember(Value = "query_all_saved_states")] QueryAllSavedStates,
        [EnumMember(Value = "get_sharing_all")] GetSharingAll,
        [EnumMember(Value = "query_models_by_all")] QueryModelsByAll,
        [EnumMember(Value = "query_model_sessions")] QueryModelSessions,
        /// <summary>
        /// Delete sits among the query members, so members are not grouped by value. Its implicit
        /// value is 24.
        /// </summary>
        [EnumMember(Value = "delete")] Delete,
        [EnumMember(Value = "query_images_by_all")] QueryImagesByAll,
        [EnumMember(Value = "query_by_email_exact")] QueryByEmailExact,
        [EnumMember(Value = "embed_organization")] EmbedOrganization,
        /// <summary>
        /// The last three members follow Delete, giving EmbedOrganization 27 and
        /// GetRestModelOrganization 28. Adding a member anywhere above them changes these numbers.
        /// </summary>
        [EnumMember(Value = "get_rest_model_organization")] GetRestModelOrganization,
    }
}
