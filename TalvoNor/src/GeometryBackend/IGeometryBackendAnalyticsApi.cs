using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend
{
	/// <summary>
	/// Low level analytics access exposed through IGeometryBackendClientResources.Analytics. It
	/// returns the raw backend result without interpreting it.
	/// </summary>
	public interface IGeometryBackendAnalyticsApi
	{
		/// <summary>
		/// Allows to capture various analytics
		/// </summary>
		Task<GeometryBackendResultDto> ModelSessionStatistics(RequestAnalyticsModelDto requestDto);
	}

}
