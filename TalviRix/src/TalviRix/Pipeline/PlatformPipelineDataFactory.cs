/*
 * Provides a factory that creates empty typed or untyped pipeline data collections, plus the
 * generic collection they are built on. The collection wraps a list of items, each pairing a value
 * with its attributes. Add wraps the pair in an item and appends it, and enumeration walks the
 * list in insertion order. Nothing in this class assigns Structure, and its setter is private, so
 * it stays null.
 */
using ElviDex.Common.Attributes;
using System.Collections.Generic;

namespace TalviRix.Pipeline
{
	public class PlatformPipelineDataFactory : IPlatformPipelineDataFactory
	{
		public IPlatformPipelineDataCollectionGeneric<T> CreatePlatformPipelineDataCollectionGeneric<T>()
		{
			return new PlatformPipelineDataCollectionGeneric<T>();
		}

		public IPlatformPipelineDataCollectionUntyped CreatePlatformPipelineDataCollectionUntyped()
		{
			return new PlatformPipelineDataCollectionUntyped();
		}
	}

	public class PlatformPipelineDataCollectionGeneric<T> : IPlatformPipelineDataCollectionGeneric<T>
	{
		#region fields

		private IList<IPlatformPipelineDataItemGeneric<T>> _innerList;

		#endregion

		public PlatformPipelineDataCollectionGeneric()
		{
			_innerList = new List<IPlatformPipelineDataItemGeneric<T>>();
		}

		#region Properties

		/// <summary>
		/// Read-only collection of the items
		/// </summary>
		public IEnumerable<IPlatformPipelineDataItemGeneric<T>> Items
		{
			// Returns the inner list itself under an IEnumerable type, so later Adds show up in an
			// enumeration that has already been obtained.
			get { return _innerList; }
		}

		/// <summary>
		/// Structure of the data collection
		/// </summary>
		public SdStructure Structure { get; private set; }

		#endregion

		#region functions

		public void Add(T value, ISdObjectAttributes attributes)
		{
			IPlatformPipelineDataItemGeneric<T> item = new PlatformPipelineDataItemGeneric<T>(value, attributes);

			_innerList.Add(item);
		}

		#endregion

		#region IEnumerator

		public IEnumerator<IPlatformPipelineDataItemGeneric<T>> GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		/// <summary>
		/// The non-generic enumerator that IEnumerable requires hands back the same list
		/// enumerator.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		#endregion
	}
}
