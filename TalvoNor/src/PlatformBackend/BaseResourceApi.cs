using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// API that implements the basic <see cref="IGetAction{TResource, TGetEmbeddable}"/>,
    /// <see cref="IQueryAction{TResource, TQueryEmbeddable, TQueryFilterable}"/>,
    /// <see cref="ICreateAction{TResource, TCreateResourceParam}"/>,
    /// <see cref="IPatchAction{TResource, TPatchResourceParam}"/>, and
    /// <see cref="IDeleteAction"/> methods that apply to most resources.
    /// </summary>
    internal abstract class BaseResourceApi<TResource, TGetEmbeddable, TQueryEmbeddable, TQueryFilterable, TCreateResourceParam, TPatchResourceParam>
        : IGetAction<TResource, TGetEmbeddable>, IQueryAction<TResource, TQueryEmbeddable, TQueryFilterable>, ICreateAction<TResource, TCreateResourceParam>, IPatchAction<TResource, TPatchResourceParam>,
        IDeleteAction
        where TGetEmbeddable : struct, IConvertible where TQueryEmbeddable : struct, IConvertible where TQueryFilterable : new()
    {

        /// <summary>
        /// The prefix for the resource endpoint, for example "domains" for 
        /// the resource endpoint root URL domains".
        /// </summary>
        protected abstract string ResourcePrefix();
        
        /// <summary>
        /// Initializes a new <see cref="BaseResourceApi{TResource, TGetEmbeddableProperty, TQueryEmbeddable, TQueryFilterable, TCreateResourceParam, TPatchResourceParam}"/> instance.
        /// </summary>
        public BaseResourceApi(PlatformHttpClient client)
        {
            Client = client;
        }

        protected PlatformHttpClient Client { get; private set; }

        // Helpers

        /// <summary>
        /// Creates the endpoint for the resource including the additional postfix if provided.
        /// </summary>
        /// <param name="postfix">Optional string to be appended after the Resource prefix.</param>
        /// <returns>A URL element from the Resource prefix created earlier using ResourcePrefix().</returns>
        protected string MakeResourcePath(string postfix = null)
        {
            if (!string.IsNullOrEmpty(postfix))
            {
                return ResourcePrefix() + "/" + postfix;
            }
            return ResourcePrefix() ?? "";
        }

        // Get Requests
        public virtual Task<GetResponseDto<TResource>> Get(string id, params TGetEmbeddable[] embeddable_fields)
        {
            return Get<TResource>(id, embeddable_fields);
        }

        /// <summary>
        /// TResultLike lets the response be read as a derived DTO type. The query string is
        /// attached only when there are embeddable fields, so no bare "?" appears.
        /// </summary>
        public Task<GetResponseDto<TResultLike>> Get<TResultLike>(string id, params TGetEmbeddable[] embeddable_fields) where TResultLike : TResource
        {
            // Add the query string with the embeddable fields.
            string query_string = Client.GetQueryStringForEmbeddableProperties<TGetEmbeddable>(embeddable_fields);
            query_string = string.IsNullOrEmpty(query_string) ? "" : "?" + query_string;
            return Client.GenericPlatformGetRequest<TResultLike>(MakeResourcePath(id) + query_string, true);
        }

        // Query Requests
        public virtual Task<QueryResponseDto<TResource>> Query(
            int limit = 10, bool strict_limit = true, string offset = null,
            IEnumerable<IQueryCollection> filters = null,
            IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null)
        {
            return Query<TResource>(limit, strict_limit, offset, filters, sorters, embeddable_fields);
        }

        // Query Requests
        public virtual Task<QueryResponseDto<TResource>> Query(
            IQueryBody<TQueryEmbeddable, TQueryFilterable> query)
        {
            return Query<TResource>(query);
        }

        /// <summary>
        /// Execute a query.
        /// </summary>
        /// <param name="limit">The limit parameter.</param>
        /// <param name="strict_limit">The strict_limit parameter.</param>
        /// <param name="offset">The offset parameter.</param>
        /// <param name="filters">An array with filtering criteria.</param>
        /// <param name="sorters">An array with sorting criteria.</param>
        /// <param name="embeddable_fields">An array with embeddable fields that should be included into the response.</param>
        /// <returns>Query response.</returns>
        public virtual Task<QueryResponseDto<TResourceLike>> Query<TResourceLike>(
            int limit = 10, bool strict_limit = true, string offset = null,
            IEnumerable<IQueryCollection> filters = null,
            IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null) where TResourceLike : TResource
        {
            // Create json body.
            var body = Client.MakeGenericQueryDtoTransmittable<TQueryEmbeddable>(limit, strict_limit, offset, embeddable_fields, sorters, filters);

            // Parse and execute query
            string endpoint = MakeResourcePath("query");
            return Client.GenericPlatformQueryRequest<TResourceLike>(endpoint, body, true);
        }

        /// <summary>
        /// Execute a query.
        /// </summary>
        /// <param name="query">The <see cref="IQueryBody"/> containing the query parameters, filters, sorters, and/or embedded fields.</param>
        /// <returns>Query response.</returns>
        public virtual Task<QueryResponseDto<TResourceLike>> Query<TResourceLike>(
            IQueryBody<TQueryEmbeddable, TQueryFilterable> query) where TResourceLike : TResource
        {
            // A null query body falls back to the defaults: limit 10, strict limit, and no offset,
            // filters, sorters or embedded fields.
            if (query == null)
            {
                return Query<TResourceLike>(
                                10, true, null, null, null);
            }

            return Query<TResourceLike>(
                query.Limit, query.StrictLimit, query.Offset, query.Filters, query.Sorters, query.EmbeddableFields);
        }


        // Create Requests
        public virtual Task<CreateResponseDto<TResource>> Create(TCreateResourceParam data)
        {
            return Create<TResource, TCreateResourceParam>(data);
        }

        /// <summary>
        /// The create request goes to the bare resource path, with the parameter serialised as
        /// JSON.
        /// </summary>
        public virtual Task<CreateResponseDto<TResourceLike>> Create<TResourceLike, TCreateResourceParamLike>(TCreateResourceParamLike data) where TResourceLike : TResource where TCreateResourceParamLike : TCreateResourceParam
        {
            return Client.GenericPlatformCreateRequest<TResourceLike, TCreateResourceParamLike>(MakeResourcePath(), new HttpTransmittableJson<TCreateResourceParamLike>(data), true);
        }

        /// <summary>
        /// The given sequences are copied into lists. Null inputs become empty lists, so the
        /// returned body never holds null collections.
        /// </summary>
        public IQueryBody<TQueryEmbeddable, TQueryFilterable> CreateQueryBody(
            int limit = 10, bool strict_limit = true, string offset = null,
            IEnumerable<IFilterQueryCollection<TQueryFilterable>> filters = null,
            IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null)
        {
            return new QueryBody<TQueryEmbeddable, TQueryFilterable>
            {
                Limit = limit,
                StrictLimit = strict_limit,
                Offset = offset,
                Filters = filters?.ToList() ?? new List<IFilterQueryCollection<TQueryFilterable>>(),
                Sorters = sorters?.ToList() ?? new List<ISorter>(),
                EmbeddableFields = embeddable_fields?.ToList() ?? new List<TQueryEmbeddable>()
            };
        }

        public Queriable<TQueryFilterable> CreateQueryFilter()
        {
            return new Queriable<TQueryFilterable>();
        }

        public virtual Task<PatchResponseDto<TResource>> Patch(string id, TPatchResourceParam data)
        {
            return Patch<TResource, TPatchResourceParam>(id, data);
        }

        // Patch Requests
        public Task<PatchResponseDto<TResultLike>> Patch<TResultLike, TPatchResourceParamLike>(string id, TPatchResourceParamLike data) where TResultLike : TResource
            where TPatchResourceParamLike : TPatchResourceParam
        {
            return Client.GenericPlatformPatchRequest<TResultLike, TPatchResourceParamLike>(MakeResourcePath(id), new HttpTransmittableJson<TPatchResourceParamLike>(data), true);
        }

        // Delete Requests
        public virtual Task<DeleteResponseDto> Delete(string id)
        {
            return Client.GenericPlatformDeleteRequest(MakeResourcePath(id), true);
        }
        
    }
}
