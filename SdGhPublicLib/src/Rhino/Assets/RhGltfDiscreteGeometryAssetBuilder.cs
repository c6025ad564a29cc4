/*
 * Collects Rhino meshes, polylines and points into named glTF nodes through the node builder and
 * packs them into one binary glTF asset. Each AddGeometry call first widens a running Rhino
 * bounding box, using the instance transformations the node builder holds for the group, and then
 * hands the geometry to the node builder. CreateAsset takes the nodes built so far, wraps them in
 * one parent node that rotates Z-up to Y-up, and writes glTF 1 or 2 bytes. Transformations for a
 * group have to be set before geometry is added to it, because the box is computed when the
 * geometry is added.
 */
using RH = Rhino.Geometry;
using SD = ElviDex.Public;
using SDC = ElviDex.Common;
using System.Collections.Generic;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Gltf;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Implements the <see cref="IRhGltfDiscreteGeometryAssetBuilder"/> interface.
    /// </summary>
    public class RhGltfDiscreteGeometryAssetBuilder : IRhGltfDiscreteGeometryAssetBuilder
    {
        /// <summary>
        /// Rotation about the origin that turns +Z onto +Y. It is applied only through the parent
        /// node in CreateAsset, so the reported bounding box stays in Rhino's Z-up frame.
        /// </summary>
        private readonly RH.Transform TransformZUpToYUp = RH.Transform.Rotation(new RH.Vector3d(0, 0, 1), new RH.Vector3d(0, 1, 0), new RH.Point3d(0, 0, 0));

        public RhGltfDiscreteGeometryAssetBuilder()
        {
            // Unset is not valid, so HasBoundingBox stays false until the first merge produces a
            // valid box.
            RhBoundingBox = RH.BoundingBox.Unset;
        }

        #region IRhGltfDiscreteGeometryAssetBuilder

        /// <summary>
        /// RhGLTF node builder.
        /// </summary>
        public IRhGltfNodeBuilder RhGltfNodeBuilder { private get; set; }

        /// <summary>
        /// GLTF file factory.
        /// </summary>
        public IGltfV1ComponentFactory GltfV1ComponentFactory { private get; set; }

        /// <inheritdoc />
        public bool AddGeometry(object geometry, string group, SD.Material.IMaterial material)
        {
            if (!IsSupportedGeometry(geometry))
                return false;

            // A null group is treated as the group "" for both the transformation lookup and the
            // node builder.
            if (group == null)
                group = "";

            if (geometry is RH.Mesh mesh)
            {
                MergeBoundingBoxToGroup(mesh, group);
                return RhGltfNodeBuilder.AddMeshToNamedNode(
                    mesh,
                    group,
                    material);
            }
            else if (geometry is RH.Polyline polyline)
            {
                MergeBoundingBoxToGroup(polyline, group);
                return RhGltfNodeBuilder.AddPolylineToNamedNode(
                    polyline,
                    group,
                    material);
            }
            else if (geometry is RH.Point3d point)
            {
                MergeBoundingBoxToGroup(point, group);
                return RhGltfNodeBuilder.AddPointToNamedNode(
                    point,
                    group,
                    material);
            }

            return false;
        }
        #endregion

        #region IBoundingBoxable

        private RH.BoundingBox RhBoundingBox { get; set; }

        /// <inheritdoc />
        public bool HasBoundingBox => RhBoundingBox.IsValid;

        /// <inheritdoc />
        public IBoundingBoxFactory BoundingBoxFactory { private get; set; }

        /// <summary>
        /// Unions the object's box under every instance transformation of the group and adds the
        /// result to RhBoundingBox. If the group has no transformations, the asset box is left
        /// unchanged. Example: a mesh spanning (0,0,0)-(1,1,1), with identity and a translation by
        /// (5,0,0), gives (0,0,0)-(6,1,1).
        /// </summary>
        private void MergeBoundingBoxToGroup(RH.GeometryBase obj, string group)
        {
            var instanceTransformations = RhGltfNodeBuilder.GetTransformationsForNamedNode(group);

            var boundingBox = RH.BoundingBox.Unset;
            foreach (var xform in instanceTransformations)
                boundingBox.Union(obj.GetBoundingBox(xform));

            // Union with an invalid box returns the other box, so the first valid merge simply
            // replaces Unset.
            if (boundingBox.IsValid)
                RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, boundingBox);
        }
        /// <summary>
        /// Polyline is not GeometryBase, so each transformation is applied to a duplicate and the
        /// caller's polyline is left unchanged.
        /// </summary>
        private void MergeBoundingBoxToGroup(RH.Polyline polyline, string group)
        {
            var instanceTransformations = RhGltfNodeBuilder.GetTransformationsForNamedNode(group);

            var boundingBox = RH.BoundingBox.Unset;
            foreach (var xform in instanceTransformations)
            {
                var pl = polyline.Duplicate();
                pl.Transform(xform);
                boundingBox.Union(pl.BoundingBox);
            }

            if (boundingBox.IsValid)
                RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, boundingBox);
        }
        /// <summary>
        /// Each transformation acts on a fresh copy of the point. Example: (1,2,3) under identity
        /// and a translation by (10,0,0) yields the flat box (1,2,3)-(11,2,3).
        /// </summary>
        private void MergeBoundingBoxToGroup(RH.Point3d point, string group)
        {
            var instanceTransformations = RhGltfNodeBuilder.GetTransformationsForNamedNode(group);

            var boundingBox = RH.BoundingBox.Unset;
            foreach (var xform in instanceTransformations)
            {
                var pt = new RH.Point3d(point);
                pt.Transform(xform);
                boundingBox.Union(pt);
            }

            if (boundingBox.IsValid)
                RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        /// <inheritdoc />
        public IBoundingBox BoundingBox
        {
            get
            {
                // With no valid box, the factory's parameterless box is returned instead of the
                // Unset corner values.
                if (!HasBoundingBox)
                    return BoundingBoxFactory.BoundingBox();

                return BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(),
                    RhBoundingBox.Max.ToDoubleArray());
            }
        }
        #endregion

        #region IRhGltfDiscreteGeometryAssetBuilder

        /// <summary>
        /// Asset factory.
        /// </summary>
        public IAssetTypedFactory AssetFactory { private get; set; }

        /// <summary>
        /// Asset util function.
        /// </summary>
        public SDC.Assets.IAssetUtilities AssetUtilities { private get; set; }

        /// <inheritdoc />
        public bool HasGeometry => RhGltfNodeBuilder.HasGeometry;

        /// <inheritdoc />
        /// <param name="glTFv1">if <c>false</c>, create asset with glTF V2.0 </param>
        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            // Builds the nodes from all geometry added so far; they are then placed under a single
            // parent node that carries the Z-up to Y-up rotation.
            var nodes = RhGltfNodeBuilder.CreateNodes(true, glTFv1);

            // unfortunately glTF requires Y up
            var trafoInverse = TransformZUpToYUp.ToFloatArray(false);
            // add a global parent node to transform the whole geometry
            var node = GltfV1ComponentFactory.GltfV1Node(nodes, "TransformZUpToYUp", trafoInverse);

            // create data
            var data = GltfV1ComponentFactory.GltfV1Asset(new List<IGltfV1Node> {node});

            // The glTFv1 flag picks the binary writer, and "model/gltf-binary" is passed only for
            // version 2. The bounding box handed over is the unrotated Rhino box.
            return AssetFactory.CreateAssetGeometry(glTFv1 ? data.CreateBinaryGltfV1() : data.CreateBinaryGltfV2(), BoundingBox,
                AssetUtilities.ContentTypeFromFileName("glb", glTFv1 ? null : "model/gltf-binary"), "glb");
        }
        #endregion

        #region IRhGeometryAssetBuilderBase

        /// <inheritdoc />
        public bool IsSupportedGeometry(object geometry)
        {
            // Only these three types are accepted directly, and AddGeometry relies on the same
            // checks before it dispatches.
            if (geometry is RH.Mesh)
                return true;

            if (geometry is RH.Polyline)
                return true;

            if (geometry is RH.Point3d)
                return true;

            return false;
        }

        /// <inheritdoc />
        public bool SetTransformationsForGroup(string group, HashSet<RH.Transform> transforms)
        {
            // The first set of transformations for a group wins: a second call returns false and
            // keeps the earlier set. Geometry already added to the group had its box computed
            // without the new transformations.
            if (RhGltfNodeBuilder.HasTransformationsForNamedNode(group))
                return false;

            RhGltfNodeBuilder.SetTransformationsForNamedNode(transforms, group);
            return true;
        }

        /// <inheritdoc />
        public bool MaterialIsSupportedForGeometry(object geometry)
        {
            return IsSupportedGeometry(geometry);
        }

        /// <inheritdoc />
        public bool TransformationIsSupportedForGeometry(object geometry)
        {
            return IsSupportedGeometry(geometry);
        }
        #endregion
    }
}
