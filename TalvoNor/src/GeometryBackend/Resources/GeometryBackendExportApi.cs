/*
 * Wraps export endpoints. Session-scoped PUT requests compute exports or fetch cached ones, and a
 * model-scoped PATCH changes export definitions. Each call goes through the shared base API and
 * returns the backend result DTO.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// This class is used to make export REST-calls to the geometry backend.
    /// </summary>
    public class GeometryBackendExportApi : IGeometryBackendExportApi
    {
        GeometryBackendBaseApi api;
        internal GeometryBackendExportApi( GeometryBackendBaseApi api )
        {
            this.api = api;
        }

        public Task<GeometryBackendResultDto> Compute( string sessionId, RequestExportDto body )
        {
            return api.Put<GeometryBackendResultDto, RequestExportDto>( path: $"session/{sessionId}/export", headers: null, data: body );
        }
        public Task<GeometryBackendResultDto> GetCache( string sessionId, RequestCacheDto body )
        {
            // Leaving out headers defaults them to null, which is the same as Compute passing
            // headers: null.
            return api.Put<GeometryBackendResultDto, RequestCacheDto>( path: $"session/{sessionId}/export/cache", data: body );
        }
        public Task<GeometryBackendResultDto> UpdateDefinitions( string modelId, RequestExportDefinitionDto body )
        {
            // Keyed by model id rather than session id. The DTO is sent as camelCase JSON, with
            // null properties left out.
            return api.Patch<GeometryBackendResultDto, RequestExportDefinitionDto>( path: $"model/{modelId}/export", data: body );
        }

    }
}
