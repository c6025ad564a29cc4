/*
 * Uploads glTF data for a session as a raw stream. The content type and the conversion mode are
 * taken from the enum members' serialized values.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using ElviDex.SDK.Util;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// This class is used to make gltf REST-calls to the geometry backend.
    /// </summary>
    internal class GeometryBackendGltfApi : IGeometryBackendGltfApi
    {
        GeometryBackendBaseApi api;
        internal GeometryBackendGltfApi( GeometryBackendBaseApi api )
        {
            this.api = api;
        }

        public async Task<GeometryBackendResultDto> Upload( string sessionId, Stream data, GltfContentType type = GltfContentType.Binary, RequestGltfUploadQueryConversion queryConvert = RequestGltfUploadQueryConversion.NONE )
        {
            HttpHeadersType headers = new HttpHeadersType();
            // Added as a content header because it describes the streamed body. With the default
            // argument it carries the value of GltfContentType.Binary.
            headers.Add( "Content-Type", type.GetEnumMemberValue(), HttpHeaderTypeEnum.Content );
            
            // The conversion mode goes into the query string. The stream overload of Post sends
            // the data unchanged, without JSON serialization.
            return await api.Post<GeometryBackendResultDto>(
                path: $"session/{sessionId}/gltf?conversion={queryConvert.GetEnumMemberValue()}",
                headers: headers,
                data: data );
        }
    }
}
