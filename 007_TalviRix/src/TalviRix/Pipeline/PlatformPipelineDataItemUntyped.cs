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
	}
}
