/*
 * Points at an object inside a buffer view, named by the view plus an optional string id, and
 * Value asks the view to resolve that id. The JSON form stores the id and the view's serial, or
 * the view's position among the asset's buffer views when no serial was assigned. Loading reads
 * that integer back as an index into the context's BufferViews. Equality and hashing both use the
 * view and the id.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfAccessor : ISdDtfAccessor
    {
        public SdDtfAccessor() : this((ISdDtfBufferView)null)
        {
        }


        public SdDtfAccessor(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }

        public SdDtfAccessor(ISdDtfBufferView bufferView) : this(bufferView, null)
        {
        }

        public SdDtfAccessor(ISdDtfBufferView bufferView, string id)
        {
            BufferView = bufferView;
            Id = id;
            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("accessor");
        }


        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public ISdDtfPropertyId PropertyId { get; private set; }

        public ISdDtfBufferView BufferView { get; protected set; }

        public string Id { get; protected set; }

        public object Value => BufferView.GetObjectInBufferView(Id);

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 13 * 7;

                // The null-coalescing covers the whole sum: a null Id resets hash to 0 rather than
                // keeping 91, and a null BufferView likewise makes the result 0.
                hash = Id?.GetHashCode() + hash ?? 0;

                hash *= 7;

                hash = BufferView?.GetHashCode() + hash ?? 0;

                return hash;
            }
        }
        public override bool Equals(object other)
        {
            return other is ISdDtfAccessor o && Equals(o);
        }


        public bool Equals(ISdDtfAccessor other)
        {
            // Ids are compared exactly; a null Id only matches another null Id.
            if (!BufferView.Equals(other.BufferView))
                return false;

            if (!string.Equals(Id, other.Id))
                return false;

            return true;
        }


        public JToken GetJson(ISdDtfSerializationContext context)
        {
            // A serial of -1, the default, counts as unassigned and falls back to the position
            // lookup.
            return JObject.FromObject(new
            {
                bufferView = BufferView.PropertyId != null && BufferView.PropertyId.Serial >= 0 ? BufferView.PropertyId.Serial : Utils.IndexOf(context.Asset.BufferViews, BufferView),
                id = Id
            }, new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            var bufferViewId = content.Value<int>("bufferView");
            // The context is dereferenced here, so it cannot be null. ElementAt throws
            // ArgumentOutOfRangeException when the stored index is past the end of BufferViews.
            BufferView = context.BufferViews.ElementAt(bufferViewId);
            Id = content.Value<string>("id");

            return this;
        }
    }
}
