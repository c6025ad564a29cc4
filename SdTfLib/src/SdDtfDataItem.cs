/*
 * A data item whose value is either held inline or read through an accessor, with an optional type
 * hint and optional attributes. GetJson writes references as indices into the asset's lists, and
 * writes the inline value only when there is no accessor. LoadFromJObject resolves indices against
 * the deserialization context. When a value comes without a type hint, it infers a primitive type
 * and asks the component factory for a matching hint. Equality and hashing tell an inline value
 * apart from an accessor reference, so the two kinds never compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
    public class SdDtfDataItem : ISdDtfDataItem
    {
        public SdDtfDataItem()
        {
            InitializePropertyId();
        }

        /// <summary>
        /// References from the other item are shared, not cloned. If the other item has an
        /// accessor, the copy reads Value through that same accessor, so the inline value stored
        /// here is not what the getter returns.
        /// </summary>
        public SdDtfDataItem(ISdDtfDataItem other)
        {
            Accessor = other.Accessor;
            Attributes = other.Attributes;
            TypeHint = other.TypeHint;
            Value = other.Value;
            InitializePropertyId();
        }

        public SdDtfDataItem(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }

        public SdDtfDataItem(ISdDtfAccessor accessor, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
        {
            Accessor = accessor;
            TypeHint = typeHint;
            Attributes = attributes;
            InitializePropertyId();
        }

        public SdDtfDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
        {
            Value = value;
            TypeHint = typeHint;
            Attributes = attributes;
            InitializePropertyId();
        }

        protected void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("dataItem");
        }

        public ISdDtfPropertyId PropertyId { get; private set; }
        public ISdDtfAccessor Accessor { get; private set; }
        private object _Value { get; set; }
        /// <summary>
        /// An accessor, when set, always wins over the stored inline value.
        /// </summary>
        public object Value
        {
            get {
                if (Accessor != null)
                    return Accessor.Value;
                return _Value;
                }
            protected set
            {
                _Value = value;
            }
        }
        public ISdDtfTypeHint TypeHint { get; protected set; }

        public ISdDtfAttributes Attributes { get; protected set; }

        /// <summary>
        /// Each reference is written as the referenced object's Serial when that is non-negative,
        /// and otherwise as its position in the asset's list. A missing type hint or attributes
        /// object becomes -1 and then null, so its key is omitted. IndexOf returning -1 for an
        /// object not in the list has the same effect.
        /// </summary>
        public virtual JToken GetJson(ISdDtfSerializationContext context)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // This way we omit any null-value properties in json
            settings.NullValueHandling = NullValueHandling.Ignore;
            int? accessorIndex = default(int?);
            if (Accessor != null)
                accessorIndex = ((Accessor.PropertyId != null) && (Accessor.PropertyId.Serial >= 0)) ? Accessor.PropertyId.Serial : context.Asset.Accessors.IndexOf(Accessor);
            int? typeHintIndex = (TypeHint == null) ? -1 : ((TypeHint.PropertyId != null) && (TypeHint.PropertyId.Serial >= 0)) ? TypeHint.PropertyId.Serial : context.Asset.TypeHints.IndexOf(TypeHint);
            int? attributesIndex = (Attributes == null) ? -1 : ((Attributes.PropertyId != null) && (Attributes.PropertyId.Serial >= 0)) ? Attributes.PropertyId.Serial : context.Asset.Attributes.IndexOf(Attributes);
            return JObject.FromObject(
                new
                {
                    accessor = accessorIndex,
                    value = accessorIndex == null ? Value : null,
                    typeHint = (typeHintIndex >= 0) ? typeHintIndex : null,
                    attributes = (attributesIndex >= 0) ? attributesIndex : null,
                },
                JsonSerializer.Create(settings)
            );
        }

        /// <summary>
        /// The base version maps no hint to a .NET type, so LoadFromJObject falls back to its other
        /// branches. Derived items can override this to convert inline values to a concrete type.
        /// </summary>
        public virtual bool TryGetDotNetTypeForTypeHint(ISdDtfTypeHint typeHint, out Type type)
        {
            type = typeof(Object);
            return false;
        }

        /// <summary>
        /// Tries to read the json value as a primitive value, i.e. we assume no custom serialization
        /// If the token is no primitive value we return false
        /// </summary>
        /// <param name="value"></param>
        /// <param name="t"></param>
        /// <param name="typeHint"></param>
        /// <returns></returns>
        private bool TryReadPrimitiveType(JToken value, out Type t, out string typeHint)
        {
            // Integers map to int32, or to int64 when the value lies outside the int range.
            switch(value.Type)
            {
                case JTokenType.Integer:
                    // For example, 42 becomes int and "int32", while 3000000000 exceeds
                    // int.MaxValue and becomes long and "int64".
                    var isLong = (long)value < int.MinValue || (long)value > int.MaxValue;
                    t = isLong ? typeof(long) : typeof(int);
                    typeHint = isLong ? "int64" : "int32";
                    return true;
                case JTokenType.Float:
                    t = typeof(double);
                    typeHint = "double";
                    return true;
                case JTokenType.String:
                    t = typeof(string);
                    typeHint = "string";
                    return true;
                case JTokenType.Boolean:
                    t = typeof(bool);
                    typeHint = "boolean";
                    return true;
                // Arrays, objects, nulls and other token kinds are not treated as primitives.
                default:
                   t = null;
                   typeHint = null;
                   return false;
            }
        }

        /// <summary>
        /// The type hint is read first because the way the value is converted depends on it. An
        /// integer accessor index takes precedence over any "value" key. Indices are resolved with
        /// ElementAt, so the context's lists must already be filled, and an index out of range
        /// throws.
        /// </summary>
        public virtual ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            if(content.TryGetValue("typeHint", out JToken typeHintToken) && typeHintToken.Type == JTokenType.Integer)
            {
                int typeHintIndex = (int)typeHintToken;
                TypeHint = context.TypeHints.ElementAt(typeHintIndex);
            }
            if (content.TryGetValue("accessor", out JToken accessor) && accessor.Type == JTokenType.Integer)
            {
                int accessorIndex = (int)accessor;
                Accessor = context.Accessors.ElementAt(accessorIndex);
            }
            else if(content.TryGetValue("value", out JToken value))
            {
                Type t = null;
                if (TryGetDotNetTypeForTypeHint(TypeHint, out t))
                {
                    Value = value.ToObject(t);
                }
                else if (TypeHint != null)
                {
                    // A hint is present but gives no .NET type, so the token is read without
                    // conversion and the given hint is kept.
                    Value = value.Value<object>();
                }
                else
                {                    
                    // There is no hint at all, so one is created from the JSON token kind. For
                    // example, 2.5 yields a double and a "double" hint, and a non-primitive token
                    // yields an "object" hint.
                    if (TryReadPrimitiveType(value, out t, out string typeHintForType))
                    {
                        Value = value.ToObject(t);
                        TypeHint = context.ComponentFactory.CreateTypeHint(typeHintForType);
                    }
                    else
                    {
                        Value = value.Value<object>();
                        TypeHint = context.ComponentFactory.CreateTypeHint("object");
                    }
                }                
            }
            if(content.TryGetValue("attributes", out JToken attributesToken) && attributesToken.Type == JTokenType.Integer)
            {
                int attributesIndex = (int)attributesToken;
                Attributes = context.Attributes.ElementAt(attributesIndex);
            }
            return this;
        }

        /// <summary>
        /// So we can also use e.g. HashSet<ISdDtfDataItem> (otherwise it won't work, when we have more than one data item with the same content..)
        /// </summary>
        /// <returns>Hashcode of this</returns>
        public override int GetHashCode()
        {
            int retVal = 13 * 7;
            retVal = (TypeHint?.GetHashCode() + retVal) ?? 0 * 7;
            // The value is mixed in only when there is no accessor, which follows Equals, where
            // values are compared with values and accessors with accessors.
            if (Accessor == null)
            {
                retVal = retVal * 7 + (Value?.GetHashCode() ?? 0);
            }
            else
            {
                retVal = retVal * 7 + Accessor.GetHashCode();
            }
                return retVal;
        }
        public override bool Equals(object other)
        {
            ISdDtfDataItem otherItem = other as ISdDtfDataItem;
            if (otherItem != null)
                return Equals(otherItem);
            return false;
        }

        /// <summary>
        /// Inline values are compared with object.Equals, which also handles nulls. Attributes and
        /// type hints must then be either both null or equal.
        /// </summary>
        public virtual bool Equals(ISdDtfDataItem other)
        {            
            if(this.Accessor == null && other.Accessor == null)
            {
                // Compare the actual values then
                if (!object.Equals(this.Value, other.Value))
                    return false;
            }
            else if(this.Accessor != null && other.Accessor != null)
            {
                // Compare the accessors then
                if (!this.Accessor.Equals(other.Accessor))
                    return false;
            }
            // One is serialized as accessor reference, and one on not
            else
            {
                return false;
            }

            if (this.Attributes != null && other.Attributes == null)
                return false;
            if (this.Attributes == null && other.Attributes != null)
                return false;
            if (this.Attributes != null && other.Attributes != null)
                if (!this.Attributes.Equals(other.Attributes))
                    return false;

            if (this.TypeHint != null && other.TypeHint == null)
                return false;
            if (this.TypeHint == null && other.TypeHint != null)
                return false;
            if (this.TypeHint != null && other.TypeHint != null)
                if (!this.TypeHint.Equals(other.TypeHint))
                    return false;

            return true;
        }
    }
}
