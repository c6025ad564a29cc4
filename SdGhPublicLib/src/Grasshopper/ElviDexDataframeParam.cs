/*
 * A hidden, persistent Grasshopper parameter that holds GH_SdDataframe values and draws nothing on
 * the canvas. GhInputParsing finds it among a document's objects and reads its first persistent
 * value as the document metadata. Its Exposure keeps it off the toolbar, its prompts store
 * nothing, and its attributes class renders nothing.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ElviDex.Public.Grasshopper
{
    public class ElviDexDataframeParam : GH_PersistentParam<GH_SdDataframe>
    {
        /// <summary>
        /// The subcategory string is "Inputs" preceded by nine zero-width spaces, so it displays as
        /// Inputs but is not equal to a plain "Inputs" string.
        /// </summary>
        public ElviDexDataframeParam()
            : base(new GH_InstanceDescription(
                "ElviDex Database",
                "SDDB",
                "ElviDex's invisible database",
                "ElviDex",
                "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs"))
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }

        public override void CreateAttributes()
        {
            m_attributes = new ElviDexDatabaseAttributes(this);
        }

        /// <summary>
        /// Both prompt overrides return cancel, so the set-one and set-multiple menu actions store
        /// no value.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_SdDataframe value)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Plural(ref System.Collections.Generic.List<GH_SdDataframe> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return null; }
        }

        public override System.Guid ComponentGuid
        {
            get { return new Guid("e1b69b80-595a-486a-ada2-cd8918107cc8"); }
        }
    }

    public class ElviDexDatabaseAttributes : GH_Attributes<ElviDexDataframeParam>
    {
        public ElviDexDatabaseAttributes(ElviDexDataframeParam owner) : base(owner)
        {
        }

        /// <summary>
        /// Render is empty for every channel, so the parameter stays invisible even when placed in
        /// a document.
        /// </summary>
        protected override void Render(global::Grasshopper.GUI.Canvas.GH_Canvas canvas, Graphics graphics, global::Grasshopper.GUI.Canvas.GH_CanvasChannel channel)
        {
        }
    }
}
