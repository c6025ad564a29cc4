using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
    /// <summary>
    /// Dates are written as ISO 8601 text with their kind (UTC ends in "Z", local time carries its
    /// offset).
    /// </summary>
    public class SdTfDateTimePrimitiveConverter : PrimitiveConverter<DateTime>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string> { "datetime" };

        public override object FromJson(JToken data_token)
        {
            // The JSON reader may already have turned the text into a date; both forms convert.
            return data_token.ToObject<DateTime>();
        }

        public override JToken ToJson(object obj)
        {
            return new JValue((DateTime)obj);
        }
    }
}
