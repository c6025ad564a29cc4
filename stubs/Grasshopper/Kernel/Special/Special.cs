// Stand-in for Grasshopper's special objects: groups, and input objects that are params of their own kind.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    /// <summary>
    /// These input objects hold no value of their own. Without sources and without data added by
    /// code, a solve leaves them empty, while Grasshopper's toggle and slider output the value set
    /// on them.
    /// </summary>
    public class GH_BooleanToggle : GH_Param<GH_Boolean>
    {
        public GH_BooleanToggle() : base(new GH_InstanceDescription("Boolean Toggle", "Toggle", "A boolean value to switch", "Params", "Input")) { }
        public override Guid ComponentGuid => new Guid("d003a987-7b6c-43a7-a294-91be6044b1cf");
    }

    public class GH_NumberSlider : GH_Param<GH_Number>
    {
        public GH_NumberSlider() : base(new GH_InstanceDescription("Number Slider", "Slider", "A number picked on a slider", "Params", "Input")) { }
        public override Guid ComponentGuid => new Guid("23372294-caad-4a91-a813-9d9d1ad450fa");
    }

    public class GH_DialKnob : GH_Param<GH_Number>
    {
        public GH_DialKnob() : base(new GH_InstanceDescription("Digit Scroller", "Knob", "A number picked on a dial", "Params", "Input")) { }
        public override Guid ComponentGuid => new Guid("05d689f4-1598-43e3-a180-e5d015c1644b");
    }

    public class GH_Panel : GH_Param<IGH_Goo>
    {
        public GH_Panel() : base(new GH_InstanceDescription("Panel", "Panel", "Text notes and data", "Params", "Input")) { }
        public override Guid ComponentGuid => new Guid("64cbe1bd-df7c-4196-894f-a129581cfa00");
    }

    public class GH_ValueList : GH_Param<IGH_Goo>
    {
        public GH_ValueList() : base(new GH_InstanceDescription("Value List", "List", "A value picked from a list", "Params", "Input")) { }
        public override Guid ComponentGuid => new Guid("79a07825-3456-4236-926c-8247e61a48d9");
    }

    /// <summary>A named, coloured set of document objects, kept by their instance ids.</summary>
    public class GH_Group : GH_DocumentObject
    {
        public GH_Group() : base(new GH_InstanceDescription("Group", "Group", "A group of objects", "Params", "Util")) { }

        public override Guid ComponentGuid => new Guid("eda15aef-045f-4b1b-8f48-902e695657be");

        public Color Colour { get; set; }

        public List<Guid> ObjectIDs { get; } = new List<Guid>();

        public void AddObject(Guid id)
        {
            if (!ObjectIDs.Contains(id))
                ObjectIDs.Add(id);
        }

        /// <summary>The members found in the group's document.</summary>
        public List<IGH_DocumentObject> Objects()
        {
            var doc = OnPingDocument();
            return doc == null ? new List<IGH_DocumentObject>() : doc.Objects.Where(o => ObjectIDs.Contains(o.InstanceGuid)).ToList();
        }
    }
}
