using ElviDex.SDK.GeometryBackend.DTO;
using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw glTF upload into the SDTF service. It accepts single assets only, and binary glTF is the
	/// only content type available. Where import starts automatically, a successful reply means the
	/// upload was received, not that the import has finished; the status must be checked
	/// separately.
	/// </summary>
	public interface IGeometryBackendGltfApi
	{
		/// <summary>
		/// Uploads a single gltf 2.0 conformant asset to the SDTF service of Geometry Back End. This request
		/// only supports uploading single assets, while mult-component ones are allowed
		/// by gltf.
		/// Single component assets, and gltf assets with no textures or additional data, are <b>autoranged</b>,
		/// i.e. the server will create a new Task which will handle import of the asset immediately after
		/// the upload is done. The server replies to any successful transfer with a location through the
		/// status path recognised by the client. It then uses <see cref="GeometryBackendModelApi.Status"/>
		/// to determine whether the import is done.
		/// </summary>
		/// <param name="sessionId">Geometry backend session id</param>
		/// <param name="body">The body of the gltf request</param>
		/// <param name="type">Gltf content type</param>
		/// <param name="queryConvert">Query convert</param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> Upload(
			string sessionId, Stream body,
			GltfContentType type = GltfContentType.Binary,
			RequestGltfUploadQueryConversion queryConvert = RequestGltfUploadQueryConversion.NONE);
	}
}
