using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Access binary assets.
	/// </summary>
	public interface IGeometryBackendAssetApi
	{
		/// <summary>
		/// Obtain a binary asset.
		/// </summary>
		/// <param name="url">The generic url.</param>
		/// <returns>A raw stream to the asset data.</returns>
		Task<Stream> GetAsset(string url);
	}
}
