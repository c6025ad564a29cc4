using RH = Rhino.Geometry;
using SD = ElviDex.Public;
using SDC = ElviDex.Common;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Gltf;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// A glTF builder that takes meshes only; they are collected per group and material by the
    /// node-from-mesh builder.
    /// </summary>
    public class RhGltfMeshGeometryAssetBuilder : IRhGltfMeshGeometryAssetBuilder
    {
        public IRhGltfNodeFromMeshBuilder RhGltfNodeFromMeshBuilder { private get; set; }

        public IGltfV1ComponentFactory GltfV1ComponentFactory { private get; set; }

        public IAssetTypedFactory AssetFactory { private get; set; }

        public SDC.Assets.IAssetUtilities AssetUtilities { private get; set; }

        public IBoundingBoxFactory BoundingBoxFactory { private get; set; }

        private RH.BoundingBox RhBoundingBox { get; set; } = RH.BoundingBox.Unset;

        /// <inheritdoc />
        public bool HasBoundingBox => RhBoundingBox.IsValid;

        /// <inheritdoc />
        public IBoundingBox BoundingBox => HasBoundingBox ?
            BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(), RhBoundingBox.Max.ToDoubleArray()) :
            BoundingBoxFactory.BoundingBox();

        /// <inheritdoc />
        public bool HasGeometry => RhGltfNodeFromMeshBuilder.HasMeshes;

        /// <inheritdoc />
        public bool AddGeometry(object geometry, string group, SD.Material.IMaterial material)
        {
            if (!(geometry is RH.Mesh mesh))
                return false;

            group = group ?? "";
            // As in the discrete builder, the bounds use the group's transforms as they are now.
            var boundingBox = RH.BoundingBox.Unset;
            foreach (var xform in RhGltfNodeFromMeshBuilder.GetTransformationsForNamedNode(group))
                boundingBox.Union(mesh.GetBoundingBox(xform));
            if (boundingBox.IsValid)
                RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, boundingBox);

            return RhGltfNodeFromMeshBuilder.AddMeshToNamedNode(mesh, group, material);
        }

        /// <inheritdoc />
        public bool IsSupportedGeometry(object geometry)
        {
            return geometry is RH.Mesh;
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

        /// <inheritdoc />
        public bool SetTransformationsForGroup(string group, HashSet<RH.Transform> transforms)
        {
            // Once per group, as in the discrete builder.
            if (RhGltfNodeFromMeshBuilder.HasTransformationsForNamedNode(group))
                return false;

            RhGltfNodeFromMeshBuilder.SetTransformationsForNamedNode(transforms, group);
            return true;
        }

        /// <inheritdoc />
        /// <param name="glTFv1">if <c>false</c>, create asset with glTF V2.0; the node builder then turns Z up into Y up</param>
        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            var data = GltfV1ComponentFactory.GltfV1Asset(RhGltfNodeFromMeshBuilder.CreateNodes(glTFv1).ToList());
            return AssetFactory.CreateAssetGeometry(glTFv1 ? data.CreateBinaryGltfV1() : data.CreateBinaryGltfV2(), BoundingBox,
                AssetUtilities.ContentTypeFromFileName("glb", glTFv1 ? null : "model/gltf-binary"), "glb");
        }
    }
}
