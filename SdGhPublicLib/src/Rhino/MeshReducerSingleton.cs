/*
 * Splits an oversized mesh into pieces that each stay within a vertex limit, either by cutting it
 * into face-count-bounded patches or by decimating each disjoint piece with Rhino's Mesh.Reduce.
 * SplitAndReduceToMaxVertexCount returns the input itself when it is already small enough;
 * otherwise it separates disjoint pieces and, depending on reduceMesh, passes each to
 * SplitToMaxFaceCount or reduces it in place. A null result means a reduction failed, while an
 * empty list means the input was null. LogMessageCreator must be set before the call, because the
 * scoped log message is created before anything else.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Extensions;
using ElviDex.Public.Logging;
using Rhino;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino
{
    public class MeshReducerSingleton : IMeshReducer, ILoggable
    {
        public ILogMessageCreator LogMessageCreator { get; set; }

        public IEnumerable<Mesh> SplitAndReduceToMaxVertexCount(Mesh mesh, int maxVertexCount = 65535, bool reduceMesh = false)
        {
            using (var logMessage = LogMessageCreator.Create(nameof(MeshReducerSingleton) + "." + nameof(SplitAndReduceToMaxVertexCount)))
            {
                if (mesh == null || mesh.Vertices == null)
                    return new List<Mesh>();

                if (mesh.Vertices.Count <= maxVertexCount)
                    return new List<Mesh>() { mesh };

                // With no disjoint pieces reported, the whole mesh is processed as a single piece.
                var splitMeshes = mesh.SplitDisjointPieces();
                if (splitMeshes.Length == 0)
                    splitMeshes = new Mesh[] { mesh };

                List<Mesh> reducedMeshes = new List<Mesh>();
                if (!reduceMesh)
                {
                    foreach (var m in splitMeshes)
                        reducedMeshes.AddRange(SplitToMaxFaceCount(m, maxVertexCount / 5));
                    return reducedMeshes;
                }

                // the certainty margin of reducing the mesh to the desired max vertex count.
                // mesh.Reduce uses subdivision on quad faces and hence can fluctuate a lot
                int vertexCountMargin = maxVertexCount / 25;

                foreach (var m in splitMeshes)
                {
                    if (m.Vertices.Count <= maxVertexCount)
                    {
                        if (m.Vertices.Count > 0)
                            reducedMeshes.Add(m);
                        continue;
                    }

                    // Scales the face count by the ratio of target to current vertices, computed
                    // in long so the product cannot overflow; e.g. 100000 faces, 120000 vertices,
                    // limit 65535 and margin 2621 give 100000*62914/120000 = 52428.
                    var desiredFaceCount = (int)((long)m.Faces.Count * (long)(maxVertexCount - vertexCountMargin) / m.Vertices.Count);
                    var runs = 0;

                    // Allows at most 10 attempts, each one lowering the face target by another
                    // margin.
                    while (m.Vertices.Count > maxVertexCount && runs++<10)
                    {
                        // Reduce modifies m in place; a failure returns null for the whole call
                        // and drops every piece gathered so far.
                        if (!m.Reduce(desiredFaceCount, true, 1, false))
                        {
                            logMessage.Warning($"Rhino.Geometry.Mesh.Reduce failed");
                            return null;
                        }
                        
                        desiredFaceCount -= vertexCountMargin;
                    }

                    if (m.Vertices.Count > maxVertexCount)
                    {
                        logMessage.Warning($"Could not reduce mesh to less than " + maxVertexCount + " vertices");
                        return null;
                    }
                    else
                    {
                        logMessage.Info($"Reduced mesh to " + m.Vertices.Count + " vertices");
                        if (m.Vertices.Count > 0)
                            reducedMeshes.Add(m);
                    }
                }

                return reducedMeshes;
            }
        }
        
        /// <summary>
        /// Repeatedly grows a connected region of up to limit faces from face 0, extracts it from m
        /// as a new part, and stops once m has no more than limit faces left. Since extraction
        /// removes faces from m, the caller's mesh shrinks.
        /// </summary>
        public IEnumerable<Mesh> SplitToMaxFaceCount(Mesh m, int limit)
        {
            List<Mesh> parts = new List<Mesh>();
            while (m.Faces.Count > limit)
            {
                // starting point
                HashSet<int> facesToRemove = new HashSet<int>();
                // Face 0 is always the seed, because the faces taken in the previous round have
                // been removed from m.
                HashSet<int> facesToCheck = new HashSet<int> { 0 };

                bool continueSearching = true;
                while (continueSearching)
                {
                    HashSet<int> newFacesToCheck = new HashSet<int>();
                    foreach (var f in facesToCheck)
                    {
                        // add face
                        if (facesToRemove.Count < limit)
                            facesToRemove.Add(f);
                        else
                        {
                            continueSearching = false;
                            break;
                        }

                        var face = m.Faces[f];
                        HashSet<int> connectedFaces = new HashSet<int>();

                        var a = m.TopologyVertices.ConnectedFaces(m.TopologyVertices.TopologyVertexIndex(face.A));

                        var b = m.TopologyVertices.ConnectedFaces(m.TopologyVertices.TopologyVertexIndex(face.B));

                        var c = m.TopologyVertices.ConnectedFaces(m.TopologyVertices.TopologyVertexIndex(face.C));
                        
                        // For triangles D repeats C, so the set simply absorbs the duplicate
                        // faces.
                        var d = m.TopologyVertices.ConnectedFaces(m.TopologyVertices.TopologyVertexIndex(face.D));

                        foreach (var q in a)
                            connectedFaces.Add(q);
                        
                        foreach (var q in b)
                            connectedFaces.Add(q);
                        
                        foreach (var q in c)
                            connectedFaces.Add(q);
                        
                        foreach (var q in d)
                            connectedFaces.Add(q);

                        // Only faces not yet collected form the next frontier, so the search moves
                        // outward ring by ring.
                        foreach (var q in connectedFaces)
                            if (!facesToRemove.Contains(q))
                                newFacesToCheck.Add(q);
                    }
                    facesToCheck.Clear();
                    
                    facesToCheck.UnionWith(newFacesToCheck);

                    // An empty frontier means the connected region is used up, so a part can hold
                    // fewer than limit faces.
                    if (facesToCheck.Count == 0)
                        continueSearching = false;
                }

                var mp = m.Faces.ExtractFaces(facesToRemove);
                
                parts.Add(mp);
            }

            // Whatever remains of m becomes the last part, but only if Rhino reports it as valid.
            if (m.IsValid)
                parts.Add(m);

            return parts;
        }
    }
}
