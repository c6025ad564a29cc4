using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the model status enum.
    ///
    [JsonConverter(typeof(ModelStatusEnumConverter))]
    public enum ModelStatusEnum
    {
        Unknown = 0,
        [EnumMember(Value = "active")] ACTIVE,
        [EnumMember(Value = "inactive")] INACTIVE,
        [EnumMember(Value = "revoked")] REVOKED,
    }

    ///
    /// Enumeration type of the model file type enum; the numbers equal the geometry back end's.
    ///
    [JsonConverter(typeof(ModelFileTypeEnumConverter))]
    public enum ModelFileTypeEnum
    {
        Unknown = -1,
        [EnumMember(Value = "gh")] Gh = 0,
        [EnumMember(Value = "ghx")] GhAnyCode = 1,
    }

    ///
    /// Enumeration type of the scopes of a model token.
    ///
    [JsonConverter(typeof(ModelTokenScopeEnumConverter))]
    public enum ModelTokenScopeEnum
    {
        Unknown,
        [EnumMember(Value = "group.view")] GroupView,
        [EnumMember(Value = "group.export")] GroupExport,
        [EnumMember(Value = "group.owner")] GroupOwner,
        [EnumMember(Value = "group.analytics")] GroupAnalytics,
    }

    ///
    /// Enumeration type of the role of a user in an organization.
    ///
    [JsonConverter(typeof(OrganizationRoleEnumConverter))]
    public enum OrganizationRoleEnum
    {
        Unknown,
        [EnumMember(Value = "pending")] Pending,
        [EnumMember(Value = "member")] Member,
        [EnumMember(Value = "admin")] Admin,
    }

    // The enums below name no member in this code; values the server sends read as Unknown.

    [JsonConverter(typeof(ApiTokenScopesEnumConverter))]
    public enum ApiTokenScopesEnum { Unknown }

    [JsonConverter(typeof(PermissionModelEnumConverter))]
    public enum PermissionModelEnum { Unknown }

    [JsonConverter(typeof(NotificationCreatorEnumConverter))]
    public enum NotificationCreatorEnum { Unknown }

    [JsonConverter(typeof(NotificationLevelEnumConverter))]
    public enum NotificationLevelEnum { Unknown }

    [JsonConverter(typeof(NotificationClassEnumConverter))]
    public enum NotificationClassEnum { Unknown }

    [JsonConverter(typeof(NotificationTypeEnumConverter))]
    public enum NotificationTypeEnum { Unknown }

    /// <summary>
    /// Read by Newtonsoft's plain enum handling (see ModelSessionAnalyticsDto).
    /// </summary>
    public enum AnalyticsTimestampTypeEnum { Unknown }
}
