using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfAttributeReader : ISdDtfAttributeReader
    {
        public int Priority
        {
            get { return 0; }
        }

        private IEnumerable<ISdDtfDataItemReader> DataItemReaders { get; set; }

        public ISdDtfAttributes Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            JObject obj = jToken as JObject;

            // Keys with no supporting data item reader are dropped silently; a duplicate key
            // throws from Dictionary.Add.
            IDictionary<string, object> dic = new Dictionary<string, object>();

            foreach (var pair in obj)
            {
                string key = pair.Key;
                JToken childToken = pair.Value;

                // The reader order set through SetDataItemReaders decides precedence; the extended
                // reader passes them sorted by descending Priority.
                var childReader = DataItemReaders.Where(r => r.IsSupported(childToken, context)).FirstOrDefault();

                if (childReader != null)
                {
                    ISdDtfDataItem childObj = childReader.Create(childToken, context);
                    dic.Add(key, childObj);
                }
            }
            return context.ComponentFactory.CreateAttributes(dic);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }

        /// <summary>
        /// Must be called before Create, otherwise DataItemReaders is null and Create throws.
        /// </summary>
        public void SetDataItemReaders(IEnumerable<ISdDtfDataItemReader> dataItemReaders)
        {
            DataItemReaders = dataItemReaders;
        }
    }
}
