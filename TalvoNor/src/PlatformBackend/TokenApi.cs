/*
 * Creates access tokens for one model or for several models, with a set of scopes and an optional
 * lifetime, by posting a ModelTokenCreateDto to the tokens resource. The two Create overloads
 * differ only in whether the DTO's Id or Ids field is filled. Both return the client's create task
 * unawaited, so callers receive the whole CreateResponseDto.
 */
using ElviDex.SDK.Client;

namespace ElviDex.SDK.PlatformBackend
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using Client;
  using Client.Resources.Interfaces.Generic;
  using DTO;


  /// <inheritdoc cref="ITokenApi" />
  internal class TokenApi :
    BaseResourceApi<
      ModelTokenDto,
      TokenGetEmbeddableFields,
      TokenQueryEmbeddableFields,
      object,
      ModelTokenCreateDto,
      object
    >,
    ITokenApi
  {
    public TokenApi(PlatformHttpClient client) : base(client) { }

    protected override string ResourcePrefix()
    {
      // Prefix given to the base class for building this resource's paths.
      return "tokens";
    }

    /// <inheritdoc />
    public Task<CreateResponseDto<ModelTokenDto>> Create(
      string modelId,
      IEnumerable<ModelTokenScopeEnum> scopes,
      int? lifetime = null)
    {
      // The single-model form fills Id and leaves Ids unset. Scopes are copied to a list, which
      // throws on null, and a null lifetime is passed through unchanged.
      var data = new ModelTokenCreateDto
      {
        Id = modelId,
        Scope = scopes.ToList(),
        Lifetime = lifetime,
      };

      return Client.GenericPlatformCreateRequest<ModelTokenDto, ModelTokenCreateDto>(
        routePostFix: MakeResourcePath(),
        transmittable: new HttpTransmittableJson<ModelTokenCreateDto>(data),
        includeToken: true);
    }

    /// <inheritdoc />
    public Task<CreateResponseDto<ModelTokenDto>> Create(
      IEnumerable<string> modelIds,
      IEnumerable<ModelTokenScopeEnum> scopes,
      int? lifetime = null)
    {
      // modelIds is assigned as given and, unlike scopes, is not materialised to a list here.
      var data = new ModelTokenCreateDto
      {
        Ids = modelIds,
        Scope = scopes.ToList(),
        Lifetime = lifetime,
      };

      return Client.GenericPlatformCreateRequest<ModelTokenDto, ModelTokenCreateDto>(
        routePostFix: MakeResourcePath(),
        transmittable: new HttpTransmittableJson<ModelTokenCreateDto>(data),
        includeToken: true);
    }
  }
}
