/*
 * Declares helpers that turn a geometry parameter and a material parameter into a flat or
 * hierarchical glTF 2 asset with a text report, or that walk both parameters item by item. Each
 * walked item pairs a geometric goo with its name, its material and its set of transforms.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Material;

namespace ElviDex.Public.Grasshopper.Display
{
  public interface ISdGhDisplayComponentUtils
  {
    IAssetGeometry CreateGltfV2Asset(IGH_Param geometryParam, IGH_Param materialParam, out string report);
    IAssetGeometry CreateHierarchicalGltfV2Asset(IGH_Param geometryParam, IGH_Param materialParam, out string report);
    IEnumerable<SdGhDisplayComponentUtilsIteratorData> IterateParameterData(IGH_Param geomParam, IGH_Param matParam);
  }

  /// <summary>
  /// One geometry item with its name, material and transformations.
  /// </summary>
  public class SdGhDisplayComponentUtilsIteratorData
  {
    public string Name { get; set; }
    public IMaterial Material { get; set; }
    public IGH_GeometricGoo GeometricGoo { get; set; }
    public HashSet<Transform> Transformations { get; set; }
  }
}
