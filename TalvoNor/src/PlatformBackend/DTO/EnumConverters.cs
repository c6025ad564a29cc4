/*
 * Converts platform enums to and from JSON strings. When a read fails, the result falls back to a
 * named member instead of the exception reaching the caller. A generic abstract base holds the
 * behaviour, and each concrete subclass only fixes TEnum, which gives every [JsonConverter]
 * attribute on the enums a non-generic type to name. Writing is inherited unchanged from
 * StringEnumConverter; only reading is overridden.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    /// <summary>
    /// Reads and writes the [EnumMember] strings of TEnum; integers are refused and anything that
    /// cannot be read becomes TEnum's Unknown member.
    /// </summary>
    public abstract class UnknownFallbackEnumConverter<TEnum> : StringEnumConverter where TEnum : struct
    {
        /// <summary>
        /// Protected, so only the subclasses below construct it; Newtonsoft creates those through
        /// their parameterless constructors when it meets a [JsonConverter] attribute.
        /// </summary>
        protected UnknownFallbackEnumConverter()
        {
            // With integer values disallowed, the base reader throws on a number such as 2. The
            // catch below then returns Unknown instead of the member numbered 2.
            this.AllowIntegerValues = false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                // For a nullable target such as VisibilityEnum?, StringEnumConverter returns null
                // for a JSON null here, so that case never reaches the catch.
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                // The bare catch covers any failure of the base read, not only an unknown name.
                // Enum.Parse needs TEnum to declare a member named exactly Unknown, or it throws
                // from inside the catch. For ModelFileTypeEnum the fallback is -1, since its
                // Unknown is declared as -1.
                return Enum.Parse(typeof(TEnum), "Unknown");
            }
        }
    }

    /// <summary>
    /// Each subclass only binds TEnum, and its enum must have an Unknown member for the fallback to
    /// work.
    /// </summary>
    public class PermissionOrganizationEnumConverter : UnknownFallbackEnumConverter<PermissionOrganizationEnum> { }
    public class PermissionPlatformEnumConverter : UnknownFallbackEnumConverter<PermissionPlatformEnum> { }
    public class PermissionSavedStateEnumConverter : UnknownFallbackEnumConverter<PermissionSavedStateEnum> { }
    public class PermissionStatusEnumConverter : UnknownFallbackEnumConverter<PermissionStatusEnum> { }
    public class PermissionUserEnumConverter : UnknownFallbackEnumConverter<PermissionUserEnum> { }
    public class PermissionUtilityEnumConverter : UnknownFallbackEnumConverter<PermissionUtilityEnum> { }
    public class PermissionModelEnumConverter : UnknownFallbackEnumConverter<PermissionModelEnum> { }
    public class PolicyAliasAssetEnumConverter : UnknownFallbackEnumConverter<PolicyAliasAssetEnum> { }
    public class PolicyAliasModelEnumConverter : UnknownFallbackEnumConverter<PolicyAliasModelEnum> { }
    public class PolicyAliasOrganizationEnumConverter : UnknownFallbackEnumConverter<PolicyAliasOrganizationEnum> { }
    public class PolicyAliasPlatformEnumConverter : UnknownFallbackEnumConverter<PolicyAliasPlatformEnum> { }
    public class PolicyAliasSavedStateEnumConverter : UnknownFallbackEnumConverter<PolicyAliasSavedStateEnum> { }
    public class PolicyAliasUserEnumConverter : UnknownFallbackEnumConverter<PolicyAliasUserEnum> { }
    public class PolicyAliasUtilityEnumConverter : UnknownFallbackEnumConverter<PolicyAliasUtilityEnum> { }
    public class PolicyTypeEnumConverter : UnknownFallbackEnumConverter<PolicyTypeEnum> { }
    public class RequiredFeatureEnumConverter : UnknownFallbackEnumConverter<RequiredFeatureEnum> { }
    public class TicketTypeEnumConverter : UnknownFallbackEnumConverter<TicketTypeEnum> { }
    public class VisibilityEnumConverter : UnknownFallbackEnumConverter<VisibilityEnum> { }
    public class VisibilityFilterEnumConverter : UnknownFallbackEnumConverter<VisibilityFilterEnum> { }
    /// <summary>
    /// These share their names with converters in the GeometryBackend.DTO namespace. The namespaces
    /// keep them apart: these fall back to Unknown, while those are plain StringEnumConverter
    /// subclasses that throw on a string they cannot read.
    /// </summary>
    public class ModelStatusEnumConverter : UnknownFallbackEnumConverter<ModelStatusEnum> { }
    public class ModelFileTypeEnumConverter : UnknownFallbackEnumConverter<ModelFileTypeEnum> { }
    public class ModelTokenScopeEnumConverter : UnknownFallbackEnumConverter<ModelTokenScopeEnum> { }
    public class OrganizationRoleEnumConverter : UnknownFallbackEnumConverter<OrganizationRoleEnum> { }
    public class ApiTokenScopesEnumConverter : UnknownFallbackEnumConverter<ApiTokenScopesEnum> { }
    public class NotificationCreatorEnumConverter : UnknownFallbackEnumConverter<NotificationCreatorEnum> { }
    public class NotificationLevelEnumConverter : UnknownFallbackEnumConverter<NotificationLevelEnum> { }
    public class NotificationClassEnumConverter : UnknownFallbackEnumConverter<NotificationClassEnum> { }
    public class NotificationTypeEnumConverter : UnknownFallbackEnumConverter<NotificationTypeEnum> { }
}
