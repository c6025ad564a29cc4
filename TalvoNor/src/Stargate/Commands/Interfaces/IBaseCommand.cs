using ElviDex.SDK.Stargate.Client;
using ElviDex.SDK.Stargate.Commander;
using ElviDex.SDK.Stargate.Dto.Commands;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands.Interfaces
{
	/// <summary>
	/// Base command each response interface implements
	/// </summary>
	public interface IBaseCommand
	{
		/// <summary>
		/// Verify if this command is supported based on the type of the parameter
		/// </summary>
		/// <param name="payload"></param>
		/// <returns></returns>
		bool IsSupported(CommandPayload payload);
		/// <summary>
		/// Processes a reply message
		/// </summary>
		/// <param name="payload"></param>
		void ProcessReplyMessage(CommandPayload payload);

		/// <summary>
		/// Processes a command message
		/// </summary>
		/// <param name="payload"></param>
		/// <returns></returns>
		Task ProcessCommandMessage(CommandPayload payload);
	}
}
