/*
 * Default node reader: it accepts every JSON token at priority 0 and has the component factory
 * build the node; a non-object token reaches the factory as null.
 */
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfNodeReaderSingleton : ISdDtfNodeReader
    {
        public int Priority => 0;

        public ISdDtfNode Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObject = jToken as JObject;
            var node = context.ComponentFactory.CreateNode(jObject, context);
            return node;
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
