using ElviDex.SDK.GeometryBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// An <see cref="GeometryBackendError"/> class specified to the floow relevant <see cref="GeometryBackendErrorResponseDto.Code"/>:
    /// <list type="bullet">
    /// <item>
    /// <description><see cref="ERROR_CODE.INTERNAL_ERROR"/></description>
    /// </item>
    /// <item>
    /// <description><see cref="ERROR_CODE.DATABASE_ERROR"/></description>
    /// </item>
    /// </list>
    /// </summary>
    public class GeometryBackendServerError : GeometryBackendError
    {
        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        public GeometryBackendServerError( string message )
            : base( message )
        {
        }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="message"><see cref="System.Exception.Message" /></param>
        /// <param name="httpResponseMessage"><see cref="GeometryBackendError.HttpResponseMessage" /></param>
        public GeometryBackendServerError( string message, HttpResponseMessage httpResponseMessage )
            : base( message, httpResponseMessage )
        {
        }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="response"><see cref="GeometryBackendError.Response" /></param>
        public GeometryBackendServerError( GeometryBackendErrorResponseDto response )
            : base( response )
        {
        }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="response"><see cref="GeometryBackendError.Response" /></param>
        /// <param name="httpResponseMessage"><see cref="GeometryBackendError.HttpResponseMessage" /></param>
        public GeometryBackendServerError( GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage )
            : base( response, httpResponseMessage )
        {
        }
    }
}
