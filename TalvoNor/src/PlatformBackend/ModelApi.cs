/*
 * Queries, creates, patches and decrypts tickets for model resources on the platform backend,
 * handing all HTTP work to PlatformHttpClient. That client attaches a bearer token and resends a
 * request once after a token refresh when the server reports an expired token. QueryByTitle builds
 * a filter chain, asks for a single newest match and unwraps it. The Create and Patch overrides
 * narrow the response type to ModelDto.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend
{
    public interface IModelApi :
        IGetAction<ModelPublicDto, ModelGetEmbeddableFields>,
        IQueryAction<ModelPublicDto, ModelQueryEmbeddableFields, ModelQuery>,
        IPatchAction<ModelPublicDto, ModelPatchDto>,
        ICreateAction<ModelPublicDto, ModelCreateDto>,
        IDeleteAction
    {
        /// <summary>
        /// Hides the inherited Create and Patch signatures so that calls through this interface get
        /// back the ModelDto form of the created or patched model.
        /// </summary>
        new Task<CreateResponseDto<ModelDto>> Create(ModelCreateDto data);
        new Task<PatchResponseDto<ModelDto>> Patch(string model_id, ModelPatchDto data);
        Task<PatchResponseDto<ModelDto>> Patch(string modelId);
    }
    class ModelApi : ElviDex.SDK.PlatformBackend.BaseResourceApi<ModelPublicDto, ModelGetEmbeddableFields, ModelQueryEmbeddableFields, ModelQuery, ModelCreateDto, ModelPatchDto>, IModelApi
    {
        public ModelApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix()
        {
            return "models";
        }

        /// <summary>
        /// Query a model by title
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="title"></param>
        /// <param name="exact"></param>
        /// <param name="owned"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public async Task<Tresponse> QueryByTitle<Tresponse>(string title, bool exact, bool owned, IEnumerable<ModelQueryEmbeddableFields> fields)
            where Tresponse : ModelPublicDto
        {
            // Exact matching compares Title for equality, otherwise a Like comparison is used.
            // Each later step wraps the filter built so far in And and attaches one more property
            // condition, so the conditions add up.
            var filter = exact
                ? QueryBuilder.EqualTo(QueryBuilder.Property<ModelQuery, string>(Queriable<ModelQuery>.Start, m => m.Title), title)
                : QueryBuilder.Like(QueryBuilder.Property<ModelQuery, string>(Queriable<ModelQuery>.Start, m => m.Title), title);

            if (owned)
            {
                // Reads the user id from the access token of the latest successful authentication
                // response, so an owned lookup needs the client to have authenticated before.
                var userId = Client.AuthenticationClient.GetUserId(Client.AuthenticationClient.LatestSuccessResponse.AccessToken);

                filter = QueryBuilder.EqualTo(QueryBuilder.Property<ModelQuery, string>(QueryBuilder.And(filter), m => m.UserId), userId);
            }

            // Applied on every call, so only models whose DeletedAt is null are returned.
            filter = QueryBuilder.IsNull(QueryBuilder.Property<ModelQuery, long?>(QueryBuilder.And(filter), m => m.DeletedAt));

            // Only null falls back to embedding User and Backend_System; an empty list is sent as
            // it is.
            if (fields == null)
            {
                fields = new List<ModelQueryEmbeddableFields>
                {
                    ModelQueryEmbeddableFields.User,
                    ModelQueryEmbeddableFields.Backend_System
                };
            }

            // Newest-first ordering with a strict limit of one means that when several models
            // match the title, the most recently created one is returned.
            var sorter = new Sorter(SorterType.Created_At, SortOrder.Desc);

            var query = new QueryBody<ModelQueryEmbeddableFields, ModelQuery>
            {
                Limit = 1,
                StrictLimit = true,
                Filters =
                {
                    filter
                },
                Sorters =
                {
                    sorter
                },
                EmbeddableFields = fields.ToList()
            };

            QueryResponseDto<Tresponse> models = await Query<Tresponse>(query);

            // The null-conditional chain yields null when no model matches or the response carries
            // no data or result.
            return models?.Data?.Result?.FirstOrDefault();
        }

        /// <summary>
        /// Query a model by title, returning the public model data
        /// </summary>
        /// <param name="title"></param>
        /// <param name="exact"></param>
        /// <param name="owned"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public Task<ModelPublicDto> QueryByTitle(string title, bool exact, bool owned, IEnumerable<ModelQueryEmbeddableFields> fields)
        {
            // Non-generic form that returns the public model shape.
            return QueryByTitle<ModelPublicDto>(title, exact, owned, fields);
        }

        /// <summary>
        /// Decrypt a model ticket and retrieve model id and name
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public async Task<DecryptTicketResultDto> DecryptTicket(string ticket)
        {
            var data = new ElviDex.SDK.Client.HttpTransmittableJson<ModelDecryptTicketRequestDto>(new ModelDecryptTicketRequestDto { Ticket = ticket }, null);
            // Sent as a create (POST) request to the decrypt_ticket path with the bearer token
            // attached; only the Data payload of the response is returned.
            var response = await Client.GenericPlatformCreateRequest<DecryptTicketResultDto, ModelDecryptTicketRequestDto>(MakeResourcePath("decrypt_ticket"), data, true);
            return response.Data;
        }

        #region CRUD Operations
        /// <summary>
        /// Create a model with the provided data
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public new Task<CreateResponseDto<ModelDto>> Create(ModelCreateDto data)
        {
            // Forwards to the generic base method with ModelDto as the response type, matching the
            // redeclared interface signature; Patch below does the same.
            return base.Create<ModelDto, ModelCreateDto>(data);
        }

        /// <summary>
        /// Update model with the provided data
        /// </summary>
        /// <param name="model_id"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public new Task<PatchResponseDto<ModelDto>> Patch(string model_id, ModelPatchDto data)
        {
            return base.Patch<ModelDto, ModelPatchDto>(model_id, data);
        }

        /// <summary>
        /// Changes the model's modified_at timestamp to now
        /// </summary>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public Task<PatchResponseDto<ModelDto>> Patch(string modelId)
        {
            // Sends a PATCH whose body is an empty transmittable rather than a ModelPatchDto, so
            // no fields are supplied.
            return Client.EmptyPlatformPatchRequest<ModelDto>(MakeResourcePath(modelId));
        }
        #endregion
    }
}
