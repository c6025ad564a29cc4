/*
 * Holds a value of a type outside the built-in primitives, whose JSON form is made and parsed by
 * an injected converter helper. Writing emits an object with the converted value, the type hint's
 * index in the asset and an optional attributes index. Reading asks the helper for the converter
 * that matches TypeHint and decodes the "value" key with it. Both paths go through
 * PrimitiveConverter, so it must be set before either runs.
 */
#region

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

#endregion

namespace ElviDex.Public.SdDtf
{
    public class ExtendedPrimitiveSdDtfDataItem : SdDtfDataItem, IExtendedPrimitiveSdDtfDataItem
    {
        public Type Type => Value?.GetType();

        public ExtendedPrimitiveSdDtfDataItem(object o, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes,
            IPrimitiveConverterHelper primitiveRhinoConverter)
        {
            Value = o;
            TypeHint = typeHint;
            Attributes = attributes;
            PrimitiveConverter = primitiveRhinoConverter;
            InitializePropertyId();
        }

        public IPrimitiveConverterHelper PrimitiveConverter { private get; set; }

        public ExtendedPrimitiveSdDtfDataItem(JObject content, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes,
            IPrimitiveConverterHelper primitiveRhinoConverter)
        {
            // PrimitiveConverter and TypeHint are assigned before LoadFromJObject because that
            // method reads both; the null context does no harm since that method never touches it.
            PrimitiveConverter = primitiveRhinoConverter;

            TypeHint = typeHint;
            Attributes = attributes;
            LoadFromJObject(content, null);
            InitializePropertyId();
        }

        public override JToken GetJson(ISdDtfSerializationContext serializationContext)
        {
            var jToken = PrimitiveConverter.CreateJTokenFromObject(Value);

            // -1 means no attribute set; a serial when assigned, otherwise position in the asset.
            // A negative result drops the "attributes" key.
            var attributeIndex = Attributes == null ? -1 :
                Attributes.PropertyId != null && Attributes.PropertyId.Serial >= 0 ? Attributes.PropertyId.Serial :
                Utils.IndexOf(serializationContext.Asset.Attributes, Attributes);

            var elem = new
            {
                value = jToken,
                typeHint = Utils.IndexOf(serializationContext.Asset.TypeHints, TypeHint),
                attributes = attributeIndex >= 0 ? attributeIndex : (int?)null
            };

            var jObject = JObject.FromObject(elem, new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            return jObject;
        }

        public override ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext deserializationContext)
        {
            var primitiveConverter = PrimitiveConverter.FindConverterFromTypeHint(TypeHint);

            // A missing "value" key leaves Value as it was instead of setting it to null.
            if (content.TryGetValue("value", out var valueJToken))
            {
                var value = primitiveConverter.FromJson(valueJToken);
                Value = value;
            }

            return this;
        }

        public T GetValue<T>()
        {
            // This is a plain cast: a mismatched T throws InvalidCastException, and a value type T
            // with a null Value throws NullReferenceException.
            return (T)Value;
        }
    }
}
