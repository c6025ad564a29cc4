/*
 * An object-typed pipeline collection that can be converted into a typed collection of T when
 * every item's value is a T, keeping each item's attributes.
 */
using ElviDex.Common.Attributes;

namespace TalviRix.Pipeline
{
	public class PlatformPipelineDataCollectionUntyped : PlatformPipelineDataCollectionGeneric<object>, IPlatformPipelineDataCollectionUntyped
	{
		public bool TryCastTo<T>(out IPlatformPipelineDataCollectionGeneric<T> typedCollection)
		{
			var collection = new PlatformPipelineDataCollectionGeneric<T>();
			foreach (var item in Items)
			{
				// A null value fails the `is T` test, so one null item makes the whole cast fail.
				if (!(item.Value is T value))
				{
					typedCollection = null;
					return false;
				}
				collection.Add(value, item.Attributes);
			}

			typedCollection = collection;
			return true;
		}
	}
}
