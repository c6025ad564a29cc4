/*
 * A string property that can parse its text into bool, int, long, float or double. It uses the
 * given culture, or en-US by default.
 */
using System;
using System.Globalization;

namespace ElviDex.Public.Misc {
    internal class PropertyString : Property {
        public PropertyString(string key, string value) : base(key, value) { }

        public override PropertyType ValueType => PropertyType.String;
        public override bool IsNumeric => false;

        public override string ValueToString(CultureInfo cultureInfo = null) {
            return (string)Value;
        }

        /// <summary>
        /// The requested type is detected from default(T): for value types it boxes to a matching
        /// type, while for reference types it is null and no branch matches. For example, "3.5" as
        /// double gives 3.5 under en-US, and "3,5" needs a culture that uses a comma decimal
        /// separator.
        /// </summary>
        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null) {
            try {
                target = default(T);
                var value = (string)Value;

                // bool
                if(target is bool) {
                    if(bool.TryParse(value, out bool v)) {
                        target = (T)(object)v;
                        return true;
                    }
                }

                // int
                if(target is int) {
                    if(int.TryParse(value, NumberStyles.Integer, (IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault), out int v)) {
                        target = (T)(object)v;
                        return true;
                    }
                }

                // long
                if(target is long) {
                    if(long.TryParse(value, NumberStyles.Integer, (IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault), out long v)) {
                        target = (T)(object)v;
                        return true;
                    }
                }

                // float
                if(target is float) {
                    if(float.TryParse(value, NumberStyles.Float, (IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault), out float v)) {
                        target = (T)(object)v;
                        return true;
                    }
                }

                // double
                if(target is double) {
                    if(double.TryParse(value, NumberStyles.Float, (IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault), out double v)) {
                        target = (T)(object)v;
                        return true;
                    }
                }
            } catch {
                // nop
            }

            // Reached when parsing fails or T is not one of these numeric or bool types. The base
            // cast succeeds for string or object, and otherwise returns false with target set to
            // its default.
            return base.CastTo<T>(out target);
        }
    }
}
