/*
 * Wraps a geometry backend's HTTP API for models. It builds contexts from platform-issued model
 * tokens, then runs compute, export, upload, download and listing calls against action hrefs found
 * in the context's model data. Requests pass through nested retry layers: the rate-limit retry
 * wraps the session-expiry retry, which wraps the token-expiry retry, which wraps the base
 * GenericGeometryBackendRequest. Compute and export start with a PUT, then sleep and poll a cache
 * action until the server reports no delay or the caller's time budget is spent. Model creation
 * chains platform create, context, upload, status polling and platform patching, and ends with a
 * fresh context.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ModelFileTypeEnum = ElviDex.SDK.GeometryBackend.DTO.ModelFileTypeEnum;
using ModelStatusEnum = ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Stateless apart from the injected sdTF helper, so one instance can serve many contexts; the
    /// per-model token, session id, base URIs and model data all live in the
    /// IGeometryBackendContext passed to each call.
    /// </summary>
    public class GeometryBackendClient : GeometryBackendClientBase, IGeometryBackendClient, IDisposable
    {
        /// <summary>
        /// The getter is private, so callers can only inject this; it is read only by
        /// UploadSdtfAsset, which throws when it was never set, for example after the parameterless
        /// constructor.
        /// </summary>
        public IGeometryBackendSdtfUtil GeometryBackendSdtfUtil { private get; set; }
        public GeometryBackendClient()
        {
        }

        public GeometryBackendClient(IGeometryBackendSdtfUtil geometryBackendSdtfUtil)
        {
            GeometryBackendSdtfUtil = geometryBackendSdtfUtil;
        }

        /// <summary>
        /// Adds one session-refresh retry on top of the token-expiry layer. On
        /// GeometryBackendSessionExpiredError it refreshes the session and rewrites the URL with
        /// the new id. Example: ".../session/abc/customize" becomes ".../session/def/customize"
        /// when the id changes from "abc" to "def". It then retries once with a plain request, so a
        /// second expiry of any kind propagates. If the refresh throws, the original session error
        /// is rethrown instead.
        /// </summary>
        private async Task<Tresponse> GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<Tresponse, Trequest>(IGeometryBackendContext context, string url, RequestType type, IHttpTransmittable<Trequest> data = null)
        {
            try
            {
                return await this.GenericGeometryBackendRequestRetryOnTokenExpired<Tresponse, Trequest>(context, url, type, data);
            }
            catch (GeometryBackendSessionExpiredError e)
            {
                try
                {
                    // Read before RefreshSession because the refresh replaces context.SessionId.
                    // If the context has no session id, Replace throws inside this try and the
                    // original expiry error is rethrown.
                    string previousId = context.SessionId;
                    await context.RefreshSession();
                    
                    // replace old session id with new session id in requested url 
                    string newSessionId = context.SessionId;
                    url = url.Replace(previousId, newSessionId);
                }
                catch
                {
                    // if refresh fails, go back to the original error
                    throw e;
                }
                // Token and headers are read from the context again here, so the retried request
                // uses the values the session refresh left in it.
                return await this.GenericGeometryBackendRequest<Tresponse, Trequest>(url, type, context.Token, context.DefaultRequestHeaders, data);
            }
        }

        /// <summary>
        /// Innermost retry layer: one base request, and on GeometryBackendTokenExpiredError one
        /// RefreshToken followed by exactly one more request. A second token expiry or any other
        /// error reaches the caller unchanged.
        /// </summary>
        private async Task<Tresponse> GenericGeometryBackendRequestRetryOnTokenExpired<Tresponse, Trequest>(IGeometryBackendContext context, string url, RequestType type, IHttpTransmittable<Trequest> data = null)
        {
            try
            {
                return await this.GenericGeometryBackendRequest<Tresponse, Trequest>(url, type, context.Token, context.DefaultRequestHeaders, data);
            }
            catch (GeometryBackendTokenExpiredError e)
            {
                try
                {
                    await context.RefreshToken();
                }
                catch
                {
                    // if refresh fails, go back to the original error
                    throw e;
                }
                // context.Token must be read after RefreshToken completes, which is why it is not
                // captured earlier in a local.
                return await this.GenericGeometryBackendRequest<Tresponse, Trequest>(url, type, context.Token, context.DefaultRequestHeaders, data);
            }
        }

        /// <summary>
        /// Retries rate-limited requests until the absolute deadline waitUntil. Each wait is the
        /// Retry-After hint rounded up to whole seconds, raised to at least the backoff, and then
        /// backoff doubles on each recursion. Example with the deadline 10 s away: the hint says 3
        /// s, so it sleeps 3; with no hint it sleeps 2 (backoff), then 4; then about 1 s remains, 8
        /// exceeds it, and the error is thrown.
        /// </summary>
        private async Task<Tresponse> GenericGeometryBackendRequestRetryOnRateLimit<Tresponse, Trequest>(IGeometryBackendContext context, string url, RequestType type, IHttpTransmittable<Trequest> data = null, DateTimeOffset? waitUntil = null, int backoff = 1)
        {
            try
            {
                return await this.GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<Tresponse, Trequest>(context, url, type, data);
            }
            catch (GeometryBackendRateLimitExceededError e)
            {
                // -1 marks "no hint in the response"; the backoff floor below then replaces it.
                int waitFor = -1;
                // Raises a backoff of zero or below to 1, so the doubling on recursion starts from
                // a positive value.
                if (backoff <= 1)
                {
                    // apply backoff policy if not being too restrictive
                    backoff = 1;
                }

                // Callers that pass no waitUntil (ListSdtf, ListFiles, SaveParameterDefaultValues)
                // get the first rate-limit error unchanged, as does any call whose deadline has
                // already passed.
                if (waitUntil == null || waitUntil < DateTimeOffset.UtcNow)
                {
                    // we aren't allowed to wait - break out and throw error
                    throw e;
                }
                // maximum time left to wait
                int maxTime = (int)Math.Ceiling((waitUntil.Value - DateTimeOffset.UtcNow).TotalSeconds);

                // Headers provide a hint on when to retry again
                // switch between Date or Relative
                var HttpRetryHeaderValueAbsolute = e.HttpResponseMessage?.Headers.RetryAfter?.Date;
                var HttpRetryHeaderValueRelative = e.HttpResponseMessage?.Headers.RetryAfter?.Delta;

                // An absolute Retry-After date takes precedence over a delta. A date already in
                // the past yields zero or less, which the backoff floor then overrides.
                if (HttpRetryHeaderValueAbsolute != null)
                {
                    waitFor = (int)Math.Ceiling((HttpRetryHeaderValueAbsolute.Value - DateTimeOffset.UtcNow).TotalSeconds);
                }
                else if (HttpRetryHeaderValueRelative != null)
                {
                    // A fractional delta rounds up, e.g. 2.3 s becomes 3 s.
                    waitFor = (int)Math.Ceiling(HttpRetryHeaderValueRelative.Value.TotalSeconds);
                }

                if (waitFor < backoff)
                {
                    // apply backoff policy if waiting time is too short / not provided
                    waitFor = backoff;
                }

                // Both values are whole seconds rounded up, so with 2.1 s left maxTime is 3 and a
                // 3 s wait is still allowed.
                if (waitFor > maxTime)
                {
                    // we can't wait long enough - break out and throw error
                    throw e;
                }

                // Blocks the calling thread for the whole wait instead of awaiting a delay; the
                // argument is in milliseconds.
                System.Threading.Thread.Sleep(1000 * waitFor);
                // The same deadline is passed down, so the total time spent waiting across all
                // recursions stays bounded by it while the backoff doubles.
                return await this.GenericGeometryBackendRequestRetryOnRateLimit<Tresponse, Trequest>(context, url, type, data, waitUntil, 2 * backoff);
            }
        }
        
        /// <summary>
        /// Builds a model-based context without a ticket. It creates a model token through the
        /// platform's TokenApi, derives the base URI from the token's model view URL and GETs
        /// /model/{id} once. This request goes straight to GenericGeometryBackendRequest, without
        /// retry layers, since no context exists yet to refresh.
        /// </summary>
        public async Task<IGeometryBackendContext> GetContext(string platformModelId, IPlatformClient platformClient, IEnumerable<ModelTokenScopeEnum> scopes, int? lifetime = null)
        {
            var modelToken = await platformClient.TokenApi.Create(platformModelId, scopes, lifetime);
            string token = modelToken.Data.AccessToken;
            string modelViewUri = GetV2BaseUri(modelToken.Data.ModelViewUrl);
            string geometryBackendModelId = modelToken.Data.GeometryBackendId;

            HttpHeadersType requestHeaders = new HttpHeadersType();
            // The same header collection, carrying the platform client id, is handed to the
            // context constructor below.
            requestHeaders.Add("X-ElviDex-Client", platformClient.ClientId, HttpHeaderTypeEnum.Request);
            // give the model some time to get processed, getting model data takes a while for large models (e.g. retrieving geom output content)
            GeometryBackendResultDto result = await GenericGeometryBackendRequest<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                modelViewUri + "/model/" + geometryBackendModelId,
                RequestType.GET,
                token,
                requestHeaders);
            // The ticket argument is null here, unlike GetSessionContext.
            return new GeometryBackendContext(platformClient, this, token, null, platformModelId, geometryBackendModelId, scopes, modelViewUri, result, requestHeaders);
        }

        /// <summary>
        /// Returns null both when the model data has no action list and when no action's Name
        /// equals actionName exactly (case-sensitive). With duplicate names, the first one wins.
        /// </summary>
        public GeometryBackendActionDto GetActionByName(GeometryBackendResultDto result, string actionName)
        {
            var actions = result.Actions;
            if (actions == null)
            {
                return null;
            }
            return actions.Where(a => a.Name == actionName).FirstOrDefault();
        }

        /// <summary>
        /// Returns null for contexts whose model data has no "close" action.
        /// </summary>
        public string GetSessionId(GeometryBackendResultDto result)
        {
            GeometryBackendActionDto closeAction = GetActionByName(result, "close");
            if (closeAction == null)
            {
                return null;
            }

            // extract unique session id from href
            var segments = closeAction.Href.Split('/');
            // Takes the second-to-last path segment, e.g. ".../session/abc123/close" splits into
            // [..., "session", "abc123", "close"] and gives "abc123". An href without any '/'
            // makes the index -1 and throws.
            return segments[segments.Length - 2];
        }

        /// <summary>
        /// POSTs the stored ticket again. It uses only the token-expiry layer, so any other failure
        /// during refresh reaches the caller; in the session-expiry handler above, that caller then
        /// rethrows the original error.
        /// </summary>
        public Task<GeometryBackendResultDto> RefreshSession(IGeometryBackendContext context)
        {
            // refreshing the session is essentially a regular ticket request
            return GenericGeometryBackendRequestRetryOnTokenExpired<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                context.BaseRequestUri + "/ticket/" + context.Ticket,
                RequestType.POST);
        }

        /// <summary>
        /// Builds a session-based context. It creates a model token, fetches the platform model
        /// with its backend ticket embedded, then POSTs /ticket/{ticket} to open a session, whose
        /// result becomes the context's model data.
        /// </summary>
        public async Task<IGeometryBackendContext> GetSessionContext(string idOrSlug, IPlatformClient platformClient, IEnumerable<ModelTokenScopeEnum> scopes, int? lifetime = null)
        {
            // Only a null scopes argument gets this default; an empty collection is passed on as
            // is.
            if (scopes == null)
            {
                scopes = new List<ModelTokenScopeEnum> { ModelTokenScopeEnum.GroupView };
            }
            
            var modelToken = await platformClient.TokenApi.Create(idOrSlug, scopes, lifetime);
            string token = modelToken.Data.AccessToken;
            string modelViewUri = GetV2BaseUri(modelToken.Data.ModelViewUrl);
            string geometryBackendModelId = modelToken.Data.GeometryBackendId;

            // The cast reaches the generic Get overload that accepts embeddable fields, so the
            // response includes the backend ticket.
            var platformModel = (await ((IGetAction<ModelPublicDto, ModelGetEmbeddableFields>)platformClient.ModelApi).Get<ModelDto>(idOrSlug, new[] { ModelGetEmbeddableFields.Backend_Ticket })).Data;
            string ticket = platformModel.BackendTicket.Ticket;

            HttpHeadersType requestHeaders = new HttpHeadersType();
            requestHeaders.Add("X-ElviDex-Client", platformClient.ClientId, HttpHeaderTypeEnum.Request);

            // give the model some time to get processed, getting model data takes a while for large models (e.g. retrieving geom output content)
            GeometryBackendResultDto result = await GenericGeometryBackendRequest<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                modelViewUri + "/ticket/" + ticket,
                RequestType.POST,
                token,
                requestHeaders);
            // platformModel.Id is stored rather than idOrSlug, so the context holds the model id
            // even when the caller passed a slug.
            return new GeometryBackendContext(platformClient, this, token, ticket, platformModel.Id, geometryBackendModelId, scopes, modelViewUri, result, requestHeaders);
        }

        /// <summary>
        /// Posts to the close action's href with token-expiry retry only. Model-based contexts fail
        /// here because their data has no "close" action.
        /// </summary>
        public async Task CloseSessionContext(IGeometryBackendContext context)
        {
            GeometryBackendActionDto closeAction = GetActionByName(context.ModelData, "close");
            if (closeAction == null)
            {
                throw new GeometryBackendError("Can not close a context which is not session-based");
            }
            await this.GenericGeometryBackendRequestRetryOnTokenExpired<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                closeAction.Href,
                RequestType.POST);
        }

        /// <summary>
        /// Shared across all calls. It drops null properties when AdvancedValue is serialized to
        /// JSON.
        /// </summary>
        private static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// Picks the first non-null field in a fixed order: StringValue, then AssetId, then
        /// AdvancedValue serialized as JSON. An empty StringValue is still returned as is. When all
        /// three are null it throws, pointing the caller at UploadSdtf.
        /// </summary>
        private string ConvertParameterData(IParameterData parameterData)
        {
            if (parameterData.StringValue != null)
            {
                return parameterData.StringValue;
            }
            if (parameterData.AssetId != null)
            {
                return parameterData.AssetId;
            }
            if (parameterData.AdvancedValue != null)
            {
                return JsonConvert.SerializeObject(parameterData.AdvancedValue, JsonSerializerSettings);
            }
            throw new ArgumentException("Invalid parameter data for parameter id " + parameterData.Id + ", did you forget to call UploadSdtf ?");
        }

        /// <summary>
        /// Builds the id-to-string body used by compute, export and default-value calls. Example:
        /// [{Id "a", StringValue "1"}, {Id "b", AdvancedValue {x:1}}] gives {"a":"1",
        /// "b":"{\"x\":1}"}.
        /// </summary>
        public IDictionary<string, string> ConvertParameterData(IEnumerable<IParameterData> parameterValues)
        {
            var parameterDict = new Dictionary<string, string>();
            foreach (IParameterData parameterValue in parameterValues)
            {
                // A repeated id throws before its value is converted, so the whole call fails
                // rather than keeping either value.
                if (parameterDict.ContainsKey(parameterValue.Id))
                {
                    throw new ArgumentException("Duplicate parameter data for parameter id " + parameterValue.Id + ".");
                }
                string conversionResult = ConvertParameterData(parameterValue);
                if (conversionResult != null)
                {
                    parameterDict.Add(parameterValue.Id, conversionResult);
                }
            }
            return parameterDict;
        }

        public async Task<IComputationResult> ComputeOutputs(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0)
        {
            var parameterDict = ConvertParameterData(parameterValues);
            return await ComputeOutputs(context, parameterDict, maxWaitMsecs);
        }

        /// <summary>
        /// Starts a computation by PUTting the parameter body to the "customize" action. Rate-limit
        /// waits are bounded by the deadline below. If time remains and the server reports a delay,
        /// it sleeps and then hands over to WaitForCachedOutputs with the rest of the budget.
        /// </summary>
        public async Task<IComputationResult> ComputeOutputs(IGeometryBackendContext context, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0)
        {
            var bodyData = new HttpTransmittableJson<IDictionary<string, string>>(bodyDict, null);
            GeometryBackendActionDto customizeAction = GetActionByName(context.ModelData, "customize");
            if (customizeAction == null)
            {
                throw new GeometryBackendError("Action \"customize\" not found, please use a session-based context.");
            }

            DateTime stampStart = DateTime.UtcNow;

            // The deadline adds only whole seconds of maxWaitMsecs, truncated: 2500 ms gives 2 s
            // and 999 ms gives 0 s. With 0 s, any rate-limit response ends the call with that
            // error.
            DateTimeOffset deadline = DateTimeOffset.UtcNow;
            // set deadline a bit before max wait to get a full response body (server has seen deadline at max wait time)
            deadline += new TimeSpan(0, 0, (int)(maxWaitMsecs * 0.001));

            IComputationResult result = new ComputationResult(await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, IDictionary<string, string>>(
                context,
                customizeAction.Href,
                RequestType.PUT,
                bodyData,
                waitUntil: deadline,
                backoff: 1
            ));

            // Elapsed time includes any rate-limit sleeps, so they count against maxWaitMsecs.
            int elapsedMsecs = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            int leftToWaitMsecs = maxWaitMsecs - elapsedMsecs;

            // With the default maxWaitMsecs of 0, leftToWaitMsecs is usually negative by now, so
            // the first response is returned without polling.
            if (result.HasFailed || result.Delay < 0 || leftToWaitMsecs < 0)
            {
                return result;
            }

            // Delay is used as milliseconds; sleeping the smaller of the two values keeps the wait
            // inside the budget.
            System.Threading.Thread.Sleep(Math.Min(result.Delay, leftToWaitMsecs));
            elapsedMsecs = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            leftToWaitMsecs = maxWaitMsecs - elapsedMsecs;

            // Only the remaining budget is passed on, so polling stops close to the caller's
            // original limit.
            return await WaitForCachedOutputs(context, result, leftToWaitMsecs);
        }

        public async Task<IComputationResult> ComputeExport(IGeometryBackendContext context, string exportId, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0)
        {
            var parameterDict = ConvertParameterData(parameterValues);
            return await ComputeExport(context, exportId, parameterDict, maxWaitMsecs);
        }

        /// <summary>
        /// Export counterpart of ComputeOutputs. The request body also carries exportId and the
        /// wait limit, which is sent as null when maxWaitMsecs is 0 or negative. Responses are
        /// wrapped as ExportResult, and polling continues through WaitForCachedExport.
        /// </summary>
        public async Task<IComputationResult> ComputeExport(IGeometryBackendContext context, string exportId, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0)
        {
            var bodyData = new HttpTransmittableJson<RequestExportDto>(new RequestExportDto(bodyDict, exportId, maxWaitMsecs > 0 ? maxWaitMsecs : (int?)null), null);
            GeometryBackendActionDto exportAction = GetActionByName(context.ModelData, "export");
            if (exportAction == null)
            {
                throw new GeometryBackendError("Action \"export\" not found, please use a session-based context.");
            }

            DateTime stampStart = DateTime.UtcNow;

            // Same whole-second truncation as in ComputeOutputs, e.g. 1500 ms gives a deadline 1 s
            // ahead.
            DateTimeOffset deadline = DateTimeOffset.UtcNow;
            // set deadline a bit before max wait to get a full response body (server has seen deadline at max wait time)
            deadline += new TimeSpan(0, 0, (int)(maxWaitMsecs * 0.001));

            IComputationResult result = new ExportResult(await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, RequestExportDto>(
                context,
                exportAction.Href,
                RequestType.PUT,
                bodyData,
                waitUntil: deadline,
                backoff: 1
            ));

            int elapsedMsecs = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            int leftToWaitMsecs = maxWaitMsecs - elapsedMsecs;

            // Same three exit conditions as ComputeOutputs; a failed export or a negative delay
            // returns the first response directly.
            if (result.HasFailed || result.Delay < 0 || leftToWaitMsecs < 0)
            {
                return result;
            }

            System.Threading.Thread.Sleep(Math.Min(result.Delay, leftToWaitMsecs));
            elapsedMsecs = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            leftToWaitMsecs = maxWaitMsecs - elapsedMsecs;

            return await WaitForCachedExport(context, result, leftToWaitMsecs);
        }

        /// <summary>
        /// Polls the "cache" action with a body mapping each output id to the version from the
        /// earlier result. It keeps going until the result fails, reports a negative delay, or the
        /// budget is spent. Each response replaces the previous result. This loop uses token and
        /// session retry but no rate-limit retry.
        /// </summary>
        public async Task<IComputationResult> WaitForCachedOutputs(IGeometryBackendContext context, IComputationResult computationResult, int maxWaitMsecs = 0)
        {
            // only request keys that exist in the returned result dto
            var bodyDict = computationResult.ResultDto.Outputs.ToDictionary((kvp) => kvp.Key, (kvp) => kvp.Value.Version);
            GeometryBackendActionDto cacheAction = GetActionByName(context.ModelData, "cache");
            if (cacheAction == null)
            {
                throw new GeometryBackendError("Action \"cache\" not found, please use a session-based context.");
            }
            // Built once before the loop, so every poll asks for the same output versions.
            var bodyData = new HttpTransmittableJson<IDictionary<string, string>>(bodyDict, null);

            DateTime stampStart = DateTime.UtcNow;

            IComputationResult result = null;
            while (true)
            {
                result = new ComputationResult(await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IDictionary<string, string>>(
                    context,
                    cacheAction.Href,
                    RequestType.PUT,
                    bodyData
                ));

                int elapsedMsecs = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
                int leftToWaitMsecs = maxWaitMsecs - elapsedMsecs;
                // Exits only here: with maxWaitMsecs 0, one cache request is made and its result
                // returned.
                if (result.HasFailed || result.Delay < 0 || leftToWaitMsecs < 0)
                {
                    return result;
                }
                // Sleeps at most the remaining budget, so the next check sees leftToWaitMsecs at
                // or below zero once time is up.
                System.Threading.Thread.Sleep(Math.Min(result.Delay, leftToWaitMsecs));
            }
        }

        /// <summary>
        /// Export counterpart of WaitForCachedOutputs, polling "export-cache". Only exports whose
        /// Delay is set are requested. Example: {e1: Delay 500, e2: Delay null} sends just {e1:
        /// version}.
        /// </summary>
        public async Task<IComputationResult> WaitForCachedExport(IGeometryBackendContext context, IComputationResult computationResult, int maxWaitMsecs = 0)
        {
            // only request keys that exist in the returned result dto
            var bodyDict = computationResult.ResultDto.Exports.Where(kvp => kvp.Value.Delay != null).ToDictionary((kvp) => kvp.Key, (kvp) => kvp.Value.Version);
            GeometryBackendActionDto cacheAction = GetActionByName(context.ModelData, "export-cache");
            if (cacheAction == null)
            {
                throw new GeometryBackendError("Action \"export-cache\" not found, please use a session-based context.");
            }
            var bodyData = new HttpTransmittableJson<IDictionary<string, string>>(bodyDict, null);

            DateTime stampStart = DateTime.UtcNow;

            IComputationResult result = null;
            while (true)
            {
                result = new ExportResult(await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IDictionary<string, string>>(
                    context,
                    cacheAction.Href,
                    RequestType.PUT,
                    bodyData
                ));
                int elapsedMsecs = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
                int leftToWaitMsecs = maxWaitMsecs - elapsedMsecs;
                if (result.HasFailed || result.Delay < 0 || leftToWaitMsecs < 0)
                {
                    return result;
                }
                System.Threading.Thread.Sleep(Math.Min(result.Delay, leftToWaitMsecs));
            }
        }

        /// <summary>
        /// Checks the file type, model status and upload URL, then PUTs the raw stream to the
        /// upload URL with no extra headers. Returns true only for 200 or 201.
        /// </summary>
        public async Task<bool> UploadModel(IGeometryBackendContext context, Stream stream, ModelFileTypeEnum fileType)
        {
            // A null file type here means the setting was not returned in the model data, which
            // the message links to the group.owner scope.
            if (context.ModelData.Setting?.Computation?.FileType == null)
            {
                throw new GeometryBackendError("The configured file type of the geometry backend model can not be determined, are you missing scope group.owner?");
            }
            else if (context.ModelData.Setting.Computation.FileType != fileType)
            {
                throw new ArgumentOutOfRangeException($"The model has been created using file type {context.ModelData.Setting?.Computation?.FileType}");
            }

            // Upload is allowed only while the model status is NotUploaded; any other status, or
            // missing model data, throws.
            if (context.ModelData?.Model?.Status != ModelStatusEnum.NotUploaded)
            {
                throw new GeometryBackendError($"Model upload not allowed in status {context.ModelData?.Model.Status}");
            }
            if (context.ModelData?.File?.Upload == null)
            {
                throw new GeometryBackendError("Model upload url not available, are you missing scope group.owner?");
            }

            var fileTransmittable = new HttpTransmittableStream(stream);
            var response = await ApiRequest<Stream>(context.ModelData?.File?.Upload, RequestType.PUT, null, fileTransmittable);
            return response.Response.StatusCode == HttpStatusCode.OK || response.Response.StatusCode == HttpStatusCode.Created;
        }

        /// <summary>
        /// The stream is opened before the extension is examined, so a missing file fails on open.
        /// </summary>
        public async Task<bool> UploadModel(IGeometryBackendContext context, string filePath)
        {
            using (var stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
            {
                var file = new FileInfo(filePath);
                // accept filePath without extension, and with with or without dot separator
                var extension = file.Extension.StartsWith(".") ? file.Extension.Substring(1) : file.Extension;
                // The match is case-sensitive: "ghx" and "gh" map to their types, and anything
                // else, including "GH", becomes the value -1. That value is handed to the stream
                // overload, which compares it with the configured type.
                ModelFileTypeEnum fileType = extension == "ghx" ? ModelFileTypeEnum.GrasshopperXml : extension == "gh" ? ModelFileTypeEnum.GrasshopperBinary : (ModelFileTypeEnum)(-1);
                return await UploadModel(context, stream, fileType);
            }
        }

        /// <summary>
        /// Fetches fresh model data with token-expiry retry. It needs the geometry backend model
        /// id, which both context factories set from the model token.
        /// </summary>
        public Task<GeometryBackendResultDto> GetModel(IGeometryBackendContext context)
        {
            if (context.GeometryBackendModelId == null)
            {
                throw new ArgumentException("The given context does not contain a geometry backend model id");
            }
            return GenericGeometryBackendRequestRetryOnTokenExpired<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                context.BaseRequestUri + "/model/" + context.GeometryBackendModelId,
                RequestType.GET
                );
        }

        /// <summary>
        /// Downloads the model file. The Authorization header is added only when the download URL
        /// starts with the context's base request URI; any other URL is requested without the
        /// token.
        /// </summary>
        public async Task<Stream> DownloadModel(IGeometryBackendContext context)
        {
            if (context.ModelData?.File?.Download == null)
            {
                throw new GeometryBackendError("Model download link not available, are you missing scope group.owner?");
            }
            var headers = new HttpHeadersType();
            if (context.ModelData.File.Download.StartsWith(context.BaseRequestUri))
            {
                headers.Add("Authorization", "Bearer " + context.Token, HttpHeaderTypeEnum.Request);
            }
            var result = await ApiRequest<EmptyGeometryBackendRequestDto>(
                context.ModelData.File.Download,
                RequestType.GET,
                headers);
            return await result.AsStream();
        }

        /// <summary>
        /// Two-phase sdTF upload. It first POSTs one part description per input (length, type,
        /// namespace) to "sdtf-upload". Then it PUTs each stream to the href returned at the same
        /// position in Asset.Sdtf. Per-item PUT failures are recorded in the results rather than
        /// thrown.
        /// </summary>
        public async Task<IEnumerable<ISdtfUploadResult>> UploadSdtf(IGeometryBackendContext context, IEnumerable<ISdtfUploadData> sdtfs)
        {
            IEnumerable<RequestSdtfUploadPartDto> requestDtos = sdtfs.Select(s => new RequestSdtfUploadPartDto
            {
                ContentLength = s.Stream.Length,
                ContentType = RequestSdtfUploadPartTypeEnum.Sdtf,
                Namespace = s.Namespace
            });

            var sdtfUploadTransmittable = new HttpTransmittableJson<IEnumerable<RequestSdtfUploadPartDto>>(requestDtos, null);
            var action = GetActionByName(context.ModelData, "sdtf-upload");
            if (action == null)
            {
                throw new GeometryBackendError("Action \"sdtf-upload\" not found, please use a session-based context.");
            }
            var responseDto = await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IEnumerable<RequestSdtfUploadPartDto>>(
                context,
                action.Href,
                RequestType.POST,
                sdtfUploadTransmittable);
            List<ISdtfUploadResult> uploadResults = new List<ISdtfUploadResult>();
            // Response parts are paired with inputs by position only, so the code expects at least
            // as many response entries as inputs, in the same order.
            using (var itResponse = responseDto.Asset.Sdtf.GetEnumerator())
            {
                using (var itDtos = requestDtos.GetEnumerator())
                {
                    foreach (var sdtf in sdtfs)
                    {
                        itResponse.MoveNext();
                        var dto = itResponse.Current;
                        var uploadUri = dto.Href;

                        itDtos.MoveNext();
                        var requestDto = itDtos.Current;

                        var sdtfTransmittable = new HttpTransmittableStream(sdtf.Stream, requestDto.ContentType.GetEnumMemberValue(), requestDto.ContentEncoding);
                        // Only the PUT is guarded; an exception becomes a result with Success
                        // false and the exception attached, and the loop moves on to the next
                        // item.
                        try
                        {
                            var response = await ApiRequest<Stream>(uploadUri, RequestType.PUT, null, sdtfTransmittable);
                            var success = response.Response.StatusCode == HttpStatusCode.OK || response.Response.StatusCode == HttpStatusCode.Created;
                            uploadResults.Add(new SdtfUploadResult() { Dto = dto, Success = success });
                        }
                        catch (Exception e)
                        {
                            uploadResults.Add(new SdtfUploadResult() { Dto = dto, Success = false, Exception = e });
                        }
                    }
                }
            }
            return uploadResults;
        }

        /// <summary>
        /// Delegates to the injected helper, and throws a plain Exception when none was set.
        /// </summary>
        public Task<IEnumerable<IParameterData>> UploadSdtfAsset(IGeometryBackendContext context, IEnumerable<IParameterData> parameterData)
        {
            if (GeometryBackendSdtfUtil == null)
            {
                throw new Exception("IGeometryBackendSdtfUtil could not be resolved by IOC container, did you install implementations from TalvoNor.SdTf ?");
            }
            return GeometryBackendSdtfUtil.UploadSdtfAsset(context, parameterData);
        }

        /// <summary>
        /// Two-phase file upload keyed by parameter id. It POSTs size and format per id to
        /// "file-upload", then PUTs each stream to the href returned for that id. Duplicate ids
        /// make ToDictionary throw before any request is sent.
        /// </summary>
        public async Task<IEnumerable<IFileUploadResult>> UploadFiles(IGeometryBackendContext context, IEnumerable<IFileUploadData> files)
        {
            Dictionary<string, RequestFileUploadPart> requestDtos = files.ToDictionary((s) => s.Id, (s) => new RequestFileUploadPart()
            {
                Size = s.Stream.Length,
                Format = s.ContentType
            });
            var fileUploadTransmittable = new HttpTransmittableJson<Dictionary<string, RequestFileUploadPart>>(requestDtos, null);
            var action = GetActionByName(context.ModelData, "file-upload");
            if (action == null)
            {
                throw new GeometryBackendError("Action \"file-upload\" not found, please use a session-based context.");
            }
            var responseDto = await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, Dictionary<string, RequestFileUploadPart>>(
                context,
                action.Href,
                RequestType.POST,
                fileUploadTransmittable);
            List<IFileUploadResult> uploadResults = new List<IFileUploadResult>();

            foreach (var file in files)
            {
                // An id missing from the response throws KeyNotFoundException outside the try,
                // which stops the remaining uploads.
                var dto = responseDto.Asset.File[file.Id];
                var uploadUri = dto.Href;

                var fileTransmittable = new HttpTransmittableStream(file.Stream, file.ContentType);
                try
                {
                    var response = await ApiRequest<Stream>(uploadUri, RequestType.PUT, null, fileTransmittable);
                    var success = response.Response.StatusCode == HttpStatusCode.OK || response.Response.StatusCode == HttpStatusCode.Created;
                    uploadResults.Add(new FileUploadResult() { ParameterId = file.Id, FileId = dto.Id, Success = success });
                }
                catch (Exception e)
                {
                    // Failed uploads carry no FileId, since only successful ones record dto.Id.
                    uploadResults.Add(new FileUploadResult() { ParameterId = file.Id, Success = false, Exception = e });
                }
            }
            return uploadResults;
        }

        /// <summary>
        /// Same token rule as DownloadModel: the bearer token is sent only for URIs under the
        /// context's base request URI.
        /// </summary>
        public async Task<Stream> GetAsset(IGeometryBackendContext context, string assetUri)
        {
            var headers = new HttpHeadersType();
            if (assetUri.StartsWith(context.BaseRequestUri))
            {
                headers.Add("Authorization", "Bearer " + context.Token, HttpHeaderTypeEnum.Request);
            }
            var result = await ApiRequest<EmptyGeometryBackendRequestDto>(
                assetUri,
                RequestType.GET,
                headers);
            return await result.AsStream();
        }

        public IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(IGeometryBackendContext context, string format)
        {
            return GetAllOutputAssetsForFormat(context, null, format);
        }

        /// <summary>
        /// Uses the outputs of the given result when it has them, otherwise the context's model
        /// data. Only content with exactly the given format and a non-null href is kept. The null
        /// check runs at call time; the filtering runs only when the returned sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(IGeometryBackendContext context, IComputationResult result, string format)
        {
            var outputs = result?.ResultDto?.Outputs ?? context?.ModelData?.Outputs;
            if (outputs == null)
            {
                throw new GeometryBackendError("Outputs not found, please use a session-based context.");
            }
            return outputs
                .SelectMany(kvp =>
                {
                    var outputId = kvp.Key;
                    var output = kvp.Value;
                    // Outputs without content contribute nothing instead of throwing.
                    var content = output.Content ?? new List<GeometryBackendOutputContentDto>();
                    return content.Where(contentDto => contentDto.Format == format && contentDto.Href != null).Select(contentDto =>
                    {
                        return new GeometryBackendAsset(context, contentDto, outputId);
                    });
                });
        }

        /// <summary>
        /// Like GetAllOutputAssetsForFormat but for exports. Every content entry with an href is
        /// kept regardless of format, and each asset also gets the export's Filename.
        /// </summary>
        public IEnumerable<IGeometryBackendAsset> GetAllExportAssets(IGeometryBackendContext context, IComputationResult result)
        {
            var exports = result?.ResultDto?.Exports ?? context?.ModelData?.Exports;
            if (exports == null)
            {
                throw new GeometryBackendError("Exports not found, please use a session-based context.");
            }
            return exports
                .SelectMany(kvp =>
                {
                    var exportId = kvp.Key;
                    var dto = kvp.Value;
                    var content = dto.Content ?? new List<GeometryBackendExportContentDto>();
                    return content.Where(contentDto => contentDto.Href != null).Select(contentDto =>
                    {
                        return new GeometryBackendAsset(context, contentDto, exportId, dto.Filename);
                    });
                });
        }

        public async Task SaveParameterDefaultValues(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues)
        {
            var parameterDict = ConvertParameterData(parameterValues);
            await SaveParameterDefaultValues(context, parameterDict);
        }

        /// <summary>
        /// An empty dictionary returns without any request. Otherwise it PATCHes "defaultparam". No
        /// waitUntil is passed, so a rate-limit response is rethrown immediately.
        /// </summary>
        public async Task SaveParameterDefaultValues(IGeometryBackendContext context, IDictionary<string, string> bodyDict)
        {
            if (bodyDict.Count == 0)
            {
                return;
            }

            var bodyData = new HttpTransmittableJson<IDictionary<string, string>>(bodyDict, null);
            GeometryBackendActionDto defaultParamAction = GetActionByName(context.ModelData, "defaultparam");
            if (defaultParamAction == null)
            {
                throw new GeometryBackendError("Action \"defaultparam\" not found, please use a session-based context and make sure to have permission for updating parameter default values.");
            }

            await GenericGeometryBackendRequestRetryOnRateLimit<EmptyGeometryBackendRequestDto, IDictionary<string, string>>(
                context,
                defaultParamAction.Href,
                RequestType.PATCH,
                bodyData,
                backoff: 1
            );
        }

        /// <summary>
        /// Builds the sdTF URL from the session id directly and sends the bearer token
        /// unconditionally, without the retry layers. Unlike ListSdtf, it does not check for a
        /// session.
        /// </summary>
        public async Task<Stream> DownloadSdtf(IGeometryBackendContext context, string assetId)
        {
            var headers = new HttpHeadersType();
            headers.Add("Authorization", "Bearer " + context.Token, HttpHeaderTypeEnum.Request);
            var result = await ApiRequest<EmptyGeometryBackendRequestDto>(
                context.BaseRequestUri + "/session/" + context.SessionId + "/sdtf/" + assetId,
                RequestType.GET,
                headers);
            return await result.AsStream();
        }

        /// <summary>
        /// Requires a non-empty session id, because the URL embeds it. The GET goes through the
        /// retry layers without a deadline, so rate limits are not waited out.
        /// </summary>
        public async Task<GeometryBackendResultDto> ListSdtf(IGeometryBackendContext context, string nameSpace)
        {
            if (String.IsNullOrEmpty(context.SessionId))
            {
                throw new GeometryBackendError("Please use a session-based context for listing sdTF assets.");
            }
            var url = context.BaseRequestUri + "/session/" + context.SessionId + "/sdtf/" + nameSpace + "/list";
            return await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                url,
                RequestType.GET);
        }

        /// <summary>
        /// File counterpart of DownloadSdtf: path /session/{id}/file/{paramId}/{fileId}, with the
        /// token sent unconditionally and no retry layers.
        /// </summary>
        public async Task<Stream> DownloadFile(IGeometryBackendContext context, string paramId, string fileId)
        {
            var headers = new HttpHeadersType();
            headers.Add("Authorization", "Bearer " + context.Token, HttpHeaderTypeEnum.Request);
            var result = await ApiRequest<EmptyGeometryBackendRequestDto>(
                context.BaseRequestUri + "/session/" + context.SessionId + "/file/" + paramId + "/" + fileId,
                RequestType.GET,
                headers);
            return await result.AsStream();
        }

        /// <summary>
        /// Same checks and retry behaviour as ListSdtf, for the file assets of one parameter.
        /// </summary>
        public async Task<GeometryBackendResultDto> ListFiles(IGeometryBackendContext context, string paramId)
        {
            if (String.IsNullOrEmpty(context.SessionId))
            {
                throw new GeometryBackendError("Please use a session-based context for listing file assets.");
            }
            var url = context.BaseRequestUri + "/session/" + context.SessionId + "/file/" + paramId + "/list";
            return await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                url,
                RequestType.GET);
        }

        /// <summary>
        /// Reads one claim from the token's payload segment without contacting the server. A token
        /// without a '.' throws IndexOutOfRangeException.
        /// </summary>
        public T GetTokenClaim<T>(string token, string claim)
        {
            // decode base 64 string: https://en.wikipedia.org/wiki/JSON_Web_Token
            string base64 = token.Split('.')[1].Replace('-', '+').Replace('_', '/');

            // pad string with "=" to ensure correct padding
            int paddingLength = (4 - base64.Length % 4) % 4;
            // Padding restores a length divisible by 4: 22 characters get 2 '=' and 24 get none,
            // as (4 - 24 % 4) % 4 is 0.
            for (int i = 0; i < paddingLength; i++)
            {
                base64 += "=";
            }

            byte[] decodedBytes = Convert.FromBase64String(base64);
            string decoded = Encoding.UTF8.GetString(decodedBytes);
            JObject json = JsonConvert.DeserializeObject<JObject>(decoded);

            // Converts the claim value to T via Json.NET.
            return json[claim].Value<T>();
        }

        /// <summary>
        /// Reads the "sd_user_id" claim as a string from a token such as context.Token.
        /// </summary>
        public string GetPlatformUserId(string token)
        {
            return GetTokenClaim<string>(token, "sd_user_id");
        }

        public IGeometryBackendClientResources CreateLowLevelApi(string modelViewUrl, string token)
        {
            return new GeometryBackendClientResources(modelViewUrl, token);
        }

        /// <summary>
        /// Uses the context's BaseRequestUriV1 rather than BaseRequestUri, together with its
        /// current token.
        /// </summary>
        public IGeometryBackendClientResources CreateLowLevelApi(IGeometryBackendContext context)
        {
            return new GeometryBackendClientResources(context.BaseRequestUriV1, context.Token);
        }

        /// <summary>
        /// Checks the extension before opening the file, so unsupported types fail without touching
        /// the file. The lowercase match accepts only "ghx" and "gh".
        /// </summary>
        public async Task<IGeometryBackendContext> CreateAndUploadModel(IPlatformClient client, ModelCreateDto dto, string filePath, bool publish)
        {
            var file = new FileInfo(filePath);

            // accept filePath without extension, and with with or without dot separator
            var extension = file.Extension.StartsWith(".") ? file.Extension.Substring(1) : file.Extension;
            if (extension != "ghx" && extension != "gh")
            {
                throw new ArgumentException("Unsupported file type");
            }

            // Maps "ghx" to GhAnyCode and "gh" to Gh, and fills Filename with the file's name,
            // extension included, only when the caller left it empty.
            dto.FileType = extension == "ghx" ? PlatformBackend.DTO.ModelFileTypeEnum.GhAnyCode : PlatformBackend.DTO.ModelFileTypeEnum.Gh;
            if (String.IsNullOrEmpty(dto.Filename))
            {
                dto.Filename = file.Name;
            }

            // The await sits inside the using, so the file stays open until creation, upload and
            // status polling have all finished.
            using (var stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
            {
                return await CreateAndUploadModel(client, dto, stream, publish);
            }

        }

        /// <summary>
        /// Creates the platform model, then gets a model context with the four scopes that the
        /// upload and later steps use. It uploads the stream, throws if the upload returns false,
        /// and lets WaitForModelChecking produce the final context.
        /// </summary>
        public async Task<IGeometryBackendContext> CreateAndUploadModel(IPlatformClient client, ModelCreateDto dto, Stream stream, bool publish)
        {
            var modelDto = (await client.ModelApi.Create(dto)).Data;

            IGeometryBackendContext context = await GetContext(modelDto.Id, client,
                new List<ModelTokenScopeEnum> {
                    // token scopes needed for post-processing
                    ModelTokenScopeEnum.GroupView,
                    ModelTokenScopeEnum.GroupExport,
                    ModelTokenScopeEnum.GroupOwner,
                    ModelTokenScopeEnum.GroupAnalytics
                });

            // Casts the platform enum to the geometry backend enum by underlying numeric value, so
            // both enums must share numbers for the upload's type check to pass.
            bool success = await UploadModel(context, stream, (ModelFileTypeEnum)dto.FileType);
            if (!success)
            {
                throw new GeometryBackendError("Model upload failed");
            }

            return await WaitForModelChecking(context, publish);
        }

        /// <summary>
        /// Polls the model status every 2.5 s through the low-level API. A status other than
        /// Uploaded, NotUploaded or Pending returns the given context unchanged. Otherwise it waits
        /// out NotUploaded for at most 60 s, then waits for Pending, Denied or Confirmed. When
        /// either limit passes, it returns a fresh model context without patching the platform
        /// model.
        /// </summary>
        public async Task<IGeometryBackendContext> WaitForModelChecking(IGeometryBackendContext context, bool publish)
        {
            var glbClient = context.GeometryBackendClient.CreateLowLevelApi(context);
            var model = await glbClient.Model.Get(context.GeometryBackendModelId);
            var status = model.Model.Status;
            if (status != ModelStatusEnum.Uploaded && status != ModelStatusEnum.NotUploaded && status != ModelStatusEnum.Pending)
            {
                return context;
            }

            // One start time serves both loops, so time spent waiting for upload also counts
            // against the second limit.
            DateTime start = DateTime.Now;
            while (status == ModelStatusEnum.NotUploaded)
            {
                if ((DateTime.Now - start).TotalSeconds > 60)
                {
                    // reload new context if not uploaded after 60 seconds
                    return await GetContext(context.PlatformModelId, context.PlatformClient, context.Scopes);
                }
                await Task.Delay(2500);
                model = await glbClient.Model.Get(context.GeometryBackendModelId);
                status = model.Model.Status;
            }

            // Compared against elapsed milliseconds, so MaxCompTime is treated as milliseconds:
            // 30000 allows 60 s from start.
            var maxCompTime = model.Setting.Computation.MaxCompTime;
            while (status != ModelStatusEnum.Pending && status != ModelStatusEnum.Denied && status != ModelStatusEnum.Confirmed)
            {
                if ((DateTime.Now - start).TotalMilliseconds > (2 * maxCompTime))
                {
                    // reload new context if not completed/denied after 2 x maxcomptime
                    return await GetContext(context.PlatformModelId, context.PlatformClient, context.Scopes);
                }
                await Task.Delay(2500);
                model = await glbClient.Model.Get(context.GeometryBackendModelId);
                status = model.Model.Status;
            }

            // The first patch sends an empty DTO. The same object is then given ACTIVE status only
            // when publishing a confirmed model, and sent again.
            var patchDto = new ModelPatchDto();
            await context.PlatformClient.ModelApi.Patch(context.PlatformModelId, patchDto);

            if (publish && status == ModelStatusEnum.Confirmed)
            {
                patchDto.Status = PlatformBackend.DTO.ModelStatusEnum.ACTIVE;
            }

            // set status for real
            await context.PlatformClient.ModelApi.Patch(
                context.PlatformModelId,
                patchDto);

            // Only a confirmed model whose ticket setting allows backend access gets a session
            // context; Pending, Denied or non-ticket models get a model-based one.
            if (status == ModelStatusEnum.Confirmed && model.Setting.Authentication.Ticket.Backendaccess)
            {
                return await GetSessionContext(context.PlatformModelId, context.PlatformClient, context.Scopes);
            }
            return await GetContext(context.PlatformModelId, context.PlatformClient, context.Scopes);
        }
    }
}
