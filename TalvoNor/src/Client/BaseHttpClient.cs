/*
 * Gives derived API clients one HttpClient and a shared request path. ApiRequest passes a URI, a
 * RequestType, optional headers and optional transmittable data to MakeHttpRequestMessage, sends
 * the resulting message, and wraps the reply in HttpResponse. Derived classes may swap the
 * HttpClient through the protected property. Dispose disposes whichever instance is current.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElviDex.SDK.Client
{
    public abstract class BaseHttpClient : IDisposable
    {
        public BaseHttpClient()
        {
            HttpClient = new HttpClient();
            // GetType() returns the runtime type, so a subclass in another assembly sends that
            // assembly's version. The header is set on DefaultRequestHeaders of this instance
            // only, so a replaced HttpClient does not send it.
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-BuildVersion", GetType().Assembly.GetName().Version.ToString());
        }

        protected virtual HttpClient HttpClient { get; set; }

        protected async Task<IHttpResponse> ApiRequest<T>(string uri, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null)
        {
            // new Uri throws UriFormatException for a relative or malformed string.
            return await this.ApiRequest<T>(new Uri(uri), type, headers, data);
        }

        protected async Task<IHttpResponse> ApiRequest<T>(Uri uri, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null)
        {
            var requestMessage = this.MakeHttpRequestMessage(uri, type, headers, data);
            return new HttpResponse(await HttpClient.SendAsync(requestMessage));
        }

        private HttpRequestMessage MakeHttpRequestMessage<T>(Uri uri, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null)
        {
            var httpRequestMessage = new HttpRequestMessage(new HttpMethod(type.ToString()), uri);
            // first set request headers 
            if (headers != null)
            {
                foreach (var header in headers.RequestHeaders)
                {
                    httpRequestMessage.Headers.Add(header.Key, header.Value);
                }
            }
            if (data != null)
            {
                // Content headers are added only after Content exists. When no data is given, any
                // content headers are dropped.
                httpRequestMessage.Content = data.ToHttpContent();
                // second set content headers
                if (headers != null)
                {
                    foreach (var header in headers.ContentHeaders)
                    {
                        httpRequestMessage.Content.Headers.Add(header.Key, header.Value);
                    }
                }
            }

            return httpRequestMessage;
        }

        public void Dispose()
        {
            HttpClient.Dispose();
        }
    }
}
