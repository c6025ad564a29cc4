using ElviDex.SDK.GeometryBackend.DTO;
using System;

namespace ElviDex.SDK.GeometryBackend
{

	/// <summary>
	/// Per-item outcome of UploadSdtf. Dto holds the backend's asset definition when Success is
	/// true; otherwise Exception holds the cause.
	/// </summary>
	public interface ISdtfUploadResult
	{

		/// <summary>
		/// The result sent by the backend of an SDTF upload.
		/// </summary>
		GeometryBackendAssetDefinitionDto Dto { get; }

		/// <summary>
		/// Whether the upload succeeded or not. Use this in a high level fashion to
		/// provide information about whether the upload succeeded. The user is
		/// responsible for implementing handling, e.g. a retry if the upload fails.
		/// </summary>
		bool Success { get; }

		/// <summary>
		/// The <see cref="Exception"/>, if one occurred.
		/// </summary>
		Exception Exception { get; }
	}

}
