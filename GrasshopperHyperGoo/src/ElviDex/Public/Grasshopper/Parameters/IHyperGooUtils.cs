/*
 * Converts Grasshopper goo into hyper goo. Attributes can be given in three forms, and each method
 * reports through its return value whether the input could be wrapped.
 */
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public interface IHyperGooUtils
    {
        bool TryCreateHyperGoo(IGH_Goo objectIn, SdObjectAttributesGoo attributes, out IHyperGoo objectOut);
        bool TryCreateHyperGoo(IGH_Goo objectIn, ISdObjectAttributes attributes, out IHyperGoo objectOut);
        bool TryCreateHyperGoo(IGH_Goo objectIn, Dictionary<string, object> attributes, out IHyperGoo objectOut);
    }
}
