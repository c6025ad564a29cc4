using System.IO;

namespace ElviDex.SDK.GeometryBackend
{
	/// <summary>
	/// One file to send to a file parameter. Id must name the target parameter, and ContentType is
	/// sent along with the stream. The stream is read during the upload, so it must stay open until
	/// UploadFiles completes.
	/// </summary>
	public interface IFileUploadData
	{
		/// <summary>
		/// Id of target parameter
		/// </summary>
		string Id { get; }
		/// <summary>
		/// The file stream
		/// </summary>
		Stream Stream { get; }
		/// <summary>
		/// The content type of the file stream
		/// </summary>
		string ContentType { get; }
	}
}
