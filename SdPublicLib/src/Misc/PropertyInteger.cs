/*
 * Wraps an int as a numeric property. String output uses the given culture or en-US, and other
 * targets need an exact unboxing cast in the base class.
 */
using System;
using System.Globalization;

namespace ElviDex.Public.Misc {
    internal class PropertyInteger : Property {
        public PropertyInteger(string key, int value) : base(key, value) { }

        public override PropertyType ValueType => PropertyType.Integer;
        public override bool IsNumeric => true;

        public override string ValueToString(CultureInfo cultureInfo = null) {
            if(cultureInfo == null)
                return ((int)Value).ToString(Property.CultureInfoDefault);
            return ((int)Value).ToString((IFormatProvider)cultureInfo);
        }

        /// <summary>
        /// CastTo&lt;long&gt; returns false with a target of 0, because a boxed int only unboxes to
        /// int; PropertyFactory's JSON list reader makes long properties for integers, not this
        /// type.
        /// </summary>
        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null) {
            try {
                target = default(T);
                if(typeof(T) == typeof(string)) {
                    int val = (int)Value;
                    target = (T)(object)val.ToString((IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault));
                    return true;
                }
            }
            catch {
                // nop
            }

            // The culture is not passed on; the base cast ignores it.
            return base.CastTo<T>(out target);
        }
    }
}
