/*
 * Message header whose command enum is serialized as its name string rather than a number,
 * alongside a list of target strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace ElviDex.SDK.Stargate.DTO
{
    public class StargateMessageHeader
    {

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("command")]
        public MessageTypeEnum Command { get; set; }

        [JsonProperty("targets")]
        public List<string> Targets { get; set; }

    }
}
