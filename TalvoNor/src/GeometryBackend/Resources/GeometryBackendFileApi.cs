/*
 * Maps file operations on one file parameter of a session to REST calls. These are listing,
 * fetching and deleting files by parameter and file id, and requesting an upload. All of them go
 * through the shared base API.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// This class is used to make file REST-calls to the geometry backend.
    /// </summary>
    public class GeometryBackendFileApi : IGeometryBackendFileApi
    {
        private GeometryBackendBaseApi api;
        internal GeometryBackendFileApi( GeometryBackendBaseApi api )
        {
            this.api = api;
        }

        public Task<GeometryBackendResultDto> List( string sessionId, string paramId )
        {
            // A GET with no body. The ids are placed into the path as given, with no escaping, so
            // they must already be valid URL path segments.
            return api.Get<GeometryBackendResultDto>( path: $"session/{sessionId}/file/{paramId}/list" );
        }
        public Task<GeometryBackendResultDto> Get( string sessionId, string paramId, string fileId )
        {
            return api.Get<GeometryBackendResultDto>( path: $"session/{sessionId}/file/{paramId}/{fileId}" );
        }
        public Task<GeometryBackendResultDto> Delete( string sessionId, string paramId, string fileId )
        {
            // Uses the same path as Get, so only the HTTP method differs between fetching a file
            // and deleting it.
            return api.Delete<GeometryBackendResultDto>( path: $"session/{sessionId}/file/{paramId}/{fileId}" );
        }
        public Task<GeometryBackendResultDto> RequestUpload( string sessionId, RequestFileUploadDto body )
        {
            // POSTs the DTO as JSON, with null properties omitted. A null body sends no content at
            // all.
            return api.Post<GeometryBackendResultDto, RequestFileUploadDto>( path: $"session/{sessionId}/file/upload", headers: null, data: body );
        }
    }
}
