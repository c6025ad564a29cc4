/*
 * Holds a pipeline value as object and converts it to a typed item, with the same attributes, when
 * the value matches the requested type.
 */
using ElviDex.Common.Attributes;

namespace TalviRix.Pipeline
{
	/// <summary>
	/// An item whose value is held as object.
	/// </summary>
	public class PlatformPipelineDataItemUntyped : PlatformPipelineDataItemGeneric<object>, IPlatformPipelineDataItemUntyped
	{
		public PlatformPipelineDataItemUntyped(object value, ISdObjectAttributes attributes)
			: base(value, attributes)
		{
		}

		public bool TryCastTo<T>(out IPlatformPipelineDataItemGeneric<T> typedItem)
		{
			// A null value fails this test for any T, so a null item never casts.
			if (Value is T value)
			{
				typedItem = new PlatformPipelineDataItemGeneric<T>(value, Attributes);
				return true;
			}

			typedItem = null;
			return false;
		}
	}
}
