/*
 * Connects Newtonsoft serialization to SdTF components for every type that implements ISdDtfBase.
 * Reading loads the current JSON object and hands it to the deserializer's CreateComponent
 * together with the stored deserialization context. Writing asks the component for its JSON
 * through GetJson with the stored serialization context and writes that token out. Both contexts
 * are fixed at construction, so a converter is bound to the contexts it was created with.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System;

namespace ElviDex.Public.SdDtf
{
    class SdDtfJsonConverter : JsonConverter
    {
        private ISdDtfDeserializationContext DeserializationContext;
        private ISdDtfSerializationContext SerializationContext;
        private ISdDtfDeserializer Deserializer;

        public SdDtfJsonConverter(ISdDtfDeserializer deserializer, ISdDtfDeserializationContext deserializationContext, ISdDtfSerializationContext serializationContext)
        {
            DeserializationContext = deserializationContext;
            SerializationContext = serializationContext;
            Deserializer = deserializer;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ISdDtfBase).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JObject.Load expects the reader to be at the start of an object, so any other JSON
            // token makes it throw.
            JObject obj = JObject.Load(reader);
            return Deserializer.CreateComponent(objectType, obj, DeserializationContext);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            ISdDtfBase component = value as ISdDtfBase;
            if (component != null)
            {
                component.GetJson(SerializationContext).WriteTo(writer);
            }
            else
            {
                throw new Exception("Not an ISdDtfBase?!");
            }
        }
    }
}
