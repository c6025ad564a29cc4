/*
 * Turns Rhino meshes, point lists and polylines into glTF attribute accessors whose data lives in
 * one shared binary buffer. Each builder packs its values into a byte array, pads the buffer to a
 * 4-byte boundary, and appends the bytes. It then wraps that range in a buffer view and describes
 * it with an accessor, both made by ComponentFactory. The public methods create the buffer through
 * the factory when none is set, while the private builders expect it to exist; ComponentFactory
 * must be assigned before any call. Every call appends, so the order of calls decides where each
 * block sits, and indices are 16-bit, so vertex counts are checked against MAX_VERTEX_COUNT.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

using ElviDex.Public.Extensions;
using ElviDex.Public.Gltf;

namespace ElviDex.Public.Rhino.Gltf
{
    /// <summary>
    /// Every build method appends to the same Buffer, so one instance can collect the position,
    /// normal, texture, color and index data of several objects into a single binary block.
    /// </summary>
    public class RhGltfAttributeAccessorBuilder : IRhGltfAttributeAccessorBuilder
    {
        /// <summary>
        /// 65535 is the largest value a ushort holds. Every index here is written as a 16-bit
        /// UNSIGNED_SHORT, so no vertex may be numbered above it.
        /// </summary>
        public static readonly int MAX_VERTEX_COUNT = 0xFFFF;

        /// <summary>
        /// The buffer may be left null; the public Create methods then make one through
        /// ComponentFactory on first use.
        /// </summary>
        public RhGltfAttributeAccessorBuilder(IGltfV1Buffer buffer = null)
        {
            Buffer = buffer;
        }

        /// <summary>
        /// Only settable from outside. It must be assigned before any Create call, because every
        /// builder calls it with no null check.
        /// </summary>
        public IGltfV1ComponentFactory ComponentFactory { private get; set; }
        /// <summary>
        /// Receives the bytes of every accessor built here; offsets returned by Append are what the
        /// buffer views point at.
        /// </summary>
        public IGltfV1Buffer Buffer { get; set; }


        #region indices
        /// <summary>
        /// Writes the indices 0..ptCount-1 once into one shared buffer view and returns one
        /// single-element accessor per point. Example: ptCount 3 gives 6 bytes and accessors at
        /// byte offsets 0, 2 and 4, each with count 1. With ptCount 0 an empty block is appended
        /// and an empty list returned.
        /// </summary>
        IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor_POINTINDICES(int ptCount)
        {
            // At most 65535 points are allowed, so the highest index written is 65534 and the
            // ushort casts below cannot wrap.
            if (ptCount > MAX_VERTEX_COUNT)
                throw new ArgumentOutOfRangeException("Maximum number of points exceeded: "+ptCount+" > "+MAX_VERTEX_COUNT);
            ushort[] indices = Enumerable.Range(0, ptCount).Select(num => ((ushort)num)).ToArray();
            var indexbufferview = CreateIndexBufferView(indices);
            uint numberOfElementsPerVertex = 1u;
            int indexElementByteSize = 2;

            List<IGltfV1AttributeAccessor> pointIndices = new List<IGltfV1AttributeAccessor>();
            for (int i = 0; i < ptCount; i++)
            {
                // Each index takes 2 bytes, so accessor i starts 2*i bytes into the view.
                long indexByteOffset = i * indexElementByteSize;
                var pointIndexAccessor =
                    ComponentFactory.GltfV1AttributeAccessor(indexbufferview, indexByteOffset,
                        indexElementByteSize == 2 ? GltfAccessorComponentType.UNSIGNED_SHORT : GltfAccessorComponentType.UNSIGNED_INT, numberOfElementsPerVertex,
                        GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES, null, null);
                pointIndices.Add(pointIndexAccessor);
            }

            return pointIndices;
        }
        /// <summary>
        /// Shared by the point and polyline index builders: copies the ushort values into raw
        /// bytes, appends them to Buffer and returns an ELEMENT_ARRAY_BUFFER view over exactly that
        /// range.
        /// </summary>
        private IGltfV1BufferView CreateIndexBufferView(ushort[] indices)
        {
            int indicesCount = indices.Length;
            int indicesByteSize = 2 * indicesCount;
            var indiceBytes = new byte[indicesByteSize];
            // BlockCopy counts bytes, not elements, hence 2 * indicesCount.
            System.Buffer.BlockCopy(indices, 0, indiceBytes, 0, indicesByteSize);

            #region append points buffer to glbBinary buffer; get buffer view
            // Padding happens before the append, so the returned offset, and with it the view
            // start, lands on a 4-byte boundary even after an index block of odd ushort count
            // (e.g. 6 bytes are followed by 2 fill bytes).
            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long indicesBufferByteOffset = Buffer.Append(indiceBytes, 0, indicesByteSize);
            return ComponentFactory.GltfV1BufferView(Buffer, indicesBufferByteOffset, indicesByteSize, GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER);
            #endregion
        }
        #endregion indices
        #region polyline indices

        /// <summary>
        /// Builds line-segment indices for all polylines into one buffer view and returns one
        /// accessor per polyline. Vertices are numbered in the concatenated order that
        /// CreatePositionAttributeAccessor writes them, so the two must be given the same polylines
        /// in the same order. Example: polylines of 3 and 2 points give indices [0,1,1,2,3,4],
        /// offsets [0,4], and accessors at bytes 0 (count 4) and 8 (count 2).
        /// </summary>
        public IEnumerable<IGltfV1AttributeAccessor> CreateIndexAttributeAccessor(IEnumerable<Polyline> polylines)
        {
            if(Buffer == null)
            {
                Buffer = ComponentFactory.GltfV1Buffer();
            }

            List<ushort> indices = new List<ushort>();
            List<int> indexOffsets = new List<int>();
            int indexCount = 0;
            // The sequence is walked twice, here and in the accessor loop, so it must yield the
            // same polylines in the same order both times.
            foreach(var polyline in polylines)
            {
                // Records where this polyline's pairs begin, counted in index elements, for the
                // second pass.
                indexOffsets.Add(indices.Count);

                int limit = polyline.Count-1;
                for (int i = 0; i < limit; i++)
                {
                    int a = indexCount;
                    int b = indexCount + 1;

                    // b is the higher index of the pair; allowing it up to 65535 matches the
                    // position builder, which accepts up to 65536 vertices.
                    if (b > MAX_VERTEX_COUNT)
                        throw new ArgumentOutOfRangeException("Maximum number of polyline vertices (" + MAX_VERTEX_COUNT + ") exceeded");

                    indices.Add((ushort)a);
                    indices.Add((ushort)b);
                    indexCount++;
                }
                // The inner loop advances once per segment, n-1 times for n vertices; this extra
                // step moves past the polyline's last vertex so the next polyline starts at its
                // own first vertex.
                indexCount++; //Add an index for eachh Polyline.
            }

            uint numberOfElementsPerVertex = 1u;
            int indexElementByteSize = 2;

            var indexbufferview = CreateIndexBufferView(indices.ToArray());

            List<IGltfV1AttributeAccessor> indexAccessor = new List<IGltfV1AttributeAccessor>();

            // The offsets were recorded in the same order as this loop visits polylines; the first
            // MoveNext positions the enumerator on the first offset.
            IEnumerator<int> iterator = indexOffsets.GetEnumerator();
            iterator.MoveNext();

            foreach (var polyline in polylines)
            {
                var indexOffset = iterator.Current;
                iterator.MoveNext();

                // Two indices per segment, so a polyline of n vertices covers 2(n-1) elements.
                var count = ((polyline.Count-1) * 2);

                long indexByteOffset = indexOffset * indexElementByteSize;
                var index =
                ComponentFactory.GltfV1AttributeAccessor(indexbufferview, indexByteOffset,
                    indexElementByteSize == 2 ? GltfAccessorComponentType.UNSIGNED_SHORT : GltfAccessorComponentType.UNSIGNED_INT, (uint)count,
                    GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES, null, null);
                indexAccessor.Add(index);
            }

            return indexAccessor;
        }
        #endregion

        #region position
        /// <summary>
        /// Packs each point as three floats, appends them as one ARRAY_BUFFER view and returns a
        /// single VEC3 accessor with min/max bounds from the points' bounding box. Coordinates are
        /// narrowed from double to float.
        /// </summary>
        IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor_POSITION(IEnumerable<Point3d> points)
        {
            // Count() walks the sequence once and the foreach below walks it again.
            int pointCount = points.Count();
            if (pointCount > MAX_VERTEX_COUNT)
                throw new ArgumentOutOfRangeException("Maximum number of points exceeded: "+pointCount+" > "+MAX_VERTEX_COUNT);

            float[] posFloats = new float[pointCount * 3];

            // Starts Unset and is grown by every point; its corners become the accessor's min and
            // max.
            var bbox = BoundingBox.Unset;
            int i = 0;
            foreach (var pt in points)
            {
                bbox.Union(pt);
                posFloats[(i * 3)] = (float)pt.X;
                posFloats[(i * 3) + 1] = (float)pt.Y;
                posFloats[(i * 3) + 2] = (float)pt.Z;
                i++;
            }

            #region generate attributes accessor for point attributes
            // 4 bytes per float times 3 floats per point; e.g. 10 points give 120 bytes.
            int posComponentSize = pointCount * 4 * 3;
            var posBytes = new byte[posComponentSize];
            System.Buffer.BlockCopy(posFloats, 0, posBytes, 0, posComponentSize);

            #region append points buffer to glbBinary buffer; get buffer view
            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long posBufferByteOffset = Buffer.Append(posBytes, 0, posComponentSize);
            IGltfV1BufferView posBufferView =
                ComponentFactory.GltfV1BufferView(Buffer, posBufferByteOffset, posComponentSize, GltfBufferViewTarget.ARRAY_BUFFER);
            #endregion

            #region gather in attribute accessor 
            // component triplet float bounds
            var posBoundsMin = bbox.Min.ToFloatArray();
            var posBoundsMax = bbox.Max.ToFloatArray();

            // The view starts exactly at the position data, so the accessor's byte offset is 0.
            var posAccessor = ComponentFactory.GltfV1AttributeAccessor(posBufferView,
                0, GltfAccessorComponentType.FLOAT,
                (uint)pointCount, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION, posBoundsMin, posBoundsMax,
                null);

            #endregion

            #endregion generate attributes accessor for point attributes

            // Wrapped in a list only to fit the IEnumerable return of the point-list entry point.
            return new List<IGltfV1AttributeAccessor>() { posAccessor };
        }



        /// <summary>
        /// Writes the vertices of all polylines, one after another, into one VEC3 position
        /// accessor. This is the vertex order that CreateIndexAttributeAccessor refers to, so both
        /// must receive the same polylines.
        /// </summary>
        public IGltfV1AttributeAccessor CreatePositionAttributeAccessor(
            IEnumerable<Polyline> polylines)
        {
            if (Buffer == null)
            {
                Buffer = ComponentFactory.GltfV1Buffer();
            }


            List<float> tempFloats = new List<float>();

            var bbox = BoundingBox.Unset;
            int pointCount = 0;
            foreach (var polyline in polylines)
            {
                for (int i = 0; i < polyline.Count; i++)
                {
                    // The post-increment compares the count before this vertex, so up to 65536
                    // vertices pass and the 65537th throws; the highest vertex then has index
                    // 65535, which still fits a ushort.
                    if(pointCount++ > MAX_VERTEX_COUNT)
                        throw new ArgumentOutOfRangeException("Maximum number of polyline vertices (" + MAX_VERTEX_COUNT + ") exceeded");

                    var pt = polyline[i];

                    bbox.Union(pt);
                    tempFloats.Add((float)pt.X);
                    tempFloats.Add((float)pt.Y);
                    tempFloats.Add((float)pt.Z);
                }
            }

            float[] posFloats = tempFloats.ToArray();

            #region generate attributes accessor for point attributes
            // pointCount went up once per written vertex, so this equals the byte length of the
            // float list.
            int posComponentSize = pointCount * 4 * 3;
            var posBytes = new byte[posComponentSize];
            System.Buffer.BlockCopy(posFloats, 0, posBytes, 0, posComponentSize);

            #region append points buffer to glbBinary buffer; get buffer view
            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long posBufferByteOffset = Buffer.Append(posBytes, 0, posComponentSize);
            IGltfV1BufferView posBufferView =
                ComponentFactory.GltfV1BufferView(Buffer, posBufferByteOffset, posComponentSize, GltfBufferViewTarget.ARRAY_BUFFER);
            #endregion

            #region gather in attribute accessor 
            // component triplet float bounds
            var posBoundsMin = bbox.Min.ToFloatArray();
            var posBoundsMax = bbox.Max.ToFloatArray();

            var posAccessor = ComponentFactory.GltfV1AttributeAccessor(posBufferView,
                0, GltfAccessorComponentType.FLOAT,
                (uint)pointCount, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION, posBoundsMin, posBoundsMax,
                null);
            #endregion

            #endregion generate attributes accessor for point attributes

            return posAccessor;
        }


        /// <summary>
        /// Takes the vertex floats straight from the mesh (three per vertex) and the bounds from
        /// mesh.GetBoundingBox(true). The caller, CreateAttributeAccessor, makes sure Buffer is
        /// set.
        /// </summary>
        IGltfV1AttributeAccessor CreateAttributeAccessor_POSITION(Mesh mesh)
        {
            var floats = mesh.Vertices.ToFloatArray();
            int vertexCount = mesh.Vertices.Count;
            // 12 bytes per vertex; e.g. a 4-vertex quad gives 48 bytes.
            int componentSize = vertexCount * 4 * 3;
            var bytes = new byte[componentSize];
            System.Buffer.BlockCopy(floats, 0, bytes, 0, componentSize);

            var bbox = mesh.GetBoundingBox(true);

            #region append vertices buffer to glbBinary buffer; get buffer view
            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long vertexBufferByteOffset = Buffer.Append(bytes, 0, componentSize);
            IGltfV1BufferView vertexBufferView =
                ComponentFactory.GltfV1BufferView(Buffer, vertexBufferByteOffset, componentSize, GltfBufferViewTarget.ARRAY_BUFFER);
            #endregion

            #region gather in attribute accessor 
            // component triplet float bounds
            var posBoundsMin = bbox.Min.ToFloatArray();
            var posBoundsMax = bbox.Max.ToFloatArray();

            return ComponentFactory.GltfV1AttributeAccessor(vertexBufferView,
                  0, GltfAccessorComponentType.FLOAT,
                  (uint)vertexCount, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION, posBoundsMin, posBoundsMax,
                  null);
            #endregion
        }
        #region normals
        /// <summary>
        /// Returns null when the mesh has no normal list or usable normals cannot be obtained. Bad
        /// normals are recomputed on the passed mesh itself, so the caller's mesh is changed.
        /// Normals get no min/max bounds.
        /// </summary>
        IGltfV1AttributeAccessor CreateAttributeAccessor_NORMAL(Mesh mesh)
        {
            if (mesh.Normals == null)
                return null;

            bool computeNormals = false;
            #region check normals for sanity
            // single unitized normal vector
            if (mesh.Vertices.Count != mesh.Normals.Count)
            {
                computeNormals = true;
            }
            else
            {
                // Only up to the first 10 normals are sampled: a mesh with 4 normals tests 4, one
                // with 500 tests 10.
                int numTest = Math.Min(10, mesh.Normals.Count);
                for (int i = 0; i < numTest; i++)
                {
                    var zeroVector = new Vector3f(0, 0, 0);
                    // A normal within 0.001 of the zero vector cannot give a direction, which
                    // triggers recomputation.
                    if (mesh.Normals[i].EpsilonEquals(zeroVector, 0.001f))
                    {
                        computeNormals = true; break;
                    }
                }
            }

            if (computeNormals)
            {
                if (!mesh.Normals.ComputeNormals())
                    return null;

                // After recomputation the counts must still match, or the accessor would not line
                // up with the positions.
                if (mesh.Vertices.Count != mesh.Normals.Count) return null;
            }
            #endregion check normals for sanity


            #region generate attributes accessor for normal attributes

            int normalCount = mesh.Normals.Count;

            var floats = new float[3 * normalCount];
            for (int i = 0; i < normalCount; i++)
            {
                //convert rhino to s geometry
                Vector3f normal = mesh.Normals[i];

                floats[(3 * i) + 0] = normal.X;
                floats[(3 * i) + 1] = normal.Y;
                floats[(3 * i) + 2] = normal.Z;
            }

            // 3 floats of 4 bytes per normal.
            int componentSize = normalCount * 4 * 3;
            var bytes = new byte[componentSize];
            System.Buffer.BlockCopy(floats, 0, bytes, 0, componentSize);

            #region append normal vertices buffer to glbBinary buffer; get buffer view
            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long normalBufferByteOffset = Buffer.Append(bytes, 0, componentSize);
            IGltfV1BufferView bufferView =
                ComponentFactory.GltfV1BufferView(Buffer, normalBufferByteOffset, componentSize, GltfBufferViewTarget.ARRAY_BUFFER);
            #endregion

            return ComponentFactory.GltfV1AttributeAccessor(bufferView,
                    0, GltfAccessorComponentType.FLOAT,
                    (uint)normalCount, GltfAccessorType.VEC3, GltfAccessorAttributeType.NORMAL, null, null,
                    null);

            #endregion generate attributes accessor for normal attributes
        }
        #endregion normals
        #region texCoord
        /// <summary>
        /// Returns null unless there is exactly one coordinate pair per vertex. With glTFv1 false
        /// the V value is flipped to 1 - V, e.g. 0.25 becomes 0.75; with true it is written
        /// unchanged.
        /// </summary>
        IGltfV1AttributeAccessor CreateAttributeAccessor_TEXCOORD(Mesh mesh, bool glTFv1 = true)
        {
            var textures = mesh.TextureCoordinates;
            // no texture coords
            if (textures == null || textures.Count != mesh.Vertices.Count)
                return null;

            int textureCount = mesh.Vertices.Count;
            var floats = new float[2 * textureCount];
            for (int i = 0; i < textureCount; ++i)
            {
                var texture = textures[i];
                floats[(2 * i) + 0] = texture.X;
                floats[(2 * i) + 1] = (float)(glTFv1 ? texture.Y : (1.0 - texture.Y));
            }

            // 2 floats of 4 bytes per vertex; e.g. 3 vertices give 24 bytes.
            int byteSize = textureCount * 4 * 2;
            var bytes = new byte[byteSize];
            System.Buffer.BlockCopy(floats, 0, bytes, 0, byteSize);

            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long textureBufferByteOffset = Buffer.Append(bytes, 0, byteSize);
            IGltfV1BufferView textureBufferView =
                ComponentFactory.GltfV1BufferView(Buffer, textureBufferByteOffset, byteSize, GltfBufferViewTarget.ARRAY_BUFFER);

            return
                ComponentFactory.GltfV1AttributeAccessor(textureBufferView,
                    0, GltfAccessorComponentType.FLOAT,
                      (uint)textureCount, GltfAccessorType.VEC2, GltfAccessorAttributeType.TEXCOORD, null, null,
                    null);
        }
        #endregion texCoord

        #region color
        /// <summary>
        /// Packs one RGBA byte quadruple per vertex as an UNSIGNED_BYTE VEC4 accessor. It returns
        /// null when the mesh has no colors or their count differs from the vertex count.
        /// </summary>
        IGltfV1AttributeAccessor CreateAttributeAccessor_COLOR(Mesh mesh)
        {
            var colors = mesh.VertexColors;
            // no vertex colors
            if (colors == null || colors.Count != mesh.Vertices.Count)
                return null;

            int colorCount = mesh.Vertices.Count;
            // 4 bytes per vertex, so the block is already a multiple of 4; e.g. 3 vertices give 12
            // bytes.
            int byteSize = colorCount * sizeof(Byte) * 4;
            
            var colorBytes = new byte[byteSize];
            for (int i = 0; i < colorCount; i++)
            {
                colorBytes[(4 * i) + 0] = colors[i].R;
                colorBytes[(4 * i) + 1] = colors[i].G;
                colorBytes[(4 * i) + 2] = colors[i].B;
                colorBytes[(4 * i) + 3] = colors[i].A;
            }

            #region append color buffer to glbBinary buffer; get buffer view
            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long colorBufferByteOffset = Buffer.Append(colorBytes, 0, byteSize);
            IGltfV1BufferView colorBufferView =
                ComponentFactory.GltfV1BufferView(Buffer, colorBufferByteOffset, byteSize, GltfBufferViewTarget.ARRAY_BUFFER);
            #endregion


            // Unlike the other accessors built here, this one passes true as the final argument
            // instead of null.
            return
                ComponentFactory.GltfV1AttributeAccessor(colorBufferView,
                    0, GltfAccessorComponentType.UNSIGNED_BYTE,
                      (uint)colorCount, GltfAccessorType.VEC4, GltfAccessorAttributeType.COLOR, null, null,
                    true);
        }
        #endregion color

        #region index
        /// <summary>
        /// Writes the mesh faces as 16-bit triangle indices in one ELEMENT_ARRAY_BUFFER view and
        /// returns one SCALAR accessor over all of them. It throws when the vertex count exceeds
        /// 65535 and returns null when the index list does not split into triples.
        /// </summary>
        IGltfV1AttributeAccessor CreateAttributeAccessor_FACES(Mesh mesh)
        {
            if(mesh.Vertices.Count > MAX_VERTEX_COUNT)
             throw new ArgumentOutOfRangeException("Maximum number of mesh vertices exceeded: "+mesh.Vertices.Count+" > "+MAX_VERTEX_COUNT);

            // Passing true asks RhinoCommon for the faces as triangles, so a quad contributes two
            // triangles (six indices).
            int[] indices = mesh.Faces.ToIntArray(true);
            if (indices.Length % 3 != 0) return null;
            int indicesCount = indices.Length;
            int indexElementByteSize = 2;
            // With 2 bytes per index, two triangles (six indices) take 12 bytes.
            int indicesByteSize = indexElementByteSize * indicesCount;
            var indiceBytes = new byte[indicesByteSize];
            // The element size is fixed at 2, so the ushort conversion branch is the one taken;
            // the vertex check above keeps every index within ushort range.
            if (indexElementByteSize == 4)
                System.Buffer.BlockCopy(indices, 0, indiceBytes, 0, indicesByteSize);
            else // currently only 16-bit indices supported.
                System.Buffer.BlockCopy(Array.ConvertAll<int, ushort>(indices, b => (ushort)b), 0, indiceBytes, 0, indicesByteSize);

            #region append points buffer to glbBinary buffer; get buffer view
            Buffer.FillToMultipleBytes(4); // for attribute the fill bytes is 4.
            long indicesBufferByteOffset = Buffer.Append(indiceBytes, 0, indicesByteSize);
            var indicesBufferView = ComponentFactory.GltfV1BufferView(Buffer, indicesBufferByteOffset, indicesByteSize, GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER);
            #endregion

            return
                ComponentFactory.GltfV1AttributeAccessor(indicesBufferView,
                    0, indexElementByteSize == 2 ? GltfAccessorComponentType.UNSIGNED_SHORT : GltfAccessorComponentType.UNSIGNED_INT,
                      (uint)indicesCount, GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES, null, null,
                    null);


        }
        #endregion index

        /// <param name="glTFv1">set to false in tests for compatibility to three.gltf-viewer, set to true for compatibility to three.js and babylon.js</param>
        public IGltfV1AttributeAccessor CreateAttributeAccessor(Mesh mesh, GltfAccessorAttributeType attributeType, bool glTFv1 = true)
        {
            // Dispatches on attributeType after making sure a shared buffer exists. Types not
            // listed return null, and builders that find no usable data also return null. Each
            // call appends its block, so calling POSITION, NORMAL and INDICES in turn stores them
            // in that order.
            if (Buffer == null)
            {
                Buffer = ComponentFactory.GltfV1Buffer();
            }

            IGltfV1AttributeAccessor attrAccessor = null;
            switch (attributeType)
            {
                case GltfAccessorAttributeType.POSITION:
                    attrAccessor = CreateAttributeAccessor_POSITION(mesh);
                    break;
                case GltfAccessorAttributeType.NORMAL:
                    attrAccessor = CreateAttributeAccessor_NORMAL(mesh);
                    break;
                case GltfAccessorAttributeType.TEXCOORD:
                    attrAccessor = CreateAttributeAccessor_TEXCOORD(mesh, glTFv1);
                    break;
                case GltfAccessorAttributeType.COLOR:
                    attrAccessor = CreateAttributeAccessor_COLOR(mesh);
                    break;
                case GltfAccessorAttributeType.INDICES:
                    attrAccessor = CreateAttributeAccessor_FACES(mesh);
                    break;
            }
            return attrAccessor;
        }

        /// <summary>
        /// Supports only POSITION and INDICES for point lists; NORMAL, TEXCOORD and COLOR throw,
        /// and any other type returns null.
        /// </summary>
        public IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor(IEnumerable<Point3d> points, GltfAccessorAttributeType attributeType)
        {
            if (Buffer == null)
            {
                Buffer = ComponentFactory.GltfV1Buffer();
            }

            IEnumerable<IGltfV1AttributeAccessor> attrAccessor = null;
            switch (attributeType)
            {
                case GltfAccessorAttributeType.POSITION:
                    attrAccessor = CreateAttributeAccessor_POSITION(points);
                    break;
                case GltfAccessorAttributeType.INDICES:
                    // The point sequence is counted here, so INDICES relies only on its length,
                    // not on the coordinates.
                    attrAccessor = CreateAttributeAccessor_POINTINDICES(points.Count());
                    break;
                case GltfAccessorAttributeType.NORMAL:
                case GltfAccessorAttributeType.TEXCOORD:
                case GltfAccessorAttributeType.COLOR:
                    throw new NotSupportedException();
            }
            return attrAccessor;
        }

        #endregion index
    }
}
