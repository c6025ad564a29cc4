// Stand-in for Grasshopper's canvas: headless, it only knows the document it shows.
using Grasshopper.Kernel;

namespace Grasshopper.GUI.Canvas
{
    public class GH_Canvas
    {
        public GH_Document Document { get; set; }
    }

    public enum GH_CanvasChannel
    {
    }
}
