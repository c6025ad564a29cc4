using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using GrasshopperHyperGooComponents;
using GrasshopperHyperGooInfo.Goos;

namespace ElviDex.Public.Grasshopper.Parameters
{
  /// <summary>
  /// Represents an Attribute Component for ElviDex's Attribute component message.
  /// </summary>
  public class AddKeyValuePairComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AddKeyValuePairComponent"/> class.
    /// </summary>
    public AddKeyValuePairComponent()
      : base("Add Key-Value Pair", "AddKVPair", "Add a key-value pair to an existing attributes object.", "ElviDex", "Attributes")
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
      pManager.AddGenericParameter("Attributes", "A", "Existing ElviDex Attributes object.", GH_ParamAccess.item);
      pManager.AddTextParameter("Key", "K", "Key of the new attribute.", GH_ParamAccess.item);
      pManager.AddGenericParameter("Value", "V", "Value of the new attribute.", GH_ParamAccess.item);
    }

    /// <summary>
    /// Registers the output parameters.
    /// </summary>
    /// <param name="pManager">The manager.</param>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes object including the new attribute.", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get input
      SdObjectAttributesGoo existingAttributes = null;
      string key = null;
      IGH_Goo value = null;
      // The input is typed, so Grasshopper tries converting to SdObjectAttributesGoo. A failed
      // conversion or missing input leaves null.
      DA.GetData(0, ref existingAttributes);
      DA.GetData(1, ref key);
      DA.GetData(2, ref value);

      if(existingAttributes == null)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Attribute Input.");
        return;
      }

      // Pairs are copied into a new dictionary that backs a new attributes object, so the input
      // attributes are not modified by this component.
      var dictionary = new Dictionary<string, object>();
      // With a missing key or value the loop is skipped. The output is then an attributes object
      // built from an empty dictionary, without the existing pairs.
      if (key != null && value != null) 
      {
        foreach (var pair in existingAttributes.Value.UserDictionary)
        {
          dictionary.Add(pair.Key, pair.Value);

          // The string == here compares ordinally, the same way as the default comparer of this
          // Dictionary<string, object>. The loop goes on after reporting, so every existing pair
          // is still copied.
          if (pair.Key == key)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Duplicated key found in the attribute.");
          }
        }

        // The value is stored as the IGH_Goo wrapper it arrived in, not unwrapped.
        if (!dictionary.ContainsKey(key))
          dictionary.Add(key, value);
      }
      else
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Missing key/value inputs.");
      }

      // Set output
      SdObjectAttributesGoo attributes = new SdObjectAttributesGoo(
        GrasshopperHyperGooComponentsContainer.SdCommonComponentsFactory.CreateSdObjectAttributes(dictionary)
      );
      DA.SetData(0, attributes);
    }

    /// <summary>
    /// Gets the icon used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon
    {
      get { return GrasshopperHyperGooComponents.Properties.Resources.Add_KVPair_24; }
    }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("8d48fabd-dc53-444a-8b0e-0aa05c85082a"); }
    }
  }
}
