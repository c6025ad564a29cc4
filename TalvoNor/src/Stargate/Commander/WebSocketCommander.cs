/*
 * Adapts a WebSocket client to the commander interface: the constructor builds the client from
 * keep-alive options and re-raises its message, error and disconnect events with the commander as
 * sender, so subscribers never see the inner client. Connecting and sending go straight through,
 * and the typed SendAsync turns the client's untyped result into the requested type. Dispose
 * releases the inner client.
 */
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Commander.Interfaces;
using ElviDex.SDK.Stargate.DTO;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commander
{
    internal class WebSocketCommander : ICommander, IDisposable
    {
        /// <summary>
        /// WebSocket-client reference to handle connection-status and messages
        /// </summary>
        private readonly IWebSocketClient client;

        public Action<ICommander, StargateMessageEvent> OnMessageReceived { get; set; }

        public Action<ICommander, StargateErrorEvent> OnError { get; set; }

        public Action<ICommander, StargateDisconnectEvent> OnDisconnect { get; set; }

        public WebSocketCommander(ClientOptionsKeepAlive keep_alive)
        {
            this.client = new WebSocketClient(keep_alive);
            // Each lambda reads the property when the event fires, so handlers assigned after
            // construction are still reached; while the property is null the event is dropped.
            this.client.OnMessageReceived += (sender, evt) => this.OnMessageReceived?.Invoke(this, evt);
            this.client.OnError += (sender, evt) => this.OnError?.Invoke(this, evt);
            this.client.OnDisconnect += (sender, evt) => this.OnDisconnect?.Invoke(this, evt);
        }

        public void Dispose()
        {
            this.client.Dispose();
        }

        public Task ConnectAsync(string url)
        {
            return this.client.ConnectAsync(url);
        }

        public async Task<TResult> SendAsync<TResult, TParam>(StargateMessage<TParam> request)
        {
            var untypedResult = await this.client.SendAsync(request);
            // These are exact type checks: JSON arrays and objects are deserialized into TResult,
            // and anything else is cast directly, so a primitive result must already match
            // TResult.
            if (untypedResult.GetType() == typeof(JArray))
            {
                return ((JArray)untypedResult).ToObject<TResult>();
            }
            else if (untypedResult.GetType() == typeof(JObject))
            {
                return ((JObject)untypedResult).ToObject<TResult>();
            }
            else 
            {
                return (TResult)untypedResult;
            }
        }

        public Task<TResult> SendAsync<TResult>(StargateMessage request)
        {
            return this.SendAsync<TResult, Object>(request);
        }
      
        public Task<Object> SendAsync(StargateMessage request)
        {
            return this.SendAsync<Object, Object>(request);
        }
    }
}
