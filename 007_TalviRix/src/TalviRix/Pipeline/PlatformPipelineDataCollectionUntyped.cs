using ElviDex.Common.Attributes;

namespace TalviRix.Pipeline
{
	/// <summary>
	/// A typed collection of object, for data whose type is known only at run time.
	/// </summary>
	public class PlatformPipelineDataCollectionUntyped : PlatformPipelineDataCollectionGeneric<object>, IPlatformPipelineDataCollectionUntyped
	{
	}
}
