/*
 * Declares the exceptions the Stargate client raises, and all of them derive from
 * StargateException, so one catch covers them. WebSocketClient turns server error replies into
 * StargateInvalidTargetException or a plain StargateException. The payload validators throw
 * StargateInvalidCommandPayloadException, which StargateClient catches to treat an incoming
 * message as not being a command.
 */
using System;

namespace ElviDex.SDK.Stargate
{
  /// <summary>
  /// WebSocketClient.MapErrorMessage picks this type when the error text contains
  /// "InvalidRequestData: InvalidTargetError", and the full "type: message" text becomes its
  /// message.
  /// </summary>
  public class StargateInvalidTargetException : StargateException
  {
    public StargateInvalidTargetException(string message) : base(message) { }
  }

  /// <exception cref="Exception">Thrown indirectly by all commands of <see cref="StargateClient"/>: <see cref="StargateClient.RegisterAsync(string,string,string,string,string)"/>,<see cref="StargateClient.ListFrontendClients"/>,<see cref="StargateClient.ListBackendClients"/>,<see cref="StargateClient.ForwardMessage(object,System.Collections.Generic.IEnumerable{ElviDex.SDK.Stargate.DTO.ClientModel})"/>,<see cref="StargateClient.DisconnectClients(System.Collections.Generic.IEnumerable{string})"/>,<see cref="StargateClient.DisconnectClients(System.Collections.Generic.IEnumerable{ElviDex.SDK.Stargate.DTO.ClientModel})"/>.</exception>
  public class StargateCommandTimeoutException : StargateException
  {
    public StargateCommandTimeoutException(string message) : base(message) { }
  }

  public class StargateInvalidCommandPayloadException : StargateException
  {
    /// <summary>
    /// Joins the schema violation messages with ';', so ["a", "b"] gives the message "a;b".
    /// </summary>
    public StargateInvalidCommandPayloadException(params string[] messages) : base(String.Join(";", messages)) { }
  }

  /// <exception cref="Exception">Thrown indirectly by all commands of <see cref="StargateClient"/>: <see cref="StargateClient.RegisterAsync(string,string,string,string,string)"/>,<see cref="StargateClient.ListFrontendClients"/>,<see cref="StargateClient.ListBackendClients"/>,<see cref="StargateClient.ForwardMessage(object,System.Collections.Generic.IEnumerable{ElviDex.SDK.Stargate.DTO.ClientModel})"/>,<see cref="StargateClient.DisconnectClients(System.Collections.Generic.IEnumerable{string})"/>,<see cref="StargateClient.DisconnectClients(System.Collections.Generic.IEnumerable{ElviDex.SDK.Stargate.DTO.ClientModel})"/>.</exception>
  public class StargateException : Exception
  {
    public StargateException(string message) : base(message) { }
  }
}
