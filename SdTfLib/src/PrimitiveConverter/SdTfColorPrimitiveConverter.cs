/*
 * Converts System.Drawing.Color under the "color" hint; the JSON holds either a string or an array
 * of four channel fractions in R, G, B, A order.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Drawing;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
    public class SdTfColorPrimitiveConverter : PrimitiveConverter<Color>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>{ "color" };

        public override object FromJson(JToken data_token)
        {
            Color iColor;
            if (data_token.Type == JTokenType.String)
            {
                iColor = data_token.ToObject<Color>();
            }
            else
            {
                // Each fraction is scaled by 255 and truncated, and alpha comes from the fourth
                // element: [1, 0.5, 0, 1] gives A=255, R=255, G=(int)127.5=127, B=0.
                var arr = data_token.ToObject<List<double>>();
                iColor = Color.FromArgb((int)(255 * arr[3]), (int)(255 * arr[0]), (int)(255 * arr[1]), (int)(255 * arr[2]));
            }

            return iColor;
        }

		public override JToken ToJson(object obj)
		{
            var color = (Color)obj;
            return new JArray { color.R / 255.0, color.G / 255.0, color.B / 255.0, color.A / 255.0 };
		}
	}
}
