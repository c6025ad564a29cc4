// Stand-in for Grasshopper's GH_AssemblyPriority and GH_LoadingInstruction: the class a plug-in
// assembly derives so that the host runs its PriorityLoad when it loads that assembly.
namespace Grasshopper.Kernel
{
    public enum GH_LoadingInstruction
    {
        Proceed
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }
}
