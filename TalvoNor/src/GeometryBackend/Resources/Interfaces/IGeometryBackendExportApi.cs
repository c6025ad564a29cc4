using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw export endpoints keyed by session id or model id. Results are returned unparsed as
	/// GeometryBackendResultDto. Compute may return before results exist, in which case the caller
	/// obtains them through GetCache or by following the returned actions, respecting each reply's
	/// delay.
	/// </summary>
	public interface IGeometryBackendExportApi
	{
		///<summary>
		/// Start the computation of the exports, given the parameter values.
		/// 
		/// This method will initiate asynchronous calls to obtain data which can only be accessed
		/// at the Geometry Backend ("Delayed Results").
		/// 
		/// Depending on yours scenario there are two options on how to obtain those:
		/// - Use GET /tenant/{tenant-id}/session/{session-id}/export/cache with ignoreHash set to true
		///   to obtain the data defined in the given request body without waiting for a computation to end.
		/// - Most commonly, use the returned array of procedures (within the rest api response) to fantom
		///   click the buttons being the default and provided via procedures. Pay close attention to the delay
		///   returned per request, as you need to use said value as lock. Make sure to cancel any address request
		///   once you have successfully call the action.
		///   Users, supporting javascript, use the elvidex api which does not handle any locking, as in ending
		///   your http requests, when a new one arrives, for you. :-)
		/// </summary>
		/// <param name="sessionId">Geometry backend session id</param>
		/// <param name="body">Request body</param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> Compute(string sessionId, RequestExportDto body);

		/// <summary>
		/// Gets a cached result of the given export definition, if any.
		/// </summary>
		/// <param name="sessionId">Geometry backend session id</param>
		/// <param name="body">See <see cref="RequestCacheDto"/></param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto body);

		/// <summary>
		/// Updates the export definitions of a model
		/// </summary>
		/// <param name="modelId">Geometry backend model id</param>
		/// <param name="body">Some modifications to the export definition</param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, RequestExportDefinitionDto body);
	}
}
