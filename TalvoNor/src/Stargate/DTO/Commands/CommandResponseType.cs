/*
 * Names the reply kinds a command can use, serialized as the upper-case EnumMember strings.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
    public enum CommandResponseType
    {
        [EnumMember(Value = "ACK")]
        Ack,
        [EnumMember(Value = "BATCH")]
        Batch,
        [EnumMember(Value = "REPLY")]
        Reply
    }
}
