/*
 * Three wrappers turn a request body into HttpContent for sending: a raw stream with optional
 * media type and encoding headers, a UTF-8 string, and an object serialized to compact JSON. Each
 * keeps its input in Data and builds fresh content on every ToHttpContent call.
 */
using Newtonsoft.Json;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace ElviDex.SDK.Client
{
    public class HttpTransmittableStream : IHttpTransmittable<Stream>
    {
        public Stream Data { get; }
        public string ContentType { get; }
        public string ContentEncoding { get; }

        public HttpTransmittableStream(Stream stream)
        {
            Data = stream;
        }
        
        public HttpTransmittableStream(Stream stream, string contentType)
        {
            Data = stream;
            ContentType = contentType;
        }

        public HttpTransmittableStream(Stream stream, string contentType, string contentEncoding)
        {
            Data = stream;
            ContentType = contentType;
            ContentEncoding = contentEncoding;
        }

        public HttpContent ToHttpContent()
        {
            var content = new StreamContent(Data);
            // A null ContentType or ContentEncoding, as left by the shorter constructors, means
            // that header is simply not set.
            if (ContentType != null)
            {
                content.Headers.ContentType = new MediaTypeHeaderValue(ContentType);
            }
            if (ContentEncoding != null)
            {
                content.Headers.Add("Content-Encoding", ContentEncoding);
            }
            return content;
        }
    }

    public class HttpTransmittableString : IHttpTransmittable<string>
    {
        public string Data { get; }

        public HttpTransmittableString(string content)
        {
            Data = content;
        }

        public HttpContent ToHttpContent()
        {
            // No media type is passed, so StringContent applies its text/plain default.
            return new StringContent(Data, Encoding.UTF8);
        }
    }

    public class HttpTransmittableJson<DTO> : IHttpTransmittable<DTO>
    {
        public DTO Data { get; }
        private JsonSerializerSettings settings;

        public HttpTransmittableJson(DTO jsonSerializableObject, JsonSerializerSettings _settings = null)
        {
            Data = jsonSerializableObject;
            settings = _settings;
        }

        /// <summary>
        /// Falls back to the static defaults when no settings were given to the constructor.
        /// </summary>
        private JsonSerializerSettings Settings
        {
            get
            {
                if (settings != null)
                {
                    return settings;
                }

                return DefaultSettings;
            }
        }

        public virtual HttpContent ToHttpContent()
        {
            // With the default settings, null-valued members are left out of the JSON rather than
            // written as null.
            return new StringContent(JsonConvert.SerializeObject(Data, Formatting.None, Settings), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Being a static field of a generic class, one instance is shared by every
        /// HttpTransmittableJson of the same DTO type, so changing it affects all of them.
        /// </summary>
        private static JsonSerializerSettings DefaultSettings = new JsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Ignore
        };
    }
}
