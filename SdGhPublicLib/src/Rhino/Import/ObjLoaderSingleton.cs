/*
 * Reads Wavefront OBJ text into Rhino meshes by parsing v, vn, vt and f lines. LoadMultiple starts
 * a new mesh at g lines, while Load puts every line into one mesh. The string overloads lowercase
 * the text and split it into lines. Each pass then walks the lines once and keeps normals and
 * texture coordinates in lists that span the whole file. Each face corner goes through
 * SetCornerNormalAndUv, which copies a vertex when a corner uses it with a different normal or
 * coordinate pair, and which fills the mesh's normal and texture lists. A short or unparseable v,
 * vn or vt line, or an unparseable face vertex index, throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Rhino.Geometry;
using System.Drawing;

namespace ElviDex.Public.Rhino.Import
{
    /// <summary>
    /// Has no fields. All parsing state lives in locals of each call, so repeated loads do not
    /// affect each other.
    /// </summary>
    public class ObjLoaderSingleton : IObjLoader
    {
        /// <summary>
        /// Lowercasing the whole text makes keywords match in any case, and the group names come
        /// back lowercase. Splitting on both \r and \n leaves an empty line between each \r\n pair,
        /// and the loop skips those.
        /// </summary>
        public bool LoadMultiple(string data, out List<Mesh> meshes, out List<string> names)
        {
            meshes = null;
            names = null;
            return LoadMultiple(data.ToLower().Split(new[] { '\r', '\n' }), out meshes, out names);
        }

        /// <summary>
        /// Loads the obj groups into rhino meshes.
        /// </summary>
        /// <param name="lineData"></param>
        /// <returns></returns>
        public bool LoadMultiple(IEnumerable<string> lineData, out List<Mesh> meshes, out List<string> names)
        {
            // Splits the input into one mesh per g line that follows vertices. Faces use global
            // 1-based indices; a vertex read before the current mesh is copied into it once.
            meshes = new List<Mesh>();
            // Runs parallel to meshes: names[i] is the g name given for meshes[i], or empty when
            // that group had none.
            names = new List<string>();

            // The mesh being filled. It is replaced at each g line that follows at least one
            // vertex.
            var objMesh = new Mesh();
            // Name from the latest g line. It is reset to empty each time a mesh is closed.
            var nextName = "";

            // Counts every v line in the file, so it always equals vertexHolders.Count; negative
            // face indices count back from it.
            int vertexCounter = 0;
            // Stays true only while every vertex given to the current mesh has a color. It is
            // reset for each new mesh.
            var addColors = true;
            // Normals and texture coordinates are numbered through the whole file; the faces give
            // them to their vertices.
            var fileNormals = new List<Vector3d>();
            var fileUvs = new List<Point2f>();
            // For each vertex of the mesh, the vertex that each normal and coordinate pair uses.
            var corners = new Dictionary<int, Dictionary<Tuple<int, int>, int>>();
            // The mesh and index that hold each vertex read so far, and the current mesh's copies.
            var vertexHolders = new List<Tuple<Mesh, int>>();
            var copiedVertices = new Dictionary<Tuple<Mesh, int>, int>();
            foreach (var line in lineData)
            {
                // Only spaces separate fields, and repeated spaces give no empty tokens.
                var parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (parts.Length < 1)
                    continue;

                // Comments, usemtl, o and every other keyword not handled below match no case and
                // are skipped, so o lines do not start a mesh.
                switch (parts[0])
                {
                    case ("g"):
                        // A new mesh starts only when the current one has vertices, so consecutive
                        // g lines just replace the pending name. Vertices without faces, such as
                        // a list that the groups after it share, give no mesh of their own.
                        if(objMesh.Vertices.Count > 0)
                        {
                            // A group with vertices but no faces is left out of the output, but
                            // its vertices stay in vertexHolders so later faces can still copy
                            // them.
                            if (objMesh.Faces.Count > 0)
                            {
                                meshes.Add(objMesh);
                                names.Add(nextName);
                            }
                            objMesh = new Mesh();
                            // Both maps hold indices into the mesh just closed, so they are
                            // cleared. Otherwise a later group would reuse a copy index that
                            // points into the old mesh.
                            copiedVertices.Clear();
                            corners.Clear();
                            nextName = "";
                            addColors = true;
                        }
                        // A bare g line sets no name. After a closed mesh the pending name is
                        // empty, but after consecutive g lines an earlier pending name stays.
                        if (parts.Length <= 1)
                            continue;
                        nextName = parts[1];
                        break;
                    case ("v"):
                        if (parts.Length < 4)
                            throw new ArgumentException("Input array for vertices must be of minimum length 4", "data");

                        double x, y, z;
                        if (!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
                            throw new ArgumentException("Could not parse X parameter as double");

                        if (!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
                            throw new ArgumentException("Could not parse Y parameter as double");

                        if (!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out z))
                            throw new ArgumentException("Could not parse Z parameter as double");

                        // Vertices.Add returns the vertex's index within objMesh, so the file's
                        // 1-based vertex n is found at vertexHolders[n - 1].
                        vertexHolders.Add(Tuple.Create(objMesh, objMesh.Vertices.Add(new Point3d(x, y, z))));

                        Color color;
                        // Example: v 1 2 3 255 128 0 adds color (255,128,0). A plain v 1 2 3, or
                        // 0.5 0.5 0.5 as color, clears every color already given to this mesh and
                        // turns colors off for the rest of it.
                        if (parts.Length >= 7 & addColors) {
                            if (ParseColor(parts, out color))
                                objMesh.VertexColors.Add(color);
                            else
                            {
                                objMesh.VertexColors.Clear();
                                addColors = false;
                            }
                        }
                        else
                        {
                            objMesh.VertexColors.Clear();
                            addColors = false;
                        }

                        vertexCounter++;
                        break;
                    case ("vn"):
                        if (parts.Length < 4)
                            throw new ArgumentException("Input array for vertex normals must be of minimum length 4", "data");

                        if (!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
                            throw new ArgumentException("Could not parse X parameter as double");

                        if (!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
                            throw new ArgumentException("Could not parse Y parameter as double");

                        if (!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out z))
                            throw new ArgumentException("Could not parse Z parameter as double");

                        fileNormals.Add(new Vector3d(x, y, z));
                        break;
                    case ("f"):
                        if (parts.Length < 4)
                            throw new ArgumentException("Input array for faces must be of minimum length 4", "data");

                        // parts.Length is at least 4 here, so a face has at least three corners.
                        var indexCount = parts.Count() - 1;
                        var indices = new int[indexCount];
                        // -1 marks a corner without a texture or normal index, and
                        // SetCornerNormalAndUv ignores it.
                        var uvs = Enumerable.Repeat(-1, indexCount).ToArray();
                        var normals = Enumerable.Repeat(-1, indexCount).ToArray();

                        for (int i = 0; i < indexCount; i++)
                        {
                            // A corner is v, v/vt, v//vn or v/vt/vn. For 3//2 the empty middle
                            // field fails to parse, so uvs stays -1 and normals gets 1.
                            var subparts = parts[i + 1].Split(new char[] { '/' });

                            int result;
                            // A negative index is relative: it counts back from the last one read.
                            if (!Int32.TryParse(subparts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                                throw new ArgumentException("Could not parse parameter as int");
                            // Example: with 10 vertices read, -1 picks vertexHolders[9] and 4
                            // picks vertexHolders[3]. An index of 0, or one past the count, falls
                            // outside the list and throws ArgumentOutOfRangeException.
                            var vertex = vertexHolders[result < 0 ? vertexCounter + result : result - 1];
                            // Meshes are compared by reference. A vertex that lives in the current
                            // mesh is used by its own index.
                            if (vertex.Item1 == objMesh)
                                indices[i] = vertex.Item2;
                            else if (!copiedVertices.TryGetValue(vertex, out indices[i]))
                            {
                                // A vertex from an earlier mesh is copied in once per mesh, and
                                // later corners reuse the copy. Its color comes along while colors
                                // are on and the source mesh has a color for it. Otherwise the
                                // current mesh drops all its colors.
                                indices[i] = copiedVertices[vertex] = objMesh.Vertices.Add(vertex.Item1.Vertices[vertex.Item2]);
                                if (addColors && vertex.Item1.VertexColors.Count > vertex.Item2)
                                    objMesh.VertexColors.Add(vertex.Item1.VertexColors[vertex.Item2]);
                                else
                                {
                                    objMesh.VertexColors.Clear();
                                    addColors = false;
                                }
                            }

                            if (subparts.Count() > 1)
                            {
                                if(Int32.TryParse(subparts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                                    uvs[i] = result < 0 ? fileUvs.Count + result : result - 1;

                                if (subparts.Count() > 2 && Int32.TryParse(subparts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                                    normals[i] = result < 0 ? fileNormals.Count + result : result - 1;
                            }
                            // May return the index of a new copy when this vertex already carries
                            // a different normal and texture pair in this mesh.
                            indices[i] = SetCornerNormalAndUv(objMesh, indices[i], normals[i], uvs[i], fileNormals, fileUvs, corners);
                        }

                        // Triangles and quads are added directly; faces with five or more corners
                        // are split into a fan of triangles.
                        if (indexCount == 3)
                            objMesh.Faces.AddFace(indices[0], indices[1], indices[2]);
                        else if (indexCount == 4)
                            objMesh.Faces.AddFace(indices[0], indices[1], indices[2], indices[3]);
                        else
                            for (int k = 1; k < indexCount - 1; k++)
                                objMesh.Faces.AddFace(indices[0], indices[k], indices[k + 1]);
                        break;
                    case ("vt"):
                        if (parts.Length < 3)
                            throw new ArgumentException("Input array for vertex texture coordinates must be of minimum length 3", "data");

                        double u, v;
                        if (!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out u))
                            throw new ArgumentException("Could not parse U parameter as double");

                        if (!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out v))
                            throw new ArgumentException("Could not parse V parameter as double");

                        // Only u and v are read, so a third w value is ignored. The doubles are
                        // narrowed to float.
                        fileUvs.Add(new Point2f((float)u, (float)v));
                        break;
                }
            }

            // The last mesh is added whenever it has vertices, even without faces, which differs
            // from meshes closed at a g line.
            if(objMesh.Vertices.Count > 0)
            {
                meshes.Add(objMesh);
                names.Add(nextName);
            }



            // Always true, because bad input throws rather than returning false.
            return true;
        }

        /// <summary>
        /// Loads one obj group into a rhino mesh.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Mesh Load(string data)
        {
            // Same lowercasing and line splitting as the string overload of LoadMultiple.
            return Load(data.ToLower().Split(new[] { '\r', '\n' }));
        }

        /// <summary>
        /// Parse the parts starting at index 4 into a color.
        /// </summary>
        /// <param name="parts"></param>
        /// <returns>True, if it worked</returns>
        /// <exception cref="ArgumentException"/>
        private bool ParseColor(string[] parts, out Color color)
        {
            // color holds Black whenever false is returned.
            color = Color.Black;
            // Fields 4 to 6 hold r, g and b, so fewer than 7 tokens means no color.
            if (parts.Length < 7)
                return false;

            var colors = new int[3];
            var success = true;
            for (int i = 4; i < 7; i++)
            {
                int result;
                // NumberStyles.Integer rejects decimals, so values such as 0.5 or 1.0 return
                // false.
                success = Int32.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                if (!success)
                    return false;
                // A value outside 0 to 255 throws rather than returning false,
                // so the whole load fails.
                if (result < 0 || result > 255)
                    throw new ArgumentException("Color coordinate must be between 0 and 255");
                colors[i - 4] = result;
            }
            color = Color.FromArgb(colors[0], colors[1], colors[2]);
            // success is true here, because any failed parse has already returned.
            return success;
        }

        /// <summary>
        /// Gives the corner's vertex the normal and texture coordinate it names and returns the
        /// vertex index for the face. A vertex that an earlier corner gave another normal or
        /// texture coordinate is copied, so a cube's corner gets one vertex for each face normal.
        /// Vertices that no face gives one get zero.
        /// </summary>
        private static int SetCornerNormalAndUv(Mesh objMesh, int vertex, int normal, int uv, List<Vector3d> fileNormals, List<Point2f> fileUvs, Dictionary<int, Dictionary<Tuple<int, int>, int>> corners)
        {
            // An index past the end of its list becomes -1 and is ignored, for example normal
            // index 5 when only 3 normals have been read.
            normal = normal < fileNormals.Count ? normal : -1;
            uv = uv < fileUvs.Count ? uv : -1;
            var normalAndUv = Tuple.Create(normal, uv);
            // With nothing to assign, or with a vertex index outside the mesh, the index comes
            // back unchanged.
            if ((normal < 0 && uv < 0) || vertex < 0 || vertex >= objMesh.Vertices.Count)
                return vertex;
            // The first corner to reach a vertex claims it for its pair. A later corner with the
            // same pair reuses the recorded index.
            if (!corners.TryGetValue(vertex, out var given))
                corners[vertex] = given = new Dictionary<Tuple<int, int>, int>();
            else if (given.TryGetValue(normalAndUv, out var index))
                return index;
            else
            {
                // Example: in an 8-vertex mesh, a cube corner at vertex 0 shared by faces with
                // normals 1, 2 and 3 keeps vertex 0 for the first face, then gets copies 8 and 9.
                var original = vertex;
                vertex = objMesh.Vertices.Add(objMesh.Vertices[original]);
                // After Add, vertex is the old vertex count. The color is copied only when the
                // color list matched that count, so a mesh without colors stays without them.
                if (objMesh.VertexColors.Count == vertex)
                    objMesh.VertexColors.Add(objMesh.VertexColors[original]);
            }
            given[normalAndUv] = vertex;
            if (normal >= 0)
            {
                // Pads with zero normals so that SetNormal at a new index is in range. Vertices
                // that no face gives a normal keep the zero.
                while (objMesh.Normals.Count < objMesh.Vertices.Count)
                    objMesh.Normals.Add(new Vector3d(0, 0, 0));
                objMesh.Normals.SetNormal(vertex, fileNormals[normal]);
            }
            if (uv >= 0)
            {
                // Pads with (0,0) for the same reason, so a copied vertex index is always valid
                // for SetTextureCoordinate.
                while (objMesh.TextureCoordinates.Count < objMesh.Vertices.Count)
                    objMesh.TextureCoordinates.Add(0, 0);
                objMesh.TextureCoordinates.SetTextureCoordinate(vertex, fileUvs[uv]);
            }
            return vertex;
        }

        /// <summary>
        /// Loads one obj group into a rhino mesh.
        /// </summary>
        /// <param name="lineData"></param>
        /// <returns></returns>
        public Mesh Load(IEnumerable<string> lineData)
        {
            // Reads every line into one mesh with no group splitting; face indices are global
            // 1-based and shifted down by one, or negative and counted back from the last one read.
            var objMesh = new Mesh();
            // Same color rule as in LoadMultiple, but it covers the whole file because there is
            // only one mesh.
            var addColors = true;
            // Normals and texture coordinates are numbered through the whole file; the faces give
            // them to their vertices.
            var fileNormals = new List<Vector3d>();
            var fileUvs = new List<Point2f>();
            // For each vertex of the mesh, the vertex that each normal and coordinate pair uses.
            var corners = new Dictionary<int, Dictionary<Tuple<int, int>, int>>();
            foreach (var line in lineData)
            {
                var parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (parts.Length < 1)
                    continue;

                // g and o lines match no case here, so all groups end up in objMesh.
                switch (parts[0])
                {
                    case ("v"):

                        if (parts.Length < 4)
                            throw new ArgumentException("Input array for vertices must be of minimum length 4", "data");

                        double x, y, z;
                        if (!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
                            throw new ArgumentException("Could not parse X parameter as double");

                        if (!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
                            throw new ArgumentException("Could not parse Y parameter as double");

                        if (!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out z))
                            throw new ArgumentException("Could not parse Z parameter as double");

                        objMesh.Vertices.Add(new Point3d(x, y, z));

                        Color color;
                        // we need at least 7 parameters (x y z r g b), to parse colors
                        if (parts.Length >= 7 & addColors)
                        {
                            // try parsing the colors
                            if (ParseColor(parts, out color))
                                objMesh.VertexColors.Add(color);
                            else
                            {
                                // if parsing colors fails, this and all following colors are invalid
                                objMesh.VertexColors.Clear();
                                addColors = false;
                            }
                        }
                        else
                        {
                            objMesh.VertexColors.Clear();
                            addColors = false;
                        }
                        break;
                    case ("vn"):
                        if (parts.Length < 4)
                            throw new ArgumentException("Input array for vertex normals must be of minimum length 4", "data");

                        if (!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
                            throw new ArgumentException("Could not parse X parameter as double");

                        if (!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
                            throw new ArgumentException("Could not parse Y parameter as double");

                        if (!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out z))
                            throw new ArgumentException("Could not parse Z parameter as double");

                        fileNormals.Add(new Vector3d(x, y, z));
                        break;
                    case ("f"):
                        if (parts.Length < 4)
                            throw new ArgumentException("Input array for faces must be of minimum length 4", "data");

                        var indexCount = parts.Count() - 1;
                        var indices = new int[indexCount];
                        var uvs = Enumerable.Repeat(-1, indexCount).ToArray();
                        var normals = Enumerable.Repeat(-1, indexCount).ToArray();

                        for (int i = 0; i < indexCount; i++)
                        {
                            var subparts = parts[i + 1].Split(new char[] { '/' });

                            int result;
                            // Negative indices count back from objMesh.Vertices.Count, the mesh's
                            // current vertex count. Indices are not range-checked at this point.
                            if (!Int32.TryParse(subparts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                                throw new ArgumentException("Could not parse parameter as int");
                            else
                                indices[i] = result < 0 ? objMesh.Vertices.Count + result : result - 1;

                            if (subparts.Count() > 1)
                            {
                                if (Int32.TryParse(subparts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                                    uvs[i] = result < 0 ? fileUvs.Count + result : result - 1;

                                if (subparts.Count() > 2 && Int32.TryParse(subparts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                                    normals[i] = result < 0 ? fileNormals.Count + result : result - 1;
                            }
                            // Same corner handling as in LoadMultiple, so the index may change to
                            // a copy's.
                            indices[i] = SetCornerNormalAndUv(objMesh, indices[i], normals[i], uvs[i], fileNormals, fileUvs, corners);
                        }

                        // Example: a five-corner face with 0-based corners a b c d e becomes
                        // triangles (a,b,c), (a,c,d) and (a,d,e).
                        if (indexCount == 3)
                            objMesh.Faces.AddFace(indices[0], indices[1], indices[2]);
                        else if (indexCount == 4)
                            objMesh.Faces.AddFace(indices[0], indices[1], indices[2], indices[3]);
                        else
                            for (int k = 1; k < indexCount - 1; k++)
                                objMesh.Faces.AddFace(indices[0], indices[k], indices[k + 1]);
                        break;
                    case ("vt"):
                        if (parts.Length < 3)
                            throw new ArgumentException("Input array for vertex texture coordinates must be of minimum length 3", "data");

                        double u, v;
                        if (!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out u))
                            throw new ArgumentException("Could not parse U parameter as double");

                        if (!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out v))
                            throw new ArgumentException("Could not parse V parameter as double");

                        fileUvs.Add(new Point2f((float)u, (float)v));
                        break;
                    // Material lines are matched but do nothing, just like the keywords that match
                    // no case.
                    case ("usemtl"):
                    case ("mtllib"):
                        break;
                }
            }

            // Returned even when no vertices were read. There is no success flag, so bad input
            // only shows up as an exception.
            return objMesh;
        }
    }
}
