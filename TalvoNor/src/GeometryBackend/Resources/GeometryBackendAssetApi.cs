using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// This class is used to make asset REST-calls to the geometry backend.
    /// </summary>
    internal class GeometryBackendAssetApi : IGeometryBackendAssetApi
    {
        private GeometryBackendBaseApi api;

        internal GeometryBackendAssetApi( GeometryBackendBaseApi api )
        {
            this.api = api;
        }

        /// <summary>
        /// Goes through GetStream, so the bearer token is only attached when the url points at the
        /// model view url.
        /// </summary>
        public Task<Stream> GetAsset( string url )
            => api.GetStream( url );
    }
}
