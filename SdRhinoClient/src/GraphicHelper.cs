/*
 * Extension methods turn a display graphic's colours, shine and transparency into a Rhino
 * DisplayMaterial, and give any renderable bundle a bounding box. An abstract bundle base caches
 * that box. Bundles that are not Rhino bundles get an empty box. Rhino bundles compute theirs
 * through CalculateBoundingBox only on the first request after a change, because both Add
 * overloads drop the cached value.
 */
using Rhino.Display;
using Rhino.Geometry;
using ElviDex.Common.Container.Attributes;
using PrivaDor.ViewModels;
using TalviRix;
using TalviRix.Models;
using System;

namespace SdRhinoClient
{
  /// <summary>
  /// Helper class to display elvidex bundles in Rhino
  /// This is a singleton as a singleton pipeline uses this helper
  /// </summary>
	[SingletonComponent]
	public static class GraphicHelper
	{
		public static DisplayMaterial GetDisplayMaterial(this SdDisplayGraphic graphic)
		{
			return (new DisplayMaterial(graphic.DiffuseColor,
																	graphic.SpecularColor,
																	graphic.AmbientColor,
																	graphic.EmissionColor,
																	graphic.Shine,
																	graphic.Transparency));
		}

		public static BoundingBox GetBoundingBox(this ISdRenderableBundle bundle)
		{
			// Only Rhino bundles know their geometry, so every other bundle yields
			// BoundingBox.Empty.
			if (bundle is ISdRhinoRenderableBundle)
				return ((ISdRhinoRenderableBundle)bundle).GetBoundingBox();
			return BoundingBox.Empty;
		}

	}
	public abstract class SdRhinoRenderableBundle<T> : PrivaDor.ViewModels.SdRenderableBundleBase<T>, ISdRhinoRenderableBundle
  {
		#region Public Methods

    public SdRhinoRenderableBundle(IoType type, Guid guid, System.Collections.Generic.IEnumerable<T> collection, SdDisplayGraphic graphic = null) : base(type, guid, collection, graphic)
    { }

    public SdRhinoRenderableBundle(IoType type, Guid guid, SdDisplayGraphic graphic = null) : base(type, guid, graphic)
    { }

    public override void Add(T obj)
		{
			// Cleared before adding so the next GetBoundingBox recomputes over the new contents;
			// without this the cached box would miss the added objects.
			CachedBoundingBox = null;
			base.Add(obj);
		}

		public override void Add(System.Collections.Generic.IEnumerable<T> objs)
		{
			CachedBoundingBox = null;
			base.Add(objs);
		}

    public BoundingBox GetBoundingBox()
		{
			if (CachedBoundingBox == null)
				CachedBoundingBox = CalculateBoundingBox();
			return CachedBoundingBox.Value;
		}

		#endregion

		#region Private Fields
		/// <summary>
		/// Null means never computed or made stale by an Add.
		/// </summary>
		private BoundingBox? CachedBoundingBox { get; set; } = null;
		#endregion

		#region Protected Methods
		/// <summary>
		/// Derived bundles measure their current items here; it is called only while the cache is
		/// null.
		/// </summary>
		protected abstract BoundingBox CalculateBoundingBox();
		#endregion
	}
}
