using System.IO;

namespace ElviDex.SDK.GeometryBackend
{
	/// <summary>
	/// Interface that encapsulates all data needed for an SDTF upload to the ElviDex Geometry Backend.
	/// An SDTF needs to specify its asset stream and namespace. It is uploaded as an asset, but not a
	/// direct asset, i.e. it does not respond to download or viewer asset calls. Instead it needs
	/// to be passed as an argument to a parameter.
	/// </summary>
	public interface ISdtfUploadData
	{
		/// <summary>
		/// The data stream of the asset. The required file format is not known in advance, since
		/// many asset importers provide various different formats in glTF.
		/// </summary>
		Stream Stream { get; }

		/// <summary>
		/// The namespace that the SDTF should be uploaded to. This is required by the ElviDex
		/// Geometry Backend and cannot be left emptu.
		/// </summary>
		string Namespace { get; }
	}

}
