/*
 * Adapts a Rhino-level geometry asset builder for Grasshopper input. Each object is unwrapped from
 * its Grasshopper goo through the injected IGhCasting, then the call is forwarded to the injected
 * Rhino builder, which holds all geometry, bounding box and group state. When unwrapping fails,
 * the call returns false without reaching the Rhino builder. Members that take no Grasshopper
 * object are passed straight through.
 */
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Assets;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.Assets
{
  /// <summary>
  /// Dependency injections via properties needed
  /// </summary>
  public class GhSdgtfGltfGeometryAssetBuilder : IGhSdgtfGltfGeometryAssetBuilder
  {
    #region IDisposable
    public void Dispose()
    {
      // The null-conditional call lets Dispose run even if no Rhino builder was injected.
      RhSdgtfGltfGeometryAssetBuilder?.Dispose();
    }
    #endregion
    #region IGeometryAssetBuilderBase
    public bool HasGeometry { get { return RhSdgtfGltfGeometryAssetBuilder.HasGeometry; } }
    public IRhSdgtfGltfGeometryAssetBuilder RhSdgtfGltfGeometryAssetBuilder { private get; set; }
    public IGhCasting GhCasting { private get; set; }
    /// <summary>
    /// The unwrapped object is what gets stored, so group and material handling are wholly those of
    /// the Rhino builder.
    /// </summary>
    public bool AddGeometry(object gh_geometry, string group, IMaterial material)
    {
      object obj = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref obj))
        return false;
      return RhSdgtfGltfGeometryAssetBuilder.AddGeometry(obj, group, material);
    }
    public IAssetGeometry CreateAsset(bool glTFv1 = true)
    {
      // The glTFv1 flag, which defaults to true, is forwarded unchanged.
      return RhSdgtfGltfGeometryAssetBuilder.CreateAsset(glTFv1);
    }
    public bool IsSupportedGeometry(object gh_geometry)
    {
      object obj = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref obj))
        return false;
      return RhSdgtfGltfGeometryAssetBuilder.IsSupportedGeometry(obj);
    }
    public bool SetTransformationsForGroup(string group, HashSet<global::Rhino.Geometry.Transform> transforms)
    {
      // Transforms are already Rhino types, so no unwrapping is needed here.
      return RhSdgtfGltfGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
    }
    #endregion
    #region IBoundingBoxable
    public bool HasBoundingBox
    {
      get { return RhSdgtfGltfGeometryAssetBuilder.HasBoundingBox; }
    }
    public IBoundingBox BoundingBox
    {
      get { return RhSdgtfGltfGeometryAssetBuilder.BoundingBox; }
    }
    #endregion

    public bool AppendEmptySdgtf { get { return RhSdgtfGltfGeometryAssetBuilder.AppendEmptySdgtf; } }

    /// <summary>
    /// Returns false both for unsupported geometry and for input that cannot be unwrapped; callers
    /// cannot tell the two apart.
    /// </summary>
    public bool MaterialIsSupportedForGeometry(object gh_geometry)
    {
      object obj = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref obj))
        return false;
      return RhSdgtfGltfGeometryAssetBuilder.MaterialIsSupportedForGeometry(obj);
    }

    public bool TransformationIsSupportedForGeometry(object gh_geometry)
    {
      object obj = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref obj))
        return false;
      return RhSdgtfGltfGeometryAssetBuilder.TransformationIsSupportedForGeometry(obj);
    }
  }
}
