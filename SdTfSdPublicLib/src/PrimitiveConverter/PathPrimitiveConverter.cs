/*
 * Converts a Grasshopper tree path to and from a JSON array of its integer indices, for the
 * "grasshopper.path" type hint, so path {0;2} becomes [0, 2] and back.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Grasshopper.SdDtf.PrimitiveConverter
{
    public class PathPrimitiveConverter : PrimitiveConverter<GH_Path>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var path = (GH_Path)rhinoObject;
            return new JArray(path.Indices);
        }

        public override object FromJson(JToken data_token)
        {
            // Index order is kept, so the first array element is the outermost path level.
            var indices = data_token.ToObject<List<int>>().ToArray();
            return new GH_Path(indices);
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "grasshopper.path" };

        public override int Priority => 1;
    }
}
