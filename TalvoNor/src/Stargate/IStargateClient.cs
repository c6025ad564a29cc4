using ElviDex.SDK.Authentication;
using ElviDex.SDK.Stargate.Client;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate
{
	/// <summary>
	/// Client for the websocket link. InitAsync opens the connection and RegisterAsync then returns
	/// the client_id the backend assigns; that id is what the string overloads of ForwardMessage
	/// and DisconnectClients take. Commands lists the handlers that incoming messages can be
	/// matched against, and AddCommand extends that list. CommandRegister waits on replies per
	/// topic from a given set of clients. The callbacks are plain settable delegates, so assigning
	/// one replaces the previous handler rather than adding to it. A handler set to null is simply
	/// absent. Dispose ends the client, including the underlying connection it owns.
	/// </summary>
	public interface IStargateClient : IDisposable
	{
		#region **** Properties ****

		/// <summary>
		/// Underlying authentication client
		/// </summary>
		IAuthenticationClient AuthenticationClient { get; }

		/// <summary>
		/// Action raised whenever a message is received from the server
		/// </summary>
		Action<IStargateClient, StargateMessageEvent> OnMessageReceived { get; set; }

		/// <summary>
		/// Action raised whenever an error happens on the server
		/// </summary>
		Action<IStargateClient, StargateErrorEvent> OnError { get; set; }

		/// <summary>
		/// Action raised whenever the client disconnect from server
		/// </summary>
		Action<IStargateClient, StargateDisconnectEvent> OnDisconnect { get; set; }

		#endregion

		#region **** Connection ****

		/// <summary>
		/// Initialize the websocket connection
		/// </summary>
		/// <returns></returns>
		Task InitAsync();

		/// <summary>
		/// Register the client with the server
		/// </summary>
		/// <param name="client_name"></param>
		/// <param name="client_version"></param>
		/// <param name="host_os"></param>
		/// <param name="host_name"></param>
		/// <param name="host_user"></param>
		/// <returns>Returns the client_id provided by the backend</returns>
		Task<string> RegisterAsync(string client_name, string client_version, string host_os, string host_name, string host_user);

		#endregion

		#region **** Commands ****

		/// <summary>
		/// List of supported commands
		/// </summary>
		List<IBaseCommand> Commands { get; }

		/// <summary>
		/// Add a custom command to this client
		/// </summary>
		/// <param name="command"></param>
		void AddCommand(IBaseCommand command);

		/// <summary>
		/// Command register instance
		/// </summary>
		ICommandRegister CommandRegister { get; }

		#endregion

		#region **** Client ****

		/// <summary>
		/// Identify the frontend client connected to this server
		/// </summary>
		/// <returns></returns>
		Task<IEnumerable<ClientModel>> ListFrontendClients();

		/// <summary>
		/// Identify the backend client connected to this server
		/// </summary>
		/// <returns></returns>
		Task<IEnumerable<ClientModel>> ListBackendClients();

		/// <summary>
		/// Forward a message to a client
		/// </summary>
		/// <param name="payload"></param>
		/// <param name="clients"></param>
		/// <returns></returns>
		Task ForwardMessage(Object payload, params ClientModel[] clients);

		/// <summary>
		/// Forward a message to a client
		/// </summary>
		/// <param name="payload"></param>
		/// <param name="client_ids"></param>
		/// <returns></returns>
		Task ForwardMessage(Object payload, params string[] client_ids);

		/// <summary>
		/// Disconnect the clients
		/// </summary>
		/// <param name="clients"></param>
		/// <returns></returns>
		Task DisconnectClients(params ClientModel[] clients);

		/// <summary>
		/// Disconnect the clients
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		Task DisconnectClients(params string[] ids);

		#endregion
	}
}
