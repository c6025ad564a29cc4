using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ElviDex.SDK.Stargate.Client;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.DTO;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.Stargate
{
  /// <inheritdoc cref="ElviDex.SDK.Stargate.Client.Interfaces.IWebSocketClient"/>
  public class WebSocketClient : IWebSocketClient
  {
    #region Members

    /// <summary>
    /// Pending requests keyed by the request id sent with them; an entry is removed once the hub
    /// answers that id, or all are dropped on an error without an id.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<object>> openRequests = new ConcurrentDictionary<Guid, TaskCompletionSource<object>>();

    private readonly ClientOptionsKeepAlive keepAlive;
    /// <summary>
    /// Replaced on every send so that only the most recent delay can fire a ping.
    /// </summary>
    private CancellationTokenSource keepAliveCancellationToken;
    #endregion Members
    /// <summary>
    /// Null until a socket is created or initialised, and set back to null when the connection
    /// closes so the next connect builds a new one.
    /// </summary>
    private IStargateWebSocket ws;

    public Action<IWebSocketClient, StargateMessageEvent> OnMessageReceived { get; set; }

    public Action<IWebSocketClient, StargateErrorEvent> OnError { get; set; }

    public Action<IWebSocketClient, StargateDisconnectEvent> OnDisconnect { get; set; }

    public WebSocketClient(ClientOptionsKeepAlive keep_alive) : this()
    {
      this.keepAlive = keep_alive;
    }

    public WebSocketClient()
    {
      // create and configure the JsonSerializerSettings:
      this.JsonSerializerSettings = new JsonSerializerSettings()
      {
        Converters = new List<JsonConverter> { new StringEnumConverter() },
        ContractResolver = new DefaultContractResolver
        {
          NamingStrategy = new CamelCaseNamingStrategy()
        },
        NullValueHandling = NullValueHandling.Ignore
      };
    }


    internal JsonSerializerSettings JsonSerializerSettings { get; }

    /// <summary>
    /// Clearing first means that initialising the same socket twice never runs each event twice.
    /// </summary>
    public void Init(IStargateWebSocket ws)
    {
      // make sure all previously registered event handlers are removed:
      ws.OnOpen = null;
      ws.OnClose = null;
      ws.OnError = null;
      ws.OnMessage = null;

      // configure all event handlers:
      ws.OnClose += (s) =>
      {
        // Dropping the socket here lets the next ConnectAsync build a fresh one instead of reusing
        // a closed one.
        this.ws = null;
        this.OnDisconnect?.Invoke(this, new StargateDisconnectEvent("Connection was closed."));
      };
      ws.OnError += (s, e) =>
      {
        this.OnError?.Invoke(this, e);
      };
      ws.OnMessage += (s, msg) =>
      {
        // process incoming message synchronously to avoid message loss
        this.OnMessage(msg);
      };
      // Assigned last so that the instance is stored only after its handlers are in place.
      this.ws = ws;
    }

    /// <summary>
    /// Generates a request id for a new request. This function can be overloaded for testing purposes.
    /// </summary>
    /// <returns>The request id.</returns>
    public virtual Guid GenerateRequestId()
    {
      return Guid.NewGuid();
    }

    /// <inheritdoc cref="ElviDex.SDK.Stargate.Client.Interfaces.IStargateWebSocket.ConnectAsync"/>
    public async Task ConnectAsync(string url)
    {
      // A socket is only created when none exists; a socket that is still open is reused as it is.
      if (this.ws == null)
      {
        this.ws = new WebSocketFacade();
        // Handlers are wired inside OnOpen, so messages arriving before the open event go to no
        // handler here.
        this.ws.OnOpen += (s) =>
        {
          // initialize the keep alive timeout:
          this.UpdateKeepAlive();
          Init(s);
        };
      }

      await this.ws.ConnectAsync(url);
    }

    /// <inheritdoc cref="ElviDex.SDK.Stargate.Client.Interfaces.IWebSocketClient.SendAsync{TParam}"/>
    public Task<object> SendAsync<TParam>(StargateMessage<TParam> message)
    {
      // Each send gets a fresh id, which the hub echoes back so the answer can be matched to this
      // request.
      var wrapper = WebSocketMessage<TParam>.From(message, this.GenerateRequestId());
      var json = JsonConvert.SerializeObject(wrapper, this.JsonSerializerSettings);
      var request = this.openRequests[wrapper.RequestId] = new TaskCompletionSource<object>();
      // A failed send fails the request, so its caller does not wait for an answer that never comes.
      this.ws.SendAsync(json).ContinueWith(send =>
      {
        if (this.openRequests.TryRemove(wrapper.RequestId, out var _))
          request.TrySetException(send.Exception.InnerException);
      }, TaskContinuationOptions.OnlyOnFaulted);
      // Any outgoing message counts as activity, so the ping is pushed back by a full interval.
      this.UpdateKeepAlive();
      return request.Task;
    }

    public Task<object> SendAsync(StargateMessage message)
    {
      return this.SendAsync<object>(message);
    }

    /// <exception cref="Exception">Thrown if handling OnError throws an exception.</exception>
    private void OnErrorExceptionsHandled(StargateErrorEvent evt)
    {
      try
      {
        this.OnError?.Invoke(this, evt);
      }
      catch (Exception e)
      {
        Console.WriteLine($"Exception when handling StargateErrorEvent {evt}: {e}");
      }
    }

    /// <exception cref="Exception">Thrown if handling OnMessageReceived throws an exception.</exception>
    private void OnMessageReceivedExceptionsHandled(StargateMessageEvent evt)
    {
      try
      {
        this.OnMessageReceived?.Invoke(this, evt);
      }
      catch (Exception e)
      {
        this.OnErrorExceptionsHandled(new StargateErrorEvent($"Exception when handling StargateMessageEvent {evt}", e));
      }
    }

    /// <summary>
    /// Delays the time until the keep alive message is sent.
    /// </summary>
    private void UpdateKeepAlive()
    {
      // Without keep-alive options, no ping is ever scheduled.
      if (this.keepAlive == null) return;
      if (this.keepAliveCancellationToken != null)
      {
        // Cancelling the earlier token stops its pending continuation from sending a second ping.
        this.keepAliveCancellationToken.Cancel();
        this.keepAliveCancellationToken = null;
      }
      this.keepAliveCancellationToken = new CancellationTokenSource();
      // The token is given only to ContinueWith, so cancelling skips the ping while the delay
      // itself still runs to its end.
      Task.Delay(this.keepAlive.Interval).ContinueWith(task =>
      {
        try
        {
          var message = this.keepAlive.ReqCreator.Invoke();
          // This send calls UpdateKeepAlive again, so pings repeat every interval, 585000 ms from
          // StargateClient, for as long as the connection stays otherwise idle.
          this.SendAsync(message);
          task.Dispose();
        }
        catch (Exception e)
        {
          this.OnErrorExceptionsHandled(new StargateErrorEvent("Failed to sent keep alive message.", e));
        }
      }, this.keepAliveCancellationToken.Token);
    }

    /// <summary>
    /// Call this function whenever a message is received.
    /// Parses, interprets and handles the message.
    /// </summary>
    /// <remarks>
    /// There are 4 cases to distinguish:<br/>
    ///   1. SDK has opened request with id X (SDK -> Sma) and awaits
    ///      incoming response with id X (Sma -> SDK).
    ///      - if the response contains an error message:
    ///        mark that request as rejected and remove it from context. (1a)
    ///      - if the response contains a payload:
    ///        mark that request as resolved and remove it from context. (1b)
    ///   2. Someone else opened request with id X (SDK <- Sma)
    ///      and is awaiting incoming response with id X (SDK -> Sma)
    ///      For this case, we do NOT create a request response context.
    ///      - if the response contains an error message:
    ///        pass it to the Commander: OnError (2a)
    ///      - if the response contains a payload:
    ///        pass it to the Commander: OnMessage (2b)
    ///   3. This is someone else's message (it has no request id).
    ///      - if the response contains an error message:
    ///        pass it to the Commander: OnError (3a)
    ///      - if the response contains a payload:
    ///        pass it to the Commander: OnMessage (3b)
    ///   4. There was an error when sending the request
    /// </remarks>
    /// <param name="message">The received message.</param>
    /// <exception cref="Exception">Thrown if handling OnMessageReceived, OnError throws an exception.</exception>
    private void OnMessage(string message)
    {
      MessageFromStargate msg;
      try
      {
        msg = JsonConvert.DeserializeObject<MessageFromStargate>(message, this.JsonSerializerSettings);
      }
      catch (Exception e)
      {
        this.OnErrorExceptionsHandled(new StargateErrorEvent("Received data in invalid format: Not a JSON object.", e));
        return;
      }

      // A payload takes precedence: a message that carries both a payload and an error is treated
      // as a success.
      if (msg.Payload != null) this.ProcessOkMessage(msg.Payload, msg.RequestId);
      else if (msg.ErrorMessage != null) this.ProcessErrorMessage(msg.ErrorType, msg.ErrorMessage, msg.RequestId);
      else this.ProcessErrorMessage(null, $"Received data in invalid format: Unknown DTO.\n${message}", null);
    }

    private void InvokeOnMessageReceived(JToken payload)
    {
      // Only arrays and objects reach the handler; any other token, such as a bare string or
      // number, throws here.
      if (payload is JArray jArray) this.OnMessageReceivedExceptionsHandled(new StargateMessageEvent(jArray));
      else if (payload is JObject jObj) this.OnMessageReceivedExceptionsHandled(new StargateMessageEvent(jObj));
      else throw new StargateException($"Unable to resolve payload type: {payload.GetType()}.");
    }

    private void ProcessOkMessage(JToken payload, Guid? request_id)
    {
      if (!request_id.HasValue)
      {
        this.InvokeOnMessageReceived(payload);
        return;
      }

      // we are awaiting a response on an open request with the given id
      TaskCompletionSource<object> request = this.openRequests.ContainsKey(request_id.Value) ? this.openRequests[request_id.Value] : null;
      if (request == null)
      {
        this.OnErrorExceptionsHandled(new StargateErrorEvent($"Cannot resolve request: No open request found for id {request_id.Value}."));
        return;
      }

      // SetResult throws if the same request has already been completed.
      request.SetResult(payload);
      this.openRequests.TryRemove(request_id.Value, out var _);
    }

    private void ProcessErrorMessage(string error_type, string error_message, Guid? request_id)
    {
      // A missing error type is reported as CriticalError, for example "CriticalError: timeout".
      string error_msg = $"{error_type ?? "CriticalError"}: {error_message}";

      if (!request_id.HasValue)
      {
        // abort all open requests. This results in an error message for each open request.
        // The user should always await the request promise in which case he can catch the exception.
        // If the user does NOT await the request promise this will effectively result in
        // a unhandled promise rejection exception.
        foreach (var openRequest in this.openRequests.Values) openRequest.SetException(this.MapErrorMessage(error_msg));
        this.openRequests.Clear();
        return;
      }

      // we are awaiting a response on an open request with the given id
      TaskCompletionSource<object> request = this.openRequests.ContainsKey(request_id.Value) ? this.openRequests[request_id.Value] : null;
      if (request == null)
      {
        this.OnErrorExceptionsHandled(new StargateErrorEvent($"Cannot reject request: No open request found for id {request_id}."));
        return;
      }

      request.SetException(this.MapErrorMessage(error_msg));
      this.openRequests.TryRemove(request_id.Value, out var _);
    }

    private Exception MapErrorMessage(string msg)
    {
      // Matched against the formatted "type: message" text, so it only applies when the hub sends
      // type InvalidRequestData with a message that begins with InvalidTargetError.
      if (msg.Contains("InvalidRequestData: InvalidTargetError")) return new StargateInvalidTargetException(msg);
      return new StargateException(msg);
    }

    public void Dispose()
    {
      this.ws?.Dispose();
    }

    // ==============================================================
    // inner type(s)
    // ==============================================================
    private class WebSocketMessage<T> : StargateMessage<T>
    {
      [JsonProperty("requestId")]
      internal Guid RequestId { get; private set; }

      internal static WebSocketMessage<T> From(StargateMessage<T> message, Guid requestId)
      {
        return new WebSocketMessage<T>
        {
          RequestId = requestId,
          Header = message.Header,
          Payload = message.Payload
        };
      }
    }

    /// <summary>
    /// Filled in from camel-case JSON keys such as requestId, errorMessage, errorType and payload.
    /// </summary>
    private struct MessageFromStargate
    {
      public string ErrorMessage;
      public string ErrorType;
      public Guid? RequestId;
      public JToken Payload;
    }
  }
}
