using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using GrasshopperHyperGooInfo.Goos;

namespace ElviDex.Public.Grasshopper.Parameters
{
  /// <summary>
  /// Represents an Attribute Component for ElviDex's Attribute component message.
  /// </summary>
  public class DeconstructAttributesComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DeconstructAttributesComponent"/> class.
    /// </summary>
    public DeconstructAttributesComponent()
      : base("Deconstruct Attributes", "DeconstructAttr", "Deconstruct an attribute object into a list of key - value pairs.", "ElviDex", "Attributes")
    {
    }

    /// <summary>
    /// Gets the exposure of the component.
    /// </summary>
    public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

    /// <summary>
    /// Registers the input parameters.
    /// </summary>
    /// <param name="pManager">The manager.</param>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes Object", GH_ParamAccess.item);
    }

    /// <summary>
    /// Registers the output parameters.
    /// </summary>
    /// <param name="pManager">The manager.</param>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddTextParameter("Keys", "K", "Attribute Keys", GH_ParamAccess.list);
      pManager.AddGenericParameter("Values", "V", "Attribute Values", GH_ParamAccess.list);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get input
      IGH_Goo attributes = null;
      // A generic parameter lets any goo through, so non-attribute input reaches the warning below
      // instead of failing conversion.
      DA.GetData(0, ref attributes);

      SdObjectAttributesGoo att = attributes as SdObjectAttributesGoo;

      List<GH_String> keys = new List<GH_String>();
      // Keys and values are filled in the same loop, so index i in Keys always matches index i in
      // Values.
      List<object> values = new List<object>();

      if(att != null)
      {
        // Output order follows the enumeration order of UserDictionary.
        foreach (var pair in att.Value.UserDictionary)
        {
          // Keys are wrapped as GH_String for the text output. Values go out as the stored objects
          // for Grasshopper to wrap.
          keys.Add(new GH_String(pair.Key));
          values.Add(pair.Value);
        }
      }
      else
      {
        // Non-attribute input still sets both outputs, as empty lists.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input must be Attribute");
      }

      // Set output 
      DA.SetDataList(0, keys);
      DA.SetDataList(1, values);
    }

    /// <summary>
    /// Gets the icon used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon
    {
      get { return GrasshopperHyperGooComponents.Properties.Resources.Deconstruct_Attributes_24; }
    }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("6A3ABA50-488A-4B20-8338-CBE779976DEB"); }
    }
  }
}
