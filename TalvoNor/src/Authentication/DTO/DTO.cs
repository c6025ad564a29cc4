using Newtonsoft.Json;
using System;

namespace ElviDex.SDK.Authentication.DTO
{
    /// <summary>
    /// Use this to create a request of type "authorization_code" to the elvidex authentication API.
    /// </summary>
    public class AuthorizationCodeGrantRequestDto
    {
        /// <summary>
        /// Initializes <see cref="GrantType"/> to "authorization_code".
        /// </summary>
        public AuthorizationCodeGrantRequestDto() { GrantType = "authorization_code"; }

        /// <summary>
        /// The grant type must always be 'authorization_code'.
        /// </summary>
        [JsonProperty("grant_type")]
        public string GrantType { get; }

        /// <summary>
        /// The code containing the authorization code.
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Should be the same redirect_uri as in the authorize call.
        /// </summary>
        [JsonProperty("redirect_uri")]
        public string RedirectUri { get; set; }

        /// <summary>
        /// The client ID. 
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        /// <summary>
        /// PKCE Parameter, provide the code verifier.
        /// </summary>
        [JsonProperty("code_verifier")]
        public string CodeVerifier { get; set; }
    }

    /// <summary>
    /// Use this to create a request of type "password" to the elvidex authentication API.
    /// </summary>
    public class PasswordCredentialsGrantRequestDto
    {
        /// <summary>
        /// Initializes <see cref="GrantType"/> to "password".
        /// </summary>
        public PasswordCredentialsGrantRequestDto() { GrantType = "password"; }

        /// <summary>
        /// The grant type must always be 'password'.
        /// </summary>
        [JsonProperty("grant_type")]
        public string GrantType { get; }

        /// <summary>
        /// This is the username used for authentication.
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; set; }

        /// <summary>
        /// This is the password used for authentication.
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// The client ID. 
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId { get; set; }
    }

    /// <summary>
    /// Use this to create a request of type "refresh_token" to the elvidex authentication API.
    /// </summary>
    public class RefreshTokenGrantRequestDto
    {
        /// <summary>
        /// Initializes <see cref="GrantType"/> to "refresh_token".
        /// </summary>
        public RefreshTokenGrantRequestDto() { GrantType = "refresh_token"; }

        /// <summary>
        /// The grant type must always be 'refresh_token'.
        /// </summary>
        [JsonProperty("grant_type")]
        public string GrantType { get; }

        /// <summary>
        /// This is the refresh token.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

    
        /// <summary>
        /// The client ID. 
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId { get; set; }
    }


    /// <summary>
    /// This data transfer object (DTO) represents the content returned by the elvidex platform
    /// API when an exception was thrown when trying to authenticate.
    /// <seealso cref="Authentication.AuthenticationError"/>
    /// </summary>
    public class AuthenticationErrorResponseDto
    {
        /// <summary>
        /// [Optional] A web page including more information about the error.
        /// </summary>
        [JsonProperty("error_uri")]
        public string ErrorUri { get; set; }

        /// <summary>
        /// String that contains an error identifier.
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// More detailed description, usually the message provided to the API exception.
        /// </summary>
        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Example output: "bad token (invalid_grant)", followed by ", " and the URI when ErrorUri
        /// is set.
        /// </summary>
        public override string ToString()
        {
            // A null description or error shows as an empty string in the interpolation.
            var res = $"{ErrorDescription} ({Error})";
            if (ErrorUri != null)
                res += ", "+ErrorUri;
            return res;
        }
    }

    /// <summary>
    /// This data transfer object (DTO) represents the content returned by the elvidex platform
    /// API after the client successfully authenticated using available authentication methods.
    /// </summary>
    public class AuthenticationSuccessResponseDto
    {
        /// <summary>
        /// The access token.
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// The refresh token.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// The lifetime in seconds of the access token.
        /// </summary>
        [JsonProperty("expires_in")]
        public uint ExpiresIn { get; set; }

        /// <summary>
        /// The token type.
        /// </summary>
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
    }
}
