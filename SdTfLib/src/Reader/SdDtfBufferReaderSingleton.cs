using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfBufferReaderSingleton : ISdDtfBufferReader
    {
        public int Priority
        {
            get { return 0; }
        }

        /// <summary>
        /// A non-object token reaches the factory as null.
        /// </summary>
        public ISdDtfBuffer Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            JObject obj = jToken as JObject;
            return context.ComponentFactory.CreateBuffer(obj, context);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
