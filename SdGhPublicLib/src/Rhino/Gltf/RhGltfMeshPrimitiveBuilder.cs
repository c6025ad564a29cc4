/*
 * Builds glTF mesh primitives from Rhino meshes, polylines and points, writing accessor data
 * through AttributeAccessorBuilder into one shared buffer. Polylines and points are first split
 * into groups of at most 65535 vertices so their indices fit unsigned 16-bit values; each group
 * gets one position accessor that all of its index accessors share, giving one LINES or POINTS
 * primitive per index accessor, with materials taken from the input tuples in order. Before any
 * accessors are requested, a buffer is created through ComponentFactory if none is set and handed
 * to AttributeAccessorBuilder, so both of those properties must be assigned before any build
 * method is called. The line and point entry points collect results into lists, so the lazy
 * grouping generators run fully before they return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ElviDex.Public.Gltf;
namespace ElviDex.Public.Rhino.Gltf
{
    /// <summary>
    /// Implementation of <see cref="IRhGltfMeshPrimitiveBuilder"/> using the Rhino 3D SDK.
    /// </summary>

    public class RhGltfMeshPrimitiveBuilder : IRhGltfMeshPrimitiveBuilder
    {
        /// <summary>
        /// Maximum number of vertices per group of polylines or points.
        /// </summary>
        public static readonly int MAX_VERTEX_COUNT = 0xFFFF;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="buffer">A GLTF buffer. If not specified, a new one will
        /// be created when required.</param>
        public RhGltfMeshPrimitiveBuilder(IGltfV1Buffer buffer = null)
        {
            // May be null; the build methods then create a buffer on first use and keep it for
            // later calls.
            Buffer = buffer;
        }

        /// <inheritdoc />
        public IGltfV1ComponentFactory ComponentFactory { private get; set; }
        /// <inheritdoc />
        public IRhGltfAttributeAccessorBuilder AttributeAccessorBuilder { private get; set; }
        /// <inheritdoc />
        public IGltfV1Buffer Buffer { get; set; }

        /// <summary>
        /// Generator for grouping polylines so that each group contains not
        /// more than 65535 vertices in total.
        /// </summary>
        /// <remarks>
        /// As each group will become attribute accessors for primitives
        /// utilizing the same polyline indices buffer, all separate
        /// indices must be representable as unsigned 16bit integers --
        /// hence the maximum of 65535 vertices.
        /// </remarks>
        private IEnumerable<IEnumerable<Tuple<Polyline, IGltfV1Material>>> GroupPolylines(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylines)
        {
            // Running total of polyline points in the group being filled.
            var vertexCount = 0;
            var group = new List<Tuple<Polyline, IGltfV1Material>>();

            foreach (var tuple in polylines)
            {
                var polyline = tuple.Item1;
                var nPoints = polyline.Count;

                // A single polyline this large could never fit in any group, so grouping stops
                // with an exception.
                if (nPoints > MAX_VERTEX_COUNT)
                {
                    throw new ArgumentOutOfRangeException($"Polyline vertex count exceeds maximum: {nPoints} >= {MAX_VERTEX_COUNT}");
                }

                // Example: with 65000 points already in the group, a 600-point polyline gives
                // 65600 > 65535, so the current group is emitted and the polyline starts a new
                // one. Because no single polyline exceeds the limit, the emitted group is never
                // empty.
                if (vertexCount + nPoints > MAX_VERTEX_COUNT)
                {
                    yield return group;
                    group = new List<Tuple<Polyline, IGltfV1Material>>();
                    vertexCount = 0;
                }

                group.Add(tuple);
                vertexCount += nPoints;
            }

            // Emits the last partial group; empty input yields no groups at all.
            if (group.Count > 0)
            {
                yield return group;
            }
        }

        /// <summary>
        /// Create mesh primitives for the polylines.
        /// </summary>
        private IEnumerable<IGltfV1MeshPrimitive> CreatePolylinePrimitivesSharingVertices(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylineMaterialTuples)
        {
            // Runs once per group, but only the first call creates a buffer, so every group writes
            // into the same one.
            if (Buffer == null)
            {
                Buffer = ComponentFactory.GltfV1Buffer();
            }

            // The accessor builder must point at this buffer before the accessors below are
            // created, or their data would land elsewhere.
            AttributeAccessorBuilder.Buffer = Buffer;
            var polylines = polylineMaterialTuples.Select(t => t.Item1);
            // One position accessor covers all polylines of the group; the index accessors built
            // next refer into it.
            var positionAttribute = AttributeAccessorBuilder.CreatePositionAttributeAccessor(polylines);
            var indexAttribute = AttributeAccessorBuilder.CreateIndexAttributeAccessor(polylines);
            // The enumerator is advanced once here so that Current holds the first tuple when the
            // loop starts; each loop pass then moves it one step, pairing the nth index accessor
            // with the nth tuple's material.
            var tupleEnumerator = polylineMaterialTuples.GetEnumerator();
            tupleEnumerator.MoveNext();

            foreach (var accessorPair in indexAttribute)
            {
                var material = tupleEnumerator.Current.Item2;
                tupleEnumerator.MoveNext();

                var primitive = ComponentFactory.GltfV1MeshPrimitive(
                    material,
                    accessorPair,
                    new List<IGltfV1AttributeAccessor> { positionAttribute },
                    GltfMeshPrimitiveMode.LINES);
                yield return primitive;
            }
        }

        /// <inheritdoc />
        public IEnumerable<IGltfV1MeshPrimitive> CreateLinePrimitives(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylineMaterialTuples)
        {
            // Grouping is lazy, so an oversized polyline raises its exception only while the loop
            // below enumerates the groups.
            var groups = GroupPolylines(polylineMaterialTuples);
            var primitives = new List<IGltfV1MeshPrimitive>();

            foreach (var pair in groups)
            {
                var ps = CreatePolylinePrimitivesSharingVertices(pair);
                // AddRange drains each group's generator at once, so accessor data reaches the
                // buffer in group order before this method returns.
                primitives.AddRange(ps);
            }

            return primitives;
        }

        /// <inheritdoc />
        public IGltfV1MeshPrimitive CreateMeshPrimitive(Mesh mesh, IGltfV1Material material, bool glTFv1 = true)
        {
            if (Buffer == null)
            {
                Buffer = ComponentFactory.GltfV1Buffer();
            }

            AttributeAccessorBuilder.Buffer = Buffer;
            // Indices are requested first; if no index accessor can be made, no primitive is built
            // and null is returned.
            var indexAttribute =
                AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.INDICES, glTFv1);

            if (indexAttribute == null)
                return null;

            var attribs = new List<IGltfV1AttributeAccessor>();
            var positionAttribute =
                AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.POSITION, glTFv1);

            // Positions are likewise required; a missing position accessor also yields null.
            if (positionAttribute == null)
                return null;

            attribs.Add(positionAttribute);

            // in case of flat shading, the normals must not be specified
            if (material == null || material.Material.FlatShading == false)
            {
                // Normals are requested only when there is no material or the material is not flat
                // shaded; a null result is simply left out.
                var normalAttribute =
                    AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.NORMAL, glTFv1);
                if (normalAttribute != null)
                {
                    attribs.Add(normalAttribute);
                }
            }

            // Texture coordinates, colours and tangents are optional; each is added only when the builder
            // returns an accessor.
            var uvAttribute =
                AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.TEXCOORD, glTFv1);
            if (uvAttribute != null)
            {
                attribs.Add(uvAttribute);
            }

            var colorAttribute =
                AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.COLOR, glTFv1);
            if (colorAttribute != null)
            {
                attribs.Add(colorAttribute);
            }

            // All optional attributes follow positions and normals in the list in a fixed order:
            // texture coordinates, colours, then tangents.
            var tangentAttribute =
                AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.TANGENT_BITANGENT, glTFv1);
            if (tangentAttribute != null)
            {
                attribs.Add(tangentAttribute);
            }


            // No primitive mode is passed here, unlike the LINES and POINTS calls, so the
            // factory's default mode applies.
            return ComponentFactory.GltfV1MeshPrimitive(material, indexAttribute, attribs);
        }

        /// <summary>
        /// Each point counts as one vertex, and a group is closed as soon as it holds 65535 before
        /// the next point is added. Example: 65536 points give one group of 65535 and one group of
        /// 1.
        /// </summary>
        private IEnumerable<IEnumerable<Tuple<Point3d, IGltfV1Material>>> GroupPoints(IEnumerable<Tuple<Point3d, IGltfV1Material>> points)
        {
            var group = new List<Tuple<Point3d, IGltfV1Material>>();
            var vertexCount = 0;
            foreach (var point in points)
            {
                if (vertexCount >= MAX_VERTEX_COUNT)
                {
                    yield return group;
                    group = new List<Tuple<Point3d, IGltfV1Material>>();
                    vertexCount = 0;
                }

                group.Add(point);
                vertexCount += 1;
            }

            if (group.Count > 0)
            {
                yield return group;
            }
        }

        /// <summary>
        /// The buffer is not set up here; this method relies on CreatePointPrimitives having
        /// assigned it to the accessor builder beforehand.
        /// </summary>
        private IEnumerable<IGltfV1MeshPrimitive> CreatePointCollectionSharingVertices(IEnumerable<Tuple<Point3d, IGltfV1Material>> pointMaterialTuples)
        {
            var points = pointMaterialTuples.Select(p => p.Item1);
            var positionAccessors = this.AttributeAccessorBuilder.CreateAttributeAccessor(points, GltfAccessorAttributeType.POSITION);
            // Only the first position accessor returned is used, and it is shared by every index
            // accessor of the group.
            var positionAttribute = positionAccessors.ElementAt(0);
            var indexAccessors = this.AttributeAccessorBuilder.CreateAttributeAccessor(points, GltfAccessorAttributeType.INDICES);
            var materialEnumerator = pointMaterialTuples.GetEnumerator();
            // Positions the enumerator on the first tuple so the loop can read its material before
            // advancing, one tuple per index accessor.
            materialEnumerator.MoveNext();
            foreach (var indexAccessor in indexAccessors)
            {
                var material = materialEnumerator.Current.Item2;
                materialEnumerator.MoveNext();
                var primitive = this.ComponentFactory.GltfV1MeshPrimitive(
                    material,
                    indexAccessor,
                    new List<IGltfV1AttributeAccessor> { positionAttribute },
                    GltfMeshPrimitiveMode.POINTS);
                yield return primitive;
            }
        }

        public IEnumerable<IGltfV1MeshPrimitive> CreatePointPrimitives(IEnumerable<Tuple<Point3d, IGltfV1Material>> pointMaterialTuples)
        {
            // Unlike the line path, the buffer is prepared once here for all point groups rather
            // than once per group.
            if (this.Buffer == null)
            {
                this.Buffer = this.ComponentFactory.GltfV1Buffer();
            }

            this.AttributeAccessorBuilder.Buffer = this.Buffer;
            var groups = this.GroupPoints(pointMaterialTuples);
            var primitives = new List<IGltfV1MeshPrimitive>();

            // Each group gets its own shared position accessor, and its primitives are appended in
            // group order.
            foreach (var pair in groups)
            {
                var shared = this.CreatePointCollectionSharingVertices(pair);
                primitives.AddRange(shared);
            }

            return primitives;
        }
    }
}
