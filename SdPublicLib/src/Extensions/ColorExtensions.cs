using System.Drawing;

namespace ElviDex.Public.Extensions
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The channels scaled to 0..1 in the order R, G, B, A.
        /// </summary>
        public static float[] ToFloatArray(this Color color)
        {
            return new float[] { color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f };
        }
    }
}
