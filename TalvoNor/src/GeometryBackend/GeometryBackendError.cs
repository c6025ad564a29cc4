using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// A generic <see cref="HttpException{GeometryBackendErrorResponseDto}" /> specification for the geometry backend API. See <see cref="GeometryBackendErrorResponseDto.Code" /> for error codes. 
    /// </summary>
    public class GeometryBackendError : HttpException<GeometryBackendErrorResponseDto>
    {
        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        public GeometryBackendError( string message )
            : base( message ) { }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="message"><see cref="System.Exception.Message" /></param>
        /// <param name="httpResponseMessage"><see cref="GeometryBackendError.HttpResponseMessage" /></param>
        public GeometryBackendError( string message, HttpResponseMessage httpResponseMessage )
            : base( message, httpResponseMessage ) { }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="response"><see cref="GeometryBackendError.Response" /></param>
        public GeometryBackendError( GeometryBackendErrorResponseDto response )
            : base( response ) { }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="response"><see cref="GeometryBackendError.Response" /></param>
        /// <param name="httpResponseMessage"><see cref="GeometryBackendError.HttpResponseMessage" /></param>
        public GeometryBackendError( GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage )
            : base( response, httpResponseMessage ) { }

        /// <summary>
        /// See <see cref="System.Exception(string)"/>.
        /// </summary>
        /// <param name="message"><see cref="System.Exception.Message" /></param>
        /// <param name="innerException"><see cref="System.Exception.InnerException" /></param>
        public GeometryBackendError( string message, Exception innerException )
            : base( message, innerException ) { }
    }
}
