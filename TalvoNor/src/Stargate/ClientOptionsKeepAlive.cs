using System;
using ElviDex.SDK.Stargate.DTO;

namespace ElviDex.SDK.Stargate
{
  /// <summary>
  /// Keep-alive options: the message built by <see cref="ReqCreator"/> is sent after
  /// <see cref="Interval"/> without any outgoing message.
  /// </summary>
  public class ClientOptionsKeepAlive
  {
    public ClientOptionsKeepAlive(TimeSpan interval, Func<StargateMessage> reqCreator)
    {
      Interval = interval;
      ReqCreator = reqCreator;
    }

    public TimeSpan Interval { get; }

    public Func<StargateMessage> ReqCreator { get; }
  }
}
