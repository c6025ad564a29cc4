/*
 * Reads one object and, when it implements IHyperGoo, outputs the SdObjectAttributesGoo it
 * carries. Any other input leaves the output unset and raises a warning naming its type.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GrasshopperHyperGooComponents.Properties;
using Grasshopper.Kernel.Types;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class ExtractAttributesComponent : GH_Component
    {
        public ExtractAttributesComponent()
          : base("Extract Attributes", "ExtractAttr", "Extract the attributes stored in a geometry or primitive object.", "ElviDex", "Attributes")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object with atttributes.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "Extracted attributes", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo inputGoo = null;

            DA.GetData(0, ref inputGoo);

            // Only IHyperGoo values carry attributes here, so plain Grasshopper geometry or
            // primitives fall through to the warning branch.
            if (inputGoo is IHyperGoo hg)
            {
                // The attributes are passed on as stored, with no check, so whatever the
                // Attributes property holds, including null, goes to the output.
                SdObjectAttributesGoo attrGoo = hg.Attributes;
                DA.SetData(0, attrGoo);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{inputGoo.TypeName} does not have any attributes.");
                return;
            }
        }

        protected override System.Drawing.Bitmap Icon => Resources.Extract_Attributes_24;
        public override Guid ComponentGuid { get { return new Guid("D6971DFF-2B85-4C97-8CD7-4C7884DBCCA6"); } }
    }
}
