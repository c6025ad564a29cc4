/*
 * Default type hint reader: it accepts every JSON token at priority 0 and lets the component
 * factory build the hint; a non-object token is passed as null.
 */
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfTypeHintReaderSingleton : ISdDtfTypeHintReader
    {
        public int Priority => 0;

        public ISdDtfTypeHint Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObject = jToken as JObject;
            return context.ComponentFactory.CreateTypeHint(jObject, context);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
