/*
 * Defines the organization filters, and an API class that adds member, invitation and creation
 * calls to the generic resource operations. Each method builds a path under the organization
 * prefix from its id arguments and sends it through the shared PlatformHttpClient, with a JSON
 * body, an empty body, or none. Invitations are created or deleted per receiver, sent by email,
 * and listed per organization, while accept and deny take only the organization id. Most
 * OrganizationQuery filters have getters only, so callers can set only the three time filters.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    #region Queries

    /// <summary>
    /// Organization query options
    /// </summary>
    public class OrganizationQuery : Queriable<OrganizationQuery>
    {
        /// <summary>
        /// Filter by organization id (uuid)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("uuid")]
        public string Id { get; }

        /// <summary>
        /// Filter by name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        /// Filter by slug
        /// </summary>
        [Newtonsoft.Json.JsonProperty("slug")]
        public string Slug { get; }

        /// <summary>
        /// Filter by description
        /// </summary>
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; }

        /// <summary>
        /// Filter by website
        /// </summary>
        [Newtonsoft.Json.JsonProperty("website")]
        public string Website { get; }

        /// <summary>
        /// Filter by visiblity
        /// </summary>
        [Newtonsoft.Json.JsonProperty("visibility")]
        public VisibilityFilterEnum Visibility { get; }

        /// <summary>
        /// Filter by creation time
        /// </summary>
        [Newtonsoft.Json.JsonProperty("created_at")]
        public int? CreatedAt { get; set; }

        /// <summary>
        /// Filter by last update time
        /// </summary>
        [Newtonsoft.Json.JsonProperty("updated_at")]
        public int? UpdatedAt { get; set; }

        /// <summary>
        /// Filter by deletion time
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deleted_at")]
        public int? DeletedAt { get; set; }

    }
    #endregion

    /// <summary>
    /// Reads return the public organization DTO, while patches use the administrator patch DTO.
    /// </summary>
    internal class OrganizationApi
            : BaseResourceApi<OrganizationPublicDto, OrganizationGetEmbeddableFields, OrganizationQueryEmbeddableFields,
                OrganizationQuery, OrganizationCreateDto, OrganizationPatchAdministratorDto>,
            IOrganizationApi
    {
        public OrganizationApi(PlatformHttpClient client) : base (client) { }

        protected override string ResourcePrefix() { return "organizations"; }

        /// <summary>
        /// Patch organization member subscription
        /// </summary>
        /// <param name="id">The ID of the organization.</param>
        /// <param name="user_id">The ID of the member (user).</param>
        /// <param name="data">Organization member patch data</param>
        /// <returns>Patch response with UserOrganizationMember</returns>
        public Task<PatchResponseDto<UserOrganizationMemberDto>> PatchMember(string id, string user_id,
            OrganizationPatchMemberDto data)
        {
            // The path nests the member under the organization as {id}/user/{user_id}, and the
            // member patch DTO is serialized as the JSON body.
            return this.Client.GenericPlatformPatchRequest<
                UserOrganizationMemberDto,
                OrganizationPatchMemberDto>(
                MakeResourcePath($"{id}/user/{user_id}"),
                new HttpTransmittableJson<OrganizationPatchMemberDto>(data));
        }

        /// <summary>
        /// This explicit interface implementation calls the generic base Create with
        /// OrganizationOwnerDto as the response type, so Create through IOrganizationApi returns
        /// the owner view and not the public DTO.
        /// </summary>
        Task<CreateResponseDto<OrganizationOwnerDto>> IOrganizationApi.Create(OrganizationCreateDto data)
        {
            return base.Create<OrganizationOwnerDto, OrganizationCreateDto>(data);
        }

        /// <summary>
        /// Invites by address rather than by user id, and the post response carries no typed
        /// payload.
        /// </summary>
        public Task<PostResponseDto> InvitationByEmail(string organization_id, string email)
        {
            // The one-entry dictionary is serialized as a JSON object whose only key is "email".
            var jsonWrapper = new HttpTransmittableJson<object>(
                new Dictionary<string, string>
                {
                    { "email", email }
                }
            );

            return this.Client.GenericPlatformPostRequest(
                MakeResourcePath($"{organization_id}/invitation_by_email"),
                jsonWrapper);
        }

        /// <summary>
        /// Invites a known user: the receiver id goes in the path, the body is empty, and the
        /// created invitation comes back as a notification.
        /// </summary>
        public Task<CreateResponseDto<NotificationDto>> CreateOrganizationInvitation(string organization_id, string receiver_id) 
        {
            return this.Client.GenericPlatformCreateRequest<NotificationDto, object>(
                MakeResourcePath($"{organization_id}/invitation/{receiver_id}"),
                new HttpTransmittableEmpty());
        } 

        /// <summary>
        /// Uses the same {organization_id}/invitation/{receiver_id} path as creation, so a single
        /// path addresses one invitation for both create and delete.
        /// </summary>
        public Task<DeleteResponseDto> DeleteOrganizationInvitation(string organization_id, string receiver_id) 
        {
            return this.Client.GenericPlatformDeleteRequest(MakeResourcePath($"{organization_id}/invitation/{receiver_id}"));
        }

        /// <summary>
        /// Lists the organization's invitations on the collection path, without a receiver segment.
        /// </summary>
        public Task<GetResponseDto<IEnumerable<NotificationDto>>> GetOrganizationInvitations(string organization_id) 
        {
            return Client.GenericPlatformGetRequest<IEnumerable<NotificationDto>>(MakeResourcePath($"{organization_id}/invitation"));
        }

        /// <summary>
        /// Accept and deny name only the organization, and the request carries no user id.
        /// </summary>
        public Task<PostResponseDto> AcceptOrganizationInvitation(string organization_id) 
        {
            return this.Client.GenericPlatformPostRequest(MakeResourcePath($"{organization_id}/invitation_accept"));
        }

        public Task<PostResponseDto> DenyOrganizationInvitation(string organization_id) 
        {
            return this.Client.GenericPlatformPostRequest(MakeResourcePath($"{organization_id}/invitation_deny"));
        }
    }
}
