using System;
using System.Collections.Generic;
using Grasshopper.Kernel;

namespace ElviDex.Public.Grasshopper.Parameters
{
  /// <summary>
  /// Parameter holding bitmaps; the parameter utilities create it for image outputs.
  /// </summary>
  public class GrasshopperBitmapParam : GH_PersistentParam<GrasshopperBitmapGoo>
  {
    public GrasshopperBitmapParam()
      : base("Bitmap", "Bmp", "A bitmap image", "Params", "Primitive")
    {
    }

    /// <summary>
    /// Both prompts cancel: bitmaps come from other components, not from the canvas menu.
    /// </summary>
    protected override GH_GetterResult Prompt_Singular(ref GrasshopperBitmapGoo value)
    {
      return GH_GetterResult.cancel;
    }

    protected override GH_GetterResult Prompt_Plural(ref List<GrasshopperBitmapGoo> values)
    {
      return GH_GetterResult.cancel;
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("3b0c3f4e-8d7a-4f0e-9a55-6e2f1c9b7d41"); }
    }
  }
}
