/*
 * Converts complex numbers under the "geometry.complex" hint as a two-element array [real,
 * imaginary]; reading builds a SdTfComplex, and writing accepts any ISdTfComplex.
 */
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.CustomTypes;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
    public class SdTfComplexPrimitiveConverter : PrimitiveConverter<ISdTfComplex>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string> { "geometry.complex" };

        public override object FromJson(JToken data_token)
        {
            // Elements past the second are ignored; fewer than two throws on indexing.
            var arr = data_token.ToObject<List<double>>();
            return new SdTfComplex(arr[0], arr[1]);
        }

        public override JToken ToJson(object obj)
		{
            var complex = (ISdTfComplex)obj;
            return new JArray { complex.Real, complex.Imaginary };
		}
	}
}
