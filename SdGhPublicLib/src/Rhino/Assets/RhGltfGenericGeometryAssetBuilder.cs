using RH = Rhino.Geometry;
using SD = ElviDex.Public;
using System.Collections.Generic;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Gltf;

namespace ElviDex.Public.Rhino.Assets
{

    /// <summary>
    /// A glTF building with undefined geometry type.
    /// This class makes no distinction between:
    /// - one asset with inhomogeneous geometry types
    /// - one asset per geometry type
    /// It will discretized any undefined geometry.
    /// If you need a hierarchical glTF structure use <see cref="RhHierarchicalGltfAssetBuilder"/> instead.
    /// </summary>
    public class RhGltfGenericGeometryAssetBuilder : IRhGltfGenericGeometryAssetBuilder
    {
        /// <summary>
        /// glTF asset builder with explicitly supported geometry.
        /// </summary>
        public IRhGltfDiscreteGeometryAssetBuilder RhGltfDiscreteGeometryAssetBuilder { private get; set; }

        /// <inheritdoc />
        public bool HasGeometry => RhGltfDiscreteGeometryAssetBuilder.HasGeometry;

        /// <inheritdoc />
        public bool HasBoundingBox => RhGltfDiscreteGeometryAssetBuilder.HasBoundingBox;

        /// <inheritdoc />
        public IBoundingBox BoundingBox => RhGltfDiscreteGeometryAssetBuilder.BoundingBox;

        /// <inheritdoc />
        public bool AddGeometry(object geometry, string group, SD.Material.IMaterial material)
        {
            // Natively supported geometry is passed unchanged; anything else is discretized first,
            // preferring a mesh, then a polyline, then a point.
            if (RhGltfDiscreteGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(geometry, group, material);
            if (RhGeometryDiscretizer.TryConvertToMesh(geometry, out var mesh))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(mesh, group, material);
            if (RhGeometryDiscretizer.TryConvertToPolyline(geometry, out var polyline))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(polyline, group, material);
            if (RhGeometryDiscretizer.TryConvertToPoint(geometry, out var point))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(point, group, material);
            return false;
        }

        /// <summary>
        /// Discretizes undefined geometry if necessary/possible.
        /// </summary>
        public IRhGeometryDiscretizer RhGeometryDiscretizer { private get; set; }

        /// <inheritdoc />
        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            // The glTF version choice is passed through unchanged; this class adds no nodes of its
            // own.
            return RhGltfDiscreteGeometryAssetBuilder.CreateAsset(glTFv1);
        }

        /// <inheritdoc />
        public bool IsSupportedGeometry(object geometry)
        {
            // Kept in step with AddGeometry so every type reported here can actually be added.
            if (RhGltfDiscreteGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToMesh(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToPolyline(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToPoint(geometry))
                return true;
            return false;
        }

        /// <inheritdoc />
        public bool SetTransformationsForGroup(string group, HashSet<RH.Transform> transforms)
        {
            return RhGltfDiscreteGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
        }

        /// <inheritdoc />
        public bool MaterialIsSupportedForGeometry(object geometry)
        {
            // Any geometry that can be added takes a material and transforms, because it always
            // ends up as a mesh, polyline or point.
            return IsSupportedGeometry(geometry);
        }

        /// <inheritdoc />
        public bool TransformationIsSupportedForGeometry(object geometry)
        {
            return IsSupportedGeometry(geometry);
        }
    }
}
