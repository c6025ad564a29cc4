/*
 * Grants, lists, queries and revokes per-policy sharing of a saved state with a user through the
 * platform backend. Share calls post a create DTO and return only the response data. Revoking by
 * policy first loads the relationships between the saved state and the user, selects the first one
 * whose alias matches and deletes it by sharing id. The query methods either scope results by
 * route and send paging alone, or query the whole resource with an optional single sorter and any
 * number of filters.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client;

namespace ElviDex.SDK.PlatformBackend
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;
  using System.Threading.Tasks;
  using Client;
  using Client.Resources.Interfaces.Generic;
  using DTO;


  /// <inheritdoc cref="ISavedStateSharingApi" />
  internal class SavedStateSharingApi :
    BaseResourceApi<
      SavedStateSharingDto,
      SavedStateSharingGetEmbeddableFields,
      SavedStateSharingQueryEmbeddableFields,
      SavedStateSharingQuery,
      SavedStateSharingCreateDto,
      object
    >,
    ISavedStateSharingApi
  {
    public SavedStateSharingApi(PlatformHttpClient client) : base(client) { }

    protected override string ResourcePrefix()
    {
      // Prefix given to the base class for building this resource's paths.
      return "saved_state_sharing";
    }

    /// <inheritdoc />
    public async Task<SavedStateSharingDto> ShareSavedStatePolicyWithUser(
      string savedStateId,
      string userId,
      PolicyAliasSavedStateEnum policyAlias
    )
    {
      var data = new SavedStateSharingCreateDto
      {
        SavedStateId = savedStateId,
        UserId = userId,
        PolicyAlias = policyAlias,
      };

      // The server's created sharing DTO is returned as result.Data; the success flag is not
      // checked here.
      var result = await Client.GenericPlatformCreateRequest<SavedStateSharingDto, SavedStateSharingCreateDto>(
        routePostFix: MakeResourcePath(),
        transmittable: new HttpTransmittableJson<SavedStateSharingCreateDto>(data),
        includeToken: true);

      return result.Data;
    }

    /// <inheritdoc />
    public async Task<IEnumerable<SavedStateSharingDto>> ShareSavedStatePoliciesWithUser(string saved_state_id, string user_id, IEnumerable<PolicyAliasSavedStateEnum> policy_aliases)
    {
      // The aliases are copied with ToList before sending; a null sequence throws at this point,
      // before any request goes out.
      var data = new SavedStateSharingMultiplePoliciesCreateDto
      {
        SavedStateId = saved_state_id,
        UserId = user_id,
        PolicyAliases = policy_aliases.ToList(),
      };

      // Multi-policy sharing uses a sub-route appended to the resource path, and the response is
      // read as a sequence of sharing DTOs.
      var path = $"{MakeResourcePath()}/saved_state_sharing_multiple";
      var result = await Client.GenericPlatformCreateRequest<IEnumerable<SavedStateSharingDto>, SavedStateSharingMultiplePoliciesCreateDto>(
        routePostFix: path,
        transmittable: new HttpTransmittableJson<SavedStateSharingMultiplePoliciesCreateDto>(data),
        includeToken: true);

      return result.Data;
    }

    /// <inheritdoc />
    public async Task<bool> RevokeSharedSavedStatePolicyFromUser(string savedStateId, string userId, PolicyAliasSavedStateEnum policyAlias)
    {
      // First, get all sharing relationShips between savedState and user
      var relationShips = await GetSavedStateSharingRelationShips(savedStateId, userId);

      // Get the one with the policyAlias
      var relationShip = relationShips.Where(r => r.PolicyAlias == policyAlias).FirstOrDefault();

      // If not found, return false.
      if (relationShip == null) return false;

      // Revoke the sharing relationship!
      return await RevokeSavedStateSharingRelationship(relationShip.SharingId);
    }
    /// <summary>
    /// Deletes by sharing id, the value RevokeSharedSavedStatePolicyFromUser takes from the matched
    /// relationship.
    /// </summary>
    public async Task<bool> RevokeSavedStateSharingRelationship(string sharingId) 
    {
      // A 404 becomes false, so a repeated revoke of the same id reports false instead of failing.
      // Other PlatformBackendClientError values are rethrown, and other exception types are not
      // caught.
      try
      {
        var result = await Client.GenericPlatformDeleteRequest(routePostFix: MakeResourcePath(sharingId), includeToken: true);
        return result.Success;
      }
      catch (PlatformBackendClientError error)
      {
        // This error here would be 404 file not found, which we can overlook.
        if (error.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound) return false;

        // rethrow all others.
        throw error;
      }
    }

    public async Task<List<SavedStateSharingDto>> GetSavedStateSharingRelationShips(string savedStateId, string userId)
    {
      // For example, saved state s1 and user u1 produce saved_state/s1/user/u1 under the resource
      // path. The revoke-by-policy method filters this list by alias.
      var result = await Client.GenericPlatformGetRequest<List<SavedStateSharingDto>>(
      routePostFix: MakeResourcePath($"saved_state/{savedStateId}/user/{userId}"),
      includeToken: true);

      return result.Data;
    }

    public async Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsBySavedState(string savedStateId, int limit = 10, bool strictLimit = false, string offset = null)
    {
      // Only paging options are set; the saved state id travels in the route, not in the query
      // body.
      var query = Client.MakeGenericQueryDtoTransmittable<SavedStateQueryEmbeddableFields>(
        limit: limit,
        strictLimit: strictLimit,
        offset: offset);

      return await Client.GenericPlatformQueryRequest<SavedStateSharingDto>(MakeResourcePath($"saved_state/{savedStateId}/query"), query);
    }

    /// <summary>
    /// Same as the saved-state variant, but the user id in the route scopes the results.
    /// </summary>
    public async Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsByUser(string userId, int limit = 10, bool strictLimit = false, string offset = null)
    {
      var query = Client.MakeGenericQueryDtoTransmittable<SavedStateQueryEmbeddableFields>(
        limit: limit,
        strictLimit: strictLimit,
        offset: offset);

      return await Client.GenericPlatformQueryRequest<SavedStateSharingDto>(MakeResourcePath($"user/{userId}/query"), query);
    }

    public Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShips(int limit = 10, bool strictLimit = false, string offset = null, ISorter sorter = null, params IQueryCollection[] filters)
    {
      // A single sorter is wrapped in a one-item list; without one, null is passed so that no sort
      // is sent.
      var sorters = sorter != null ? new List<ISorter> { sorter } : null;

      // Arguments are positional; the null fills the slot before sorters, and filters passes
      // through the params array as given, which may be empty.
      var query = Client.MakeGenericQueryDtoTransmittable<SavedStateQueryEmbeddableFields>(
        limit,
        strictLimit,
        offset,
        null,
        sorters,
        filters);

      // The task is returned unawaited to the caller, who receives the full query response.
      return Client.GenericPlatformQueryRequest<SavedStateSharingDto>(MakeResourcePath("query"), query);
    }

    public Task<GetResponseDto<IEnumerable<SavedStateSharingGroupedByUserDto>>> GetGroupedByUser(string saved_state_id)
    {
      // The whole GetResponseDto is handed back, not only its Data, unlike the relationship lookup
      // above.
      return Client.GenericPlatformGetRequest<IEnumerable<SavedStateSharingGroupedByUserDto>>(
        routePostFix: MakeResourcePath($"saved_state/{saved_state_id}/grouped_by_user"),
        includeToken: true);
    }
  }
}
