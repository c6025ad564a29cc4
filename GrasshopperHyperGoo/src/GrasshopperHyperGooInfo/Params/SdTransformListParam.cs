/*
 * Grasshopper parameter that carries SdTransformListGoo values and is listed under Params >
 * Primitive with obscure exposure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrasshopperHyperGooInfo.Goos;
using GrasshopperHyperGooInfo.Properties;
using Grasshopper.Kernel;

namespace GrasshopperHyperGooInfo.Params
{
    public class SdTransformListParam : GH_PersistentParam<SdTransformListGoo>
    {
        public SdTransformListParam() : base("Transform List", "ElviDexTransformList", "Contains a collection of Transforms", "Params", "Primitive") { }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Resources.Transform_List_Param_24;

        protected override SdTransformListGoo PreferredCast(object data)
        {
            return base.PreferredCast(data);
        }

        /// <summary>
        /// Grasshopper identifies saved instances of this parameter by this GUID, so it has to stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1C2635C9-3BA1-4185-B47A-A4BCC8AFBBD9");

        /// <summary>
        /// Both prompts cancel, so values can't be set by hand from the parameter's menu and must
        /// arrive through wires or saved data.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref SdTransformListGoo value)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Plural(ref List<SdTransformListGoo> values)
        {
            return GH_GetterResult.cancel;
        }
    }
}
