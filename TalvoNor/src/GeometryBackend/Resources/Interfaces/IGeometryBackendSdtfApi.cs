/*
 * Declares the sdTF calls of a session, each keyed by a session id. Get returns the asset as a
 * Stream; the other calls return a GeometryBackendResultDto.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw sdTF asset endpoints of a session.
	/// </summary>
	public interface IGeometryBackendSdtfApi
	{
		Task<GeometryBackendResultDto> List(string sessionId, string @namespace);

		Task<Stream> Get(string sessionId, string sdtfId);

		Task<GeometryBackendResultDto> Delete(string sessionId, string sdtfId);

		/// <summary>
		/// Takes all the upload parts in one call, as a sequence.
		/// </summary>
		Task<GeometryBackendResultDto> RequestUpload(string sessionId, IEnumerable<RequestSdtfUploadPartDto> body);
	}
}
