/*
 * Validates an object against a JSON schema given as a string, and either returns true or throws
 * StargateInvalidCommandPayloadException carrying every schema violation message.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;

namespace ElviDex.SDK.Stargate.Validators
{
  public class BaseCommandPayloadValidator
  {
    private static JsonSerializer serializer = new JsonSerializer
    {
      ContractResolver = new CamelCasePropertyNamesContractResolver()
    };

    public static bool Validate(object data, string schema)
    {
      var _schema = JsonSchema.Parse(schema);
      // Serializes with camel-case names so that PascalCase C# properties match the lower-case
      // schema keys; data that does not serialize to a JSON object throws here.
      var _data = JObject.FromObject(data, serializer);
      IList<string> messages = new List<string>();

      if (!_data.IsValid(_schema, out messages))
      {
        throw new StargateInvalidCommandPayloadException(messages.ToArray());
      }

      return true;
    }
  }
}
