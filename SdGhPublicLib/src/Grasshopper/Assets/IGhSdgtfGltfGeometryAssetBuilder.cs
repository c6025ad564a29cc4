/*
 * A disposable, bounded geometry asset builder whose AppendEmptySdgtf flag is read-only here.
 */
using System;
using ElviDex.Public.Geometry;
using ElviDex.Public.Rhino.Assets;

namespace ElviDex.Public.Grasshopper.Assets
{
  public interface IGhSdgtfGltfGeometryAssetBuilder : IRhGeometryAssetBuilderBase, IBoundingBoxable, IDisposable
  {
    bool AppendEmptySdgtf { get; }
  }
}
