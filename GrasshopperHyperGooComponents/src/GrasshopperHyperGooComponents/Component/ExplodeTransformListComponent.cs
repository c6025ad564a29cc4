/*
 * Takes one SdTransformListGoo and outputs each contained Transform, wrapped as GH_Transform, in a
 * list output. The input and output indices are recorded in fields during parameter registration
 * and reused in SolveInstance. A missing or unreadable input produces an error message and leaves
 * the output unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooInfo.Goos;
using GrasshopperHyperGooInfo.Params;

namespace GrasshopperHyperGooComponents.Component
{
  /// <summary>
  /// Explode Transform List interface component.
  /// </summary>
  public class ExplodeTransformListComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExplodeTransformListComponent"/> class.
    /// </summary>
    public ExplodeTransformListComponent()
      : base("Explode Transform List", "ExplodesTransformList", "Explode a Transform List object into a list of Transforms.", "ElviDex", "Attributes")
    {
    }

    /// <summary>
    /// Holds the index returned when the input is added. It is 0 here, since the component has one
    /// input.
    /// </summary>
    int inputID;
    /// <summary>
    /// Holds the index returned when the output is added. It is 0 here, since the component has one
    /// output.
    /// </summary>
    int outputID;
    protected override Bitmap Icon
    {
      get { return Properties.Resources.Explode_Transform_List_24; }
    }
    public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      inputID = pManager.AddParameter(new SdTransformListParam(), "Transform List", "T", "Transform list", GH_ParamAccess.item);
      pManager[inputID].Optional = false;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      outputID = pManager.AddTransformParameter("List of transformations", "T", "List of transformations", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      SdTransformListGoo inputTransLst = null;
      try
      {
        // GetData returns false when no item was collected; the exception handler below reports
        // the same message for a read that throws.
        if (!DA.GetData(inputID, ref inputTransLst))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Explode Transform List expects a Transform List as input.");
        }
      }
      catch (Exception) {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Explode Transform List expects a Transform List as input.");
      }

      // Unlike the create component, a failed read sets no output at all.
      if (inputTransLst == null)
        return;

      // Keeps the transforms in the order they are stored in the goo; SetDataList consumes the
      // Select enumeration.
      DA.SetDataList(outputID, inputTransLst.Value.Select(x => new GH_Transform(x)));
    }

    public override Guid ComponentGuid { get => new Guid("CF46BD86-F4C9-4E7E-A096-53A5E2984E52"); }
  }
}
