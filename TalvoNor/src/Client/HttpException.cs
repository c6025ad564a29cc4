/*
 * Represents a failed HTTP call in one of two ways: by a message, optionally with the
 * HttpResponseMessage or an inner exception, or by a typed error body whose ToString becomes the
 * exception message. Properties that a constructor does not set keep their defaults; for example,
 * ErrorResponse is null for a reference T after new HttpException<T>("timeout").
 */
using System;
using System.Net.Http;

namespace ElviDex.SDK.Client
{
    public class HttpException<T> : Exception
    {
        public T ErrorResponse { get; }


        public HttpResponseMessage HttpResponseMessage { get; }
        public HttpException(string message) : base(message)
        {
        }

        public HttpException(string message, HttpResponseMessage httpResponseMessage) : base(message)
        {
            HttpResponseMessage = httpResponseMessage;
        }

        public HttpException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public HttpException(T response) : base(response.ToString())
        {
            ErrorResponse = response;
        }

        public HttpException(T response, HttpResponseMessage httpResponseMessage) : base(response.ToString())
        {
            ErrorResponse = response;
            HttpResponseMessage = httpResponseMessage;
        }
    }
}
