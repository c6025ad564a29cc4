using GrasshopperHyperGooInfo.Goos;
using GrasshopperHyperGooInfo.Params;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GrasshopperHyperGooComponents.Params
{
  /// <summary>
  /// Represents ElviDex's TransformListParam Grasshopper Parameter
  /// </summary>
  public class TransformListParam : SdTransformListParam
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TransformListParam"/> class.
    /// </summary>
    public TransformListParam()
    {
    }
  }
}
