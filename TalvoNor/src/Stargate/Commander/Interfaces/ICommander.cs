using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.DTO;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commander.Interfaces
{
	/// <summary>
	/// Base client to communicate with a Stargate server
	/// </summary>
	internal interface ICommander : IDisposable
	{
		/// <summary>
		/// Action raised whenever a message is received from the server
		/// </summary>
		Action<ICommander, StargateMessageEvent> OnMessageReceived { get; set; }

		/// <summary>
		/// Action raised whenever an error happens on the server
		/// </summary>
		Action<ICommander, StargateErrorEvent> OnError { get; set; }

		/// <summary>
		/// Action raised whenever the client disconnect from server
		/// </summary>
		Action<ICommander, StargateDisconnectEvent> OnDisconnect { get; set; }

		/// <summary>
		/// Creates a websocket using the url provided
		/// </summary>
		/// <param name="url"></param>
		Task ConnectAsync(string url);

		#region **** Sending methods ****

		/// <summary>
		/// Sends a message and gets the sockets answer and tries to convert it to TResult
		/// </summary>
		/// <typeparam name="TResult">Type of the object we expect to deserialize the result to</typeparam>
		/// <param name="request"></param>
		/// <returns></returns>
		Task<TResult> SendAsync<TResult, TParam>(StargateMessage<TParam> request);

		/// <summary>
		/// Sends a message and gets the sockets answer and tries to convert it to TResult
		/// </summary>
		/// <typeparam name="TResult">Type of the object we expect to deserialize the result to</typeparam>
		/// <param name="request"></param>
		/// <returns></returns>
		Task<TResult> SendAsync<TResult>(StargateMessage request);

		/// <summary>
		/// Sends a message and gets the sockets answer without transforming the response object
		/// </summary>
		/// <param name="request"></param>
		/// <returns>The data the websocket answered</returns>
		Task<object> SendAsync(StargateMessage request);

		#endregion
	}
}
