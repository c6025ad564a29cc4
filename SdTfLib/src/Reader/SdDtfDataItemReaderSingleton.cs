using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfDataItemReaderSingleton : ISdDtfDataItemReader
    {
        public int Priority
        {
            get { return 0; }
        }

        public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            JObject obj = jToken as JObject;
            return context.ComponentFactory.CreateDataItem(obj, context);
        }

        /// <summary>
        /// The catch-all fallback, chosen last because its Priority is 0.
        /// </summary>
        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
