/*
 * Converts a path under the "grasshopper.path" hint to and from a flat JSON array of integer
 * indices, e.g. [0, 3].
 */
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.CustomTypes;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
	public class SdTfPathPrimitiveConverter : PrimitiveConverter<ISdTfPath>
	{
		public override IEnumerable<string> SupportedTypeHintNames => new List<string> { "grasshopper.path" };

		public override object FromJson(JToken data_token)
		{
			return new SdTfPath(data_token.ToObject<List<int>>().ToArray());
		}

		public override JToken ToJson(object obj)
		{
			return new JArray(((ISdTfPath)obj).Indices);
		}
	}
}
