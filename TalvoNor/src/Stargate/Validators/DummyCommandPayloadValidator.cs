/*
 * Holds four example JSON schemas with a static check for each, and every check delegates to the
 * inherited Validate, so it either returns true or throws StargateInvalidCommandPayloadException.
 * Only the no-reply command schema and the batch reply schema require fields; the ack and batch
 * command schemas accept any object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ElviDex.SDK.Stargate.Validators
{
  public class DummyCommandPayloadValidator : BaseCommandPayloadValidator
  {
    private static JsonSerializer serializer = new JsonSerializer
    {
      ContractResolver = new CamelCasePropertyNamesContractResolver()
    };

    /// <summary>
    /// Requires text as a string and allows other properties, so {text: 'hi', n: 1} passes while
    /// {n: 1} throws.
    /// </summary>
    private static string schemaNoReplyExampleCommandDto = @"{
            type: 'object',
            properties: {
                text: { type: 'string', required: true },
            },
            additionalProperties: true,
        }";

    public static bool IsNoReplyExampleCommandDto(object data)
    {
      return Validate(data, schemaNoReplyExampleCommandDto);
    }

    private static string schemaAckReplyExampleCommandDto = @"{
            'type': 'object',
            'properties': {},
            'additionalProperties': true,        
        }";

    public static bool IsAckReplyExampleCommandDto(object data)
    {
      return Validate(data, schemaAckReplyExampleCommandDto);
    }

    private static string schemaBatchReplyExampleCommandDto = @"{
            type: 'object',
            properties: {},
            additionalProperties: true,
        }";

    public static bool IsBatchReplyExampleCommandDto(object data)
    {
      return Validate(data, schemaBatchReplyExampleCommandDto);
    }

    /// <summary>
    /// A reply needs a string mesh and a boolean visible; {mesh: 'm', visible: 'yes'} fails because
    /// visible is not a boolean.
    /// </summary>
    private static string schemaBatchReplyExampleReplyDto = @"{
            type: 'object',
            properties: {
                mesh: { type: 'string', required: true },
                visible: { type: 'boolean', required: true },
            },
            additionalProperties: true,
        }";

    public static bool IsBatchReplyExampleReplyDto(object data)
    {
      return Validate(data, schemaBatchReplyExampleReplyDto);
    }
  }
}
