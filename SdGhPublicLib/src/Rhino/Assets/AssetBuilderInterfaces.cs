/*
 * Declares the Rhino asset builders. Most take geometry one item at a time into named groups or
 * nodes, each with a material, report their bounds, and write everything as one geometry asset,
 * glTF 1 by default or glTF 2 otherwise. The sdgTF builder is created for a glTF mesh builder and
 * is handed out and released through a typed factory. A converter turns Rhino objects into a
 * geometry asset under a set of export flags and collects messages in a list.
 */
using System;
using System.Collections.Generic;
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using Rhino.DocObjects;
using Rhino.Geometry;
using IMaterial = ElviDex.Public.Material.IMaterial;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Collects geometry into groups, each with its material and optional instance transforms,
    /// and writes it as one asset.
    /// </summary>
    public interface IRhGeometryAssetBuilderBase
    {
        /// <summary>
        /// Returns false for geometry the builder does not take; in the mesh builder the bounds of
        /// an added mesh use only the transforms its group has at that moment.
        /// </summary>
        bool AddGeometry(object geometry, string group, IMaterial material);
        bool IsSupportedGeometry(object geometry);
        bool MaterialIsSupportedForGeometry(object geometry);
        bool TransformationIsSupportedForGeometry(object geometry);
        /// <summary>
        /// In the mesh builder this succeeds once per group; a second call returns false and keeps
        /// the first set.
        /// </summary>
        bool SetTransformationsForGroup(string group, HashSet<Transform> transforms);
        /// <summary>
        /// Writes glTF 1 unless false is passed, which writes glTF 2.
        /// </summary>
        IAssetGeometry CreateAsset(bool glTFv1 = true);
        bool HasGeometry { get; }
    }

    public interface IRhGltfDiscreteGeometryAssetBuilder : IRhGeometryAssetBuilderBase, IBoundingBoxable
    {
    }

    public interface IRhGltfGenericGeometryAssetBuilder : IRhGeometryAssetBuilderBase, IBoundingBoxable
    {
    }

    public interface IRhGltfMeshGeometryAssetBuilder : IRhGeometryAssetBuilderBase, IBoundingBoxable
    {
    }

    public interface IRhSdgtfGltfGeometryAssetBuilder : IRhGeometryAssetBuilderBase, IBoundingBoxable, IDisposable
    {
        bool AppendEmptySdgtf { get; set; }
    }

    public interface IRhHierarchicalGltfAssetBuilder : IBoundingBoxable
    {
        /// <summary>
        /// Here the transforms arrive with each item rather than once per group.
        /// </summary>
        bool AddGeometry(object geometry, string nodeName, IMaterial material, HashSet<Transform> transformations);
        IAssetGeometry CreateAsset(bool glTFv1 = true);
    }

    /// <summary>
    /// Collects the geometry a glTF mesh builder refuses and writes it as an sdgTF block.
    /// </summary>
    public interface IRhSdgtfGeometryAssetBuilder : IBoundingBoxable
    {
        bool IsSupportedGeometry(object geometry);
        bool AddGeometry(object geometry, string group);
        bool HasGeometry { get; }
        IAsset CreateAsset();
    }

    public interface IRhSdgtfGeometryAssetBuilderTypedFactory
    {
        IRhSdgtfGeometryAssetBuilder Create(IRhGltfMeshGeometryAssetBuilder rhGltfMeshGeometryAssetBuilder);
        /// <summary>
        /// A builder obtained from Create is handed back through Release.
        /// </summary>
        void Release(IRhSdgtfGeometryAssetBuilder builder);
    }

    public interface IRhObjectToGeometryAssetConverter
    {
        IAssetGeometry CreateGeometryAssetFromRhinoObjects(List<RhinoObject> rhinoObjects, bool bExportMaterial, bool bMaterialSourceIsMaterial, bool bExportNormals, bool bExportTextureCoordinates, bool bExportVertexColors, bool bUseObjectNames, bool bUseGltfv1Extension, bool bUseGltfv2, bool bSkipPartiallySupportedObjects, ref List<string> messages);
    }
}
