/*
 * Wires the API client resource into the generic resource types. IApiClientApi combines the query,
 * create, patch and delete action interfaces, and ApiClientApi inherits their implementations from
 * BaseResourceApi. The type arguments fix which DTOs are sent and returned.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend.Client.Resources
{
    public interface IApiClientApi : IQueryAction<ApiClientDto, ApiClientQueryEmbeddableFields, ApiClientQuery>,
        ICreateAction<ApiClientDto, ApiClientCreateDto>,
        IPatchAction<ApiClientDto, ApiClientPatchDto>,
        IDeleteAction
    {
    }

    internal class ApiClientApi : BaseResourceApi<ApiClientDto, ApiClientGetEmbeddableFields,
            ApiClientQueryEmbeddableFields, ApiClientQuery, ApiClientCreateDto, ApiClientPatchDto>,
        IApiClientApi
    {
        /// <summary>
        /// create instance of <see cref="ApiClientApi"/>
        /// </summary>
        public ApiClientApi(PlatformHttpClient client) : base(client)
        {
        }

        /// <summary>
        /// Its value is the only resource-specific string this class supplies.
        /// </summary>
        protected override string ResourcePrefix()
        {
            return "apiclients";
        }
    }
}
