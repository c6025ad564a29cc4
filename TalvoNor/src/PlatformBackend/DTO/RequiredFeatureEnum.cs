/*
 * Names features an operation can require, such as embedding modes, analytics, sharing, exports
 * and API access. Each member maps through EnumMember to a snake_case string, and the type is
 * bound to RequiredFeatureEnumConverter for Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the required feature enum.
    ///
    [JsonConverter(typeof(RequiredFeatureEnumConverter))]
    public enum RequiredFeatureEnum
    {
        /// <summary>
        /// Unknown is 0 with no string, the value of an unset field.
        /// </summary>
        Unknown,
        [EnumMember(Value = "backend_api")] BackendApi,
        /// <summary>
        /// The member is spelled BackOffice, while its string is the single word backoffice.
        /// </summary>
        [EnumMember(Value = "backoffice")] BackOffice,
        [EnumMember(Value = "desktop_clients")] DesktopClients,
        [EnumMember(Value = "direct_embedding")] DirectEmbedding,
        [EnumMember(Value = "imports")] Imports,
        [EnumMember(Value = "exports")] Exports,
        [EnumMember(Value = "iframe_embedding")] IframeEmbedding,
        [EnumMember(Value = "private_models")] PrivateModels,
        [EnumMember(Value = "private_support")] PrivateSupport,
        [EnumMember(Value = "sharing")] Sharing,
        [EnumMember(Value = "see_shared")] SeeShared,
        [EnumMember(Value = "unbranded")] Unbranded,
        [EnumMember(Value = "viewer_api")] ViewerApi,
        [EnumMember(Value = "analytics_sessions")] AnalyticsSessions,
        [EnumMember(Value = "analytics_computations")] AnalyticsComputations,
        [EnumMember(Value = "gemstone")] Gemstone,
        [EnumMember(Value = "unlisted_models")] UnlistedModels,
        [EnumMember(Value = "saved_states")] SavedStates,
        [EnumMember(Value = "download_model")] DownloadModel,
        [EnumMember(Value = "private_profile")] PrivateProfile,
        [EnumMember(Value = "model_scripts")] ModelScripts,
        [EnumMember(Value = "versioning")] Versioning,
        [EnumMember(Value = "quicklook")] Quicklook,
        [EnumMember(Value = "admin")] Admin,
        [EnumMember(Value = "platform_api")] PlatformApi,
        /// <summary>
        /// UseCdn is last at implicit value 26, because each member's value is its position
        /// counting from Unknown at 0.
        /// </summary>
        [EnumMember(Value = "use_cdn")] UseCdn,
    }
}
