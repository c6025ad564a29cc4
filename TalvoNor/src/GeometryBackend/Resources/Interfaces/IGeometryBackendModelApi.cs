/*
 * Declares the model calls of the geometry back end. Each call is keyed by a model id string,
 * except Create, which takes only a body. Most return a GeometryBackendResultDto; GetFile returns
 * a Stream instead.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw model endpoints, addressed by the geometry backend model id.
	/// </summary>
	public interface IGeometryBackendModelApi
	{
		Task<GeometryBackendResultDto> Get(string modelId);

		Task<GeometryBackendResultDto> Create(RequestModelDto body);

		Task<GeometryBackendResultDto> Patch(string modelId, RequestModelDto body);

		Task<GeometryBackendResultDto> Delete(string modelId);

		Task<GeometryBackendResultDto> GetConfig(string modelId);

		/// <summary>
		/// CreateConfig and UpdateConfig accept any reference type as data, so this interface does
		/// not fix the shape of the config. A value type argument does not compile.
		/// </summary>
		Task<GeometryBackendResultDto> CreateConfig<T>(string modelId, T data) where T : class;

		Task<GeometryBackendResultDto> UpdateConfig<T>(string modelId, T data) where T : class;

		/// <summary>
		/// The file comes back directly as a Stream, not wrapped in a GeometryBackendResultDto like
		/// the other calls.
		/// </summary>
		Task<Stream> GetFile(string modelId);

		Task<GeometryBackendResultDto> SetDefaultParams(string modelId, RequestCustomizationDto body);

		Task<GeometryBackendResultDto> UpdateParameterDefinitions(string modelId, RequestParameterDefinitionDto body);

		/// <summary>
		/// Every filter argument defaults to null, so QueryComputations(modelId) supplies only the
		/// id. The offset is typed as a string while limit is a nullable int; order, status and
		/// type use the enums of the Request namespace.
		/// </summary>
		Task<GeometryBackendResultDto> QueryComputations(string modelId,
			string timestampFrom = null,
			string timestampTo = null,
			int? limit = null,
			bool? strictLimit = null,
			RequestModelComputationQueryOrder? order = null,
			RequestModelComputationQueryStatus? status = null,
			RequestModelComputationQueryType? type = null,
			string offset = null);

		/// <summary>
		/// The three EnqueueCleanup calls have one shape, a model id and an untilLastSeen string,
		/// and differ only in name. GetCleanupStatus takes just the id.
		/// </summary>
		Task<GeometryBackendResultDto> EnqueueCleanupExports(string modelId, string untilLastSeen);

		Task<GeometryBackendResultDto> EnqueueCleanupOutputs(string modelId, string untilLastSeen);

		Task<GeometryBackendResultDto> EnqueueCleanupTextures(string modelId, string untilLastSeen);

		Task<GeometryBackendResultDto> GetCleanupStatus(string modelId);
	}
}
