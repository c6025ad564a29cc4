/*
 * Wraps a bool as a property. Its text is True or False under the given culture, or en-US when
 * none is given, while the string cast lowercases it; any other target type goes through the base
 * class's plain unboxing cast.
 */
using System;
using System.Globalization;

namespace ElviDex.Public.Misc {
    internal class PropertyBoolean : Property {
        public PropertyBoolean(string key, bool value) : base(key, value) { }

        public override PropertyType ValueType => PropertyType.Boolean;
        public override bool IsNumeric => false;

        public override string ValueToString(CultureInfo cultureInfo = null) {
            if(cultureInfo == null)
                return ((bool)Value).ToString(Property.CultureInfoDefault);
            return ((bool)Value).ToString((IFormatProvider)cultureInfo);
        }

        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null) {
            try {
                target = default(T);
                if(typeof(T) == typeof(string)) {
                    bool val = (bool)Value;
                    // Lowercased, so CastTo<string> gives "true" or "false" where ValueToString
                    // gives "True" or "False".
                    target = (T)(object)val.ToString((IFormatProvider)(cultureInfo ?? Property.CultureInfoDefault)).ToLowerInvariant();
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
