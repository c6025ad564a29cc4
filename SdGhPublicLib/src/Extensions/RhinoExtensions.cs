/*
 * Extension methods that copy a Rhino point or vector into a three-element X, Y, Z array,
 * narrowing each double to float in the float versions. They also test whether a mesh carries
 * texture coordinates or vertex colours by checking for a non-zero count.
 */
using Rhino.Geometry;

namespace ElviDex.Public.Extensions
{
    /// <summary>
    /// Conversions of Rhino points and vectors to plain arrays, and tests on meshes.
    /// </summary>
    public static class RhinoExtensions
    {
        public static float[] ToFloatArray(this Point3d point)
        {
            return new float[] { (float)point.X, (float)point.Y, (float)point.Z };
        }

        public static float[] ToFloatArray(this Vector3d vector)
        {
            return new float[] { (float)vector.X, (float)vector.Y, (float)vector.Z };
        }

        public static double[] ToDoubleArray(this Point3d point)
        {
            return new double[] { point.X, point.Y, point.Z };
        }

        public static bool HasTextureCoordinates(this Mesh mesh)
        {
            return mesh.TextureCoordinates.Count > 0;
        }

        public static bool HasVertexColors(this Mesh mesh)
        {
            return mesh.VertexColors.Count > 0;
        }
    }
}
