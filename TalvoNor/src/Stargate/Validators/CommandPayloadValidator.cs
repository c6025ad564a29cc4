/*
 * Checks whether an object matches the command payload schema by passing it, together with the
 * schema text, to the base class's Validate. The schema requires sender, command and a data
 * object; response may be null or an object holding exactly a type of ACK, BATCH or REPLY and a
 * topic string, while extra top-level properties are allowed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ElviDex.SDK.Stargate.Validators
{
    public class CommandPayloadValidator : BaseCommandPayloadValidator
    {
        private static string schemaCommandPayload = @"{
              type: 'object',
                properties: {
                    sender: { type: 'string' , required: true },
                    response: {
                        type: [ 'object', 'null'],
                        properties: {
                            type: { enum: ['ACK', 'BATCH', 'REPLY'], required: true },
                            topic: { type: 'string', required: true  },
                        },
                        additionalProperties: false,
                    },
                    command: { type: 'string', required: true  },
                    data: { type: 'object', additionalProperties: true, required: true  },
                },
                additionalProperties: true,
            }";

        private static JsonSerializer serializer = new JsonSerializer
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public static bool IsCommandPayload(object data)
        {
            return Validate(data, schemaCommandPayload);
        }
    }
}
