/*
 * Packs the Rhino Transform values wired into its single input into one SdTransformListGoo and
 * outputs it as a single item through an SdTransformListParam. This lets many transforms travel as
 * one piece of data, and ExplodeTransformListComponent reverses it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GrasshopperHyperGooInfo.Goos;
using GrasshopperHyperGooInfo.Params;

namespace GrasshopperHyperGooComponents.Component
{
  /// <summary>
  /// Create Transform List interface component.
  /// </summary>
  public class CreateTransformListComponent : GH_Component
  {
    public override Guid ComponentGuid { get => new Guid("A64FB054-3929-4BD1-A32B-8BF4509E9F02"); }

    public CreateTransformListComponent()
      : base("Create Transform List", "CreateTransformList", "Create a Transform List object from a list of Transforms", "ElviDex", "Attributes")
    {
    }
    protected override Bitmap Icon
    {
      get { return Properties.Resources.Create_Transform_List_24; }
    }
    public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddTransformParameter("Transforms", "T", "List of transformations", GH_ParamAccess.list);
      // Marked required so Grasshopper itself reports an input that collects no data.
      pManager[0].Optional = false;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new SdTransformListParam(), "TransformList", "T", "Transform list", GH_ParamAccess.item);
    }
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<Transform> transforms = new List<Transform>();
      try
      {
        // GetDataList returns false when nothing was collected, and the error is reported without
        // stopping execution.
        if (!DA.GetDataList(0, transforms))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Create Transform List expects list of transformations as input");
        }
      }
      catch(Exception)
      {
        // Any exception while reading becomes the same error message instead of propagating.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Create Transform List expects list of transformations as input");
      }
      
      // If reading failed, transforms is still the empty list from above, so an empty transform
      // list is output rather than nothing.
      SdTransformListGoo transformgoo = new SdTransformListGoo(transforms);

      
      DA.SetData(0, transformgoo);
    }
  }
}
