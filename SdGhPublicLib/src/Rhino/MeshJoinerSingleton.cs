using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Extensions;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino
{
    public class MeshJoinerSingleton : IMeshJoiner
    {
        /// <summary>
        /// Greedy first-fit: each mesh goes into the first result mesh with room, so inputs with
        /// vertex colors always stay separate.
        /// </summary>
        public IEnumerable<Mesh> JoinMeshesToMaxVertexCount(IEnumerable<Mesh> meshes, int maxVertexCount = 65535)
        {
            List<Mesh> result = null;
            // With zero or one mesh the input meshes themselves are returned, not copies.
            if (meshes.Count() <= 1)
                result = new List<Mesh>(meshes);
            else
            {
                result = new List<Mesh>();
                foreach (var m in meshes)
                {
                    bool appended = false;
                    // the first mesh that the current one can be appended to will be used
                    foreach (var res in result)
                    {
                        // only append if the vertex count does not exceed the given limit and the meshes don't have vertex colors
                        if (!(res.Vertices.Count + m.Vertices.Count > maxVertexCount || res.HasVertexColors() || m.HasVertexColors()))
                        {
                            // Appending mutates only a duplicate created below, never a caller's
                            // mesh.
                            res.Append(m);
                            appended = true;
                            break;
                        }
                    }

                    // Starting a new bucket from a duplicate keeps later appends off the input
                    // mesh.
                    if (!appended)
                        result.Add(m.DuplicateMesh());
                }
            }

            return result;
        }
    }
}
