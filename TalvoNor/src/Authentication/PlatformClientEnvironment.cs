using ElviDex.SDK.Util;
using System;
using System.Runtime.CompilerServices;

namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Provides access to the configuration of the platform environment like API endpoints.
    /// </summary>
    public class PlatformClientEnvironment : IPlatformClientEnvironment
    {
        private const string ELVIDEX_ENDPOINT = "https://app.elvidex.com";
        private const string ENDPOINT_KEY = "PlatformApiEndPoint";

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="sdk_environment">The SDK environment to use to read registry configs.</param>
        /// <param name="base_uri">Optional base uri overriding any platform environment.</param>
        public PlatformClientEnvironment(ISdkEnvironment sdk_environment = null, string base_uri = null) 
        { 
            this.SdkEnvironment = sdk_environment;
            this.userDefinedApiEndpoint = base_uri;
        }

        /// <summary>
        /// Platform specific SDK environment.
        /// </summary>
        public ISdkEnvironment SdkEnvironment { private get; set; }

        /// <summary>
        /// User-defined API endpoint.
        /// </summary>
        private readonly string userDefinedApiEndpoint;

        public IAuthenticationClientEnvironment AuthenticationClientEnvironment { private get; set; }

        /// <inheritdoc />
        public string Endpoint
        {
            get
            {
                if (this.userDefinedApiEndpoint != null)
                    return this.userDefinedApiEndpoint;
                // Requires SdkEnvironment to be set when no base URI was given, even though the
                // constructor allows null.
                var endpoint = SdkEnvironment.GetSdkRegistryKeyValueAsString(String.Empty, ENDPOINT_KEY);
                return String.IsNullOrEmpty(endpoint) ? ELVIDEX_ENDPOINT : endpoint;
            }
        }

        /// <inheritdoc />
        public string GetClientRegistryPath(string clientId)
        {
            // An empty client id falls back to the default client id, so each client's token is
            // stored under a path named after its id.
            return (!string.IsNullOrEmpty(clientId)) ? clientId : AuthenticationClientEnvironment.DefaultClientId;
        }

        private string DefaultPlatformFrontendUrl { get { return "https://www.elvidex.com"; } }
        /// <summary>
        /// Returns the URL of the platform frontend belonging to the API endpoint.
        /// </summary>
        /// <returns></returns>
        public string GetPlatformFrontendUrl()
        {
            var apiEndpoint = Endpoint;
            // Only the exact default endpoint maps to the default frontend; other endpoints derive
            // the frontend URL by rewriting "-app" in the host.
            if (apiEndpoint == ELVIDEX_ENDPOINT) 
                return DefaultPlatformFrontendUrl;
            // An endpoint without "-app" is returned unchanged.
            return apiEndpoint.Replace("-app", "-wwwcdn.us-east-1");
        }
    }
}
