/*
 * Builds one shared base API connection from the model view URL and token and passes that same
 * instance to each of the ten endpoint groups. The groups are exposed as read-only properties, so
 * every request goes through the one connection created here. Disposing this object disposes that
 * connection, but the groups still hold a reference to it.
 */
using ElviDex.SDK.GeometryBackend.Resources;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System;

namespace ElviDex.SDK.GeometryBackend.Client
{
    public class GeometryBackendClientResources : IGeometryBackendClientResources, IDisposable
    {
        /// <summary>
        /// Shared by every endpoint group. This object owns it and is the only place that disposes
        /// it.
        /// </summary>
        private readonly GeometryBackendBaseApi api;

        public GeometryBackendClientResources(string modelViewUrl, string token)
        {
            this.api = new GeometryBackendBaseApi(modelViewUrl, token);

            // Each group gets the same instance, so all groups share its URL and token.
            this.Analytics = new GeometryBackendAnalyticsApi(this.api);
            this.Asset = new GeometryBackendAssetApi(this.api);
            this.Export = new GeometryBackendExportApi(this.api);
            this.Output = new GeometryBackendOutputApi(this.api);
            this.Session = new GeometryBackendSessionApi(this.api);
            this.File = new GeometryBackendFileApi(this.api);
            this.Gltf = new GeometryBackendGltfApi(this.api);
            this.Model = new GeometryBackendModelApi(this.api);
            this.Sdtf = new GeometryBackendSdtfApi(this.api);
            this.System = new GeometryBackendSystemApi(this.api);
        }

        public IGeometryBackendAnalyticsApi Analytics { get; }

        public IGeometryBackendAssetApi Asset { get; }

        public IGeometryBackendExportApi Export { get; }

        public IGeometryBackendOutputApi Output { get; }

        public IGeometryBackendSessionApi Session { get; }

        public IGeometryBackendFileApi File { get; }

        public IGeometryBackendGltfApi Gltf { get; }

        public IGeometryBackendModelApi Model { get; }

        public IGeometryBackendSdtfApi Sdtf { get; }

        public IGeometryBackendSystemApi System { get; }

        /// <summary>
        /// Only the shared connection is released. The group objects are not disposed one by one.
        /// </summary>
        public void Dispose()
        {
            this.api.Dispose();
        }
    }
}
