/*
 * A type hint identified only by its name. The name is written as the single JSON property, read
 * back from the same key, and used alone for equality and hashing. Two hints with the same name
 * are therefore interchangeable as set members or dictionary keys. Data items and nodes refer to
 * hints by index, and the writer turns those references back into indices with IndexOf, which
 * relies on this equality.
 */
using System;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfTypeHint : ISdDtfTypeHint
    {
        public SdDtfTypeHint()
        {
            InitializePropertyId();
        }

        public SdDtfTypeHint(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }

        public SdDtfTypeHint(string name)
        {
            Name = name;
            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("typeHint");
        }

        public string Name { get; private set; }

        public virtual JToken GetJson(ISdDtfSerializationContext context)
        {
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            // This way we omit any null-value properties in json
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            return JObject.FromObject(
                new
                {
                    name = Name
                },
                Newtonsoft.Json.JsonSerializer.Create(settings)
                );
        }

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            Name = content.Value<string>("name");
            return this;
        }

        public bool Equals(ISdDtfTypeHint other)
        {
            // string.Equals compares ordinally, so names that differ only in case are different
            // hints.
            return Name.Equals(other.Name);
        }

        public override bool Equals(object other)
        {
            ISdDtfTypeHint otherHint = other as ISdDtfTypeHint;
            if (otherHint != null)
                return Equals(otherHint);
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same name that Equals compares, which keeps hashing consistent with
            // equality.
            return Name.GetHashCode();
        }
        public ISdDtfPropertyId PropertyId { get; private set; }
    }
}
