/*
 * Represents a property whose value is null, with type Null and no numeric meaning.
 */
namespace ElviDex.Public.Misc {
    internal class PropertyNull : Property {
        public PropertyNull(string key) : base(key, null) { }

        public override PropertyType ValueType => PropertyType.Null;
        public override bool IsNumeric => false;
    }
}
