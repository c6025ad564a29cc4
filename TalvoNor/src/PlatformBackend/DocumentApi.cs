using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    #region Queries

    /// <summary>
    /// Document query options
    /// </summary>
    public class DocumentQuery : Queriable<DocumentQuery>
    {
        /// <summary>
        /// Filter by document id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Filter by document type
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Filter by document description
        /// </summary>
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Filter by document ValidFrom
        /// </summary>
        [Newtonsoft.Json.JsonProperty("valid_from")]
        public int? ValidFrom { get; set; }

        /// <summary>
        /// Filter by document RequiresAcceptance
        /// </summary>
        [Newtonsoft.Json.JsonProperty("requires_acceptance")]
        public bool? RequiresAcceptance { get; set; }

        /// <summary>
        /// Filter by document AccountOwner
        /// </summary>
        [Newtonsoft.Json.JsonProperty("account_owner")]
        public bool? AccountOwner { get; set; }

        /// <summary>
        /// Filter by document content type
        /// </summary>
        [Newtonsoft.Json.JsonProperty("content_type")]
        public string ContentType { get; set; }

        /// <summary>
        /// Filter by document filename
        /// </summary>
        [Newtonsoft.Json.JsonProperty("filename")]
        public string Filename { get; set; }

        /// <summary>
        /// Filter by document create date
        /// </summary>
        [Newtonsoft.Json.JsonProperty("created_at")]
        public int? CreatedAt { get; set; }

        /// <summary>
        /// Filter by document update date
        /// </summary>
        [Newtonsoft.Json.JsonProperty("updated_at")]
        public int? UpdatedAt { get; set; }

        /// <summary>
        /// Filter by document delete date
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deleted_at")]
        public int? DeletedAt { get; set; }

    }
    #endregion

    /// <summary>
    /// Documents have a custom list route and a single-filter query overload besides the inherited
    /// members.
    /// </summary>
    internal class DocumentApi
        : BaseResourceApi<DocumentDto, DocumentGetEmbeddableFields, DocumentQueryEmbeddableFields, DocumentQuery,
            DocumentCreateDto, object>,
        IDocumentApi
    {
        public DocumentApi(PlatformHttpClient client) : base(client)
        { }

        protected override string ResourcePrefix() { return "documents"; }

        /// <summary>
        /// Call only with a non-null value; Value throws on null, and List guards each call.
        /// </summary>
        private string BoolToString(bool? b) { return b.Value ? "true" : "false"; }

        /// <summary>
        /// Each non-null argument becomes one URL parameter; with no arguments the request goes to
        /// the bare prefix.
        /// </summary>
        public Task<GetResponseDto<List<DocumentUserDto>>> List(string type = null, bool? requires_acceptance = null,
            bool? active = null, bool? account_owner = null)
        {
            string urlParams = "";

            // The type is appended unescaped, so characters such as & or spaces in it change the
            // URL.
            if (type != null) { urlParams += "&type=" + type; }
            if (requires_acceptance != null) { urlParams += "&requires_acceptance=" + BoolToString(requires_acceptance); }
            if (active != null) { urlParams += "&active=" + BoolToString(active); }
            if (account_owner != null) { urlParams += "&account_owner=" + BoolToString(account_owner); }

            // Every parameter was prefixed with "&"; the first one is swapped for "?". Example:
            // type=a and active=true give "?type=a&active=true".
            if (!string.IsNullOrEmpty(urlParams)) { urlParams = "?" + urlParams.Substring(1); }

            return this.Client.GenericPlatformGetRequest<List<DocumentUserDto>>(MakeResourcePath(urlParams));
        }

        /// <summary>
        /// Let the user query for documents.
        /// </summary>
        /// <param name="limit">Max amount of results</param>
        /// <param name="strictLimit">If true the response will not contain more than the provided limit. This is
        ///                           implemented internally. Must be used in combination with offset to receive
        ///                           consistent responses.</param>
        /// <param name="offset">The offset of the query results. The offset is a base64 string. Must be used in
        ///                      combination with strictLimit=true. If the query response contains an "offset"
        ///                      attribute, then there are more results than specified by the limit attribute.
        ///                      Consecutive calls can use the same offset string to match the next set of query 
        ///                      results.</param>
        /// <param name="sorter">The sorter to order query results by</param>
        /// <param name="filter">The filter to sort the query results by</param>
        /// <returns>Query response object</returns>
        public Task<QueryResponseDto<DocumentDto>> Query(int limit = 10, bool strictLimit = false, string offset = null,
            ISorter sorter = null, IQueryCollection filter = null)
        {
            // Wraps a single sorter and filter into one-element lists; the null argument is the
            // embed list, which this overload never sets.
            var jsonBody = this.Client.MakeGenericQueryDtoTransmittable<DocumentQueryEmbeddableFields>(
                limit,
                strictLimit,
                offset,
                null,
                sorter != null ? new List<ISorter>(new[] { sorter }) : null,
                filter != null ? new List<IQueryCollection>(new[] { filter }) : null);
            // Posts the body to the "query" sub-path, not the bare prefix.
            return this.Client.GenericPlatformQueryRequest<DocumentDto>(MakeResourcePath("query"), jsonBody);
        }
    }
}
