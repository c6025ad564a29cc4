/*
 * Data item reader with priority 10 for items whose type hint denotes a system primitive type;
 * creation is delegated to the component factory.
 */
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;
using System;
using System.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SystemPrimitiveSdDtfDataItemReaderSingleton : ISdDtfDataItemReader
    {
        public int Priority => 10;

        public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObject = jToken as JObject;
            return context.ComponentFactory.CreateSystemPrimitiveDataItem(jObject, context);
        }

        public bool IsSupported(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObject = jToken as JObject;
            if (jObject == null)
                return false;

            // typeHint must be an integer index into context.TypeHints. With three hints, 2 is
            // looked up, while 3 or -1 returns false; a missing or non-integer value also returns
            // false.
            if (jObject.TryGetValue("typeHint", out JToken typeHint) && typeHint.Type == JTokenType.Integer)
            {
                var thIndex = (int)typeHint;
                if (thIndex >= 0 && thIndex < context.TypeHints.Count())
                {
                    var th = context.TypeHints.ElementAt(thIndex);
                    return SystemPrimitiveSdDtfDataItem.TryGetPrimitiveType(th, out Type t);
                }
            }

            return false;
        }
    }
}
