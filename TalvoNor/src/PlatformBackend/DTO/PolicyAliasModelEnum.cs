/*
 * Lists the named policies that can govern access to a model. Unlike the permission enums, the
 * EnumMember strings here are PascalCase and match the member names exactly. Names start with a
 * subject prefix (Admin, OrgManager, OrgMember, Owned, PrivateLinkShared, Public or Shared), then
 * ModelPolicy, then an optional capability suffix such as View, Export or AnalyticsSession. The
 * type is bound to PolicyAliasModelEnumConverter for Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy alias model enum.
    ///
    [JsonConverter(typeof(PolicyAliasModelEnumConverter))]
    public enum PolicyAliasModelEnum
    {
        /// <summary>
        /// Unknown is value 0 and has no string, so a model policy field holds it until one is
        /// assigned.
        /// </summary>
        Unknown,
        /// <summary>
        /// AdminModelPolicy is the only member with no capability suffix.
        /// </summary>
        [EnumMember(Value = "AdminModelPolicy")] AdminModelPolicy,
        /// <summary>
        /// The OrgManager group starts at implicit value 2, with ten suffixes in alphabetical order
        /// from AnalyticsComputation to View.
        /// </summary>
        [EnumMember(Value = "OrgManagerModelPolicyAnalyticsComputation")] OrgManagerModelPolicyAnalyticsComputation,
        [EnumMember(Value = "OrgManagerModelPolicyAnalyticsSession")] OrgManagerModelPolicyAnalyticsSession,
        [EnumMember(Value = "OrgManagerModelPolicyBackendApi")] OrgManagerModelPolicyBackendApi,
        [EnumMember(Value = "OrgManagerModelPolicyDesktopClients")] OrgManagerModelPolicyDesktopClients,
        [EnumMember(Value = "OrgManagerModelPolicyDirectEmbedding")] OrgManagerModelPolicyDirectEmbedding,
        [EnumMember(Value = "OrgManagerModelPolicyExport")] OrgManagerModelPolicyExport,
        [EnumMember(Value = "OrgManagerModelPolicyIframeEmbedding")] OrgManagerModelPolicyIframeEmbedding,
        [EnumMember(Value = "OrgManagerModelPolicySavedStates")] OrgManagerModelPolicySavedStates,
        [EnumMember(Value = "OrgManagerModelPolicyUnlistedModels")] OrgManagerModelPolicyUnlistedModels,
        [EnumMember(Value = "OrgManagerModelPolicyView")] OrgManagerModelPolicyView,
        /// <summary>
        /// The OrgMember entries cover only Export and View, a narrower set than the OrgManager
        /// entries above.
        /// </summary>
        [EnumMember(Value = "OrgMemberModelPolicyExport")] OrgMemberModelPolicyExport,
        [EnumMember(Value = "OrgMemberModelPolicyView")] OrgMemberModelPolicyView,
        /// <summary>
        /// The Owned group repeats the same ten suffixes as OrgManager in the same order, taking
        /// values 14 through 23.
        /// </summary>
        [EnumMember(Value = "OwnedModelPolicyAnalyticsComputation")] OwnedModelPolicyAnalyticsComputation,
        [EnumMember(Value = "OwnedModelPolicyAnalyticsSession")] OwnedModelPolicyAnalyticsSession,
        [EnumMember(Value = "OwnedModelPolicyBackendApi")] OwnedModelPolicyBackendApi,
        [EnumMember(Value = "OwnedModelPolicyDesktopClients")] OwnedModelPolicyDesktopClients,
        [EnumMember(Value = "OwnedModelPolicyDirectEmbedding")] OwnedModelPolicyDirectEmbedding,
        [EnumMember(Value = "OwnedModelPolicyExport")] OwnedModelPolicyExport,
        [EnumMember(Value = "OwnedModelPolicyIframeEmbedding")] OwnedModelPolicyIframeEmbedding,
        [EnumMember(Value = "OwnedModelPolicySavedStates")] OwnedModelPolicySavedStates,
        [EnumMember(Value = "OwnedModelPolicyUnlistedModels")] OwnedModelPolicyUnlistedModels,
        [EnumMember(Value = "OwnedModelPolicyView")] OwnedModelPolicyView,
        /// <summary>
        /// PrivateLinkShared and Public each have only Export and View.
        /// </summary>
        [EnumMember(Value = "PrivateLinkSharedModelPolicyExport")] PrivateLinkSharedModelPolicyExport,
        [EnumMember(Value = "PrivateLinkSharedModelPolicyView")] PrivateLinkSharedModelPolicyView,
        [EnumMember(Value = "PublicModelPolicyExport")] PublicModelPolicyExport,
        [EnumMember(Value = "PublicModelPolicyView")] PublicModelPolicyView,
        /// <summary>
        /// The Shared group has the ten Owned suffixes plus Query, placed between IframeEmbedding
        /// and SavedStates. SharedModelPolicyQuery is the only Query entry in the enum.
        /// </summary>
        [EnumMember(Value = "SharedModelPolicyAnalyticsComputation")] SharedModelPolicyAnalyticsComputation,
        [EnumMember(Value = "SharedModelPolicyAnalyticsSession")] SharedModelPolicyAnalyticsSession,
        [EnumMember(Value = "SharedModelPolicyBackendApi")] SharedModelPolicyBackendApi,
        [EnumMember(Value = "SharedModelPolicyDesktopClients")] SharedModelPolicyDesktopClients,
        [EnumMember(Value = "SharedModelPolicyDirectEmbedding")] SharedModelPolicyDirectEmbedding,
        [EnumMember(Value = "SharedModelPolicyExport")] SharedModelPolicyExport,
        [EnumMember(Value = "SharedModelPolicyIframeEmbedding")] SharedModelPolicyIframeEmbedding,
        [EnumMember(Value = "SharedModelPolicyQuery")] SharedModelPolicyQuery,
        [EnumMember(Value = "SharedModelPolicySavedStates")] SharedModelPolicySavedStates,
        [EnumMember(Value = "SharedModelPolicyUnlistedModels")] SharedModelPolicyUnlistedModels,
        /// <summary>
        /// SharedModelPolicyView is last with implicit value 38, since members are numbered in
        /// order from Unknown at 0.
        /// </summary>
        [EnumMember(Value = "SharedModelPolicyView")] SharedModelPolicyView,
    }
}
