using System.Drawing;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Goo over a bitmap; the exporters read it as an image and HyperBitmap adds attributes to it.
    /// </summary>
    public class GrasshopperBitmapGoo : GH_Goo<Bitmap>
    {
        public GrasshopperBitmapGoo()
        {
        }

        public GrasshopperBitmapGoo(Bitmap bitmap)
        {
            Value = bitmap;
        }

        /// <summary>The held bitmap itself, null when none is held.</summary>
        public Image Image => Value;

        public override bool IsValid => Value != null;

        public override string TypeName => "Bitmap";

        public override string TypeDescription => "A bitmap image";

        public override IGH_Goo Duplicate()
        {
            return new GrasshopperBitmapGoo(Value == null ? null : new Bitmap(Value));
        }

        public override string ToString()
        {
            return Value == null ? "Null Bitmap" : $"Bitmap ({Value.Width}x{Value.Height})";
        }
    }
}
