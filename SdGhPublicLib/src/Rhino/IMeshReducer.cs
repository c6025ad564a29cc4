using System.Collections.Generic;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino
{
    public interface IMeshReducer
    {
        /// <summary>
        /// With the default of 65535, every vertex index of a result is at most 65534 and so fits
        /// an unsigned 16-bit index.
        /// </summary>
        IEnumerable<Mesh> SplitAndReduceToMaxVertexCount(Mesh mesh, int maxVertexCount = 65535, bool reduceMesh = false);
        IEnumerable<Mesh> SplitToMaxFaceCount(Mesh m, int limit);
    }

    public interface IMeshJoiner
    {
        /// <summary>
        /// Uses the same default vertex limit as SplitAndReduceToMaxVertexCount.
        /// </summary>
        IEnumerable<Mesh> JoinMeshesToMaxVertexCount(IEnumerable<Mesh> meshes, int maxVertexCount = 65535);
    }
}
