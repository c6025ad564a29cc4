/*
 * Wraps a long as a numeric property with culture-aware text, en-US by default; PropertyFactory
 * makes it for each JSON integer within the long range.
 */
using System;
using System.Globalization;

namespace ElviDex.Public.Misc
{
	internal class PropertyLong : Property
	{
		public PropertyLong(string key, long value) : base(key, value) { }

        public override PropertyType ValueType => PropertyType.Long;
        public override bool IsNumeric => true;

        public override string ValueToString(CultureInfo cultureInfo = null) {
			if (cultureInfo == null)
                return ((long)Value).ToString(Property.CultureInfoDefault);
			return ((long)Value).ToString((IFormatProvider)cultureInfo);
		}

        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null) {
			try {
				target = default(T);
				if (typeof(T) == typeof(string)) {
					long val = (long)Value;
					target = (T)(object)val.ToString((IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault));
					return true;
				}
			}
			catch {
				// nop
			}

			// Only CastTo<long> succeeds here; CastTo<int> fails even for a small value like 5, as
			// a boxed long does not unbox to int.
			return base.CastTo<T>(out target);
		}
	}
}
