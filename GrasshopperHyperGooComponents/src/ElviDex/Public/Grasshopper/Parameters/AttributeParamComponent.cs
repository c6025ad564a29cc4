/*
 * Defines a Grasshopper parameter that holds SdObjectAttributesGoo items. It is registered under
 * Params > Primitive but hidden from the toolbar, and its Write and Read simply pass through to
 * GH_Param.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using GrasshopperHyperGooInfo.Goos;

namespace ElviDex.Public.Grasshopper.Parameters
{
  /// <summary>
  /// Represents an Attribute Component for ElviDex's Attribute component message.
  /// </summary>
  public class AttributeParamComponent : GH_Param<SdObjectAttributesGoo>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeParamComponent"/> class.
    /// </summary>
    public AttributeParamComponent()
      : base(new GH_InstanceDescription("Attributes", "Attr", "Contains a collection of ElviDex attributes.", "Params", "Primitive"))
    {
    }
    /// <summary>
    /// Grasshopper matches saved definitions to this parameter by this GUID, so changing it would
    /// stop existing files from finding it.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("5f7388ac-afd5-40c9-9863-e8ea6c0d697b"); }
    }

    public override GH_Exposure Exposure
    {
      get { return GH_Exposure.hidden; }
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return GrasshopperHyperGooComponents.Properties.Resources.Attribute_Primitive_24; }
    }

    /// <summary>
    /// Write and Read only call the base, so any extra state added here must be written and then
    /// read back in Read in the same order.
    /// </summary>
    public override bool Write(GH_IWriter writer)
    {
      return base.Write(writer);
    }

    public override bool Read(GH_IReader reader)
    {
      return base.Read(reader);
    }
  }
}
