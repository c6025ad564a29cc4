/*
 * Grants, lists and revokes per-policy sharing of a model with a user through the platform
 * backend's model sharing resource. Create calls post a DTO built from the arguments and return
 * only the server's data. Revoking by policy first fetches the relationships between the model and
 * the user, picks the one with the requested policy alias and deletes it by its sharing id. Query
 * methods send only paging options to model-scoped or user-scoped query routes. Create, get and
 * delete requests all pass includeToken: true.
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

  /// <inheritdoc cref="IModelSharingApi" />
  internal class ModelSharingApi :
    BaseResourceApi<
      ModelSharingDto,
      ModelSharingGetEmbeddableFields,
      ModelSharingQueryEmbeddableFields,
      ModelSharingQuery,
      ModelSharingCreateDto,
      ModelSharingCreateDto>,
    IModelSharingApi
  {
    public ModelSharingApi(PlatformHttpClient client) : base(client) { }

    protected override string ResourcePrefix()
    {
      // Prefix given to the base class for building this resource's paths.
      return "model_sharing";
    }

    /// <inheritdoc />
    public async Task<ModelSharingDto> ShareModelPolicyWithUser(string modelId, string userId, PolicyAliasModelEnum policyAlias)
    {
      var data = new ModelSharingCreateDto
      {
        ModelId = modelId,
        UserId = userId,
        PolicyAlias = policyAlias
      };

      // Only result.Data is returned; the rest of the create response is discarded.
      var result = await Client.GenericPlatformCreateRequest<ModelSharingDto, ModelSharingCreateDto>(
        routePostFix: MakeResourcePath(),
        transmittable: new HttpTransmittableJson<ModelSharingCreateDto>(data),
        includeToken: true);

      return result.Data;
    }

    /// <inheritdoc />
    public async Task<IEnumerable<ModelSharingDto>> ShareModelPoliciesWithUser(string modelId, string userId, IEnumerable<PolicyAliasModelEnum> policy_aliases)
    {
      // ToList materialises the aliases once, so the serialized DTO holds a concrete list; a null
      // sequence throws here, before any request is sent.
      var data = new ModelSharingMuliplePoliciesCreateDto
      {
        ModelId = modelId,
        UserId = userId,
        PolicyAliases = policy_aliases.ToList()
      };

      // Multi-policy creation posts to a sub-route appended to the resource path and reads back a
      // list of sharing DTOs instead of a single one.
      var path = $"{MakeResourcePath()}/model_sharing_multiple";
      var result = await Client.GenericPlatformCreateRequest<List<ModelSharingDto>, ModelSharingMuliplePoliciesCreateDto>(
        routePostFix: path,
        transmittable: new HttpTransmittableJson<ModelSharingMuliplePoliciesCreateDto>(data),
        includeToken: true);

      return result.Data;
    }

    /// <inheritdoc />
    public async Task<bool> RevokeSharedModelPolicyFromUser(string modelId, string userId, PolicyAliasModelEnum policyAlias)
    {
      // First, get all sharing relationShips between model and user
      var relationShips = await GetModelSharingRelationShips(modelId, userId);

      // Get the one with the policyAlias
      var relationShip = relationShips.Where(r => r.PolicyAlias == policyAlias).FirstOrDefault();

      // If not found, return false.
      if (relationShip == null) return false;

      // Revoke the sharing relationship!
      return await RevokeModelSharingRelationship(relationShip.SharingId);
    }

    /// <inheritdoc />
    public async Task<bool> RevokeModelSharingRelationship(string sharingId) 
    {
      // A 404 is the only error turned into false, so revoking a sharing id that is already gone
      // is not treated as an error. Any other PlatformBackendClientError, and every other
      // exception type, propagates to the caller.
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

    /// <inheritdoc />
    public async Task<List<ModelSharingDto>> GetModelSharingRelationShips(string modelId, string userId)
    {
      // Both ids become path segments, for example model/abc/user/xyz under the resource path.
      // RevokeSharedModelPolicyFromUser relies on this list to find the sharing id it deletes.
      var result = await Client.GenericPlatformGetRequest<List<ModelSharingDto>>(
      routePostFix: MakeResourcePath($"model/{modelId}/user/{userId}"),
      includeToken: true);

      return result.Data;
    }

    /// <inheritdoc />
    public async Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByModel(string modelId, int limit = 10, bool strictLimit = false, string offset = null)
    {
      // Only limit, strictLimit and offset are sent, with no sorters or filters, so the route
      // alone scopes the results to the model.
      var query = Client.MakeGenericQueryDtoTransmittable<ModelQueryEmbeddableFields>(
        limit: limit,
        strictLimit: strictLimit,
        offset: offset);

      return await Client.GenericPlatformQueryRequest<ModelSharingDto>(MakeResourcePath($"model/{modelId}/query"), query);
    }

    /// <inheritdoc />
    public async Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByUser(string userId, int limit = 10, bool strictLimit = false, string offset = null)
    {
      // This is the same paging-only query as the model variant, sent to the user-scoped query
      // route.
      var query = Client.MakeGenericQueryDtoTransmittable<ModelQueryEmbeddableFields>(
        limit: limit,
        strictLimit: strictLimit,
        offset: offset);

      return await Client.GenericPlatformQueryRequest<ModelSharingDto>(MakeResourcePath($"user/{userId}/query"), query);
    }

    /// <inheritdoc />
    public Task<GetResponseDto<IEnumerable<ModelSharingGroupedByUserDto>>> GetGroupedByUser(string model_id)
    {
      // The client's task is returned without awaiting, so callers get the whole GetResponseDto
      // rather than just its Data.
      return Client.GenericPlatformGetRequest<IEnumerable<ModelSharingGroupedByUserDto>>(
        routePostFix: MakeResourcePath($"model/{model_id}/grouped_by_user"),
        includeToken: true);
    }
  }
}
