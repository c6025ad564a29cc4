using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using System.Collections.Generic;
using System.Linq;
using GrasshopperHyperGooComponents;
using GrasshopperHyperGooInfo.Goos;

namespace ElviDex.Public.Grasshopper.Parameters
{
  /// <summary>
  /// Represents an Attribute Component for ElviDex's Attribute component message.
  /// </summary>
  public class AttachTransformationAttributeComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachTransformationAttributeComponent"/> class.
    /// </summary>
    public AttachTransformationAttributeComponent()
      : base("Attach Transformations", "AttachTransform", "Attach transformation matrices to a geometry sent to ElviDex Output and Display components.", "ElviDex", "Attributes")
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
      pManager.AddGenericParameter("Geometry", "G", "Geometry to transform. Provide a URL (string) in case you want to transform external geometry.", GH_ParamAccess.item);

      pManager.AddTransformParameter("Transform", "T", "Transformations to attach to the input geometry.", GH_ParamAccess.list);
    }

    /// <summary>
    /// Registers the output parameters.
    /// </summary>
    /// <param name="pManager">The manager.</param>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Geometry", "G", "Object with attached transformations.", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get input
      IGH_Goo geometry = null;
      List<GH_Transform> transforms = new List<GH_Transform>();
      // If geometry or transforms are missing, the method returns with no output and no message.
      if (!DA.GetData(0, ref geometry)) return;
      if (!DA.GetDataList(1, transforms)) return;

      // For geometry that already carries attributes, those attributes are edited and this same
      // goo is output. No new goo is built for it.
      IHyperGoo hyperGoo = geometry as IHyperGoo;

      ISdObjectAttributes attributes;
      if (hyperGoo != null)
      {
        attributes = hyperGoo.Attributes.Value;
      }
      else
      {
        // Plain geometry, or a URL string as the input description allows, gets a new attributes
        // object from the factory.
        attributes = GrasshopperHyperGooComponentsContainer.SdCommonComponentsFactory.CreateSdObjectAttributes();
      }

      // Duplicate transforms are dropped using the container's comparer. Distinct keeps the first
      // occurrence and the original order, e.g. [A, B, A] becomes [A, B].
      SdTransformListGoo attributeTransformation = new SdTransformListGoo(
                  transforms.Select(ght => ght.Value)
                  .Distinct(GrasshopperHyperGooComponentsContainer.RhTransformUtilities.TransformEqualityComparer));

      string transformAttrName = GrasshopperHyperGooComponentsContainer.ReservedAttributeKeys.Transform;
      // Any earlier transform list under the reserved key is removed first, so the Add below never
      // meets an existing key. Each run replaces the list rather than merging with it.
      if(attributes.UserDictionary.ContainsKey(transformAttrName))
        attributes.UserDictionary.Remove(transformAttrName);

      attributes.UserDictionary.Add(GrasshopperHyperGooComponentsContainer.ReservedAttributeKeys.Transform, attributeTransformation);

      // Set output 
      if (hyperGoo != null)
      {
        DA.SetData(0, hyperGoo);
      }
      else
      {
        // The output is set only when wrapping succeeds. Otherwise the error names the input type
        // and the output stays empty.
        if (GrasshopperHyperGooComponentsContainer.HyperGooUtils.TryCreateHyperGoo(geometry, attributes, out IHyperGoo createdHyperGoo))
        {
          DA.SetData(0, createdHyperGoo);
        }
        else
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not create IHyperGoo, " + geometry.TypeName + " is not supported.");
        }
      }
    }

    /// <summary>
    /// Gets the icon used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon
    {
      get { return GrasshopperHyperGooComponents.Properties.Resources.Attach_Transformation_24; }
    }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("A26CC4FA-5867-4F0D-85BE-22BAF302CB94"); }
    }
  }
}
