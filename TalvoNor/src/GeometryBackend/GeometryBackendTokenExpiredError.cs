using ElviDex.SDK.GeometryBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// An <see cref="GeometryBackendError"/> class specified to the floow relevant <see cref="GeometryBackendErrorResponseDto.Code"/>:
    /// <list type="bullet">
    /// <item>
    /// <description><see cref="ERROR_CODE.TOKEN_EXPIRED_ERROR"/></description>
    /// </item>
    /// </list>
    /// </summary>
    public class GeometryBackendTokenExpiredError : GeometryBackendClientError
    {
        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        public GeometryBackendTokenExpiredError( string message )
            : base( message )
        {
        }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="message"><see cref="System.Exception.Message" /></param>
        /// <param name="httpResponseMessage"><see cref="GeometryBackendError.HttpResponseMessage" /></param>
        public GeometryBackendTokenExpiredError( string message, HttpResponseMessage httpResponseMessage )
            : base( message, httpResponseMessage )
        {
        }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="response"><see cref="GeometryBackendError.Response" /></param>
        public GeometryBackendTokenExpiredError( GeometryBackendErrorResponseDto response )
            : base( response )
        {
        }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="response"><see cref="GeometryBackendError.Response" /></param>
        /// <param name="httpResponseMessage"><see cref="GeometryBackendError.HttpResponseMessage" /></param>
        public GeometryBackendTokenExpiredError( GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage )
            : base( response, httpResponseMessage )
        {
        }
    }
}
