using Newtonsoft.Json.Linq;
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
    /// <summary>
    /// Highest data item priority (20): it handles items whose typeHint index points at a type the
    /// primitive converter supports.
    /// </summary>
    public class ExtendedPrimitiveSdDtfDataItemReaderSingleton : ISdDtfDataItemReader, INeedsLateDependencyResolving
    {
        public int Priority
        {
            get { return 20; }
        }
        private IEnumerable<ISdDtfDataItemReader> DataItemReaders { get; set; }
        private IEnumerable<ISdDtfAttributeReader> AttributeReaders { get; set; }
        public IPrimitiveConverterHelper PrimitiveConverterHelper { private get; set; }
        public ISdDtfComponentFactory ComponentFactory { private get; set; }

        public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            JObject obj = jToken as JObject;

            JObject attObj;
            ISdDtfAttributes attributes = null;
            // Attributes may be inline as an object or given as an index into the context's shared
            // attributes list.
            if (obj.TryGetValue("attributes", out var attToken) && attToken.Type == JTokenType.Object)
            {
                attObj = attToken as JObject;
                var reader = AttributeReaders.Where(ar => ar.IsSupported(attObj, context)).FirstOrDefault();
                if (reader != null)
                {
                    attributes = reader.Create(attObj, context);
                }
            }
            else if (obj.TryGetValue("attributes", out attToken) && attToken.Type == JTokenType.Integer)
            {
                int attIdx = (int)attToken;
                // The index is not range-checked here, so an out-of-range value throws from
                // ElementAt.
                attributes = context.Attributes.ElementAt(attIdx);
            }

            if (obj.TryGetValue("typeHint", out JToken typeHintToken) && typeHintToken.Type == JTokenType.Integer)
            {
                int typeHintIndex = (int)typeHintToken;
                if (typeHintIndex >= 0 && typeHintIndex < context.TypeHints.Count())
                {
                    var typeHint = context.TypeHints.ElementAt(typeHintIndex);
                    return this.ComponentFactory.CreateExtendedPrimitiveDataItem(obj, typeHint, attributes);
                }
            }

            // Returns null when the typeHint index is missing or out of range; IsSupported rejects
            // those cases first.
            return null;
        }

        public bool IsSupported(JToken jToken, ISdDtfDeserializationContext context)
        {
            if (!(jToken is JObject obj))
            {
                return false;
            }
            else if (obj.TryGetValue("typeHint", out var typeHintIndex) && typeHintIndex.Type == JTokenType.Integer)
            {
                int typeHintIndexNr = (int)typeHintIndex;
                if (typeHintIndexNr >= 0 && typeHintIndexNr < context.TypeHints.Count())
                {
                    var typeHint = context.TypeHints.ElementAt(typeHintIndexNr);
                    return this.PrimitiveConverterHelper.IsSupported(typeHint);
                }
            }
            return false;
        }
        
        /// <summary>
        /// Readers are resolved here rather than injected, because this reader is itself among the
        /// data item readers it collects.
        /// </summary>
        public void ResolveLateDependencies(IIocContainer container)
        {
            // Sorted by descending Priority so that the first supporting reader found is the most
            // specific one.
            this.DataItemReaders = container.ResolveAll<ISdDtfDataItemReader>().OrderByDescending(r => r.Priority);
            this.AttributeReaders = container.ResolveAll<ISdDtfAttributeReader>().OrderByDescending(r => r.Priority);

            foreach(var attributeReader in this.AttributeReaders)
            {
                attributeReader.SetDataItemReaders(this.DataItemReaders);
            }
        }
    }
}
