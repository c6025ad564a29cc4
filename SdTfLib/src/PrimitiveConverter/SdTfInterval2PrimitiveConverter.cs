/*
 * Converts a pair of intervals under the "geometry.interval2" hint. The JSON is an object whose u
 * and v properties each hold [min, max], and the private helpers read and write one such array.
 */
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.CustomTypes;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
    public class SdTfInterval2PrimitiveConverter : PrimitiveConverter<ISdTfInterval2>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string> { "geometry.interval2" };

        public override object FromJson(JToken data_token)
        {
            var u = ReadInterval(data_token["u"]);
            var v = ReadInterval(data_token["v"]);
            return new SdTfInterval2(u, v);
        }

        private static ISdTfInterval ReadInterval(JToken data_token)
		{
            // For [0.5, 2, 9] only 0.5 and 2 are used, as min and max; the order is taken as
            // given, with no check that min is below max.
            var domainArr = data_token.ToObject<List<double>>();
            return new SdTfInterval(domainArr[0], domainArr[1]);
        }

		public override JToken ToJson(object obj)
        {
            var intv = (ISdTfInterval2)obj;
            return JObject.FromObject(new
            {
                u = WriteInterval(intv.U),
                v = WriteInterval(intv.V)
            });
        }

        private static JToken WriteInterval(ISdTfInterval intv)
		{
            return new JArray { intv.Min, intv.Max };
		}

	}
}
