/*
 * Names the message kinds, each mapped to a wire string by its EnumMember attribute.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.Stargate.DTO
{
    public enum MessageTypeEnum
    {
        /// <summary>
        /// Serializers that honor EnumMember write this string, not the member name ForwardMessage.
        /// </summary>
        [EnumMember(Value = "FORWARD_MESSAGE")]
        ForwardMessage,
        [EnumMember(Value = "LIST_FRONTEND_CLIENTS")]
        ListFrontendClients,
        [EnumMember(Value = "LIST_BACKEND_CLIENTS")]
        ListBackendClients,
        [EnumMember(Value = "REGISTER")]
        Register,
        [EnumMember(Value = "DISCONNECT_CLIENTS")]
        DisconnectClients,
        [EnumMember(Value = "PING")]
        Ping
    }
}
