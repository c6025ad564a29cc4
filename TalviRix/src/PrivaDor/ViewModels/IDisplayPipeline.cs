using ElviDex.SDK.GeometryBackend;
using TalviRix;
using TalviRix.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;

namespace PrivaDor.ViewModels
{
  /// <summary>
  /// Interface for the display pipeline that takes geometry from ElviDex responses and turns it into 3D viewport-capable geometry, and adds it to the 3D viewport.
  /// </summary>
  public interface IDisplayPipeline
  {
    /// <summary>
    /// Clear the pipeline of all geometry.
    /// </summary>
    void Clear();

    /// <summary>
    /// Convert a geometry object into an object the viewport can consume, and add it to the viewport's geometry pool.
    /// </summary>
    void AddGeometry(ISdRenderableBundle obj);

    /// <summary>
    /// Add a collection of renderable geometry bundles to the viewport (e.g. the objects in a container).
    /// </summary>
    /// <param name="objects">The collection of geometry from the ElviDex response that must be converted to renderable geometry and displayed in the pipeline.</param>
    void AddGeometry(IEnumerable<ISdRenderableBundle> objects);

    /// <summary>
    /// Takes the bundle's Guid together with its IoType, so input and output geometry sharing a
    /// Guid are addressed separately.
    /// </summary>
    void RemoveGeometry(Guid bundleGuid, IoType type);

    /// <summary>
    /// Wraps raw geometry objects into renderable bundles tagged with the given IoType and Guid,
    /// the same pair RemoveGeometry later uses to find them.
    /// </summary>
    IEnumerable<ISdRenderableBundle> CreateBundles(IEnumerable<object> geometry, IoType type, Guid guid);

    /// <summary>
    /// Open a 3dm or res file as an output.
    /// </summary>
    /// <returns>True if the operation was successful, false otherwise.</returns>
    Task<bool> OpenModelAsync(IGeometryBackendContext sessionContext);
    /// <summary>
    /// Loads geometry asynchronously from a map of string keys to string values; the returned bool
    /// reports success as OpenModelAsync does.
    /// </summary>
    Task<bool> LoadGeometryAsync(System.Collections.Generic.IDictionary<string, string> paramBody);
  }
}
