/*
 * Declares the resource interfaces of the platform client. Most of them combine the generic get,
 * query, create, patch and delete actions, fixing for each action the resource DTO, the embeddable
 * enums, the filter type and the request DTOs, and then add routes of their own. IBookmarkApi,
 * IPolicyApi and ITokenApi take no generic action at all. Others leave some actions out:
 * IApiTokenApi and IOrganizationApi declare their own Create instead of ICreateAction, and ITagApi
 * has only get, query and delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// The resource APIs of <see cref="IPlatformClient"/>: the generic actions of each resource class
    /// plus its own routes.
    /// </summary>
    public interface IApiTokenApi :
        IGetAction<ApiTokenDto, ApiTokenGetEmbeddableFields>,
        IQueryAction<ApiTokenDto, ApiTokenQueryEmbeddableFields, ApiTokenQuery>,
        IPatchAction<ApiTokenDto, ApiTokenPatchDto>,
        IDeleteAction
    {
        /// <summary>
        /// Declared here because IApiTokenApi takes no ICreateAction. The reply carries
        /// ApiTokenWithSecretDto rather than the ApiTokenDto that get, query and patch return.
        /// </summary>
        Task<CreateResponseDto<ApiTokenWithSecretDto>> Create(ApiTokenCreateDto param);
    }

    public interface IBackendsystemApi :
        IGetAction<BackendSystemAdminDto, BackendSystemGetEmbeddableFields>,
        IQueryAction<BackendSystemAdminDto, BackendSystemQueryEmbeddableFields, BackendSystemQuery>,
        ICreateAction<BackendSystemAdminDto, BackendSystemCreateDto>,
        IPatchAction<BackendSystemAdminDto, BackendSystemPatchDto>,
        IDeleteAction
    {
        /// <summary>
        /// The scopes are plain strings here, unlike the ModelTokenScopeEnum values taken by
        /// ITokenApi.Create.
        /// </summary>
        Task<CreateResponseDto<BackendSystemTokenDto>> CreateToken(string backendSystemId, IEnumerable<string> scopes);
    }

    /// <summary>
    /// Both calls take only a model id and return a bool, not a response DTO.
    /// </summary>
    public interface IBookmarkApi
    {
        Task<bool> CreateBookmarkForModel(string modelId);
        Task<bool> DeleteBookmarkForModel(string modelId);
    }

    public interface IDocumentApi :
        IGetAction<DocumentDto, DocumentGetEmbeddableFields>,
        IQueryAction<DocumentDto, DocumentQueryEmbeddableFields, DocumentQuery>,
        ICreateAction<DocumentDto, DocumentCreateDto>,
        IDeleteAction
    {
        /// <summary>
        /// Every filter argument is optional and null by default. The reply wraps a list of
        /// DocumentUserDto rather than DocumentDto.
        /// </summary>
        Task<GetResponseDto<List<DocumentUserDto>>> List(string type = null, bool? requires_acceptance = null,
            bool? active = null, bool? account_owner = null);

        /// <summary>
        /// This overload takes one sorter and one filter, and its strictLimit defaults to false,
        /// while the inherited query overloads default strict_limit to true.
        /// </summary>
        Task<QueryResponseDto<DocumentDto>> Query(int limit = 10, bool strictLimit = false, string offset = null,
            ISorter sorter = null, IQueryCollection filter = null);
    }

    /// <summary>
    /// Adds nothing beyond the generic actions; create and patch take DomainCreateDto and
    /// DomainPatchDto.
    /// </summary>
    public interface IDomainApi :
        IGetAction<DomainDto, DomainGetEmbeddableFields>,
        IQueryAction<DomainDto, DomainQueryEmbeddableFields, DomainQuery>,
        ICreateAction<DomainDto, DomainCreateDto>,
        IPatchAction<DomainDto, DomainPatchDto>,
        IDeleteAction
    { }

    public interface IImageApi :
        IGetAction<ImageDto, ImageGetEmbeddableFields>,
        IQueryAction<ImageDto, ImageQueryEmbeddableFields, ImageQuery>,
        ICreateAction<ImageDto, ImageCreateDto>,
        IDeleteAction
    { }

    /// <summary>
    /// Patch reuses ModelSharingCreateDto as its body, so create and patch take the same type.
    /// </summary>
    public interface IModelSharingApi :
        IGetAction<ModelSharingDto, ModelSharingGetEmbeddableFields>,
        IQueryAction<ModelSharingDto, ModelSharingQueryEmbeddableFields, ModelSharingQuery>,
        ICreateAction<ModelSharingDto, ModelSharingCreateDto>,
        IPatchAction<ModelSharingDto, ModelSharingCreateDto>,
        IDeleteAction
    {
        /// <summary>
        /// Sharing one policy returns the ModelSharingDto itself, and the plural form takes a
        /// sequence of aliases and returns a sequence. Each revoke call returns a bool.
        /// </summary>
        Task<ModelSharingDto> ShareModelPolicyWithUser(string modelId, string userId, PolicyAliasModelEnum policyAlias);
        Task<IEnumerable<ModelSharingDto>> ShareModelPoliciesWithUser(string modelId, string userId, IEnumerable<PolicyAliasModelEnum> policy_aliases);
        Task<bool> RevokeSharedModelPolicyFromUser(string modelId, string userId, PolicyAliasModelEnum policyAlias);
        Task<bool> RevokeModelSharingRelationship(string sharingId);
        Task<List<ModelSharingDto>> GetModelSharingRelationShips(string modelId, string userId);
        /// <summary>
        /// The by-model and by-user queries default strictLimit to false and take no filters,
        /// sorters or embedded fields.
        /// </summary>
        Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByModel(string modelId, int limit = 10, bool strictLimit = false, string offset = null);
        Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByUser(string userId, int limit = 10, bool strictLimit = false, string offset = null);
        /// <summary>
        /// The argument is named model_id in snake case, unlike the modelId of the other methods,
        /// and named arguments must use it as written.
        /// </summary>
        Task<GetResponseDto<IEnumerable<ModelSharingGroupedByUserDto>>> GetGroupedByUser(string model_id);
    }

    /// <summary>
    /// The resource type is NotificationDto, and the filter type is object, which meets the new()
    /// constraint of IQueryAction.
    /// </summary>
    public interface IModelTransferApi :
        IGetAction<NotificationDto, ModelTransferGetEmbeddableFields>,
        IQueryAction<NotificationDto, ModelTransferQueryEmbeddableFields, object>,
        ICreateAction<NotificationDto, ModelTransferCreateDto>,
        IDeleteAction
    {
        Task<CreateResponseDto<EmptyResponseDto>> Accept(string modelId);
        /// <summary>
        /// Beside the inherited Create(ModelTransferCreateDto), this overload also takes the model
        /// id.
        /// </summary>
        Task<CreateResponseDto<NotificationDto>> Create(string modelId, ModelTransferCreateDto dto);
        Task<CreateResponseDto<EmptyResponseDto>> Deny(string modelId);
        /// <summary>
        /// This parameterless Get sits beside the inherited Get(string id, ...) and returns a list
        /// instead of one resource.
        /// </summary>
        Task<GetResponseDto<List<NotificationDto>>> Get();
    }

    public interface INotificationApi :
        IGetAction<NotificationDto, NotificationGetEmbeddableFields>,
        IQueryAction<NotificationDto, NotificationQueryEmbeddableFields, NotificationQuery>,
        ICreateAction<NotificationDto, NotificationCreateDto>,
        IPatchAction<NotificationDto, NotificationPatchDto>,
        IDeleteAction
    {
        /// <summary>
        /// Returns a PostResponseDto that carries no resource.
        /// </summary>
        Task<PostResponseDto> MarkAllAsRead();
        /// <summary>
        /// NotificationsSummaryEmbeddableFields has no members, so Summary() with an empty embed
        /// array is the only call that can be written without a cast.
        /// </summary>
        Task<GetResponseDto<NotificationSummaryDto>> Summary(params NotificationsSummaryEmbeddableFields[] embed);
    }

    public interface IOpenIdProviderApi :
        IGetAction<OpenIdProviderDto, OpenIdProviderGetEmbeddableFields>,
        IQueryAction<OpenIdProviderDto, OpenIdProviderQueryEmbeddableFields, OpenIdProviderQuery>,
        ICreateAction<OpenIdProviderDto, OpenIdProviderCreateDto>,
        IPatchAction<OpenIdProviderDto, OpenIdProviderPatchDto>,
        IDeleteAction
    { }

    /// <summary>
    /// Offers only query; these analytics cannot be fetched by id, created, patched or deleted
    /// here.
    /// </summary>
    public interface IOrganizationAnalyticsApi :
        IQueryAction<OrganizationModelSessionAnalyticsPerTimestampDto, OrganizationAnalyticsQueryEmbeddableFields, OrganizationAnalyticsQuery>
    { }

    /// <summary>
    /// Get, query and patch work on OrganizationPublicDto, while Create returns
    /// OrganizationOwnerDto. Patch takes the administrator DTO, and OrganizationPatchOwnerDto
    /// derives from it, so the generic Patch&lt;OrganizationPublicDto,
    /// OrganizationPatchOwnerDto&gt; meets the constraints.
    /// </summary>
    public interface IOrganizationApi :
        IGetAction<OrganizationPublicDto, OrganizationGetEmbeddableFields>,
        IQueryAction<OrganizationPublicDto, OrganizationQueryEmbeddableFields, OrganizationQuery>,
        IPatchAction<OrganizationPublicDto, OrganizationPatchAdministratorDto>,
        IDeleteAction
    {
        Task<CreateResponseDto<OrganizationOwnerDto>> Create(OrganizationCreateDto data);
        /// <summary>
        /// Addresses a member by both the organization id and the user id, and returns the member
        /// as UserOrganizationMemberDto.
        /// </summary>
        Task<PatchResponseDto<UserOrganizationMemberDto>> PatchMember(string id, string user_id, OrganizationPatchMemberDto data);
        Task<PostResponseDto> InvitationByEmail(string organization_id, string email);
        /// <summary>
        /// Invitations are NotificationDto values. Creating, deleting and listing them are keyed by
        /// organization and receiver, while accepting and denying take only the organization id.
        /// </summary>
        Task<CreateResponseDto<NotificationDto>> CreateOrganizationInvitation(string organization_id, string receiver_id);
        Task<DeleteResponseDto> DeleteOrganizationInvitation(string organization_id, string receiver_id);
        Task<GetResponseDto<IEnumerable<NotificationDto>>> GetOrganizationInvitations(string organization_id);
        Task<PostResponseDto> AcceptOrganizationInvitation(string organization_id);
        Task<PostResponseDto> DenyOrganizationInvitation(string organization_id);
    }

    /// <summary>
    /// Not built from the generic actions. The permission and policy types are type arguments of
    /// each call, so one interface serves every PolicyDto shape.
    /// </summary>
    public interface IPolicyApi
    {
        Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(string id_or_alias);
        /// <summary>
        /// This overload takes a model policy alias enum instead of an id or alias string.
        /// </summary>
        Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(PolicyAliasModelEnum alias);
        /// <summary>
        /// Unlike IQueryAction, sorters come before filters in the parameter list, and strictLimit
        /// defaults to false, so positional calls must follow this order.
        /// </summary>
        Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(int limit = 10, bool strictLimit = false,
            string offset = null, IEnumerable<ISorter> sorters = null, IEnumerable<IQueryCollection> filters = null);
        Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(IQueryBody<PolicyQueryEmbeddableFields, PolicyQuery> body);
    }

    /// <summary>
    /// Has no patch action; sharing relationships are created, read, queried or deleted only.
    /// </summary>
    public interface ISavedStateSharingApi :
        IGetAction<SavedStateSharingDto, SavedStateSharingGetEmbeddableFields>,
        IQueryAction<SavedStateSharingDto, SavedStateSharingQueryEmbeddableFields, SavedStateSharingQuery>,
        ICreateAction<SavedStateSharingDto, SavedStateSharingCreateDto>,
        IDeleteAction
    {
        Task<SavedStateSharingDto> ShareSavedStatePolicyWithUser(string savedStateId, string userId, PolicyAliasSavedStateEnum policyAlias);
        /// <summary>
        /// The plural form uses snake_case argument names, unlike its singular neighbour, and named
        /// arguments must use them as written.
        /// </summary>
        Task<IEnumerable<SavedStateSharingDto>> ShareSavedStatePoliciesWithUser(string saved_state_id, string user_id, IEnumerable<PolicyAliasSavedStateEnum> policy_aliases);
        Task<bool> RevokeSharedSavedStatePolicyFromUser(string savedStateId, string userId, PolicyAliasSavedStateEnum policyAlias);
        Task<bool> RevokeSavedStateSharingRelationship(string sharingId);
        Task<List<SavedStateSharingDto>> GetSavedStateSharingRelationShips(string savedStateId, string userId);
        Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsBySavedState(string savedStateId, int limit = 10, bool strictLimit = false, string offset = null);
        Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsByUser(string userId, int limit = 10, bool strictLimit = false, string offset = null);
        /// <summary>
        /// filters is a params array after four optional arguments, so passing filters positionally
        /// needs all four first, for example (10, false, null, null, f1, f2).
        /// </summary>
        Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShips(int limit = 10, bool strictLimit = false, string offset = null, ISorter sorter = null, params IQueryCollection[] filters);
        Task<GetResponseDto<IEnumerable<SavedStateSharingGroupedByUserDto>>> GetGroupedByUser(string saved_state_id);
    }

    /// <summary>
    /// Tags can be read, queried and deleted, but not created or patched, through this interface.
    /// </summary>
    public interface ITagApi :
        IGetAction<TagDto, TagGetEmbeddableFields>,
        IQueryAction<TagDto, TagQueryEmbeddableFields, TagQuery>,
        IDeleteAction
    { }

    /// <summary>
    /// Takes no generic action; Create is overloaded on a single model id or a sequence of model
    /// ids.
    /// </summary>
    public interface ITokenApi
    {
        /// <summary>
        /// lifetime is a nullable int that is null by default; this signature does not fix its
        /// unit.
        /// </summary>
        Task<CreateResponseDto<ModelTokenDto>> Create(string modelId, IEnumerable<ModelTokenScopeEnum> scopes, int? lifetime = null);
        Task<CreateResponseDto<ModelTokenDto>> Create(IEnumerable<string> modelIds, IEnumerable<ModelTokenScopeEnum> scopes, int? lifetime = null);
    }
}
