/*
 * Serializable Grasshopper goo that carries a settable ElviDex attributes goo.
 */
using GH_IO;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public interface IHyperGoo : IGH_Goo, GH_ISerializable
    {
        SdObjectAttributesGoo Attributes { get; set; }
    }
}
