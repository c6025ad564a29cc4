/*
 * Wraps an HttpResponseMessage and offers several ways to read it: as a stream (gunzipped when the
 * response declares gzip encoding), as a string, or as JSON. It also provides a status check that
 * turns 4xx and 5xx responses into caller-chosen exception types. Those exception types are built
 * by reflection through Activator, so each one needs a public constructor that accepts the
 * argument shapes passed here.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ElviDex.SDK.Client
{
    public class HttpResponse : IHttpResponse
    {
        public HttpResponseMessage Response { get; }

        public HttpResponse(HttpResponseMessage response)
        {
            Response = response;
        }

        /// <summary>
        /// The Content-Encoding header values are matched exactly against "gzip"; any other
        /// encoding returns the raw stream unchanged.
        /// </summary>
        public async Task<Stream> AsStream()
        {
            var stream = await Response.Content.ReadAsStreamAsync();
            if (Response.Content.Headers.ContentEncoding.Contains("gzip"))
            {
                return Decompress(stream);
            }

            return stream;
        }

        /// <summary>
        /// Inflates the whole body into memory and rewinds it to position 0 so the caller reads
        /// from the start; disposing the GZipStream also disposes the network stream it wraps.
        /// </summary>
        private static Stream Decompress(Stream data)
        {
            using (var decompressionStream = new GZipStream(data, CompressionMode.Decompress))
            {
                var destination = new MemoryStream();
                decompressionStream.CopyTo(destination);
                destination.Seek(0, SeekOrigin.Begin);

                return destination;
            }
        }

        public async Task<string> AsString()
        {
            return await Response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Any deserialization failure yields default(T), which is null for reference types, so
        /// callers fall back to a plain-message exception instead of failing here.
        /// </summary>
        private async Task<T> TryParseErrorResponse<T>()
        {
            try
            {
            return JsonConvert.DeserializeObject<T>(await this.AsString());
            }
            catch
            {
                return default(T);
            }
        }

        public async Task ThrowGenericClientAndServerErrors<ClientException, ServerException, ErrorResponse>() where ClientException : HttpException<ErrorResponse> where ServerException : HttpException<ErrorResponse>
        {
            // Branches on the first digit of the numeric status, e.g. 404 becomes "404" and then
            // '4'; 2xx, 3xx and any other class return without throwing.
            switch (((int)Response.StatusCode).ToString()[0])
            {
                case '2':
                    break;
                case '3':
                    break;
                case '4':
                    var errorResponseGeneric = await this.TryParseErrorResponse<ErrorResponse>();
                    if (errorResponseGeneric != null)
                    {
                        throw (ClientException)Activator.CreateInstance(typeof(ClientException), errorResponseGeneric, Response);
                    }
                    throw (ClientException)Activator.CreateInstance(typeof(ClientException), "", Response);
                case '5':
                    var errorResponse = await this.TryParseErrorResponse<ErrorResponse>();
                    if (errorResponse != null)
                    {
                        throw (ServerException)Activator.CreateInstance(typeof(ServerException), errorResponse, Response);
                    }

                    var errorJsonString = await this.AsString();
                    throw (ServerException)Activator.CreateInstance(typeof(ServerException), $"Sorry, something went wrong parsing the error response: {errorJsonString}", Response);
            }
        }
        public async Task<T> TryParseJson<T, TException>() where TException : Exception
        {
            // Non-success statuses throw HttpRequestException before parsing; only JSON failures
            // are wrapped into TException, with the cause attached.
            Response.EnsureSuccessStatusCode();
            try
            {
                return JsonConvert.DeserializeObject<T>(await this.AsString());
            }
            catch(Exception ex)
            {
                throw(TException)Activator.CreateInstance(typeof(TException), "Error parsing response", ex);
            }
        }
    }
}
