/*
 * Builds one binary glTF asset from Rhino geometry placed under named nodes of a hierarchical node
 * builder, with the transformations given on each call rather than per group. AddGeometry sends
 * meshes, polylines and points straight on. Any other object goes to the discretizer, which tries
 * a mesh, then a polyline, then a point. Each add first widens a running Rhino bounding box over
 * every given transformation and then passes the geometry to the node builder. CreateAsset puts
 * all nodes under one parent that rotates Z-up to Y-up and writes glTF 1 or 2 bytes with the
 * accumulated box.
 */
using RH = Rhino.Geometry;
using SD = ElviDex.Public;
using SDC = ElviDex.Common;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Extensions;
using IAsset = ElviDex.Public.Assets.IAsset;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Gltf;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// A builder for geometry assets with a hierarchical structure.
    /// All geometry will have the same material.
    /// </summary>
    public class RhHierarchicalGltfAssetBuilder : IRhHierarchicalGltfAssetBuilder
    {
        /// <summary>
        /// Rotation about the origin that maps +Z onto +Y. It is applied only through the root
        /// node, so the bounding box stays in Rhino's Z-up frame.
        /// </summary>
        private readonly RH.Transform TransformZUpToYUp = RH.Transform.Rotation(new RH.Vector3d(0, 0, 1), new RH.Vector3d(0, 1, 0), new RH.Point3d(0, 0, 0));

        #region IRhGltfHierarchicalGeometryAssetBuilder

        /// <summary>
        /// RH geometry discretizer with geometry is converted to Mesh/Polyline.
        /// </summary>
        public IRhGeometryDiscretizer RhGeometryDiscretizer { private get; set; }

        /// <summary>
        /// Node builder.
        /// </summary>
        public SD.Rhino.Gltf.IRhGltfHierarchicalNodeBuilder RhGltfHierarchicalNodeBuilder { private get; set; }

        /// <summary>
        /// glTF asset factory.
        /// </summary>
        public IGltfV1ComponentFactory GltfV1ComponentFactory { private get; set; }

        /// <summary>
        /// Factory to create asset geometry.
        /// </summary>
        public IAssetTypedFactory AssetFactory { private get; set; }
        
        /// <summary>
        /// Asset util functions.
        /// </summary>
        public SDC.Assets.IAssetUtilities AssetUtilities { private get; set; }

        /// <summary>
        /// Bounding box factory.
        /// </summary>
        public IBoundingBoxFactory BoundingBoxFactory { private get; set; }

        /// <inheritdoc />
        public bool HasGeometry => RhGltfHierarchicalNodeBuilder.HasGeometry;
        #endregion

        #region IBoundingBoxable

        /// <summary>
        /// Starts as Unset, which is not valid, so HasBoundingBox stays false until some geometry
        /// has been merged.
        /// </summary>
        private RH.BoundingBox RhBoundingBox { get; set; } = RH.BoundingBox.Unset;

        /// <inheritdoc />
        public bool HasBoundingBox => RhBoundingBox.IsValid;

        /// <inheritdoc />
        public IBoundingBox BoundingBox => HasBoundingBox ?
            BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(), RhBoundingBox.Max.ToDoubleArray()) :
            BoundingBoxFactory.BoundingBox();
        #endregion

        #region private methods

        /// <summary>
        /// Unions the object's box under each transformation into RhBoundingBox. A null set counts
        /// as identity, so the geometry is measured where it stands, while an empty set adds
        /// nothing. Example: a mesh spanning (0,0,0)-(2,2,2) with a translation by (0,0,10)
        /// contributes (0,0,10)-(2,2,12).
        /// </summary>
        private void MergeBounding(RH.GeometryBase obj, IEnumerable<RH.Transform> transformations)
        {
            // This replacement list is local to the method; the caller still passes the original
            // null on to the node builder.
            if (transformations == null)
                transformations = new List<RH.Transform>() {RH.Transform.Identity};

            var boundingBox = RH.BoundingBox.Unset;
            foreach (var xform in transformations)
                boundingBox.Union(obj.GetBoundingBox(xform));

            // Union with an invalid box returns the other one, so the first valid merge replaces
            // Unset.
            if (boundingBox.IsValid)
                RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        /// <summary>
        /// Polyline is a list of points and not GeometryBase, so every transformation is applied to
        /// a duplicate and the caller's polyline is left as it was.
        /// </summary>
        private void MergeBounding(RH.Polyline polyline, IEnumerable<RH.Transform> transformations)
        {
            if (transformations == null)
                transformations = new List<RH.Transform>() {RH.Transform.Identity};

            var boundingBox = RH.BoundingBox.Unset;
            foreach (var xform in transformations)
            {
                var pl = polyline.Duplicate();
                pl.Transform(xform);
                boundingBox.Union(pl.BoundingBox);
            }

            if (boundingBox.IsValid)
                RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        /// <summary>
        /// Each transformation acts on a copy of the point. Example: (1,1,1) with identity and a
        /// scale by 2 about the origin gives the box (1,1,1)-(2,2,2).
        /// </summary>
        private void MergeBounding(RH.Point3d point, IEnumerable<RH.Transform> transformations)
        {
            if (transformations == null)
                transformations = new List<RH.Transform>() {RH.Transform.Identity};

            var boundingBox = RH.BoundingBox.Unset;
            foreach (var xform in transformations)
            {
                var pt = new RH.Point3d(point);
                pt.Transform(xform);
                boundingBox.Union(pt);
            }

            if (boundingBox.IsValid)
                RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        /// <summary>
        /// Each add helper merges the box first and then forwards the same arguments to the node
        /// builder, including a null transformation set.
        /// </summary>
        private bool AddMesh(RH.Mesh mesh, string nodeName, SD.Material.IMaterial material,
            HashSet<RH.Transform> transformations)
        {
            MergeBounding(mesh, transformations);
            return RhGltfHierarchicalNodeBuilder.AddMesh(mesh, nodeName, material, transformations);
        }
        private bool AddPolyline(RH.Polyline polyline, string nodeName, SD.Material.IMaterial material,
            HashSet<RH.Transform> transformations)
        {
            MergeBounding(polyline, transformations);
            return RhGltfHierarchicalNodeBuilder.AddPolyline(polyline, nodeName, material, transformations);
        }
        private bool AddPoint(RH.Point3d point, string nodeName, SD.Material.IMaterial material,
            HashSet<RH.Transform> transformations)
        {
            MergeBounding(point, transformations);
            return RhGltfHierarchicalNodeBuilder.AddPoint(point, nodeName, material, transformations);
        }
        #endregion

        #region IRhGltfHierarchicalGeometryAssetBuilder

        /// <inheritdoc />
        public bool AddGeometry(object geometry, string nodeName, SD.Material.IMaterial material,
            HashSet<RH.Transform> transformations)
        {
            // Directly supported types are checked before any conversion, so a mesh is never
            // discretized again.
            if (geometry is RH.Mesh mesh)
                return AddMesh(mesh, nodeName, material, transformations);

            if (geometry is RH.Polyline polyline)
                return AddPolyline(polyline, nodeName, material, transformations);

            if (geometry is RH.Point3d point)
                return AddPoint(point, nodeName, material, transformations);


            // The order of conversion decides the outcome: an object the discretizer can turn into
            // both a mesh and a polyline is added as a mesh. If no conversion succeeds, false is
            // returned and nothing is merged.
            if (RhGeometryDiscretizer.TryConvertToMesh(geometry, out var discretizedMesh))
                return AddMesh(discretizedMesh, nodeName, material, transformations);

            if (RhGeometryDiscretizer.TryConvertToPolyline(geometry, out var discretizedPolyline))
                return AddPolyline(discretizedPolyline, nodeName, material, transformations);

            if (RhGeometryDiscretizer.TryConvertToPoint(geometry, out var discretizedPoint))
                return AddPoint(discretizedPoint, nodeName, material, transformations);

            return false;
        }

        /// <inheritdoc />
        /// <param name="glTFv1">if <c>false</c>, create asset with glTF V2.0 </param>
        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            // Nodes are built from everything added so far, in the format chosen by glTFv1. The
            // same flag later picks the binary writer, and "model/gltf-binary" is passed only for
            // version 2.
            var nodes = RhGltfHierarchicalNodeBuilder.CreateNodes(glTFv1);

            // unfortunately glTF requires Y up
            var trafoInverse = TransformZUpToYUp.ToFloatArray(false);
            // add a global parent node to transform the whole geometry
            var node = GltfV1ComponentFactory.GltfV1Node(nodes, "TransformZUpToYUp", trafoInverse);

            // create data
            var data = GltfV1ComponentFactory.GltfV1Asset(new List<IGltfV1Node> {node});

            return AssetFactory.CreateAssetGeometry(glTFv1 ? data.CreateBinaryGltfV1() : data.CreateBinaryGltfV2(), BoundingBox,
                AssetUtilities.ContentTypeFromFileName("glb", glTFv1 ? null : "model/gltf-binary"), "glb");
        }

        /// <inheritdoc />
        public bool IsSupportedGeometry(object geometry)
        {
            // Follows the same order as AddGeometry, but uses the discretizer's CanBeConverted
            // checks instead of attempting the conversions.
            if (geometry is RH.Mesh)
                return true;

            if (geometry is RH.Polyline)
                return true;

            if (geometry is RH.Point3d)
                return true;

            if (RhGeometryDiscretizer.CanBeConvertedToMesh(geometry))
                return true;

            if (RhGeometryDiscretizer.CanBeConvertedToPolyline(geometry))
                return true;

            if (RhGeometryDiscretizer.CanBeConvertedToPoint(geometry))
                return true;

            return false;
        }
        #endregion
    }
}
