/*
 * Wraps model transfer actions (accept, deny, create and list), each of which builds a path under
 * the resource prefix and delegates to the shared PlatformHttpClient. Accept and deny send an
 * empty body to a path that puts the model id after a verb segment. Create sends the given DTO to
 * a path made of the model id alone. Transfers are typed as NotificationDto, both in the base
 * class and in the create and list results.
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
    internal class ModelTransferApi
        : BaseResourceApi<NotificationDto, ModelTransferGetEmbeddableFields, ModelTransferQueryEmbeddableFields,
            object, ModelTransferCreateDto, object>,
            IModelTransferApi
    {
        public ModelTransferApi(PlatformHttpClient client) : base (client) { }

        protected override string ResourcePrefix() { return "model_transfers"; }

        /// <summary>
        /// Sends a create request with no payload, so the result carries only an empty DTO.
        /// </summary>
        public Task<CreateResponseDto<EmptyResponseDto>> Accept(string modelId)
        {
            return this.Client.GenericPlatformCreateRequest<EmptyResponseDto, object>(
                MakeResourcePath($"accept/{modelId}"),
                new HttpTransmittableEmpty());
        }
        /// <summary>
        /// Unlike accept and deny, here the model id is the entire sub-path, and the transfer
        /// details travel as JSON in the body.
        /// </summary>
        public Task<CreateResponseDto<NotificationDto>> Create(string modelId, ModelTransferCreateDto dto)
        {
            return this.Client.GenericPlatformCreateRequest<NotificationDto, ModelTransferCreateDto>(
                MakeResourcePath(modelId), new HttpTransmittableJson<ModelTransferCreateDto>(dto));
        }
        public Task<CreateResponseDto<EmptyResponseDto>> Deny(string modelId)
        {
            return this.Client.GenericPlatformCreateRequest<EmptyResponseDto, object>(
                MakeResourcePath($"deny/{modelId}"),
                new HttpTransmittableEmpty());
        }

        /// <summary>
        /// Lists transfers by passing null as the sub-path instead of a named segment.
        /// </summary>
        public Task<GetResponseDto<List<NotificationDto>>> Get()
        {
            return this.Client.GenericPlatformGetRequest<List<NotificationDto>>(MakeResourcePath(null));
        }
    }
}
