using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /**
     * Command responses:
     * - REPLY - is one message returned from each client, minimal payload: { 'sender': 'client_id', 'data': {...} }
     * - ACK - is the receiving response to any message, {'data':{}} no data returned from other clients.
     * - BATCH - response each client returning its batch (e.g. transaction id)
     *
     * Associated data types:
     * - ack - empty object
     * - batch - empty object + feedback channel (for next processing step / similiar batch)
     * - reply - data object, where a registered command type expects a dto object.
     **/

    public class CommandResponse
    {
        /// <summary>
        /// Written as the enum name, to match the ACK, BATCH and REPLY values the validator schema
        /// accepts.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public CommandResponseType Type { get; set; }

        /// <summary>
        /// Correlation key. Replies echo it so the sender can match them to the open command.
        /// </summary>
        public string Topic { get; set; }
    }

    public class CommandPayload
    {
        public string Sender { get; set; }

        /// <summary>
        /// Null for fire-and-forget commands. It is set only when the sender waits for an ACK or
        /// BATCH reply.
        /// </summary>
        public CommandResponse Response { get; set; }

        public string Command { get; set; }

        public object Data { get; set; }
    }
}
