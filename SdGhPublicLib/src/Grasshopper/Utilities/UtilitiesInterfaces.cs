/*
 * Declares the Grasshopper-side helpers. They cast between goo, attributes, materials, transforms
 * and Rhino objects, and create Grasshopper parameters from a string, a backend output chunk, a
 * type hint or a backend parameter. They also read input data as structures, match parameters
 * against type hints and iterate several data structures side by side.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Runtime;
using ElviDex.Common.Attributes;
using ElviDex.Public.Material;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.Public.Grasshopper.Utilities
{
  public interface IGhCasting
  {
    bool TryGetMaterialFromAttributes(ISdObjectAttributes attributes, out IMaterial foundMaterial, bool fallbackToColorAttribute = true);
    bool TryGetTransformFromAttributes(ISdObjectAttributes attributes, out HashSet<Transform> foundTransforms);
    bool TryGetTransformFromAttributes(IGH_Goo goo, out HashSet<Transform> foundTransforms);
    bool TryExtractHyperAttribute(IGH_Goo goo, out ISdObjectAttributes att);
    bool CastAttributeValuesToNonGhTypes(ISdObjectAttributes att_in, out ISdObjectAttributes att_out);
    /// <summary>
    /// Both wrap and unwrap report success as the return value and pass the result back through the
    /// ref argument.
    /// </summary>
    bool WrapObjectForGrasshopper(object objectIn, ref IGH_Goo objectOut);
    bool UnwrapObjectFromGrasshopper(object objectIn, ref object objectOut);
    bool GetRhRuntimeCommonObjFromGhObject(object objectIn, ref CommonObject objectOut);
    GH_Structure<T> GH_Structure_CastType<T>(IGH_Structure structure, bool bIncludeNulls) where T : IGH_Goo;
    IGH_Goo UnwrapNewtonsoftJsonObjects(IGH_Goo goo);
  }

  public interface ISdGhParamUtils
  {
    IGH_Param CreateGhParameter(string str);
  }

  public interface ISdGhParamUtilsExt : ISdGhParamUtils
  {
    IGH_Param CreateGhParameter(GeometryBackendOutputChunkDto chunk);
    IGH_Param CreateGhParameter(OutputChunkTypehintEnum typeHint);
    IGH_Param CreateGhParameter(GeometryBackendParameterDto param);
    GH_Structure<T> GetInputDataAsStructure<T>(IGH_DataAccess DA, int idx, GH_ParamAccess access) where T : IGH_Goo;
    IGH_Structure GetInputDataAsStructure(IGH_DataAccess DA, int idx, IGH_Param param);
    bool IsTypeCompatibleWithTypeHint(IGH_Param param, string hint);
    bool TryGetSTypeName(IGH_Param param, out string sTypeName);
  }

  public interface IGhIterators
  {
    /// <summary>
    /// GhIteratorsSingleton implements this: the first structure leads, and a missing branch or
    /// item comes back as null, or as the branch's last item when itemComparison is Greater_Than.
    /// </summary>
    IEnumerable<IEnumerable<IGH_Goo>> StructureDataIteratorReturnNullIfNoData(List<IGH_Structure> structures,
      GH_DataComparison branchComparison, GH_DataComparison itemComparison);
  }
}
