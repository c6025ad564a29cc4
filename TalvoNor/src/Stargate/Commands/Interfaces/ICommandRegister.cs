using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands.Interfaces
{
	/// <summary>
	/// Interface for registering pending commands
	/// The user calls RegisterCommand at some point
	/// A specific client calls UpdateCommand when anything has occurred in that client
	/// </summary>
	public interface ICommandRegister
	{
		/// <summary>
		/// Registers a new command that requires a reply from all provided clients.
		/// UpdateCommand needs to be called by all provided clients for this command to stop waiting.
		/// Each of the clients might return an answer.
		/// </summary>
		/// <param name="topic">The topic of the command we're waiting for</param>
		/// <param name="client_ids">Clients that are involved in the request</param>
		/// <param name="timeout"></param>
		/// <returns>List of data, each item belongs to a client</returns>
		Task<List<Treply>> RegisterCommand<Treply>(string topic, string[] client_ids, System.TimeSpan timeout);

		/// <summary>
		/// Notifies the waiting "RegisterCommand" 
		/// </summary>
		/// <param name="topic">The topic of the command we're notifying the update</param>
		/// <param name="client_id">The client that's is notifiying it's updated</param>
		/// <param name="data"></param>
		void UpdateCommand(string topic, string client_id, object data);

		/// <summary>
		/// Counts the number of clients pending to respond 
		/// </summary>
		/// <param name="topic"></param>
		/// <returns></returns>
		int PendingClientsCount(string topic);

		/// <summary>
		/// Lists of the clients that haven't registered an updated yet
		/// </summary>
		/// <param name="topic"></param>
		/// <returns></returns>
		IEnumerable<string> PendingClients(string topic);
	}
}
