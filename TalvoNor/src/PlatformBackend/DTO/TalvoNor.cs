using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.PlatformBackend.DTO {
    /// <summary>
    /// Request body that carries a single ticket string under "ticket".
    /// </summary>
    public class ModelDecryptTicketRequestDto
    {
        /// <summary>
        /// The ticket is sent as an opaque string and is not validated here.
        /// </summary>
        [JsonProperty("ticket")]
        public string Ticket { get; set; }
    }

    /// <summary>
    /// API token as listed, without its secret. ApiTokenWithSecretDto extends it with key_secret.
    /// </summary>
    public class ApiTokenDto
    {
        /// <summary>
        /// Id of the api token
        /// </summary>
        [JsonProperty("key_id")]
        public string KeyId { get; set; }

        /// <summary>
        /// Scope of the api token
        /// </summary>
        [JsonProperty("scope")]
        public List<ApiTokenScopesEnum> Scope { get; set; }

        /// <summary>
        /// Description of the api token
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Time stamp until api-token is valid
        /// </summary>
        [JsonProperty("valid_until")]
        public int? ValidUntil { get; set; }

        /// <summary>
        /// Determines the status of the api-token. If false the api-token is inactive and can not be used until activated again.
        /// </summary>
        [JsonProperty("active")]
        public bool Active { get; set; }
    }

    /// <summary>
    /// Api token dto with secret
    /// </summary>
    public class ApiTokenWithSecretDto : ApiTokenDto
    {
        /// <summary>
        /// Secret of the api token
        /// </summary>
        [JsonProperty("key_secret")]
        public string KeySecret { get; set; }
    }

    /// <summary>
    /// Document query
    /// </summary>
    public class DocumentDto
    {
        /// <summary>
        /// Id of the document query
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Query type
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Description of the document query
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Timestamp of when to the document query is valid from
        /// </summary>
        [JsonProperty("valid_from")]
        public int? ValidFrom { get; set; }

        /// <summary>
        /// Determines if a user has to accept an occured document query
        /// </summary>
        [JsonProperty("requires_acceptance")]
        public bool? RequiresAcceptance { get; set; }

        /// <summary>
        /// Determines if document query should be queried by the account owner
        /// </summary>
        [JsonProperty("account_owner")]
        public bool? AccountOwner { get; set; }

        /// <summary>
        /// Content type of the document
        /// </summary>
        [JsonProperty("content_type")]
        public string ContentType { get; set; }

        /// <summary>
        /// Path / filename of the document (markdown)
        /// </summary>
        [JsonProperty("filename")]
        public string Filename { get; set; }

        /// <summary>
        /// Creation timestamp
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Update timestamp
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        /// <summary>
        /// deleted_at
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }

    }

    /// <summary>
    /// Document query
    /// </summary>
    public class DocumentUserDto
    {
        /// <summary>
        /// Id of the document query
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Query type
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Description of the document query
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Timestamp of when to the document query is valid from
        /// </summary>
        [JsonProperty("valid_from")]
        public int? ValidFrom { get; set; }

        /// <summary>
        /// Determines if a user has to accept an occured document query
        /// </summary>
        [JsonProperty("requires_acceptance")]
        public bool? RequiresAcceptance { get; set; }

        /// <summary>
        /// Determines if document query should be queried by the account owner
        /// </summary>
        [JsonProperty("account_owner")]
        public bool? AccountOwner { get; set; }

        /// <summary>
        /// Content type of the document
        /// </summary>
        [JsonProperty("content_type")]
        public string ContentType { get; set; }

        /// <summary>
        /// Path / filename of the document (markdown)
        /// </summary>
        [JsonProperty("filename")]
        public string Filename { get; set; }

        /// <summary>
        /// Creation timestamp
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Update timestamp
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        /// <summary>
        /// User accept timestamp
        /// </summary>
        [JsonProperty("accept_at")]
        public long? AcceptAt { get; set; }

        /// <summary>
        /// deleted_at
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }

        /// <summary>
        /// Last timestamp the user downloaded the (markdown) document
        /// </summary>
        [JsonProperty("download_at")]
        public long? DownloadAt { get; set; }

    }

    /// <summary>
    /// Empty response
    /// </summary>
    public class EmptyResponseDto
    {

    }

    /// <summary>
    /// One notification for a user. The linked model, user, saved state, organization and document
    /// are optional references, so any of them can be null depending on what the notification
    /// concerns. Type is nullable, but Creator, Level and Class are not, so a missing value for
    /// those deserializes to the enum default.
    /// </summary>
    public class NotificationDto
    {
        /// <summary>
        /// Notification id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Notification description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// creation timestamp
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Update timestamp
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        /// <summary>
        /// Notification receiver
        /// </summary>
        [JsonProperty("receiver")]
        public UserMinimalDto Receiver { get; set; }

        /// <summary>
        /// Model
        /// </summary>
        [JsonProperty("model")]
        public ModelBaseDto Model { get; set; }

        /// <summary>
        /// User
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; set; }

        /// <summary>
        /// Saved state
        /// </summary>
        [JsonProperty("saved_state")]
        public SavedStateMinimalDto SavedState { get; set; }

        /// <summary>
        /// Organization
        /// </summary>
        [JsonProperty("organization")]
        public OrganizationPublicDto Organization { get; set; }

        /// <summary>
        /// Document
        /// </summary>
        [JsonProperty("document")]
        public DocumentDto Document { get; set; }

        /// <summary>
        /// Valid until
        /// </summary>
        [JsonProperty("valid_until")]
        public long? ValidUntil { get; set; }

        /// <summary>
        /// Read
        /// </summary>
        [JsonProperty("read")]
        public bool Read { get; set; }

        /// <summary>
        /// Creator
        /// </summary>
        [JsonProperty("creator")]
        public NotificationCreatorEnum Creator { get; set; }

        /// <summary>
        /// Level
        /// </summary>
        [JsonProperty("level")]
        public NotificationLevelEnum Level { get; set; }

        /// <summary>
        /// Class
        /// </summary>
        [JsonProperty("class")]
        public NotificationClassEnum Class { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        [JsonProperty("type")]
        public NotificationTypeEnum? Type { get; set; }

        /// <summary>
        /// Metadata
        /// </summary>
        [JsonProperty("metadata")]
        public NotificationMetadataDto Metadata { get; set; }
    }

    /// <summary>
    /// Extra data attached to a notification. Only the model policy aliases are carried here.
    /// </summary>
    public class NotificationMetadataDto
    {
        /// <summary>
        /// Policy aliases of the model that relate to the notification. This is null when the
        /// backend omits "policies".
        /// </summary>
        [JsonProperty("policies")]
        public List<PolicyAliasModelEnum> Policies { get; set; }
    }

    /// <summary>
    /// Notification summary response
    /// </summary>
    public class NotificationSummaryDto
    {
        /// <summary>
        /// Total notification count
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; internal set; }

        /// <summary>
        /// Unread notification count
        /// </summary>
        [JsonProperty("unread")]
        public int Unread { get; internal set; }
    }

    /// <summary>
    /// Public view of an organization. It inherits the granted and denied policy lists and
    /// permissions from PolicyPermissionsDto, typed with the organization alias and permission
    /// enums. OrganizationMemberDto, OrganizationAdministratorDto, OrganizationOwnerDto and
    /// OrganizationAdminDto each extend this class in turn. Each level adds fields, so a deeper
    /// type can always be used where a shallower one is expected.
    /// </summary>
    public class OrganizationPublicDto : PolicyPermissionsDto<PolicyAliasOrganizationEnum, PermissionOrganizationEnum>
    {
        /// <summary>
        /// Id of the organization
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Organization name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Slug suffix of the organization
        /// </summary>
        [JsonProperty("slug")]
        public string Slug { get; set; }

        /// <summary>
        /// Avatar url of organization icon image
        /// </summary>
        [JsonProperty("avatar_url")]
        public string AvatarUrl { get; set; }

        /// <summary>
        /// Website
        /// </summary>
        [JsonProperty("website")]
        public string Website { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Features
        /// </summary>
        [JsonProperty("Features")]
        public FeaturesDto Features { get; set; }
    }

    /// <summary>
    /// Organization as seen by a member. It adds membership, sharing switches, backend and credit
    /// data to the public fields. The nullable bools stay null when the field is absent from the
    /// response, which is different from an explicit false.
    /// </summary>
    public class OrganizationMemberDto : OrganizationPublicDto
    {
        /// <summary>
        /// Users who are part of the organization
        /// </summary>
        [JsonProperty("members")]
        public List<UserOrganizationMemberDto> Members { get; set; }

        /// <summary>
        /// List of domains that are allowed to access models if organization has the visibility VISIBILITY_PRIVATE
        /// </summary>
        [JsonProperty("accessdomains")]
        public List<DomainDto> Accessdomains { get; set; }

        /// <summary>
        /// Visibility of organization
        /// </summary>
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }

        /// <summary>
        /// Determines if global sharing is allowed
        /// </summary>
        [JsonProperty("allow_sharing")]
        public bool? AllowSharing { get; set; }

        /// <summary>
        /// Determines if sharing with link is allowed
        /// </summary>
        [JsonProperty("allow_link_sharing")]
        public bool? AllowLinkSharing { get; set; }

        /// <summary>
        /// Determines if email is exposed 
        /// </summary>
        [JsonProperty("allow_expose_email")]
        public bool? AllowExposeEmail { get; set; }

        /// <summary>
        /// Backend systems assigned to the organization that could be used for a model
        /// </summary>
        [JsonProperty("backend_system")]
        public BackendSystemDto BackendSystem { get; set; }

        /// <summary>
        /// Determines if models are forced to use tokens
        /// </summary>
        [JsonProperty("force_require_token")]
        public bool? ForceRequireToken { get; set; }

        /// <summary>
        /// Determines if organization uses credit limitations
        /// </summary>
        [JsonProperty("limit_credit_consumption")]
        public bool LimitCreditConsumption { get; set; }

        /// <summary>
        /// Used credits (storage, API calls, processing)
        /// </summary>
        [JsonProperty("used_credits")]
        public UsedCreditsDto UsedCredits { get; set; }

        /// <summary>
        /// Id of the Auth0 connection enabled for the organization's users
        /// </summary>
        [JsonProperty("openid_provider")]
        public string OpenIdProvider { get; set; }
    }

    /// <summary>
    /// Organization as seen by an administrator. It adds only the creation and update timestamps to
    /// the member view.
    /// </summary>
    public class OrganizationAdministratorDto : OrganizationMemberDto
    {
        /// <summary>
        /// Creation timestamp
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Update timestamp
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }
    }

    /// <summary>
    /// Organization as seen by its owner. It adds a status string that this class does not
    /// constrain to any fixed set of values.
    /// </summary>
    public class OrganizationOwnerDto : OrganizationAdministratorDto
    {
        /// <summary>
        /// Status
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// OrganizationAdminDto
    /// </summary>
    public class OrganizationAdminDto : OrganizationOwnerDto
    {
        /// <summary>
        /// deleted_at
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }

        /// <summary>
        /// Chargebee customer Id
        /// </summary>
        [JsonProperty("chargebee_customer_id")]
        public string ChargebeeCustomerId { get; set; }

        /// <summary>
        /// Backend system ID
        /// </summary>
        [JsonProperty("backend_system_id")]
        public string BackendSystemId { get; set; }
    }

    /// <summary>
    /// Describes one access policy. TPerm is the permission key type used by the typed dictionary
    /// views, and TPolicy is the type of the alias. The three permission maps come over the wire
    /// with string keys, so each one has a raw underscore property for Newtonsoft.Json and a typed
    /// getter for callers.
    /// </summary>
    public class PolicyDto<TPerm, TPolicy>
    {
        /// <summary>
        /// Internal unique id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Internal type of the policy
        /// </summary>
        [JsonProperty("type")]
        public PolicyTypeEnum Type { get; set; }

        /// <summary>
        /// Alias for the policy used in enforcement process
        /// </summary>
        [JsonProperty("alias")]
        public TPolicy Alias { get; set; }

        /// <summary>
        /// Explanation of the purpose of the policy
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Role that the user must own to fulfill role-based policy
        /// </summary>
        [JsonProperty("required_role")]
        public string RequiredRole { get; set; }

        /// <summary>
        /// Internal permissions that are granted if this policy is fulfilled
        /// </summary>
        [JsonProperty("allowed_permissions")]
        public Dictionary<string, bool> _AllowedPermissions { get; set; }
        /// <summary>
        /// Typed view over the raw "allowed_permissions" map. JsonIgnore keeps it out of
        /// serialization so the wire format keeps its string keys. It has no setter, so to change
        /// the data you assign _AllowedPermissions.
        /// </summary>
        [JsonIgnore]
        public Dictionary<TPerm, bool> AllowedPermissions
        {
            // This is computed from _AllowedPermissions on every read, so each access repeats the
            // key conversion to TPerm. Read it once into a local when looping.
            get { return JsonUtils.JsonDictionaryCasting<TPerm, bool>(_AllowedPermissions); }
        }

        /// <summary>
        /// Internal permissions that are extinct if this policy is fulfilled
        /// </summary>
        [JsonProperty("denied_permissions")]
        public Dictionary<string, bool> _DeniedPermissions { get; set; }
        /// <summary>
        /// Typed view over "denied_permissions". It follows the same rule as AllowedPermissions: it
        /// is ignored by the serializer and is read-only here.
        /// </summary>
        [JsonIgnore]
        public Dictionary<TPerm, bool> DeniedPermissions
        {
            // This is rebuilt from _DeniedPermissions on each access. Changes meant to reach the
            // backend must go to _DeniedPermissions.
            get { return JsonUtils.JsonDictionaryCasting<TPerm, bool>(_DeniedPermissions); }
        }

        /// <summary>
        /// Status of all available permissions granted / denied by policy
        /// </summary>
        [JsonProperty("permissions")]
        public Dictionary<string, PermissionStatusEnum> _Permissions { get; set; }
        /// <summary>
        /// Typed view over the raw "permissions" map, whose values are PermissionStatusEnum rather
        /// than bool. JsonIgnore stops it from clashing with _Permissions, which carries the same
        /// JSON name.
        /// </summary>
        [JsonIgnore]
        public Dictionary<TPerm, PermissionStatusEnum> Permissions
        {
            // This converts the string keys of _Permissions to TPerm on every read. Editing the
            // source map changes what later reads return.
            get { return JsonUtils.JsonDictionaryCasting<TPerm, PermissionStatusEnum>(_Permissions); }
        }

        /// <summary>
        /// Minimal required features of a receiving user for policy to be fulfilled
        /// </summary>
        [JsonProperty("features_receiver")]
        public PolicyRequiredFeaturesDto FeaturesReceiver { get; set; }

        /// <summary>
        /// Minimal required features of a providing user for policy to be fulfilled
        /// </summary>
        [JsonProperty("features_provider")]
        public PolicyRequiredFeaturesDto FeaturesProvider { get; set; }
    }

    /// <summary>
    /// Wraps the list of features that a user must have for a policy to be fulfilled. PolicyDto
    /// uses it for both the receiver side and the provider side.
    /// </summary>
    public class PolicyRequiredFeaturesDto
    {
        /// <summary>
        /// List of required features that must be given
        /// </summary>
        [JsonProperty("features")]
        public List<RequiredFeatureEnum> Features { get; set; }
    }

    /// <summary>
    /// Saved state sharing policy
    /// </summary>
    public class SavedStateSharingPolicyDto
    {
        /// <summary>
        /// JSON "id" is mapped to SharingId, so the property name differs from the wire name.
        /// Renaming the property is harmless, but changing the attribute breaks deserialization.
        /// The internal setter means the value is set only by the deserializer or inside this
        /// assembly.
        /// </summary>
        [JsonProperty("id")]
        public string SharingId { get; internal set; }

        /// <summary>
        /// PolicyAlias to resolve required_role from DB
        /// </summary>
        [JsonProperty("policy_alias")]
        public PolicyAliasSavedStateEnum PolicyAlias { get; internal set; }

        /// <summary>
        /// Determines if provider fulfills policy
        /// </summary>
        [JsonProperty("provider_has_features")]
        public bool ProviderHasFeatures { get; internal set; }

        /// <summary>
        /// Determines if receiver fulfills policy
        /// </summary>
        [JsonProperty("receiver_has_features")]
        public bool ReceiverHasFeatures { get; internal set; }
    }

    /// <summary>
    /// Saved state sharing instance
    /// </summary>
    public class SavedStateSharingDto : SavedStateSharingPolicyDto
    {
        /// <summary>
        /// Saved state id
        /// </summary>
        [JsonProperty("saved_state_id")]
        public string SavedStateId { get; internal set; }

        /// <summary>
        /// User who receives the sharing
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// Saved state
        /// </summary>
        [JsonProperty("saved_state")]
        public SavedStateMinimalDto SavedState { get; internal set; }

        /// <summary>
        /// Receiver
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// Sharing provider
        /// </summary>
        [JsonProperty("provider")]
        public UserMinimalDto Provider { get; internal set; }
    }

    /// <summary>
    /// Saved state sharing
    /// </summary>
    public class SavedStateSharingGroupedByUserDto
    {
        /// <summary>
        /// User id
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// Receiver
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// List of sharing policies if model is shared with user
        /// </summary>
        [JsonProperty("policies")]
        public IEnumerable<SavedStateSharingPolicyDto> Policies { get; internal set; }
    }

    /// <summary>
    /// Minimal version of saved state dto
    /// </summary>
    public class SavedStateMinimalDto : PolicyPermissionsDto<PolicyAliasSavedStateEnum, PermissionSavedStateEnum>
    {
        /// <summary>
        /// Id of the saved state
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Id of the model
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; set; }

        /// <summary>
        /// Model
        /// </summary>
        [JsonProperty("model")]
        public ModelPublicDto Model { get; set; }

        /// <summary>
        /// Id of the image
        /// </summary>
        [JsonProperty("image_id")]
        public string ImageId { get; set; }

        /// <summary>
        /// Image
        /// </summary>
        [JsonProperty("image")]
        public ImagePublicDto Image { get; set; }
    }

    /// <summary>
    /// Public version of saved state dto
    /// </summary>
    public class SavedStatePublicDto : SavedStateMinimalDto
    {
        /// <summary>
        /// description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Id of the owner
        /// </summary>
        [JsonProperty("owner_id")]
        public string OwnerId { get; set; }

        /// <summary>
        /// owner
        /// </summary>
        [JsonProperty("owner")]
        public UserMinimalDto Owner { get; set; }

        /// <summary>
        /// Dictionary of key / value pairs, which are used as the parameter set for the interaction with the
        /// ElviDex model (i.e. the input parameter set).
        /// </summary>
        [JsonProperty("parameters")]
        public IDictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Organization
        /// </summary>
        [JsonProperty("organization")]
        public OrganizationPublicDto Organization { get; set; }
    }

    /// <summary>
    /// Saved state dto
    /// </summary>
    public class SavedStateDto : SavedStatePublicDto
    {
        /// <summary>
        /// visibility
        /// </summary>
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }

        /// <summary>
        /// True visibility hiding global sharing
        /// </summary>
        [JsonProperty("visibility_nominal")]
        public VisibilityEnum VisibilityNominal { get; set; }

        /// <summary>
        /// Creation timestamp
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Update timestamp
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        /// <summary>
        /// Saved state settings
        /// </summary>
        [JsonProperty("settings")]
        public SavedStateSettingsDto Settings { get; set; }
    }

    /// <summary>
    /// Adds no members to SavedStateDto. It serializes exactly like its base and exists as a
    /// separate type name.
    /// </summary>
    public class SavedStateAdminDto : SavedStateDto
    {

    }

    /// <summary>
    /// Settings stored with a saved state. The viewer part is left as untyped JSON, and the version
    /// is kept as a string, not parsed.
    /// </summary>
    public class SavedStateSettingsDto
    {
        /// <summary>
        /// This is a public field, not a property, but Newtonsoft.Json serializes it the same way
        /// because of the JsonProperty attribute. It is kept as a raw JObject, so viewer settings
        /// of any shape pass through unchanged without a fixed schema.
        /// </summary>
        [JsonProperty("viewer_settings")]
        public JObject ViewerSettings;

        /// <summary>
        /// The version of the saved state's scene.
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }
    }

    /// <summary>
    /// Lists the features that were missing when a policy was denied. It is used as the value type
    /// of PolicyPermissionsDto.PoliciesDeniedContext, where each entry is keyed by a policy given
    /// as a string. The setters are internal, so only deserialization fills these lists.
    /// </summary>
    public class PoliciesDeniedContext
    {
        /// <summary>
        /// List of features that provider is missing to fulfill policy
        /// </summary>
        [JsonProperty("provider_missing_features")]
        public List<RequiredFeatureEnum> ProviderMissingFeatures { get; internal set; }

        /// <summary>
        /// List of features that receiver is missing to fulfill policy
        /// </summary>
        [JsonProperty("receiver_missing_features")]
        public List<RequiredFeatureEnum> ReceiverMissingFeatures { get; internal set; }
    }

    /// <summary>
    /// Base for DTOs that report the policy outcome for the current caller. Tpolicy is the alias
    /// enum and Tpermission is the permission enum of the resource kind. The setters are internal,
    /// but Newtonsoft.Json can still fill them because each property carries JsonProperty. Outside
    /// code therefore reads these values and does not set them.
    /// </summary>
    public class PolicyPermissionsDto<Tpolicy, Tpermission>
    {
        /// <summary>
        /// Granted policies
        /// </summary>
        [JsonProperty("policies_granted")]
        public List<Tpolicy> PoliciesGranted { get; internal set; }

        /// <summary>
        /// Denied policies
        /// </summary>
        [JsonProperty("policies_denied")]
        public List<Tpolicy> PoliciesDenied { get; internal set; }

        /// <summary>
        /// Combined list of permissions regardless if policy allow or deny it
        /// </summary>
        [JsonProperty("permissions")]
        public List<Tpermission> Permissions { get; internal set; }

        /// <summary>
        /// Denied Context if missing features from policies
        /// </summary>
        [JsonProperty("policies_denied_context")]
        public Dictionary<string, PoliciesDeniedContext> PoliciesDeniedContext { get; internal set; }
    }


    /// <summary>
    /// Model sharing policy
    /// </summary>
    public class ModelSharingPolicyDto
    {
        /// <summary>
        /// JSON "id" holds the id of the sharing record, not the model. The model id is in
        /// ModelSharingDto.ModelId. The setter is internal, as on the rest of this response type.
        /// </summary>
        [JsonProperty("id")]
        public string SharingId { get; internal set; }

        /// <summary>
        /// PolicyAlias to resolve required_role from DB
        /// </summary>
        [JsonProperty("policy_alias")]
        public PolicyAliasModelEnum PolicyAlias { get; internal set; }

        /// <summary>
        /// Determines if provider fulfills policy
        /// </summary>
        [JsonProperty("provider_has_features")]
        public bool ProviderHasFeatures { get; internal set; }

        /// <summary>
        /// Determines if receiver fulfills policy
        /// </summary>
        [JsonProperty("receiver_has_features")]
        public bool ReceiverHasFeatures { get; internal set; }
    }

    /// <summary>
    /// Model sharing instance
    /// </summary>
    public class ModelSharingDto : ModelSharingPolicyDto
    {
        /// <summary>
        /// Model that has been shared from provider to receiver
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; internal set; }

        /// <summary>
        /// User who receives the sharing
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// Model
        /// </summary>
        [JsonProperty("model")]
        public ModelBaseDto Model { get; internal set; }

        /// <summary>
        /// Receiver
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// Sharing provider
        /// </summary>
        [JsonProperty("provider")]
        public UserMinimalDto Provider { get; internal set; }
    }

    /// <summary>
    /// Model sharing
    /// </summary>
    public class ModelSharingGroupedByUserDto
    {
        /// <summary>
        /// Receiver user id
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// Receiver
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// List of sharing policies if model is shared with user
        /// </summary>
        [JsonProperty("policies")]
        public IEnumerable<ModelSharingPolicyDto> Policies { get; internal set; }
    }

    /// <summary>
    /// Create model sharing with one policy
    /// </summary>
    public class ModelSharingCreateDto
    {
        /// <summary>
        /// Model id
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; set; }

        /// <summary>
        /// Receiver id
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// Policy alias
        /// </summary>
        [JsonProperty("policy_alias")]
        public PolicyAliasModelEnum PolicyAlias { get; set; }
    }

    /// <summary>
    /// Create model sharing with multiple policies
    /// </summary>
    public class ModelSharingMuliplePoliciesCreateDto
    {
        /// <summary>
        /// Model id
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; set; }

        /// <summary>
        /// Receiver id
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// List of policy alias
        /// </summary>
        [JsonProperty("policy_aliases")]
        public List<PolicyAliasModelEnum> PolicyAliases { get; set; }
    }

    /// <summary>
    /// Create operation
    /// </summary>
    public class ModelCreateDto
    {
        /// <summary>
        /// title
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Name of the 3d file asset
        /// </summary>
        [JsonProperty("filename")]
        public string Filename { get; set; }

        /// <summary>
        /// Type of the file format (.3dm or .gh)
        /// </summary>
        [JsonProperty("ftype")]
        public ModelFileTypeEnum FileType { get; set; }

        /// <summary>
        /// description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// tags
        /// </summary>
        [JsonProperty("tags")]
        public List<string> Tags { get; set; }

        /// <summary>
        /// accessdomains
        /// </summary>
        [JsonProperty("accessdomains")]
        public List<string> Accessdomains { get; set; }

        /// <summary>
        /// visibility
        /// </summary>
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }

        /// <summary>
        /// use_global_accessdomains
        /// </summary>
        [JsonProperty("use_global_accessdomains")]
        public bool UseGlobalAccessdomains { get; set; }

        /// <summary>
        /// backendaccess
        /// </summary>
        [JsonProperty("backendaccess")]
        public bool Backendaccess { get; set; }

        /// <summary>
        /// require_token
        /// </summary>
        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }
    }

    /// <summary>
    /// Patch operation
    /// </summary>
    public class ModelPatchDto
    {
        /// <summary>
        /// title
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Name of the 3d file asset
        /// </summary>
        [JsonProperty("filename")]
        public string Filename { get; set; }

        /// <summary>
        /// description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// tags
        /// </summary>
        [JsonProperty("tags")]
        public List<string> Tags { get; set; }

        /// <summary>
        /// accessdomains
        /// </summary>
        [JsonProperty("accessdomains")]
        public List<string> Accessdomains { get; set; }

        /// <summary>
        /// visibility
        /// </summary>
        [JsonProperty("visibility")]
        public VisibilityEnum? Visibility { get; set; }

        /// <summary>
        /// use_global_accessdomains
        /// </summary>
        [JsonProperty("use_global_accessdomains")]
        public bool? UseGlobalAccessdomains { get; set; }

        /// <summary>
        /// backendaccess
        /// </summary>
        [JsonProperty("backendaccess")]
        public bool? Backendaccess { get; set; }

        /// <summary>
        /// decoration
        /// </summary>
        [JsonProperty("decoration")]
        public List<string> Decoration { get; set; }

        /// <summary>
        /// status
        /// </summary>
        [JsonProperty("status")]
        public ModelStatusEnum? Status { get; set; }

        /// <summary>
        /// link sharing
        /// </summary>
        [JsonProperty("link_sharing")]
        public bool? LinkSharing { get; set; }

        /// <summary>
        /// Alias slug for new url resource access
        /// </summary>
        [JsonProperty("slug")]
        public string Slug { get; set; }

        /// <summary>
        /// require_token
        /// </summary>
        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }
    }

    /// <summary>
    /// Patch admin operation (super Admin)
    /// </summary>
    public class ModelPatchAdminDto : ModelPatchDto
    {
        /// <summary>
        /// featured
        /// </summary>
        [JsonProperty("featured")]
        public bool? Featured { get; set; }


        /// <summary>
        /// user_id
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }


        /// <summary>
        /// backend_system_id
        /// </summary>
        [JsonProperty("backend_system_id")]
        public string BackendSystemId { get; set; }
    }

    /// <summary>
    /// Dto to create an sapi token
    /// </summary>
    public class ModelTokenCreateDto
    {
        /// <summary>
        /// Id of the model, which should be accessible by the token
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Array of ids of models, which should be accessible by the token
        /// </summary>
        [JsonProperty("ids")]
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Scope of the operation
        /// </summary>
        [JsonProperty("scope")]
        public List<ModelTokenScopeEnum> Scope { get; set; }

        /// <summary>
        /// Lifetime of the token
        /// </summary>
        [JsonProperty("lifetime")]
        public int? Lifetime { get; set; }
    }

    /// <summary>
    /// Create bookmark dto
    /// </summary>
    public class BookmarkCreateDto
    {
        /// <summary>
        /// Model id
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; set; }
    }

    /// <summary>
    /// BackendSystemDto
    /// </summary>
    public class BackendSystemDto
    {
        /// <summary>
        /// Internal unique id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// API URL for model management
        /// </summary>
        [JsonProperty("model_mgmt_url")]
        public string ModelMgmtUrl { get; set; }

        /// <summary>
        /// API URL for model view access after token authorization
        /// (see elvidexviewermanagerequest tool)
        /// </summary>
        [JsonProperty("model_view_url")]
        public string ModelViewUrl { get; set; }

        /// <summary>
        /// Label
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; set; }

        /// <summary>
        /// Descriptive text
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Backend system admin dto
    /// </summary>
    public class BackendSystemAdminDto : BackendSystemDto
    {
        /// <summary>
        /// Username for model view API, basic auth
        /// </summary>
        [JsonProperty("model_view_user")]
        public string ModelViewUser { get; set; }

        /// <summary>
        /// Password for model view API, basic auth
        /// </summary>
        [JsonProperty("model_view_pass")]
        public string ModelViewPass { get; set; }

        /// <summary>
        /// Username for model management API, basic auth
        /// </summary>
        [JsonProperty("model_mgmt_user")]
        public string ModelMgmtUser { get; set; }

        /// <summary>
        /// Password for model management API, basic auth
        /// </summary>
        [JsonProperty("model_mgmt_pass")]
        public string ModelMgmtPass { get; set; }

        /// <summary>
        /// Determines if backend instance is used by default if organization has no special backends assigned
        /// </summary>
        [JsonProperty("use_by_default")]
        public bool UseByDefault { get; set; }

        /// <summary>
        /// Determines if backend system is intended to use in production purposes
        /// </summary>
        [JsonProperty("is_production")]
        public bool IsProduction { get; set; }

        /// <summary>
        /// Creation timestamp
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Update timestamp
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        /// <summary>
        /// deleted_at
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }

        /// <summary>
        /// Maximum backend computation time in seconds.
        /// If the backend is allowed to run the models unlimited long, null will be returned.
        /// </summary>
        [JsonProperty("max_max_comp_time")]
        public int? MaxMaxCompTime { get; set; }

        /// <summary>
        /// Maximum number of backend SSC instances loaded at one time.
        /// If the backend is allowed to load an unlimited number of models, null will be returned.
        /// </summary>
        [JsonProperty("max_num_loaded_max")]
        public int? MaxNumLoadedMax { get; set; }
    }

    /// <summary>
    /// Bookmark dto
    /// </summary>
    public class BookmarkDto
    {
        /// <summary>
        /// Determines if model is bookmarked
        /// </summary>
        [JsonProperty("bookmarked")]
        public bool Bookmarked { get; set; }
    }

}
