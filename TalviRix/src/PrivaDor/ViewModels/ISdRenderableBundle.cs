using TalviRix.Models;
using System;

namespace PrivaDor.ViewModels
{
    /// <summary>
    /// Platform-neutral container for renderable geometry, represented by a SdDisplayGraphic. 
    /// Could e.g. be a wrapper for an SDK tab or contract output, containing a number of child SdRenderableBundles.
    /// </summary>
    public interface ISdRenderableBundle : IDisposable
    {
        /// <summary>
        /// Marks whether the bundle holds input or output geometry.
        /// </summary>
        TalviRix.IoType IoType { get; }

        /// <summary>
        /// Identifies the bundle; with IoType it is the key RemoveGeometry matches on.
        /// </summary>
        Guid BundleGuid { get; } 

        SdDisplayGraphic Graphic { get; }

        /// <summary>
        /// Process geometry -> visual graphic.
        /// </summary>
        void Render(object args);

        /// <summary>
        /// Number of items held by the bundle, e.g. its child bundles.
        /// </summary>
        int Count { get; }
    }
}
