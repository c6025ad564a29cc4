using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Client.Interfaces
{
	/// <summary>
	/// Interface that defines the minimum to communicate using websockets in all platforms (mainly UWP & .Net )
	/// </summary>
	public interface IStargateWebSocket : IDisposable
	{
		/// <summary>
		/// Action raised whenever the connection is opened
		/// </summary>
		Action<IStargateWebSocket> OnOpen { get; set; }

		/// <summary>
		/// Action raised whenever the connection is closed
		/// </summary>
		Action<IStargateWebSocket> OnClose { get; set; }

		/// <summary>
		/// Action raised whenever an error happens in the connection
		/// </summary>
		Action<IStargateWebSocket, StargateErrorEvent> OnError { get; set; }

		/// <summary>
		/// Action raised whenever a message is received
		/// </summary>
		Action<IStargateWebSocket, string> OnMessage { get; set; }

		/// <summary>
		/// Connects to an endpoint
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		Task ConnectAsync(string uri);

		/// <summary>
		/// Sends data over the websocket
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		Task SendAsync(string message);

		/// <summary>
		/// Closes the websocket stream from our side (observe it's not closed on the other side)
		/// </summary>
		/// <returns></returns>
		Task CloseAsync();
	}
}
