using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Commander;
using ElviDex.SDK.Stargate.Commander.Interfaces;
using ElviDex.SDK.Stargate.Commands;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.DTO;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate
{
  public class StargateClient : IStargateClient
  {
    #region Setup

    private readonly string BaseUrl;
    private readonly ICommander Commander;

    public Action<IStargateClient, StargateMessageEvent> OnMessageReceived { get; set; }
    public Action<IStargateClient, StargateErrorEvent> OnError { get; set; }
    public Action<IStargateClient, StargateDisconnectEvent> OnDisconnect { get; set; }

    /// <exception cref="ArgumentException">Thrown when the value of <paramref name="base_url">base_url</paramref> is null or empty.</exception>
    private string ValidateBaseUrl(string base_url)
    {
      // Both null and "" are rejected before any prefix is added.
      if (String.IsNullOrEmpty(base_url))
      {
        throw new ArgumentException("Please provide a valid base URL.");
      }

      if (!base_url.StartsWith("wss://"))
      {
        base_url = $"wss://{base_url}";
      }

      if (base_url.EndsWith("/") || base_url.EndsWith("/v1"))
      {
        throw new ArgumentException("Please do not include a path in the base URL.");
      }

      return $"{base_url}/v1";
    }

    public StargateClient(string base_url, IAuthenticationClient authentication_client)
    {
      BaseUrl = ValidateBaseUrl(base_url);

      // A ping is sent after 585000 ms, which is 9 minutes 45 seconds, without any outgoing
      // message.
      Commander = new WebSocketCommander(new ClientOptionsKeepAlive(TimeSpan.FromMilliseconds(585000), this.KeepAliveReqBuilder)); // 9:45min - 585sec - 585000 ms
      Commander.OnMessageReceived += (ICommander sender, StargateMessageEvent evt) =>
      {
        // try to process command, otherwise invoke user handler:
        if (!this.TryProcessClientCommand(evt)) OnMessageReceived?.Invoke(this, evt);
      };
      Commander.OnError += (ICommander sender, StargateErrorEvent evt) => { OnError?.Invoke(this, evt); };
      Commander.OnDisconnect += (ICommander sender, StargateDisconnectEvent evt) => { OnDisconnect?.Invoke(this, evt); };

      this.AuthenticationClient = authentication_client;
      this.CommandRegister = new CommandRegister();

      this.Commands = new List<IBaseCommand>();
    }

    public List<IBaseCommand> Commands { get; private set; }
    public ICommandRegister CommandRegister { get; private set; }
    public IAuthenticationClient AuthenticationClient { get; }

    /// <exception cref="ArgumentException">Thrown when the implementation of <paramref name="command">command</paramref> has already been added.</exception>
    public void AddCommand(IBaseCommand command)
    {
      Type commandType = command.GetType();
      // Only one instance of each concrete command type is allowed; types are compared exactly, so
      // subclasses count as distinct.
      if (this.Commands.Where(c => c.GetType() == commandType).FirstOrDefault() != null)
      {
        throw new ArgumentException($"Command implementation of type {commandType.Name} has already been added.");
      }

      this.Commands.Add(command);
    }

    private bool TryProcessClientCommand(StargateMessageEvent evt)
    {
      // Array payloads are never treated as commands.
      if (evt.JsonObject == null) return false;

      try
      {
        // Validation signals failure by throwing, so the catch below acts as the "not a command"
        // branch.
        CommandPayloadValidator.IsCommandPayload(evt.JsonObject?.ToObject<object>());
      }
      catch (StargateInvalidCommandPayloadException)
      {
        return false;
      }

      // parse the incoming command dto:
      var commandPayload = evt.JsonObject.ToObject<CommandPayload>();

      // find an appropriate command implementation to handle the command payload:
      var command = this.Commands.FirstOrDefault(c => c.IsSupported(commandPayload));
      // Command-shaped payloads that no registered command supports still go to the user's
      // handler.
      if (command == null) return false;

      // A reply is handled synchronously, while a new command runs asynchronously and its failures
      // are raised through OnError.
      if (commandPayload.Response?.Type == CommandResponseType.Reply) command.ProcessReplyMessage(commandPayload);
      else
      {
        command.ProcessCommandMessage(commandPayload).ContinueWith(t =>
        {
          if (t.Exception != null)
            OnError?.Invoke(this, new StargateErrorEvent("Exception when processing command message.", t.Exception));
        });
      }

      return true;
    }

    #endregion Setup

    /// <inheritdoc cref="ElviDex.SDK.Stargate.Commander.Interfaces.ICommander.ConnectAsync"/>
    /// <exception cref="ElviDex.SDK.Stargate.StargateException">Thrown when an exception occurs while opening the WebSocket connection.</exception>
    public Task InitAsync()
    {
      return this.Commander.ConnectAsync(this.BaseUrl);
    }

    /// <summary>
    /// Creates the ping message that keeps the connection alive.
    /// </summary>
    private StargateMessage KeepAliveReqBuilder()
    {
      return new StargateMessage
      {
        Header = new StargateMessageHeader
        {
          Command = MessageTypeEnum.Ping
        }
      };
    }

    // ==============================================================
    // send commands
    // ==============================================================
    /// <inheritdoc cref="Stargate.IStargateClient.RegisterAsync"/>
    /// <exception cref="StargateCommandTimeoutException">Thrown when the request to Stargate has not been answered within the precoonfigured timeout.</exception>
    /// <exception cref="StargateInvalidTargetException">Thrown when the request to Stargate could not be matched to a receiver.</exception>
    /// <exception cref="StargateException">Thrown in all other cases.</exception>
    public async Task<string> RegisterAsync(string client_name, string client_version, string host_os, string host_name, string host_user)
    {
      // Refresh authentication client resources if needed
      if (AuthenticationClient.IsLatestSuccessResponseExpired() && AuthenticationClient.HasRefreshToken)
      {
        await AuthenticationClient.RefreshToken();
      }

      var accessToken = await AuthenticationClient.GetAccessToken();

      StargateMessage<RegisterMessagePayload> message = new StargateMessage<RegisterMessagePayload>();
      message.Header.Command = MessageTypeEnum.Register;
      var regPayload = new RegisterMessagePayload();
      regPayload.AuthToken = accessToken;
      regPayload.ClientVersion = client_version;
      regPayload.ClientName = client_name;
      regPayload.HostOs = host_os;
      regPayload.HostName = host_name;
      regPayload.HostUser = host_user;
      message.Payload = regPayload;
      var result = await this.Commander.SendAsync<ClientModelId, RegisterMessagePayload>(message);
      return result.Id;
    }

    /// <inheritdoc cref="Stargate.IStargateClient.ListFrontendClients"/>
    /// <exception cref="StargateCommandTimeoutException">Thrown when the request to Stargate has not been answered within the precoonfigured timeout.</exception>
    /// <exception cref="StargateInvalidTargetException">Thrown when the request to Stargate could not be matched to a receiver.</exception>
    /// <exception cref="StargateException">Thrown in all other cases.</exception>
    public Task<IEnumerable<ClientModel>> ListFrontendClients()
    {
      StargateMessage message = new StargateMessage();
      message.Header.Command = MessageTypeEnum.ListFrontendClients;
      return this.Commander.SendAsync<IEnumerable<ClientModel>>(message);
    }

    /// <inheritdoc cref="Stargate.IStargateClient.ListBackendClients"/>
    /// <exception cref="StargateCommandTimeoutException">Thrown when the request to Stargate has not been answered within the precoonfigured timeout.</exception>
    /// <exception cref="StargateInvalidTargetException">Thrown when the request to Stargate could not be matched to a receiver.</exception>
    /// <exception cref="StargateException">Thrown in all other cases.</exception>
    public Task<IEnumerable<ClientModel>> ListBackendClients()
    {
      StargateMessage message = new StargateMessage();
      message.Header.Command = MessageTypeEnum.ListBackendClients;
      return this.Commander.SendAsync<IEnumerable<ClientModel>>(message);
    }

    /// <inheritdoc cref="Stargate.IStargateClient.ForwardMessage(object,IEnumerable{ClientModel})"/>
    /// <exception cref="StargateCommandTimeoutException">Thrown when the request to Stargate has not been answered within the precoonfigured timeout.</exception>
    /// <exception cref="StargateInvalidTargetException">Thrown when the request to Stargate could not be matched to a receiver.</exception>
    /// <exception cref="StargateException">Thrown in all other cases.</exception>
    public Task ForwardMessage(object payload, params ClientModel[] clients)
    {
      // This throws if any entry in clients is null.
      return this.ForwardMessage(payload, clients.Select(x => x.Id).ToArray());
    }

    /// <inheritdoc cref="Stargate.IStargateClient.ForwardMessage(object,IEnumerable{string})"/>
    /// <exception cref="StargateCommandTimeoutException">Thrown when the request to Stargate has not been answered within the precoonfigured timeout.</exception>
    /// <exception cref="StargateInvalidTargetException">Thrown when the request to Stargate could not be matched to a receiver.</exception>
    /// <exception cref="StargateException">Thrown in all other cases.</exception>
    public Task ForwardMessage(object payload, params string[] clients_ids)
    {
      StargateMessage message = new StargateMessage();
      message.Header.Command = MessageTypeEnum.ForwardMessage;
      // Targets are the client ids to deliver to; an empty array is sent as an empty target list.
      message.Header.Targets = clients_ids.ToList();
      message.Payload = payload;

      return this.Commander.SendAsync(message);
    }

    /// <inheritdoc cref="Stargate.IStargateClient.DisconnectClients(IEnumerable{string})"/>
    /// <exception cref="StargateCommandTimeoutException">Thrown when the request to Stargate has not been answered within the precoonfigured timeout.</exception>
    /// <exception cref="StargateInvalidTargetException">Thrown when the request to Stargate could not be matched to a receiver.</exception>
    /// <exception cref="StargateException">Thrown in all other cases.</exception>
    public Task DisconnectClients(params string[] ids)
    {
      StargateMessage message = new StargateMessage();
      message.Header.Command = MessageTypeEnum.DisconnectClients;
      message.Header.Targets = new List<string>(ids);

      return this.Commander.SendAsync(message);
    }

    /// <inheritdoc cref="Stargate.IStargateClient.DisconnectClients(IEnumerable{ClientModel})"/>
    /// <exception cref="StargateCommandTimeoutException">Thrown when the request to Stargate has not been answered within the precoonfigured timeout.</exception>
    /// <exception cref="StargateInvalidTargetException">Thrown when the request to Stargate could not be matched to a receiver.</exception>
    /// <exception cref="StargateException">Thrown in all other cases.</exception>
    public Task DisconnectClients(params ClientModel[] clients)
    {
      StargateMessage message = new StargateMessage();
      message.Header.Command = MessageTypeEnum.DisconnectClients;
      message.Header.Targets = clients.Select(x => x.Id).ToList();

      return this.Commander.SendAsync(message);
    }

    public void Dispose()
    {
      this.Commander.Dispose();
    }
  }
}
