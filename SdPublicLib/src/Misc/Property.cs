using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace ElviDex.Public.Misc {

    /// <summary>
    /// Holds a value together with its <c>PropertyType</c>.
    /// Default cast target data type for conversion is double.
    /// </summary>
    public class Property : IProperty {
        public Property(string key, object value) {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Name of the property.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Content of the property.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// <c>PropertyType</c> of the stored value.
        /// </summary>
        public virtual PropertyType ValueType => PropertyType.Object;

        /// <summary>
        /// Returns if the stored object and its cast target is numeric.
        /// </summary>
        public virtual bool IsNumeric => false;

        /// <summary>
        /// Returns the string representation of the content of the property.
        /// </summary>
        /// <param name="cultureInfo"><c>CultureInfo</c> object used to handle invariant serialization.</param>
        /// <returns>String representation of the content of the property.</returns>
        public virtual string ValueToString(CultureInfo cultureInfo = null) {
            // JSON arrays and objects are written as compact JSON without null members; any other
            // value uses its ToString, and a null value throws.
            if(this.Value is JToken)
                return JsonConvert.SerializeObject(this.Value, JsonSerializerSettings);
            return this.Value.ToString();
        }

        /// <summary>
        /// Tries to cast the property to type <c>T</c>.
        /// &lt;T&gt; can be string for easier serialization. When an attempt is taken to cast to <c>string</c>, the result
        /// is the string representation of the property (value).
        /// </summary>
        /// <typeparam name="T">Target type.</typeparam>
        /// <param name="target">Output argument to store the converted value in.</param>
        /// <param name="cultureInfo"><c>CultureInfo</c> object used to handle invariant conversion.</param>
        /// <returns>True if the cast succeded, otherwise false.</returns>
        public virtual bool CastTo<T>(out T target, CultureInfo cultureInfo = null) {
            try {
                if(typeof(T) == typeof(string)) {
                    target = (T)(object)ValueToString(cultureInfo);
                    return true;
                }
                // This is a plain unboxing cast, so an int value cast to long fails and returns
                // false.
                target = (T)Value;
                return true;
            }
            catch {
                target = default(T);
                return false;
            }
        }

        protected static CultureInfo CultureInfoDefault = CultureInfo.CreateSpecificCulture("en-US");

        protected static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings {
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.None
        };

    }
}
