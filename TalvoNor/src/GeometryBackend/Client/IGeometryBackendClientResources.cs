using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System;

namespace ElviDex.SDK.GeometryBackend.Client
{
	/// <summary>
	/// Provides low level api handles. Note: this object does not mange closing the session.
	/// </summary>
	public interface IGeometryBackendClientResources : IDisposable
	{
		/// <summary>
		/// Raw analytics endpoints.
		/// </summary>
		IGeometryBackendAnalyticsApi Analytics { get; }

		/// <summary>
		/// Raw access to binary assets by url.
		/// </summary>
		IGeometryBackendAssetApi Asset { get; }

		/// <summary>
		/// Export compute, cache and definition endpoints.
		/// </summary>
		IGeometryBackendExportApi Export { get; }

		/// <summary>
		/// Output compute and cache endpoints.
		/// </summary>
		IGeometryBackendOutputApi Output { get; }

		/// <summary>
		/// Session endpoints. Disposing this object does not close the session.
		/// </summary>
		IGeometryBackendSessionApi Session { get; }

		/// <summary>
		/// File parameter endpoints.
		/// </summary>
		IGeometryBackendFileApi File { get; }

		/// <summary>
		/// glTF upload endpoint.
		/// </summary>
		IGeometryBackendGltfApi Gltf { get; }

		/// <summary>
		/// Model endpoints.
		/// </summary>
		IGeometryBackendModelApi Model { get; }

		/// <summary>
		/// SDTF endpoints.
		/// </summary>
		IGeometryBackendSdtfApi Sdtf { get; }

		/// <summary>
		/// System information endpoints.
		/// </summary>
		IGeometryBackendSystemApi System { get; }
	}
}
