/*
 * Declares ticket and session calls: Ticket takes a model id, DecryptTicket a ticket string, both
 * Init overloads a ticket id, and Default and Close a session id.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
	/// <summary>
	/// Raw ticket and session endpoints.
	/// </summary>
	public interface IGeometryBackendSessionApi
	{
		Task<GeometryBackendResultDto> Ticket(string modelId, RequestTicketDto body);

		Task<GeometryBackendResultDto> DecryptTicket(string ticket);

		Task<GeometryBackendResultDto> Init(string ticketId, RequestCustomizationDto body);

		/// <summary>
		/// Init is overloaded on its body type, either customization or export.
		/// </summary>
		Task<GeometryBackendResultDto> Init(string ticketId, RequestExportDto body);

		Task<GeometryBackendResultDto> Default(string sessionId);

		Task<GeometryBackendResultDto> Close(string sessionId);
	}
}
