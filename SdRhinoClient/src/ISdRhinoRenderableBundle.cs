/*
 * Lets a renderable bundle report the bounding box of its geometry.
 */
using Rhino.Geometry;

namespace SdRhinoClient
{
    public interface ISdRhinoRenderableBundle
    {
        BoundingBox GetBoundingBox();
    }
}
