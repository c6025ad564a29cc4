using System;
using System.Drawing;
using System.Linq;

namespace TalviRix.Helpers
{
	public static class ColorHelpers
	{
		/// <summary>
		/// Creates a hex string from a color
		/// </summary>
		/// <param name="c">The color whose values to convert into a hex string</param>
		/// <returns></returns>
		public static string ToHex(Color c)
		{
			// Alpha is dropped, so a translucent color gives "#RRGGBB". For example, R=255, G=0,
			// B=16 gives "#FF0010".
			return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
		}

		/// <summary>
		/// Creates an RGB formatted string from a color
		/// </summary>
		/// <param name="c">The color whose values to convert into an RGB formatted string</param>
		/// <returns></returns>
		public static string ToRGB(Color c)
		{
			return "RGB(" + c.R.ToString() + "," + c.G.ToString() + "," + c.B.ToString() + ")";
		}

		/// <summary>
		/// Creates an RGBA formatted string from a color
		/// </summary>
		/// <param name="c">The color whose values to convert into an RGBA formatted string</param>
		/// <returns></returns>
		public static string ToRGBA(Color c)
		{
			// This is the format that FromARGB reads back in.
			return string.Format("RGBA({0}, {1}, {2}, {3})", c.R, c.G, c.B, c.A);
		}

		/// <summary>
		/// Creates a color from a hex string
		/// </summary>
		/// <param name="hex">Hex string to convert to color</param>
		/// <returns></returns>
		public static Color FromHex(string hex)
		{
			// ColorTranslator also accepts named colors and throws on text it cannot parse.
			return ColorTranslator.FromHtml(hex);
		}

		/// <summary>
		/// Creates a color from an RGBA string
		/// </summary>
		/// <param name="argb">RGBA string to convert to color</param>
		/// <returns></returns>
		public static Color FromARGB(string argb)
		{
			// some example inputs: "RGB(32, 255, 100)", "RGBA(32, 100, 200, 30)"

			// first, remove the whitespace, the parentheses and the affixes
			string[] split = argb.Replace(" ", "")
													 .Replace("(", "")
													 .Replace(")", "")
													 .Replace("RGBA", "")
													 .Replace("RGB", "")
													 .Split(',');

			// if we don't have enough data, return an empty color
			if (split.Count() < 3)
				return Color.Empty;

			// if its an RGB, not an RGBA
			else if (split.Count() == 3)
				return Color.FromArgb(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]));

			else
				return Color.FromArgb(int.Parse(split[3]), int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]));
		}
	}
}
