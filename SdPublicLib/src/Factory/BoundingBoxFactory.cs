/*
 * Creates bounding boxes by passing the optional min and max corner arrays straight to the
 * internal BoundingBox.
 */
using ElviDex.Public.Geometry;

namespace ElviDex.Public.Factory
{
    public class BoundingBoxFactory : IBoundingBoxFactory
    {
        public IBoundingBox BoundingBox(double[] min = null, double[] max = null)
        {
            return new Geometry.BoundingBox(min, max);
        }
    }
}
