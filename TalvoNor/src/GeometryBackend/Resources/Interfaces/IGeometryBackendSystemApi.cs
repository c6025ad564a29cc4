using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw system endpoints: session log, model pruning, authorization groups and minion info.
	/// </summary>
	public interface IGeometryBackendSystemApi
	{
		Task<GeometryBackendResultDto> Log(string sessionId, RequestLogMessageDto body);

		Task<GeometryBackendResultDto> PruneModel(string modelId);

		Task<GeometryBackendResultDto> AuthGroup(RequestAuthorizationGroupDto body);

		Task<GeometryBackendResultDto> GetMinionInfo();
	}
}
