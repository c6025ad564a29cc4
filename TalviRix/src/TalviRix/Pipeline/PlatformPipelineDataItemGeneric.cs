/*
 * An immutable pair of a pipeline value and its attributes; through IHyperObject the same value is
 * also exposed as an untyped Object.
 */
using System;
using ElviDex.Common.Attributes;

namespace TalviRix.Pipeline
{
	public class PlatformPipelineDataItemGeneric<T> : IPlatformPipelineDataItemGeneric<T>, IHyperObject
	{
		public PlatformPipelineDataItemGeneric(T value, ISdObjectAttributes attributes)
		{
			Value = value;
			Attributes = attributes;
		}

		public T Value { get; private set; }

		public ISdObjectAttributes Attributes { get; private set; }

		#region IHyperObject Implementation
		public object Object
		{
			// Value types are boxed here.
			get { return Value; }
		}
		#endregion
	}
}
