using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the ticket type enum.
    ///
    [JsonConverter(typeof(TicketTypeEnumConverter))]
    public enum TicketTypeEnum
    {
        /// <summary>
        /// Unknown is value 0, so it is what an unset field holds, and it is separate from both
        /// Embedding and Backend.
        /// </summary>
        Unknown,
        [EnumMember(Value = "")] Embedding,
        [EnumMember(Value = "backend")] Backend,
    }
}
