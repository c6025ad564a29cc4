/*
 * Adds an ElviDex attributes goo to a Grasshopper object wrapper. It takes over the source
 * wrapper's Value reference rather than copying it.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class HyperObjectWrapper : GH_ObjectWrapper, IHyperGoo
    {
        public HyperObjectWrapper(GH_ObjectWrapper objectWrapper, SdObjectAttributesGoo attributes)
        {
            this.Value = objectWrapper.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }
}
