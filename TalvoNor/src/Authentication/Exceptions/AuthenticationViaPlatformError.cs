using ElviDex.SDK.Authentication.DTO;

namespace ElviDex.SDK.Authentication.Exceptions
{
    /// <summary>
    /// This exception is thrown if there was an error during authentication flow via platform.
    /// </summary>
    public class AuthenticationViaPlatformError : AuthenticationError
    {
        /// <summary>
        /// Constructs a <see cref="AuthenticationViaPlatformError"/>.
        /// </summary>
        /// <param name="error">Actual error.</param>
        /// <param name="error_description">Actual error description.</param>
        public AuthenticationViaPlatformError ( string error, string error_description = null ) : base ( new AuthenticationErrorResponseDto () { Error=error, ErrorDescription=error_description } ) { }
    }
}
