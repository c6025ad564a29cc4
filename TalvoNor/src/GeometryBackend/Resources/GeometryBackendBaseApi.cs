using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

#nullable enable

namespace ElviDex.SDK.GeometryBackend.Resources
{
    internal class GeometryBackendBaseApi : GeometryBackendClientBase
    {
        private readonly JsonSerializerSettings jsonSerializerSettings;
        
        private string ModelViewUrl { get; }
        private string Token { get; }

        internal GeometryBackendBaseApi( string modelViewUrl, string token )
        {
            ModelViewUrl = modelViewUrl.EndsWith( "/" ) ? modelViewUrl.Substring( 0, modelViewUrl.Length - 1 ) : modelViewUrl;
            Token = token;
            
            jsonSerializerSettings = new JsonSerializerSettings
            {
                // Ensure that camelCase naming is used. This is particularly relevant for properties starting with an acronym
                // e.g. accept -> accept (not aCCEPT or ACCEPT) or ContentType -> contentType (not ContentType)
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                // Skip any null properties in any of the DTOs. This is particularly necessary when subsequent api
                // versions introduce new properties (e.g. virtualUser) to avoid sending null values.
                NullValueHandling = NullValueHandling.Ignore
            };
        }

        // The paths are relative to the base url. Typically, these would be of form session/:sessionId/...
        // Therefore, in most cases a leading slash is not necessary. However, we support leading slashes anyway
        // to account for cases in which the request/response url starts with
        // "http://localhost:8080/api/v2/<path coming from the dtos>".
        // A (maybe typical) example would be uploading a file that will be injected as a url into the geometry script.
        private string MakeRequestUri( string path )
        {
            if( path.StartsWith( "http://" ) || path.StartsWith( "https://" ) )
                return path;

            // Full urls on the model view host pass through unchanged instead of getting the
            // "/api/v2" prefix a second time.
            if( path.StartsWith( ModelViewUrl ) )
                return path;

            // Paths with or without a leading slash give the same result: "session/1" and
            // "/session/1" both become ModelViewUrl + "/api/v2/session/1".
            string join = path.StartsWith( "/" ) ? "" : "/";

            return ModelViewUrl + "/api/v2" + join + path;
        }

        internal async Task<Tresponse> Post<Tresponse, Trequest>( string path, HttpHeadersType headers = null, Trequest data = null )
            where Trequest : class
        {
            // A null body sends no content at all rather than a serialized JSON null.
            return await GenericGeometryBackendRequest<Tresponse, Trequest>(
                MakeRequestUri( path ),
                RequestType.POST,
                Token,
                headers,
                data == null ? null : new HttpTransmittableJson<Trequest>( data, jsonSerializerSettings ) );
        }

        /// <summary>
        /// The stream is sent as is, without JSON serialization; headers such as Content-Type come
        /// from the caller.
        /// </summary>
        internal async Task<Tresponse> Post<Tresponse>( string path, HttpHeadersType headers, Stream data )
        {
            var transmittable = new HttpTransmittableStream( data );

            return await GenericGeometryBackendRequest<Tresponse, Stream>(
                MakeRequestUri( path ),
                RequestType.POST,
                Token,
                headers,
                transmittable );
        }

        /// <summary>
        /// Sends a POST with no body, using object as the request type only to satisfy the class
        /// constraint.
        /// </summary>
        internal Task<TResult> Post<TResult>( string path, HttpHeadersType headers = null )
            => Post<TResult, object>( path, headers, null );


        internal async Task<Tresponse> Put<Tresponse, Trequest>( string path, HttpHeadersType headers = null, Trequest data = null )
            where Trequest : class
        {
            return await GenericGeometryBackendRequest<Tresponse, Trequest>(
                MakeRequestUri( path ),
                RequestType.PUT,
                Token,
                headers,
                data == null ? null : new HttpTransmittableJson<Trequest>( data, jsonSerializerSettings ) );
        }

        internal async Task<Tresponse> Patch<Tresponse, Trequest>( string path, HttpHeadersType headers = null, Trequest data = null )
                where Trequest : class
        {
            return await GenericGeometryBackendRequest<Tresponse, Trequest>(
                MakeRequestUri( path ),
                RequestType.PATCH,
                Token,
                headers,
                data == null ? null : new HttpTransmittableJson<Trequest>( data, jsonSerializerSettings ) );
        }

        internal async Task<Tresponse> Get<Tresponse>( string path )
        {
            return await GenericGeometryBackendRequest<Tresponse, EmptyGeometryBackendRequestDto>(
                MakeRequestUri( path ),
                RequestType.GET,
                Token,
                null,
                null );
        }
        internal async Task<Stream> GetStream( string path )
        {
            // The token only goes to urls on the model view host, so it is not attached to
            // requests to other hosts.
            string requestUri = MakeRequestUri( path );
            
            HttpHeadersType headers = new HttpHeadersType();
            if( requestUri == ModelViewUrl || requestUri.StartsWith( ModelViewUrl + "/" ) )
                headers.Add( "Authorization", $"Bearer {Token}", HttpHeaderTypeEnum.Request );
            
            // The uri is built a second time here; MakeRequestUri only depends on the path and
            // ModelViewUrl, so both calls give the same uri.
            return await ( await ApiRequest<EmptyGeometryBackendRequestDto>(
                MakeRequestUri( path ),
                RequestType.GET,
                headers ) ).AsStream();
        }

		internal async Task<Tresponse> Delete<Tresponse>( string path )
		{
			return await GenericGeometryBackendRequest<Tresponse, EmptyGeometryBackendRequestDto>(
				MakeRequestUri( path ),
				RequestType.DELETE,
				Token,
				null,
				null );
		}
    }
}
