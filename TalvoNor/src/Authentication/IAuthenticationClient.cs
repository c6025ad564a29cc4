using System;
using System.Threading.Tasks;
using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;

namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Provides authentication functionality to the authentication API
    /// specified by the configs in <see cref="ElviDex.SDK.Authentication.IAuthenticationClientEnvironment"/>.
    /// </summary>
    /// <seealso cref="IAuthenticationClientEnvironment"/>
    public interface IAuthenticationClient : IDisposable
    {
        /// <summary>
        /// The client ID this client uses to authenticate against the API backend.
        /// As long as you're not requesting hybrid mode API access,
        /// you should **never** explicitly set this, but instead rely on the default client id.
        /// </summary>
        string ClientId { get; }

        /// <summary>
        /// See <see cref="IAuthenticationClientEnvironment"/>.
        /// </summary>
        IAuthenticationClientEnvironment Environment { get; }

        /// <summary>
        /// Authenticates using username and password.
        /// </summary>
        /// <returns></returns>
        Task<AuthenticationSuccessResponseDto> Authenticate(string username, string password);

        /// <summary>
        /// Authenticates using an authorization code.
        /// </summary>
        /// <param name="code">The authorization code.</param>
        /// <param name="redirect_uri">The same redirect_uri as in the authorize call.</param>
        /// <param name="code_verifier">PKCE Parameter, provide the code verifier.</param>
        /// <returns></returns>
        Task<AuthenticationSuccessResponseDto> AuthenticateUsingCodeAuthorization(string code, string redirect_uri, string code_verifier);

        /// <summary>
        /// Clears any login data from the client.
        /// This also clears the refresh token from the registry.
        /// </summary>
        void Deauthenticate();

        /// <summary>
        /// Refreshes the access token using a refresh token.
        /// The refresh token is obtained in the following order of priority:
        /// 1) <see cref="LatestSuccessResponse"/> if not expired,
        /// 2) environment if present.
        /// </summary>
        /// <returns></returns>
        /// <seealso cref="Environment"/>
        Task<AuthenticationSuccessResponseDto> RefreshToken();

        /// <summary>
        /// Refreshes the access token using a given refresh token.
        /// </summary>
        /// <param name="refresh_token">The refresh token.</param>
        /// <returns></returns>
        Task<AuthenticationSuccessResponseDto> RefreshToken(string refresh_token);

        /// <summary>
        /// Refreshes the access token using a given refresh token.
        /// </summary>
        /// <param name="auth_response">The auth_response containing a refresh token</param>
        /// <returns></returns>
        Task<AuthenticationSuccessResponseDto> RefreshToken(AuthenticationSuccessResponseDto auth_response);

        /// <summary>
        /// Convenience method to extract the user ID from the access token contained in the client's LatestSuccessResponse.
        /// </summary>
        /// <param name="access_token">Explicitly provide an access token other than represented by <see cref="LatestSuccessResponse"/></param>
        /// <returns>The user ID.</returns>
        string GetUserId(string access_token = null);

        /// <summary>
        /// Extracts an arbitrary claim from a JWT.
        /// </summary>
        /// <param name="token">The JWT to extract from.</param>
        /// <param name="claim">The key of the claim to extract.</param>
        /// <returns></returns>
        T GetTokenClaim<T>(string token, string claim);

        /// <summary>
        /// The latest success response received, or null if not authenticated.
        /// </summary>
        AuthenticationSuccessResponseDto LatestSuccessResponse { get; }

        /// <summary>
        /// Checks if the access token hold by <see cref="LatestSuccessResponse"/> has expired
        /// or no <see cref="LatestSuccessResponse"/> is present.
        /// </summary>
        /// <returns></returns>
        bool IsLatestSuccessResponseExpired();

        /// <summary>
        /// Returns <see cref="AuthenticationSuccessResponseDto.AccessToken"/>, performing a <see cref="RefreshToken()"/> first if it has expired.
        /// </summary>
        /// <returns></returns>
        Task<string> GetAccessToken();

        /// <summary>
        /// True if <see cref="LatestSuccessResponse"/> is not null, False if it is null.
        /// </summary>
        bool IsAuthenticated { get; }

        /// <summary>
        /// This event is fired whenever <see cref="LatestSuccessResponse"/> changes.
        /// </summary>
        event EventHandler AuthenticationStatusChanged;

        /// <summary>
        /// Clears any refresh token which has been persisted to the registry by deleting it from the registry.
        /// </summary>
        /// <returns>
        /// True if a persisted refresh token was deleted.
        /// False if no persisted refresh token existed.
        /// </returns>
        bool ClearPersistedRefreshToken();

        /// <summary>
        /// Returns true if a refresh token is present, either in the latest success response or persisted to the registry.
        /// </summary>
        bool HasRefreshToken { get; }

        /// <summary>
        /// Returns true if a refresh token is stored in the registry.
        /// </summary>
        bool HasPersistedRefreshToken { get; }

        /// <summary>
        /// Authenticate using "OAuth2 Authentication Code Flow with PKCE" via the ElviDex Platform.
        /// The user will be redirected in the browser to the authentication endpoint where he can login and authenticate.
        /// </summary>
        /// <returns></returns>
        Task<AuthenticationSuccessResponseDto> AuthenticateViaPlatform();
    }
}
