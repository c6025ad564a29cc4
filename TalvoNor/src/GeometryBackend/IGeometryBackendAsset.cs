using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend
{
	/// <summary>
	/// Represents one asset that was outputted by a compute call.
	/// The asset might need to me downloaded separately.
	/// </summary>
	public interface IGeometryBackendAsset
	{
		/// <summary>
		/// Size of the asset as reported by the compute result.
		/// </summary>
		int Size { get; }
		/// <summary>
		/// File format string, the same kind of value used to filter in
		/// GetAllOutputAssetsForFormat.
		/// </summary>
		string Format { get; }
		/// <summary>
		/// Content type reported for the asset's data.
		/// </summary>
		string ContentType { get; }
		/// <summary>
		/// File name reported for the asset.
		/// </summary>
		string Filename { get; }
		/// <summary>
		/// Set when the asset belongs to an output result.
		/// </summary>
		string OutputId { get; }
		/// <summary>
		/// Set when the asset belongs to an export result.
		/// </summary>
		string ExportId { get; }
		/// <summary>
		/// Fetches the asset data. This may issue a separate request, so each call can hit the
		/// network.
		/// </summary>
		Task<Stream> GetStream();
	}
}
