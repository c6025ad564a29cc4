using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw file parameter endpoints, addressed by session id and parameter id. RequestUpload only
	/// prepares uploads; sending the file data is a separate step. Get returns the file name and
	/// content type in the result; the data itself is in the response body.
	/// </summary>
	public interface IGeometryBackendFileApi
	{
		/// <summary>
		/// Lists the file objects that were uploaded to a file parameter.
		/// </summary>
		/// <param name="sessionId">Geometry backend session id</param>
		/// <param name="paramId">The id of the parameter</param>
		/// <returns>A result containing the file objects of the parameter</returns>
		Task<GeometryBackendResultDto> List(string sessionId, string paramId);

		/// <summary>
		/// Download a file object that was uploaded to a file parameter.
		/// </summary>
		/// <param name="sessionId">Geometry backend session id</param>
		/// <param name="paramId">The unique parameter id</param>
		/// <param name="fileId">The unique file id</param>
		/// <returns>A new result containing the filename as in Content-Disposition header filename and the
		/// content type of the file data in the body element of the http request.</returns>
		Task<GeometryBackendResultDto> Get(string sessionId, string paramId, string fileId);

		/// <summary>
		/// Delete a file object that was uploaded to a file parameter.
		/// </summary>
		/// <param name="sessionId">Geometry backend session id</param>
		/// <param name="paramId">The unique parameter id</param>
		/// <param name="fileId">The unique file id</param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> Delete(string sessionId, string paramId, string fileId);

		/// <summary>
		/// Prepare file object uploads for a parameter
		/// </summary>
		/// <param name="sessionId">Geometry backend session id</param>
		/// <param name="body"><see cref="RequestFileUploadDto"/></param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> RequestUpload(string sessionId, RequestFileUploadDto body);
	}
}
