/*
 * Implements an OAuth2 token client that posts password, authorization-code and refresh-token
 * grants to the environment's /oauth/token endpoint and keeps the latest success response in
 * memory. Every success or failure goes through the LatestSuccessResponse setter, which stores or
 * clears the refresh token through the environment and raises AuthenticationStatusChanged, so the
 * in-memory state and the stored state change together. GetAccessToken and RefreshToken() read
 * that state, judge expiry from the time of the last success plus ExpiresIn, and fall back to the
 * stored refresh token. AuthenticateViaPlatform runs the browser-based code flow with PKCE: it
 * opens the authorize page, waits on a loopback HttpListener for the redirect, then exchanges the
 * code through the same grant path. Error responses are mapped to narrower exception types by
 * matching text in the server's error description.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using ElviDex.SDK.Authentication.Client.Request;
using ElviDex.SDK.Authentication.Exceptions;
using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Wraps a refresh-token grant DTO so RefreshToken(string) can hand it to ApiRequest as the
    /// POST body.
    /// </summary>
    class RefreshTokenGrantRequest : HttpTransmittableJson<RefreshTokenGrantRequestDto>
    {
        public RefreshTokenGrantRequest(RefreshTokenGrantRequestDto dto) : base(dto) { }
    }

    /// <summary>
    /// Wraps a password grant DTO so Authenticate can pass it to AuthRequest as the POST body.
    /// </summary>
    class PasswordCredentialsGrantRequest : HttpTransmittableJson<PasswordCredentialsGrantRequestDto>
    {
        public PasswordCredentialsGrantRequest(PasswordCredentialsGrantRequestDto dto) : base(dto) { }
    }

    /// <summary>
    /// This exception is thrown if invalid username and/or passwords are supplied.
    /// </summary>
    public class AuthenticationInvalidCredentialsError : AuthenticationClientError
    {
        /// <summary>
        /// Raised by AuthRequest when the lower-cased error description contains "invalid",
        /// "username" and "password" together.
        /// </summary>
        public AuthenticationInvalidCredentialsError(string message) : base(message) { }
        public AuthenticationInvalidCredentialsError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
        public AuthenticationInvalidCredentialsError(AuthenticationErrorResponseDto response) : base(response) { }
        public AuthenticationInvalidCredentialsError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    }

    /// <summary>
    /// This exception is thrown if the client is not allowed.
    /// </summary>
    public class AuthenticationClientNotAllowedError : AuthenticationClientError
    {
        /// <summary>
        /// Raised by AuthRequest and RefreshToken(string) when the error description contains "not
        /// allowed from this client".
        /// </summary>
        public AuthenticationClientNotAllowedError(string message) : base(message) { }
        public AuthenticationClientNotAllowedError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
        public AuthenticationClientNotAllowedError(AuthenticationErrorResponseDto response) : base(response) { }
        public AuthenticationClientNotAllowedError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    }
    /// <summary>
    /// This exception is thrown if a refresh token has expired or the maximum 
    /// number of refresh tokens was reached.
    /// </summary>
    /// <seealso cref="IAuthenticationClientEnvironment.SaveRefreshTokenToRegistry"/>
    public class AuthenticationRefreshTokenExpiredError : AuthenticationClientError
    {
        /// <summary>
        /// Raised by RefreshToken(string) when the error description contains "expired" or "reached
        /// the maximum number".
        /// </summary>
        public AuthenticationRefreshTokenExpiredError(string message) : base(message) { }
        public AuthenticationRefreshTokenExpiredError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
        public AuthenticationRefreshTokenExpiredError(AuthenticationErrorResponseDto response) : base(response) { }
        public AuthenticationRefreshTokenExpiredError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    }

    /// <summary>
    /// Provides API request functionality to the authentication API
    /// specified by the configs in <see cref="ElviDex.SDK.Authentication.IAuthenticationClientEnvironment"/>.
    /// </summary>
    public class AuthenticationClient : BaseHttpClient, IAuthenticationClient
    {
        /// <summary>
        /// Constructor with only one parameter; the <see cref="IAuthenticationClientEnvironment.DefaultClientId"/> will be used.
        /// </summary>
        /// <param name="authenticationClientEnvironment">See <see cref="Environment"/>.</param>
        public AuthenticationClient(IAuthenticationClientEnvironment authenticationClientEnvironment)
        {
            // Environment must be assigned before the header is added, because ClientId falls back
            // to Environment.DefaultClientId when no explicit ID was given.
            Environment = authenticationClientEnvironment;
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-Client", this.ClientId);
        }

        /// <param name="clientId">See <see cref="ClientId"/></param>
        /// <param name="authenticationClientEnvironment">See <see cref="Environment"/>.</param>
        public AuthenticationClient(string clientId, IAuthenticationClientEnvironment authenticationClientEnvironment)
        {
            // The explicit ID is stored first so that the header added below carries it rather
            // than the default.
            ClientId = clientId;
            Environment = authenticationClientEnvironment;
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-Client", this.ClientId);
        }

        /// <inheritdoc />
        public IAuthenticationClientEnvironment Environment { get; private set; }

        /// <summary>
        /// Can be used to override the default <see cref="IAuthenticationClientEnvironment.DefaultClientId"/>.
        /// </summary>
        /// <remarks>
        /// Normally, you don't want to do this. Clients are independent of the authentication process and
        /// you should be able to use all of them with just one single authentication.
        /// But if for whatever reason you still want to authenticate clients separately, you can provide a Client ID
        /// different from the default.
        /// </remarks>
        private string _clientId { get; set; }
        public string ClientId
        {
            get
            {
                // A null or empty override counts as unset, so passing "" to the constructor also
                // selects the environment's default ID.
                return string.IsNullOrEmpty(_clientId) ? Environment.DefaultClientId : _clientId;
            }
            private set
            {
                _clientId = value;
            }
        }

        /// <inheritdoc />
        public AuthenticationSuccessResponseDto LatestSuccessResponse {
            get
            {
                return _LatestSuccessResponse;
            }
            private set
            {
                // The change test compares references, so assigning a new response object with the
                // same contents still counts as a change and raises the event.
                var didChange = _LatestSuccessResponse != value;
                _LatestSuccessResponse = value;
                
                if (_LatestSuccessResponse == null)
                {
                    // Every failed grant assigns null here, so a rejected login or refresh also
                    // deletes the persisted refresh token for this client.
                    Environment.ClearRefreshTokenFromRegistry(ClientId);
                }
                else
                {
                    // The time stamp taken here is the starting point for
                    // IsLatestSuccessResponseExpired, so expiry is measured from when the response
                    // was stored, not from when the server issued it.
                    _LatestSuccessTimeStamp = DateTime.UtcNow;
                    Environment.SaveRefreshTokenToRegistry(ClientId, _LatestSuccessResponse.RefreshToken);
                }

                // The event fires only after the registry has been updated, so handlers see
                // persisted state that matches IsAuthenticated.
                if (didChange && AuthenticationStatusChanged != null)
                {
                    AuthenticationStatusChanged(this, null);
                }
            }
        }

        AuthenticationSuccessResponseDto _LatestSuccessResponse;
        DateTime _LatestSuccessTimeStamp;

        /// <inheritdoc />
        public bool IsAuthenticated { get { return LatestSuccessResponse != null; } }

        /// <inheritdoc />
        public event EventHandler AuthenticationStatusChanged;

        /// <summary>
        /// Provides the endpoint URI for api requests
        /// </summary>
        private string RequestUri { get { return Environment.Endpoint + "/oauth/token"; } }


        /// <summary>
        /// Sends an AuthRequest and parses the server response to set <see cref="AuthenticationSuccessResponseDto"/>.
        /// </summary>
        /// <param name="transmittable"></param>
        /// <returns></returns>
        private async Task<AuthenticationSuccessResponseDto> AuthRequest<TParam>(IHttpTransmittable<TParam> transmittable)
        {
            // All grant types post to the same RequestUri; only the grant DTO inside the
            // transmittable differs.
            var response = await ApiRequest(RequestUri, RequestType.POST, null, transmittable);
            try
            {
                // Per the error classes, a 4xx response surfaces as AuthenticationClientError and
                // a 5xx response as AuthenticationServerError; both paths below first reset the
                // authenticated state.
                await response.ThrowGenericClientAndServerErrors<AuthenticationClientError, AuthenticationServerError, AuthenticationErrorResponseDto>();
            }
            catch (AuthenticationClientError e)
            {
                LatestSuccessResponse = null;
                // check some specific errors you may want to handle separately
                var errMsg = e.ErrorResponse.ErrorDescription.ToLower();
                // All three words must appear, in any order, for a client error to become
                // AuthenticationInvalidCredentialsError; any other 4xx text falls through to the
                // later checks or is rethrown unchanged.
                if (errMsg.Contains("invalid") && errMsg.Contains("username") && errMsg.Contains("password"))
                {
                    throw new AuthenticationInvalidCredentialsError(e.ErrorResponse, response.Response);
                }
                if (errMsg.Contains("not allowed from this client"))
                {
                    throw new AuthenticationClientNotAllowedError(e.ErrorResponse, response.Response);
                }
                // pass the original error as is if it's just something normal
                throw e;
            }
            catch (Exception e)
            {
                // Server errors and any other failure also clear the state, so a failed request
                // always ends unauthenticated.
                LatestSuccessResponse = null;
                throw e;
            }

            var res = await response.TryParseJson<AuthenticationSuccessResponseDto, AuthenticationError>();
            // Assigning through the setter stamps the time, persists the new refresh token and may
            // raise AuthenticationStatusChanged before the caller sees the result.
            LatestSuccessResponse = res;
            return res;
        }

        /// <inheritdoc />
        public Task<AuthenticationSuccessResponseDto> Authenticate(string username, string password)
        {
            // The client ID sent in the body is the same one sent in the X-ElviDex-Client header.
            var transmittable = new PasswordCredentialsGrantRequest(new PasswordCredentialsGrantRequestDto
            {
                ClientId = ClientId,
                Username = username,
                Password = password
            });

            return AuthRequest(transmittable);
        }

        /// <inheritdoc />
        public Task<AuthenticationSuccessResponseDto> AuthenticateUsingCodeAuthorization(string code, string redirect_uri, string code_verifier)
        {
            // redirect_uri has to match the value used in the authorize call, which is why
            // AuthenticateViaPlatform passes its unencoded loopback URI here.
            var transmittable = new AuthorizationCodeGrantRequest(new AuthorizationCodeGrantRequestDto
            {
                ClientId = ClientId,
                Code = code,
                RedirectUri = redirect_uri,
                CodeVerifier = code_verifier
            });

            return AuthRequest(transmittable);
        }

        /// <inheritdoc />
        public void Deauthenticate()
        {
            // Goes through the setter, so this also clears the stored refresh token and raises the
            // event if the client was authenticated.
            LatestSuccessResponse = null;
        }

        /// <inheritdoc />
        public async Task<string> GetAccessToken()
        {
            // A missing response also counts as expired, so an unauthenticated client tries a
            // refresh with the stored token and throws AuthenticationRefreshTokenMissingError if
            // none is stored.
            if (IsLatestSuccessResponseExpired())
            {
                var refreshedToken = await RefreshToken();
                return refreshedToken.AccessToken;
            }
            else
            {
                return LatestSuccessResponse.AccessToken;
            }
        }
        
        /// <inheritdoc />
        public string GetUserId(string access_token = null)
        {
            // Without an explicit token the method falls back to the current access token, and
            // returns null instead of throwing when the client is not authenticated.
            if (string.IsNullOrEmpty(access_token))
            { 
                if (this.LatestSuccessResponse == null)
                    return null;
                access_token = this.LatestSuccessResponse.AccessToken; 
            }
            // The user ID is the JWT "sub" claim.
            return GetTokenClaim<string>(access_token, "sub");
        }

        /// <inheritdoc />
        public T GetTokenClaim<T>(string token, string claim)
        {
            // extract the payload
            string payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');

            // pad with '=' to adjust length to multiple of 4
            int mod4 = payload.Length % 4;
            // Restores the Base64 padding that JWT segments leave out. For example, a payload of
            // 10 characters gives mod4 = 2, so two '=' are added to reach 12; at length 12 nothing
            // is added.
            if (mod4 > 0)
                for (int i = 0; i < (4 - mod4) % 4; i++)
                    payload += '=';

            // parse the data as JSON
            byte[] bytes = Convert.FromBase64String(payload);
            // The payload segment is decoded as UTF-8 JSON; the token's signature is not checked
            // here.
            string jsonEncodedData = Encoding.UTF8.GetString(bytes);
            JObject jObject = JsonConvert.DeserializeObject<JObject>(jsonEncodedData);

            // return the specified claim
            var value = jObject[claim];
            // The claim is converted to T with Json.NET conversion rules.
            return value.Value<T>();
        }

        /// <inheritdoc />
        public bool IsLatestSuccessResponseExpired()
        {
            if (LatestSuccessResponse == null)
                return true;

            var currentTimestamp = DateTime.UtcNow;
            // Uses a strict comparison. With ExpiresIn = 3600, a response stamped 3600 seconds ago
            // is still valid and one stamped 3601 seconds ago is expired.
            if ((currentTimestamp - _LatestSuccessTimeStamp).TotalSeconds > LatestSuccessResponse.ExpiresIn)
                return true;

            return false;
        }

        /// <inheritdoc />
        public Task<AuthenticationSuccessResponseDto> RefreshToken()
        {
            // The in-memory refresh token is used only while the access token is still valid;
            // otherwise the stored copy is read, which the setter keeps equal to the last received
            // token unless something else changed the registry.
            if (!IsLatestSuccessResponseExpired() && !string.IsNullOrEmpty(LatestSuccessResponse.RefreshToken))
                return RefreshToken(LatestSuccessResponse);

            var refreshToken = Environment.GetRefreshTokenFromRegistry(ClientId);
            if (string.IsNullOrEmpty(refreshToken))
                throw new AuthenticationRefreshTokenMissingError();
            return RefreshToken(refreshToken);
        }

        /// <inheritdoc />
        public async Task<AuthenticationSuccessResponseDto> RefreshToken(string refresh_token)
        {
            var transmittable = new RefreshTokenGrantRequest(new RefreshTokenGrantRequestDto
            {
                ClientId = ClientId,
                RefreshToken = refresh_token
            });

            // Repeats AuthRequest's send-and-map logic but tests for refresh-specific error texts
            // instead of the credential text.
            var response = await ApiRequest(RequestUri, RequestType.POST, null, transmittable);
            {
                try
                {
                    await response.ThrowGenericClientAndServerErrors<AuthenticationClientError, AuthenticationServerError, AuthenticationErrorResponseDto>();
                }
                catch (AuthenticationClientError e)
                {
                    LatestSuccessResponse = null;
                    // check some specific errors you may want to handle separately
                    var errMsg = e.ErrorResponse.ErrorDescription.ToLowerInvariant();
                    // Either an expired token or the server's cap on refresh tokens ends in
                    // AuthenticationRefreshTokenExpiredError, and the stored token has already
                    // been cleared by the line above.
                    if (errMsg.Contains("expired") || errMsg.Contains("reached the maximum number"))
                    {
                        throw new AuthenticationRefreshTokenExpiredError(e.ErrorResponse, response.Response);
                    }
                    if (errMsg.Contains("not allowed from this client"))
                    {
                        throw new AuthenticationClientNotAllowedError(e.ErrorResponse, response.Response);
                    }
                    // pass the original error as is if it's just something normal
                    throw e;
                }
                catch (Exception e)
                {
                    LatestSuccessResponse = null;
                    throw e;
                }

                var res = await response.TryParseJson<AuthenticationSuccessResponseDto, AuthenticationError>();
                // The response is stored through the setter, so the new refresh token replaces the
                // old one in the registry.
                LatestSuccessResponse = res;
                return res;
            }
        }

        /// <inheritdoc />
        public Task<AuthenticationSuccessResponseDto> RefreshToken(AuthenticationSuccessResponseDto auth_response)
        {
            // Only the RefreshToken field is used; the other fields of the given response are
            // ignored.
            return RefreshToken(auth_response.RefreshToken);
        }

        /// <inheritdoc />
        public bool ClearPersistedRefreshToken()
        {
            // Returns false when nothing is stored. LatestSuccessResponse is not touched, so the
            // client can still be authenticated in memory afterwards.
            if (string.IsNullOrEmpty(Environment.GetRefreshTokenFromRegistry(ClientId)))
                return false;

            Environment.ClearRefreshTokenFromRegistry(ClientId);
            return true;
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick a free loopback port. The listener is stopped at
        /// once, so only the port number is kept for the HttpListener prefix.
        /// </summary>
        private int FreeTcpPort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Holds the per-login values of one AuthenticateViaPlatform call; its ToString output is
        /// hashed to form the OAuth state parameter.
        /// </summary>
        class State
        {
            internal string SecretCodeVerifier;
            internal string AuthEndpoint;
            internal string ClientId;
            internal long UnixTimestamp;

            internal State(IAuthenticationClientEnvironment env, string client_id)
            {
                // This random string is the PKCE code verifier. It is never put in the browser URL
                // and is sent only in the later code exchange.
                SecretCodeVerifier = SDKUtil.CreateCryptoSafeRandomString();
                AuthEndpoint = env.Endpoint + "/oauth/authorize";
                ClientId = client_id;
                // The timestamp, together with the random verifier, makes each login's state
                // string, and so its hash, different.
                UnixTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            }

            public override string ToString()
            {
                // The four fields joined by colons are the input to ComputeSHA256 in
                // AuthenticateViaPlatform.
                return string.Format(
                    "{0}:{1}:{2}:{3}",
                    SecretCodeVerifier,
                    AuthEndpoint,
                    ClientId,
                    UnixTimestamp
                );
            }
        }

        /// <inheritdoc />
        public Task<AuthenticationSuccessResponseDto> AuthenticateViaPlatform()
        {
            // initialize state
            var state = new State(Environment, ClientId);

            // create http listener
            HttpListener httpListener = new HttpListener();
            // The loopback port chosen here becomes part of the redirect URI, so the listener and
            // the authorize request refer to the same address.
            int tcpPort = FreeTcpPort();
            string redirect_uri = string.Format("http://127.0.0.1:{0}/", tcpPort);
            httpListener.Prefixes.Add(redirect_uri);
            httpListener.Start();

            // prepare response task that will be completed by the listener
            TaskCompletionSource<AuthenticationSuccessResponseDto> response
                = new TaskCompletionSource<AuthenticationSuccessResponseDto>();

            // initialize relevant variables
            string hashed_state = SDKUtil.ComputeSHA256(state.ToString());
            // PKCE S256: the code challenge is built from the SHA-256 of the verifier, then
            // Base64-encoded and URL-encoded, so the server can later check it against the raw
            // verifier.
            string codeChallenge = HttpUtility.UrlEncode(SDKUtil.Base64Encode(SDKUtil.ComputeSHA256(state.SecretCodeVerifier)));
            // Only the copy inside the query string is encoded; the unencoded redirect_uri is used
            // for the listener prefix and for the token request.
            string redirectUri = HttpUtility.UrlEncode(redirect_uri);

            // open browser window
            Process.Start(string.Format("{0}/oauth/authorize?state={1}&response_type=code&client_id={2}&code_challenge={3}&code_challenge_method=S256&redirect_uri={4}",
                Environment.Endpoint,
                hashed_state,
                ClientId,
                codeChallenge,
                redirectUri
            ));

            // start the listener
            Thread my_thread = new Thread(async () =>
            {
                // wait until we receive the redirect
                HttpListenerContext context = httpListener.GetContext();

                // parse query parameters
                NameValueCollection urlParams = context.Request.QueryString;
                // A redirect carries either error and error_description, or state and code; each
                // case below writes a page to the browser, stops the listener and completes the
                // task exactly once.
                string errorParam = urlParams["error"];
                string stateParam = urlParams["state"];

                // check for some errors
                if (errorParam != null)
                {
                    // The server-supplied texts are HTML-encoded before being echoed into the
                    // browser page.
                    var errorDescription = urlParams["error_description"] ?? "";
                    context.OutputHtmlContent($"<h1>{HttpUtility.HtmlEncode(errorParam)}</h1><h2>{HttpUtility.HtmlEncode(errorDescription)}</h2>");
                    httpListener.Stop();
                    response.SetException(new AuthenticationViaPlatformError(errorParam, errorDescription));
                    return;
                }
                // A state that differs from the hash computed for this login ends the flow with an
                // error, so a redirect belonging to another authorize request is not exchanged.
                if (stateParam != null && stateParam != hashed_state)
                {
                    var errorParam_ = "Invalid 'state' parameter.";
                    var errorDescription = "Invalid 'state' parameter provided.";
                    context.OutputHtmlContent($"<h1>{errorParam_}</h1><h2>{errorDescription}</h2>");
                    httpListener.Stop();
                    response.SetException(new AuthenticationViaPlatformError(errorParam_, errorDescription));
                    return;
                }

                // Reached only when state matches; the code is then exchanged through the normal
                // grant path, which also stores the tokens.
                if (stateParam != null)
                {
                    string codeParam = urlParams["code"];

                    // authenticate using OAuth2 code authorization via SDK
                    try
                    {
                        // The verifier sent here is the plain string whose hash was sent earlier
                        // as code_challenge.
                        var result = await AuthenticateUsingCodeAuthorization(codeParam, redirect_uri, state.SecretCodeVerifier);
                        context.OutputHtmlContent($"<h1>Success</h1><h2>Please return to the ElviDex client application. You may close this browser window.</h2>");
                        httpListener.Stop();
                        response.SetResult(result);
                    }
                    catch (AuthenticationClientError e)
                    {
                        var error = e.ErrorResponse.Error;
                        var errorDescription = e.ErrorResponse.ErrorDescription;
                        context.OutputHtmlContent($"<h1>{HttpUtility.HtmlEncode(error)}</h1><h2>{HttpUtility.HtmlEncode(errorDescription)}</h2>");
                        httpListener.Stop();
                        response.SetException(new AuthenticationViaPlatformError(error, errorDescription));
                        return;
                    }
                    catch (Exception e)
                    {
                        // A server error or a failed connection fails the login too, instead of
                        // leaving the task pending.
                        context.OutputHtmlContent($"<h1>{HttpUtility.HtmlEncode(e.Message)}</h1>");
                        httpListener.Stop();
                        response.SetException(e);
                    }
                }
                else
                {
                    // Without both error and state, the request cannot be matched to this login
                    // and is treated as a failure.
                    var error = "An unexpected error occured.";
                    var errorDescription = "'state' and 'error' parameter missing.";
                    context.OutputHtmlContent($"<h1>{error}</h1><h2>{errorDescription}</h2>");
                    httpListener.Stop();
                    response.SetException(new AuthenticationViaPlatformError(error, errorDescription));
                }
            });
            // GetContext blocks, so the wait runs on a separate thread and the caller gets a task
            // right away.
            my_thread.Start();

            // The task completes only when the browser redirect reaches the listener; if no
            // redirect arrives, it stays pending.
            return response.Task;
        }

        /// <inheritdoc />
        public bool HasRefreshToken
        {
            get
            {
                // True when either the in-memory response or the registry holds a non-empty
                // refresh token.
                return (LatestSuccessResponse != null && !string.IsNullOrEmpty(LatestSuccessResponse.RefreshToken)) || HasPersistedRefreshToken;
            }
        }

        /// <inheritdoc />
        public bool HasPersistedRefreshToken
        {
            get
            {
                // Reads the registry on each access rather than caching the value.
                return !string.IsNullOrEmpty(Environment.GetRefreshTokenFromRegistry(ClientId));
            }
        }
    }
}
