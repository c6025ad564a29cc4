/*
 * Defines the query filters for API tokens and policies, and a policy API whose reads and queries
 * are generic in the permission and policy types. The base class is bound to object as its item
 * type, so each method picks the concrete PolicyDto<TPerm, TPolicy> response type at the call site
 * and forwards to the base Get or Query. A policy can be fetched by an id or alias string, or by
 * an enum alias that is turned into its member name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.SDK.PlatformBackend.DTO.Request;


namespace ElviDex.SDK.PlatformBackend
{
    #region Queries

    /// <summary>
    /// API token query options
    /// </summary>
    public class ApiTokenQuery : Queriable<ApiTokenQuery>
    {
        /// <summary>
        /// Filter by key_id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("key_id")]
        public string KeyId { get; set; }

    }

    /// <summary>
    /// Policy query options
    /// </summary>
    public class PolicyQuery : Queriable<PolicyQuery>
    {
        /// <summary>
        /// Filter by alias
        /// </summary>
        [Newtonsoft.Json.JsonProperty("alias")]
        public string Alias { get; set; }

        /// <summary>
        /// Filter by type
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        public PolicyTypeEnum? Type { get; set; }

        /// <summary>
        /// Filter by required role
        /// </summary>
        [Newtonsoft.Json.JsonProperty("required_role")]
        public string RequiredRole { get; set; }

    }
    #endregion

    internal class PolicyApi : BaseResourceApi<object, PolicyGetEmbeddableFields, PolicyQueryEmbeddableFields, PolicyQuery, object, object>, IPolicyApi
    {
        public PolicyApi(PlatformHttpClient client) : base(client)
        { }

        protected override string ResourcePrefix() { return "policies"; }

        /// <summary>
        /// Forwards the id or alias unchanged as the key of the typed base Get.
        /// </summary>
        public Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(string id_or_alias)
        {
            return this.Get<PolicyDto<TPerm, TPolicy>>(id_or_alias);
        }

        /// <summary>
        /// alias.ToString() yields the enum member's name, and that name is used as the id-or-alias
        /// value.
        /// </summary>
        public Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(PolicyAliasModelEnum alias)
        {
            return this.Get<PolicyDto<TPerm, TPolicy>>(alias.ToString());
        }

        /// <summary>
        /// Each sequence is turned into a list, a null sequence stays null, and the lists go to the
        /// typed base Query together with the paging values.
        /// </summary>
        public Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(int limit = 10, bool strictLimit = false,
            string offset = null, IEnumerable<ISorter> sorters = null, IEnumerable<IQueryCollection> filters = null)
        {
            return base.Query<PolicyDto<TPerm, TPolicy>>(limit, strictLimit, offset,
                filters != null ? filters.ToList() : null,
                sorters != null ? sorters.ToList() : null);
        }

        /// <summary>
        /// Overload for a query body the caller has already built, which goes to the base Query
        /// unchanged.
        /// </summary>
        public Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(
            IQueryBody<PolicyQueryEmbeddableFields, PolicyQuery> body)
        {
            return base.Query<PolicyDto<TPerm, TPolicy>>(body);
        }
    }
}
