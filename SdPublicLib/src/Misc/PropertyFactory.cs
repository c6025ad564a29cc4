/*
 * Creates typed properties, either from CLR values picked by runtime type or from JSON tokens by
 * token type, and gathers them into property lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc {

	public class PropertyFactory : IPropertyFactory {

		public ICultureInfoProvider CultureInfoProvider { private get; set; }

		public IProperty Create(string key, object value) {
			// Only these exact boxed types are recognized, so a float, short or decimal falls
			// through to a plain object property.
			if (value is bool b) return this.Boolean(key, b);
			if (value is double d) return this.Double(key, d);
			if (value is int i) return this.Integer(key, i);
			if (value is long l) return this.Long(key, l);
			if (value is string s) return this.String(key, s);
			return this.Object(key, value);
		}

		public IProperty Boolean(string key, bool value) {
			return new PropertyBoolean(key, value);
		}

		public IProperty Double(string key, double value) {
			return new PropertyDouble(key, value);
		}

		public IProperty Integer(string key, int value) {
			return new PropertyInteger(key, value);
		}

		public IProperty Long(string key, long value) {
			return new PropertyLong(key, value);
		}

		public IProperty String(string key, string value) {
			return new PropertyString(key, value);
		}

		public IProperty Object(string key, object value) {
			return new Property(key, value);
		}

		public IProperty Null(string key) {
			return new PropertyNull(key);
		}

		public IPropertyList PropertyList() {
			return new PropertyList(this, this.CultureInfoProvider);
		}

		public IPropertyList PropertyList(IProperty property) {
			return new PropertyList(new List<IProperty>() { property }, this);
		}

		public IPropertyList PropertyList(IEnumerable<IProperty> properties) {
			return new PropertyList(properties, this);
		}

		/// <summary>
		/// Returns null when the token cannot be converted to the requested type. The Integer case
		/// below depends on this when a value exceeds the long range.
		/// </summary>
		public IProperty FromJToken(string key, JToken token, PropertyType type) {
			try {
				switch(type) {
					case PropertyType.Boolean:
						return new PropertyBoolean(key, token.Value<bool>());
					case PropertyType.Double:
						return new PropertyDouble(key, token.Value<double>());
					case PropertyType.Long:
						return new PropertyLong(key, token.Value<long>());
					case PropertyType.Integer:
						return new PropertyInteger(key, token.Value<int>());
					case PropertyType.String:
						return new PropertyString(key, token.Value<string>());
					case PropertyType.Object:
						return new Property(key, token.Value<object>());
					case PropertyType.Null:
						return new PropertyNull(key);
					default:
						return new PropertyNull(key);
				}
			}
			catch {
				return null;
			}
		}

		public IPropertyList PropertyList(string json) {
			var jObject = JObject.Parse(json);
			return PropertyList(jObject);
		}

		/// <summary>
		/// Only top-level keys are converted, and arrays and nested objects are kept whole as
		/// object properties. JSON null and every other unlisted token type are skipped, so such
		/// keys are absent from the list.
		/// </summary>
		public IPropertyList PropertyList(JObject jobj) {
			PropertyList list = new PropertyList(this, this.CultureInfoProvider);

			foreach (KeyValuePair<string, JToken> k in jobj) {
				JToken token = k.Value;
				switch(token.Type) {
					case JTokenType.Boolean: 
						list.AddProperty(this.FromJToken(k.Key, token, PropertyType.Boolean));
						break;
					case JTokenType.Integer: 
						// Every JSON integer is read as long, never int; one beyond the long range
						// is kept as its JSON value, so large values are not lost.
						list.AddProperty(this.FromJToken(k.Key, token, PropertyType.Long) ?? this.FromJToken(k.Key, token, PropertyType.Object));
						break;
					case JTokenType.Float: 
						list.AddProperty(this.FromJToken(k.Key, token, PropertyType.Double));
						break;
					case JTokenType.String: 
						list.AddProperty(this.FromJToken(k.Key, token, PropertyType.String));
						break;
					case JTokenType.Array: 
						list.AddProperty(this.FromJToken(k.Key, token, PropertyType.Object));
						break;
					case JTokenType.Object: 
						list.AddProperty(this.FromJToken(k.Key, token, PropertyType.Object));
						break;
					default:
						break;
				}
			}
			return list;
		}

	}
}
