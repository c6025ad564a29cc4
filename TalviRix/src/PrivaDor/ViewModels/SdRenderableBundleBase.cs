/*
 * Abstract base for a renderable bundle: a set of distinct items of type T, an IO type, a bundle
 * GUID and a display graphic, with Render left to subclasses. Both constructors fill Collection
 * first and then call Preflight. Preflight stores the type and GUID, and when no graphic is passed
 * it builds a default one from the type.
 */
using TalviRix;
using TalviRix.Models;
using System;
using System.Collections.Generic;

namespace PrivaDor.ViewModels
{
	public abstract class SdRenderableBundleBase<T> : ISdRenderableBundle, IDisposable
	{
		#region ISdDisplayable
		public abstract void Render(object args);
		#endregion

		protected HashSet<T> Collection { get; private set; }

		public int Count
		{
			get
			{
				if (Collection == null)
				{
					return 0;
				}
				return Collection.Count;
			}
		}

		public IoType IoType { get; private set; }

		public SdDisplayGraphic Graphic { get; private set; }

		public Guid BundleGuid { get; private set; }

		public SdRenderableBundleBase(IoType type, Guid guid, IEnumerable<T> collection, SdDisplayGraphic graphic = null)
		{
			// HashSet drops duplicates, so a source of items a, b, a gives a Count of 2.
			Collection = new HashSet<T>(collection);
			Preflight(type, guid, graphic);
		}

		public SdRenderableBundleBase(IoType type, Guid guid, SdDisplayGraphic graphic = null)
		{
			Collection = new HashSet<T>();
			Preflight(type, guid, graphic);
		}

		public void Preflight(IoType type, Guid guid, SdDisplayGraphic graphic)
		{
			IoType = type;
			BundleGuid = guid;
			if (graphic != null)
			{
				Graphic = graphic;
				return;
			}
			Graphic = new SdDisplayGraphic(type);
		}

		public virtual void Add(T obj)
		{
			Collection.Add(obj);
		}

		/// <summary>
		/// Each element goes through the virtual single-item Add, so an override of Add(T) also
		/// sees bulk adds.
		/// </summary>
		public virtual void Add(IEnumerable<T> objs)
		{
			foreach (var x in objs)
				Add(x);
		}

		public virtual void Dispose()
		{
		}
	}
}
