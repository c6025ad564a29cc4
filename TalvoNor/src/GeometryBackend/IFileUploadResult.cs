using System;

namespace ElviDex.SDK.GeometryBackend
{
	/// <summary>
	/// Per-file outcome of UploadFiles. A failed file does not abort the batch; it is reported here
	/// with Success false and the caught Exception. FileId is only meaningful when Success is true.
	/// </summary>
	public interface IFileUploadResult
	{
		/// <summary>
		/// The target parameter
		/// </summary>
		string ParameterId { get; }
		/// <summary>
		/// The id of the uploaded file
		/// </summary>
		string FileId { get; }
		/// <summary>
		/// Whether the upload succeeded or not
		/// </summary>
		bool Success { get; }
		/// <summary>
		/// The <see cref="Exception"/>, if one occurred.
		/// </summary>
		Exception Exception { get; }
	}

}
