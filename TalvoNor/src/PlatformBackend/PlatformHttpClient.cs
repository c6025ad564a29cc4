using Newtonsoft.Json;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// Sends every platform request, attaching the bearer token, mapping HTTP errors to typed
    /// exceptions and retrying once after a token renewal.
    /// </summary>
    class PlatformHttpClient : BaseHttpClient
    {
        /// <summary>
        /// Instance of a platform environment
        /// </summary>
        public IPlatformClientEnvironment PlatformClientEnvironment { get; set; }

        /// <summary>
        /// Instance of an authentication client
        /// </summary>
        public IAuthenticationClient AuthenticationClient { get; set; }

        public PlatformHttpClient(IAuthenticationClient authenticationClient, IPlatformClientEnvironment platformClientEnvironment) : base()
        {
            AuthenticationClient = authenticationClient;
            PlatformClientEnvironment = platformClientEnvironment;

            // The client id header is set once on the shared HttpClient, so every request carries
            // it.
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-Client", AuthenticationClient.ClientId);
        }

        #region helper methods
        /// <summary>
        /// Get the platform base request uri
        /// </summary>
        /// <returns></returns>
        private string BaseRequestUri => this.PlatformClientEnvironment.Endpoint + "/api/v1";

        /// <summary>
        /// Make a request uri for platform
        /// </summary>
        /// <param name="postfix"></param>
        /// <returns></returns>
        private string MakeRequestUri(string postfix)
        {
            // Lets callers pass routes with or without a leading slash; e.g. "models" and
            // "/models" both become Endpoint + "/api/v1/models".
            var sep = postfix.StartsWith("/") ? "" : "/";
            return this.BaseRequestUri + sep + postfix;
        }

        /// <summary>
        /// Make a platform request with sending an access token alongside the request
        /// </summary>
        /// <param name="url"></param>
        /// <param name="type"></param>
        /// <param name="headers"></param>
        /// <param name="data"></param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        private async Task<IHttpResponse> GenericPlatformRequest<T>(string url, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null, bool includeToken = true)
        {
            // automatically include token
            if (includeToken)
            {
                // include authorization header with current access token if there isn't such a header already
                if (headers == null || !headers.ContainsAuthorizationHeader())
                {
                    // A new header set is built so the caller's headers object is left unchanged.
                    var headersWithToken = new HttpHeadersType();
                    if (headers != null) headersWithToken.Add(headers);
                    // Fetching the token here means each attempt, including the retry after
                    // renewal, sends the current token.
                    headersWithToken.Add("Authorization", "Bearer " + (await AuthenticationClient.GetAccessToken()), HttpHeaderTypeEnum.Request);
                    headers = headersWithToken;
                }
            }

            // Send actual request - will throw an error if it fails, so we need to work with try-catch
            var response = await ApiRequest<T>(url, type, headers, data);

            // Handle error (if any)
            try
            {
                await response.ThrowGenericClientAndServerErrors<PlatformBackendClientError, PlatformBackendServerError, ErrorResponseDto>();
            }
            catch(PlatformBackendClientError error)
            {
                // Catch unauthorized - tokens expired
                if(error.HttpResponseMessage?.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Only a 401 whose message contains "expired", in any case, becomes the
                    // token-expired error the retry wrapper reacts to.
                    if(error.ErrorResponse?.Error?.Message != null && error.ErrorResponse.Error.Message.ToLowerInvariant().Contains("expired"))
                    {
                        throw new PlatformBackendTokenExpiredError(error.ErrorResponse, response.Response);
                    }
                }

                // Catch unauthorized
                if (error.HttpResponseMessage?.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Every other 401 falls through to here and is not retried.
                    throw new PlatformBackendClientErrorUnauthorized(error.ErrorResponse, response.Response);
                }

                // Catch forbidden
                if (error.HttpResponseMessage?.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new PlatformBackendClientErrorForbidden(error.ErrorResponse, response.Response);
                }

                // Catch not found
                if (error.HttpResponseMessage?.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new PlatformBackendClientErrorNotFound(error.ErrorResponse, response.Response);
                }

                // otherwise throw clienterror
                throw error;
            }
            catch (Exception e)
            {
                // pass on all other errors
                throw e;
            }

            // Reached only when the response carried no client or server error.
            return response;
        }

        /// <summary>
        /// Make a request to platform with sending an access token, retry when an expired tokens was the reason of an error
        /// </summary>
        /// <param name="url"></param>
        /// <param name="type"></param>
        /// <param name="headers"></param>
        /// <param name="data"></param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        public async Task<IHttpResponse> GenericPlatformRequestRetryOnTokenExpired<T>(string url, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null, bool includeToken = true)
        {
            // Send actual request - will throw an error if it fails, so we need to work with try-catch
            try
            {
                // One retry at most: an expiry on the second attempt propagates to the caller.
                return await GenericPlatformRequest(url, type, headers, data, includeToken);
            }
            catch (PlatformBackendTokenExpiredError error)
            {
                try 
                {
                    // If renewal fails, the original expiry error is rethrown, not the renewal
                    // failure.
                    await AuthenticationClient.RefreshToken();
                }
                catch
                {
                    throw error;
                }
                
                // Same arguments again; the new token is picked up because the header is rebuilt
                // inside the request.
                return await GenericPlatformRequest(url, type, headers, data, includeToken);
            }
        }

        /// <summary>
        /// Make a get request to platform
        /// </summary>
        /// <typeparam name="T">Type of requested object</typeparam>
        /// <param name="routePostFix">Backend resource route</param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        public async Task<GetResponseDto<T>> GenericPlatformGetRequest<T>(string routePostFix, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            // GET sends no body; the type argument only satisfies the generic signature.
            var response = await GenericPlatformRequestRetryOnTokenExpired<EmptyRequestDto>(url, RequestType.GET, null, null, includeToken);
            return await response.TryParseJson<GetResponseDto<T>, PlatformBackendError>();
        }

        /// <summary>
        /// Make a query request to platform
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="routePostFix"></param>
        /// <param name="transmittable"></param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        public async Task<QueryResponseDto<T>> GenericPlatformQueryRequest<T>(string routePostFix, IHttpTransmittable<GenericQueryDto> transmittable, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            // Queries go out as POST so filters and sorters travel in the JSON body.
            var response = await GenericPlatformRequestRetryOnTokenExpired(url, RequestType.POST, null, transmittable, includeToken);            
            return await response.TryParseJson<QueryResponseDto<T>, PlatformBackendError>();
        }

        /// <summary>
        /// Make a patch request to platform
        /// </summary>
        /// <typeparam name="Tresponse">Type of requested object</typeparam>
        /// <typeparam name="Trequest">Type of request object</typeparam>
        /// <param name="routePostFix"></param>
        /// <param name="transmittable"></param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        public async Task<PatchResponseDto<Tresponse>> GenericPlatformPatchRequest<Tresponse, Trequest>(string routePostFix, IHttpTransmittable<Trequest> transmittable, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            var response = await GenericPlatformRequestRetryOnTokenExpired(url, RequestType.PATCH, null, transmittable, includeToken);
            return await response.TryParseJson<PatchResponseDto<Tresponse>, PlatformBackendError>();
        }

        /// <summary>
        /// Make a patch request without further data to platform (some resources don't wait for data but just sending the request itself already updates values, e.g. modified_at)
        /// </summary>
        /// <typeparam name="Tresponse">Type of requested object</typeparam>
        /// <param name="routePostFix"></param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        public async Task<PatchResponseDto<Tresponse>> EmptyPlatformPatchRequest<Tresponse>(string routePostFix, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            // An empty transmittable, not null, so a PATCH body is still sent.
            var response = await GenericPlatformRequestRetryOnTokenExpired<object>(url, RequestType.PATCH, null, new HttpTransmittableEmpty(), includeToken);
            return await response.TryParseJson<PatchResponseDto<Tresponse>, PlatformBackendError>();
        }

        /// <summary>
        /// Make a create request to platform
        /// </summary>
        /// <typeparam name="Tresponse">Type of requested object</typeparam>
        /// <typeparam name="Trequest">Type of request object</typeparam>
        /// <param name="routePostFix"></param>
        /// <param name="transmittable"></param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        public async Task<CreateResponseDto<Tresponse>> GenericPlatformCreateRequest<Tresponse, Trequest>(string routePostFix, IHttpTransmittable<Trequest> transmittable, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            var response = await GenericPlatformRequestRetryOnTokenExpired(url, RequestType.POST, null, transmittable, includeToken);
            return await response.TryParseJson<CreateResponseDto<Tresponse>, PlatformBackendError>();
        }

        /// <summary>
        /// Make a post request to platform
        /// </summary>
        /// <param name="routePostFix">Backend resource route</param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        internal async Task<PostResponseDto> GenericPlatformPostRequest(string routePostFix, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            // Null data, so this POST carries no body.
            var response = await GenericPlatformRequestRetryOnTokenExpired<object>(url, RequestType.POST, null, null, includeToken);
            return await response.TryParseJson<PostResponseDto, PlatformBackendError>();
        }

        /// <summary>
        /// Make a post request to platform
        /// </summary>
        /// <param name="routePostFix">Backend resource route</param>
        /// <param name="httpData"></param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        internal async Task<PostResponseDto> GenericPlatformPostRequest(string routePostFix, IHttpTransmittable<object> httpData, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            var response = await GenericPlatformRequestRetryOnTokenExpired<object>(url, RequestType.POST, null, httpData, includeToken);
            return await response.TryParseJson<PostResponseDto, PlatformBackendError>();
        }

        /// <summary>
        /// Make a delete request to platform
        /// </summary>
        /// <param name="routePostFix">Backend resource route</param>
        /// <param name="includeToken"></param>
        /// <returns></returns>
        public async Task<DeleteResponseDto> GenericPlatformDeleteRequest(string routePostFix, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            var response = await GenericPlatformRequestRetryOnTokenExpired<EmptyRequestDto>(url, RequestType.DELETE, null, null, includeToken);
            return await response.TryParseJson<DeleteResponseDto, PlatformBackendError>();
        }

        /// <summary>
        /// Creates a string for query to get specified embeddable fields
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fields"></param>
        /// <returns></returns>
        public string GetQueryStringForEmbeddableProperties<T>(IEnumerable<T> fields)
        {
            if (fields == null) return null;
            // Uses enum names lowercased, e.g. User and Backend_System give
            // "embed=user,backend_system".
            var fieldsString = string.Join(",", fields.Select(f => f.ToString().ToLowerInvariant()));
            return string.Format("embed={0}", fieldsString);
        }

        /// <summary>
        /// Make a GenericQueryDto transmittable for a query to the backend api
        /// </summary>
        /// <typeparam name="TEmbeddable"></typeparam>
        /// <param name="limit"></param>
        /// <param name="strictLimit"></param>
        /// <param name="offset"></param>
        /// <param name="fields"></param>
        /// <param name="sorters"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        public IHttpTransmittable<GenericQueryDto> MakeGenericQueryDtoTransmittable<TEmbeddable>(
            int limit = 10,
            bool strictLimit = false,
            string offset = null,
            IEnumerable<TEmbeddable> fields = null,
            IEnumerable<ISorter> sorters = null,
            IEnumerable<IQueryCollection> filters = null)
            where TEmbeddable : struct, IConvertible
        {
            // Embed uses the enum member values here, unlike the query string helper, which uses
            // names.
            var query = new GenericQueryDto
            {
                Limit = limit,
                StrictLimit = strictLimit,
                Offset = offset,
                Embed = fields?.Distinct().Select(f => f.GetEnumMemberValue<TEmbeddable>().ToLowerInvariant()),
                Sorters = sorters?.Distinct().ToDictionary(kvp => kvp.Property, kvp => kvp.Order),
            };
            if (filters != null)
            {
                query.Filters = new Dictionary<string, object>();
                foreach (var filter in filters)
                {
                    var kvp = filter.Compile();
                    // The first filter for a key wins; later filters that compile to the same key
                    // are dropped silently.
                    if (!query.Filters.ContainsKey(kvp.Key))
                    {
                        query.Filters.Add(kvp.Key, kvp.Value);
                    }
                }
            }            
            return new HttpTransmittableJson<GenericQueryDto>(query, null);
        }
        #endregion
    }
}
