/*
 * Converts a UV interval to and from a JSON object whose "u" and "v" keys each hold a two-number
 * array, for the "geometry.interval2" type hint. ToJson writes both directions through
 * WriteInterval and FromJson reads them back through ReadInterval, so the two helpers must keep
 * the same layout.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Grasshopper.SdDtf.PrimitiveConverter
{
    public class Interval2PrimitiveConverter : PrimitiveConverter<UVInterval>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var i = (UVInterval)rhinoObject;
            return JObject.FromObject(new {u=WriteInterval(i.U), v=WriteInterval(i.V)});
        }

        public override int Priority => 1;

        public override object FromJson(JToken data_token)
        {
            // Both keys must be present; each is read as an independent interval.
            var u = ReadInterval(data_token["u"]);
            var v = ReadInterval(data_token["v"]);

            return new UVInterval(u,v);
        }

        private static Interval ReadInterval(JToken data_token)
        {
            var values = data_token.ToObject<List<double>>();
            // The first number becomes the start and the second the end of the interval.
            return new Interval(values[0], values[1]);
        }

        private static JToken WriteInterval(Interval intv)
        {
            // Writes Min then Max rather than the start and end, so a decreasing interval such as
            // (5, 2) is stored as [2, 5] and reads back as (2, 5).
            return new JArray() { intv.Min, intv.Max };
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() {"geometry.interval2"};
    }
}
