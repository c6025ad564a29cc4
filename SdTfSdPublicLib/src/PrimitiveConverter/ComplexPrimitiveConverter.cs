/*
 * Converts a Grasshopper complex number to and from JSON as a two-number array, real part first
 * and imaginary part second, for the "geometry.complex" type hint.
 */
using Grasshopper.Kernel.Types;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ElviDex.Public.Grasshopper.SdDtf.PrimitiveConverter
{
    public class ComplexPrimitiveConverter : PrimitiveConverter<Complex>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var c = (Complex)rhinoObject;
            return new JArray() { c.Real, c.Imaginary };
        }

        public override object FromJson(JToken data_token)
        {
            // Reads the array by position, so [3, -1] becomes 3 - 1i; an array with fewer than two
            // numbers throws on the index lookup.
            var values = data_token.ToObject<List<double>>();
            return new Complex(values[0], values[1]);
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() {"geometry.complex"};

        public override int Priority => 1;
    }
}
