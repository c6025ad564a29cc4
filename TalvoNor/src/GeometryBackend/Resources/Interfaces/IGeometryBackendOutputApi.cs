/*
 * Declares output calls: Customize and GetCache take a session id, and UpdateDefinitions takes a
 * model id.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw output endpoints: customization and cache by session id, definitions by model id.
	/// </summary>
	public interface IGeometryBackendOutputApi
	{
		Task<GeometryBackendResultDto> Customize(string sessionId, RequestCustomizationDto data);

		/// <summary>
		/// Takes each parameter together with its string value as a tuple in a params array, beside
		/// the overload that takes a ready RequestCustomizationDto. The UpdateDefinitions pair
		/// below is built the same way.
		/// </summary>
		Task<GeometryBackendResultDto> Customize(string sessionId, params Tuple<GeometryBackendParameterDto, String>[] parametersToCustomize);

		Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto data);

		Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, RequestOutputDefinitionDto dto);

		Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, params GeometryBackendOutputDefinitionDto[] changedOutputs);
	}
}
