/*
 * Configures authentication for the SDK: it resolves the API endpoint from a constructor override,
 * then from the SDK registry key, then from the built-in default URL, and stores, reads, monitors
 * and clears the refresh token through the SDK environment under a fixed key name.
 */
using System;
using ElviDex.SDK.Util;
namespace ElviDex.SDK.Authentication
{
    public class AuthenticationClientEnvironmentSingleton : IAuthenticationClientEnvironment
    {
        private const string ELVIDEX_ENDPOINT = "https://app.elvidex.com";
        private readonly string userDefinedApiEndpoint;

        public AuthenticationClientEnvironmentSingleton(ISdkEnvironment sdkEnvironment, string base_uri = null)
        {
            this.SdkEnvironment = sdkEnvironment;
            this.userDefinedApiEndpoint = base_uri;
        }
        public string Endpoint
        {
            get {
                // An explicit base_uri takes precedence and is returned even if empty; only null
                // leads on to the registry lookup.
                if ( this.userDefinedApiEndpoint != null )
                  return this.userDefinedApiEndpoint;
                
                var endpoint = SdkEnvironment.GetSdkRegistryKeyValueAsString(String.Empty, AuthenticationApiEndPointKey);
                // A missing or empty registry value falls back to the built-in endpoint.
                if (String.IsNullOrEmpty(endpoint))
                {
                    endpoint = ELVIDEX_ENDPOINT;
                }
                return endpoint;
            }
        }

        public string DefaultClientId
        {
            get { return "YOUR-CLIENT-ID"; }
        }

        private static string RefreshTokenKey { get { return "RefreshToken"; } }
        private static string AuthenticationApiEndPointKey { get { return "AuthenticationApiEndPoint"; } }
        
        private ISdkEnvironment SdkEnvironment { get; set; }

        public string GetClientRegistryPath(string clientId) {
            // Returns the same path for every client ID, so saving, reading, monitoring and
            // clearing the refresh token all address one shared value, whatever the client.
            return string.Empty;
        }

        public IRegistryMonitor GetRefreshTokenMonitor(string clientId)
        {
            var path = GetClientRegistryPath(clientId);
            // The monitor watches the same path and key that SaveRefreshTokenToRegistry writes.
            return SdkEnvironment.GetSdkRegistryKeyMonitor(path, RefreshTokenKey);
        }
        public bool SaveRefreshTokenToRegistry(string clientId, string token)
        {
            var path = GetClientRegistryPath(clientId);
            return SdkEnvironment.SetSdkRegistryKeyValue(path, RefreshTokenKey, token);
        }

        public string GetRefreshTokenFromRegistry(string clientId)
        {
            var path = GetClientRegistryPath(clientId);
            return SdkEnvironment.GetSdkRegistryKeyValueAsString(path, RefreshTokenKey);
        }

        public bool ClearRefreshTokenFromRegistry(string clientId)
        {
            var path = GetClientRegistryPath(clientId);
            return SdkEnvironment.ClearSdkRegistryKeyValue(path, RefreshTokenKey);
        }
    }
}
