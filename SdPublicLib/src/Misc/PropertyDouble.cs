/*
 * Wraps a double as a numeric property whose text follows the given culture, or en-US when none is
 * given, so 1.5 becomes "1.5" by default.
 */
using System;
using System.Globalization;

namespace ElviDex.Public.Misc
{
	internal class PropertyDouble : Property
	{
		public PropertyDouble(string key, double value) : base(key, value) { }

        public override PropertyType ValueType => PropertyType.Double;
        public override bool IsNumeric => true;

        public override string ValueToString(CultureInfo cultureInfo = null) {
			if (cultureInfo == null)
                return ((double)Value).ToString(Property.CultureInfoDefault);
			return ((double)Value).ToString((IFormatProvider)cultureInfo);
		}

        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null) {
			try {
				target = default(T);
				if (typeof(T) == typeof(string)) {
					double val = (double)Value;
					// A German culture would give "1,5" here instead; other target types fall to
					// the base cast, where only double unboxes.
					target = (T)(object)val.ToString((IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault));
					return true;
				}
			}
			catch {
				// nop
			}
			
			return base.CastTo<T>(out target);
		}
	}
}
