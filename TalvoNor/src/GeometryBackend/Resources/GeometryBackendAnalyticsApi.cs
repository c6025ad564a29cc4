/*
 * Sends model session analytics requests through the shared base API, which attaches the token and
 * turns relative paths into full URLs.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// This class is used to make analytics REST-calls to the geometry backend.
    /// </summary>
    internal class GeometryBackendAnalyticsApi : IGeometryBackendAnalyticsApi
    {
        GeometryBackendBaseApi api;
        internal GeometryBackendAnalyticsApi( GeometryBackendBaseApi api )
        {
            this.api = api;
        }

        public Task<GeometryBackendResultDto> ModelSessionStatistics( RequestAnalyticsModelDto request_dto )
        {
            // PUT to a fixed path with no session id in it, so the request DTO carries all the
            // details. The base API prefixes ModelViewUrl + "/api/v2".
            return api.Put<GeometryBackendResultDto, RequestAnalyticsModelDto>( path: "analytics/session/model", headers: null, data: request_dto );
        }
    }
}
