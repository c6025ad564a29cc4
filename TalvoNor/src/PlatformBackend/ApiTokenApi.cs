/*
 * Binds the ApiToken resource to the shared base resource API, whose requests build their paths
 * from the "apitokens" prefix returned here.
 */
using System.Threading.Tasks;

using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// The API for the ApiToken resource.
    /// </summary>
    internal class ApiTokenApi : BaseResourceApi<ApiTokenDto, ApiTokenGetEmbeddableFields, ApiTokenQueryEmbeddableFields, ApiTokenQuery, ApiTokenCreateDto, ApiTokenPatchDto>,
        IApiTokenApi
    {
        public ApiTokenApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix()
        {
            return "apitokens";
        }

        // Overloads
        public Task<CreateResponseDto<ApiTokenWithSecretDto>> Create(ApiTokenCreateDto param)
        {
            // Passing ApiTokenWithSecretDto as the result type makes the create response
            // deserialize into that richer DTO.
            return Create<ApiTokenWithSecretDto, ApiTokenCreateDto>(param);
        }
    }
}
