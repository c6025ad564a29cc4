/*
 * Pairs a list of text keys with a list of values by index into a dictionary. It then passes that
 * dictionary to the shared factory on GrasshopperHyperGooComponentsContainer and wraps the result
 * in SdObjectAttributesGoo as the single output. The key list drives the loop, so values past the
 * last key are dropped and keys without a value get null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GrasshopperHyperGooComponents.Properties;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooComponents;
using TalviRix;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class ConstructAttributesComponent : GH_Component
    {
        public ConstructAttributesComponent()
          : base("Construct Attributes", "ConstructAttr", "Construct attributes that can be attached to a geometry or primitive object. This component can also be used to assign display materials to objects. The value of the material attribute can consist of either a Grasshopper color, a Grasshopper material or a ElviDex material. Please note that all materials need to be assigned using the key name 'material' (lower case).", "ElviDex", "Attributes")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Keys", "K", "Attribute Keys. Use the name 'material' (lower case) to assign material attributes.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Values", "V", "Attribute Values", GH_ParamAccess.list);
            // Both inputs may be left unconnected. GetDataList then leaves the lists empty, the
            // loop does not run, and an attributes object is still built from an empty dictionary.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes Object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<string> keys = new List<string>();
            List<IGH_Goo> values = new List<IGH_Goo>();

            DA.GetDataList(0, keys);
            DA.GetDataList(1, values);

            Dictionary<string, object> userDictionary = new Dictionary<string, object>();

            // Keys and values are paired by position: keys a, b, c with values 1, 2 give a→1, b→2,
            // c→null, while key a with values 1, 2, 3 keeps only a→1.
            for (int i = 0; i < keys.Count; i++)
            {
                if (i < values.Count)
                {
                    // Dictionary.Add throws on a repeated key, so entering the same key twice
                    // stops the solve instead of overwriting the earlier value.
                    userDictionary.Add(keys[i], values[i]);
                }
                else
                {
                    userDictionary.Add(keys[i], null);
                }
            }

            SdObjectAttributesGoo attributesGoo = new SdObjectAttributesGoo(
              GrasshopperHyperGooComponentsContainer.SdCommonComponentsFactory.CreateSdObjectAttributes(userDictionary));

            DA.SetData(0, attributesGoo);
        }

        protected override System.Drawing.Bitmap Icon => Resources.Construct_Attributes_24;
        public override Guid ComponentGuid { get { return new Guid("241D9A7A-BC6A-49C0-952C-78CC7E99E0A4"); } }
    }
}
