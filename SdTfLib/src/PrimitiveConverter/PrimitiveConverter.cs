/*
 * Base for converters between one CLR type T and JSON: it decides type and hint-name matching,
 * while each subclass supplies the names, both JSON mappings and, optionally, Priority.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
    public abstract class PrimitiveConverter<T> : IPrimitiveConverter
    {
        public abstract IEnumerable<string> SupportedTypeHintNames { get; }

        public abstract object FromJson(JToken jToken);

        public abstract JToken ToJson(object obj);

        public virtual int Priority => 0;

        public bool IsSupportedObject(object obj)
        {
            // Null never matches; subclasses and implementers of T do.
            return obj is T;
        }

        public bool IsSupportedTypeHintName(string typeHintName)
        {
            return SupportedTypeHintNames.Where((n => n == typeHintName)).Count() > 0;
        }
    }
}
