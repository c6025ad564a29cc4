/*
 * Declares converters that turn non-primitive values into JSON tokens and back. Each converter is
 * tied to one or more type hint names and has a priority. A helper picks the converter for a given
 * object or type hint, lists all converters, and can write an object straight to a token.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
    /// <summary>Writes and reads the values of one or more type hints (colour, complex, interval, path ...).</summary>
    public interface IPrimitiveConverter
    {
        IEnumerable<string> SupportedTypeHintNames { get; }
        object FromJson(JToken jToken);
        JToken ToJson(object obj);
        int Priority { get; }
        bool IsSupportedObject(object obj);
        bool IsSupportedTypeHintName(string typeHintName);
    }

    public interface IPrimitiveConverterHelper
    {
        IEnumerable<IPrimitiveConverter> PrimitiveConverters { get; }
        IPrimitiveConverter FindConverterFromObject(object o);
        IPrimitiveConverter FindConverterFromTypeHint(ISdDtfTypeHint typeHint);
        bool IsSupported(ISdDtfTypeHint typeHint);
        bool IsSupportedObject(object o);
        JToken CreateJTokenFromObject(object o);
    }
}
