using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    public class NullSdDtfDataItemReaderSingleton : ISdDtfDataItemReader
    {
        public int Priority
        {
            get { return 10; }
        }

        /// <summary>
        /// The plain data item is built first and then wrapped, so a null item keeps the fields
        /// other than value.
        /// </summary>
        public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            JObject obj = jToken as JObject;
            var sdtfDataItem = context.ComponentFactory.CreateDataItem(obj, context);

            return context.ComponentFactory.CreateNullDataItem(sdtfDataItem);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            if (!(obj is JObject componentToken))
            {
                return false;
            }

            // An item carrying neither a value nor an accessor is treated as a null item; its
            // Priority of 10 puts it ahead of the generic reader.
            return !componentToken.TryGetValue("value", out _) && !componentToken.TryGetValue("accessor", out _);
        }
    }
}
