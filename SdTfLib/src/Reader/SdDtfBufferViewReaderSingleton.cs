using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfBufferViewReaderSingleton : ISdDtfBufferViewReader
    {
        public int Priority
        {
            get { return 0; }
        }

        /// <summary>
        /// The catch-all fallback with priority 0, used when no more specific buffer view reader
        /// claims the token.
        /// </summary>
        public ISdDtfBufferView Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            JObject obj = jToken as JObject;
            return context.ComponentFactory.CreateBufferView(obj, context);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
