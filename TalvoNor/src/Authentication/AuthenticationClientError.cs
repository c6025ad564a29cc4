using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;
using System;
using System.Net.Http;

namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// This exception is thrown if the authenticate failed due to missing login credentials
    /// </summary>
    /// <remarks>
    /// Even though the refresh token is persisted in the windows registry
    /// a RefreshTokenMissing may occur if no refresh token is present.
    /// This can happen if the user cleared the registry, or if the token
    /// expired, or if the max number of allowed refresh tokens has been reached.
    /// </remarks>
    /// <seealso cref="IAuthenticationClientEnvironment.SaveRefreshTokenToRegistry"/>
    public class AuthenticationRefreshTokenMissingError : AuthenticationError
    {
        /// <summary>
        /// This derives from AuthenticationError, not AuthenticationClientError, so handlers
        /// catching client errors do not catch it.
        /// </summary>
        public AuthenticationRefreshTokenMissingError() : base("No refresh token could be found") { }
        public AuthenticationRefreshTokenMissingError(HttpResponseMessage httpResponseMessage) : base("No refresh token could be found", httpResponseMessage) { }
    }

    /// <summary>
    /// This is the base exception class for all errors occurring in relation with authentication
    /// </summary>
    public class AuthenticationError : HttpException<AuthenticationErrorResponseDto>
    {
        public AuthenticationError(string message) : base(message) { }
        public AuthenticationError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
        public AuthenticationError(string message, Exception innerException) : base(message, innerException) { }
        public AuthenticationError(AuthenticationErrorResponseDto response) : base(response) { }
        public AuthenticationError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    }

    /// <summary>
    /// 4xx error
    /// </summary>
    public class AuthenticationClientError : AuthenticationError
    {
        public AuthenticationClientError(string message) : base(message) { }
        public AuthenticationClientError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
        public AuthenticationClientError(AuthenticationErrorResponseDto response) : base(response) { }
        public AuthenticationClientError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    }

    /// <summary>
    /// 5xx error
    /// </summary>
    public class AuthenticationServerError : AuthenticationError
    {
        public AuthenticationServerError(string message) : base(message) { }
        public AuthenticationServerError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
        public AuthenticationServerError(AuthenticationErrorResponseDto response) : base(response) { }
        public AuthenticationServerError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    }
}
