using System;
using System.Collections.Generic;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Gltf
{
    public interface IRhGltfNodeBuilder
    {
        bool HasGeometry { get; }
        /// <summary>
        /// material and materialHash are optional per item; CreateNodes separately takes a
        /// dictionary of materials keyed by int.
        /// </summary>
        bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material = null, int? materialHash = null);
        bool AddPolylineToNamedNode(Polyline polyline, string nodeName, IMaterial material = null, int? materialHash = null);
        bool AddPointToNamedNode(Point3d point, string nodeName, IMaterial material = null, int? materialHash = null);
        /// <summary>
        /// glTFv1 defaults to false here, but to true in IRhGltfNodeFromMeshBuilder.CreateNodes and
        /// in the asset builders.
        /// </summary>
        IEnumerable<IGltfV1Node> CreateNodes(bool sortByName, bool glTFv1 = false, Dictionary<int, IMaterial> materials = null);
        /// <summary>
        /// Transforms are kept per node name as a set, so equal transforms count once.
        /// </summary>
        void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName);
        bool HasTransformationsForNamedNode(string nodeName);
        HashSet<Transform> GetTransformationsForNamedNode(string nodeName);
    }

    public interface IRhGltfNodeBuilderTypedFactory
    {
        IRhGltfNodeBuilder Create();
        void Release(IRhGltfNodeBuilder builder);
    }

    public interface IRhGltfNodeFromMeshBuilder
    {
        bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material);
        IEnumerable<IGltfV1Node> CreateNodes(bool glTFv1 = true);
        void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName);
        bool HasTransformationsForNamedNode(string nodeName);
        HashSet<Transform> GetTransformationsForNamedNode(string nodeName);
        bool HasMeshes { get; }
    }

    public interface IRhGltfHierarchicalNodeBuilder
    {
        bool HasGeometry { get; }
        /// <summary>
        /// This builder takes transforms with every item rather than per node.
        /// </summary>
        bool AddMesh(Mesh mesh, string nodeName, IMaterial material, HashSet<Transform> transformations);
        bool AddPolyline(Polyline polyline, string nodeName, IMaterial material, HashSet<Transform> transformations);
        bool AddPoint(Point3d point, string nodeName, IMaterial material, HashSet<Transform> transformations);
        IEnumerable<IGltfV1Node> CreateNodes(bool glTFv1 = false);
    }

    public interface IRhGltfMeshPrimitiveBuilder
    {
        IGltfV1Buffer Buffer { get; set; }
        IGltfV1MeshPrimitive CreateMeshPrimitive(Mesh mesh, IGltfV1Material material, bool glTFv1 = true);
        /// <summary>
        /// Each polyline or point is paired with its own material, and one call can return several
        /// primitives.
        /// </summary>
        IEnumerable<IGltfV1MeshPrimitive> CreateLinePrimitives(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylineMaterialTuples);
        IEnumerable<IGltfV1MeshPrimitive> CreatePointPrimitives(IEnumerable<Tuple<Point3d, IGltfV1Material>> pointMaterialTuples);
    }

    public interface IRhGltfAttributeAccessorBuilder
    {
        IGltfV1Buffer Buffer { get; set; }
        /// <summary>
        /// Only the mesh form has the glTFv1 flag, which defaults to true.
        /// </summary>
        IGltfV1AttributeAccessor CreateAttributeAccessor(Mesh mesh, GltfAccessorAttributeType attributeType, bool glTFv1 = true);
        IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor(IEnumerable<Point3d> points, GltfAccessorAttributeType attributeType);
        IGltfV1AttributeAccessor CreatePositionAttributeAccessor(IEnumerable<Polyline> polylines);
        /// <summary>
        /// The positions of all polylines go into one accessor, while the indices come back as a
        /// sequence of accessors.
        /// </summary>
        IEnumerable<IGltfV1AttributeAccessor> CreateIndexAttributeAccessor(IEnumerable<Polyline> polylines);
    }
}
