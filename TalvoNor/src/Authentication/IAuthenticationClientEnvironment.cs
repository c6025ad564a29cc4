using ElviDex.SDK.Util;

namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Provides access to platform specific methods required for authentication
    /// and access to configuration of the authentication environment like api endpoints.
    /// It's also providing methods to manage the refresh token persisted in the Windows registry.
    /// </summary>
    public interface IAuthenticationClientEnvironment
    {
        /// <summary>
        /// Returns the default client ID to use for authentication.
        /// </summary>
        string DefaultClientId { get;  }

        /// <summary>
        /// Returns the elvidex.com endpoint to be used.
        /// Defaults to production endpoint if not set by the user.
        /// </summary>
        string Endpoint { get; }

        /// <summary>
        /// Returns a monitor for the registry value holding the refresh token of the given client.
        /// </summary>
        IRegistryMonitor GetRefreshTokenMonitor(string clientId);

        /// <summary>
        /// Stores a user specified refresh token to the Windows registry. Upon successful authentication the
        /// registry entry will always be the the up-to-date token returned by last authentication request.
        /// </summary>
        /// <param name="clientId">The ID of the client the refresh token is stored for.</param>
        /// <param name="token">The refresh token.</param>
        /// <returns></returns>
        bool SaveRefreshTokenToRegistry(string clientId, string token);

        /// <summary>
        /// Loads the last refresh token from the Windows registry.
        /// </summary>
        /// <returns></returns>
        string GetRefreshTokenFromRegistry(string clientId);

        /// <summary>
        /// Clears the refresh token from the Windows registry.
        /// </summary>
        /// <returns></returns>
        bool ClearRefreshTokenFromRegistry(string clientId);
    }
}
