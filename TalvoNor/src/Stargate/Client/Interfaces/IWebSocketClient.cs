using ElviDex.SDK.Stargate.DTO;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Client.Interfaces
{
	/// <summary>
	/// Base client to communicate with a Stargate server
	/// </summary>
	public interface IWebSocketClient : IDisposable
	{
		/// <summary>
		/// Action raised whenever a message is received from the server
		/// </summary>
		Action<IWebSocketClient, StargateMessageEvent> OnMessageReceived { get; set; }

		/// <summary>
		/// Action raised whenever an error happens on the server
		/// </summary>
		Action<IWebSocketClient, StargateErrorEvent> OnError { get; set; }

		/// <summary>
		/// Action raised whenever the client disconnect from server
		/// </summary>
		Action<IWebSocketClient, StargateDisconnectEvent> OnDisconnect { get; set; }

		/// <summary>
		/// Creates a websocket using the url provided
		/// </summary>
		/// <param name="url"></param>
		Task ConnectAsync(string url);

		/// <summary>
		/// Sends a message and gets the sockets answer without transforming the response object
		/// </summary>
		/// <param name="message"></param>
		/// <returns>The data the websocket answered</returns>
		Task<object> SendAsync(StargateMessage message);

		/// <summary>
		/// Sends a message with a typed parameter and gets the sockets answer without transforming the response object
		/// </summary>
		/// <typeparam name="TParam">Type of the parameter carried by the message</typeparam>
		/// <param name="message"></param>
		/// <returns>The data the websocket answered</returns>
		Task<object> SendAsync<TParam>(StargateMessage<TParam> message);
	}
}
