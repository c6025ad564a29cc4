using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooInfo.Goos;

namespace ElviDex.Public.Grasshopper.Parameters
{
  /// <summary>
  /// Represents an Accessor for ElviDex's Attribute component message.
  /// </summary>
  public class AccessAttributeValueComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AccessAttributeValueComponent"/> class.
    /// </summary>
    public AccessAttributeValueComponent()
      : base("Access Key", "AccessKey", "Get the value associated with a key inside a ElviDex Attributes objects. Returns Null if the key is not found.", "ElviDex", "Attributes")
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
      // A generic parameter lets any goo through, and the type is checked in SolveInstance so a
      // wrong input gives a warning instead of a conversion failure.
      pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes Object", GH_ParamAccess.item);
      pManager.AddTextParameter("Key", "K", "Key to look for in the Attributes.", GH_ParamAccess.item);
    }

    /// <summary>
    /// Registers the output parameters.
    /// </summary>
    /// <param name="pManager">The manager.</param>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Values", "V", "Value associated with the specified Key.", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get input
      IGH_Goo attributes = null;
      string key = null;
      DA.GetData(0, ref attributes);
      DA.GetData(1, ref key);

      // The as-cast yields null for a missing input and for any other goo type, and both take the
      // warning branch.
      SdObjectAttributesGoo att = attributes as SdObjectAttributesGoo;

      // This placeholder is what gets output when the input is not attributes.
      object value = new object();
      
      if (att != null)
      {
        // TryGetValue writes to the out parameter, so a key miss outputs what the lookup assigns
        // on failure, not the placeholder object.
        att.Value.UserDictionary.TryGetValue(key, out value);
      }
      else
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input must be Attribute");
      }


      // Set output 
      DA.SetData(0, value);
    }

    /// <summary>
    /// Gets the icon used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon
    {
      get { return GrasshopperHyperGooComponents.Properties.Resources.access_key; }
    }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("e46265cd-c27a-41f8-88d9-fa2936f1c157"); }
    }
  }
}
