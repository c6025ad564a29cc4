/*
 * Wraps the authorization-code grant DTO so that AuthenticateUsingCodeAuthorization can send it as
 * the token request body.
 */
using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;

namespace ElviDex.SDK.Authentication.Client.Request
{
    /// <summary>
    /// Used by <see cref="AuthenticationClient.AuthenticateUsingCodeAuthorization"/>.
    /// </summary>
    class AuthorizationCodeGrantRequest : HttpTransmittableJson<AuthorizationCodeGrantRequestDto>
    {
        public AuthorizationCodeGrantRequest(AuthorizationCodeGrantRequestDto dto) : base(dto) { }
    }
}
