/*
 * Message envelope: a header, created by the constructor so new messages always have one, plus a
 * typed payload; the non-generic form uses object.
 */
using System;
using Newtonsoft.Json;


namespace ElviDex.SDK.Stargate.DTO
{
    public class StargateMessage<T>
    {

        public StargateMessage()
        {
            Header = new StargateMessageHeader();
        }
        
        [JsonProperty("header")]
        public StargateMessageHeader Header { get; set; }

        [JsonProperty("payload")]
        public T Payload { get; set; }

    }

    public class StargateMessage : StargateMessage<Object>
    {
    }
}
