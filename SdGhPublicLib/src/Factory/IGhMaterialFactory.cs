/*
 * Declares ways to build an ElviDex material: a default one, one from a single Grasshopper goo or
 * object, or one from named Grasshopper parameter values, with the glTF 2 form also reporting
 * warnings and errors.
 */
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Material;

namespace ElviDex.Public.Grasshopper.Material
{
  public interface IGhMaterialFactory
  {
    IMaterial CreateDefault();
    IMaterial TryCreateFromGrasshopperGoo(IGH_Goo goo);
    IMaterial CreateGltfV2MaterialFromGrasshopperParameterKvps(Dictionary<string, IGH_Goo> dict, out List<string> warnings, out List<string> errors);
    IMaterial CreateFromGrasshopperParameterKvps(Dictionary<string, IGH_Goo> dict);
    IMaterial TryCreateFromObject(object obj);
  }
}
