using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using static ElviDex.Public.SdDtf.Writer.SdDtfSerializationContext;
using ElviDex.Common.Assets;

namespace ElviDex.Public.SdDtf
{
    /// <summary>
    /// A view is a byte range inside one buffer, with optional content type, encoding and name.
    /// </summary>
    internal class SdDtfBufferView : ISdDtfBufferView
    {
        public SdDtfBufferView()
        {
            InitializePropertyId();
        }

        public SdDtfBufferView(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }

        public SdDtfBufferView(ISdDtfBuffer buffer, long byteOffset, long byteLength, string contentType, string contentEncoding, string name)
        {
            Buffer = buffer;
            ByteOffset = byteOffset;
            ByteLength = byteLength;
            ContentType = contentType;
            ContentEncoding = contentEncoding;
            Name = name;
            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("bufferView");
        }

        public ISdDtfPropertyId PropertyId { get; private set; }
        public ISdDtfBuffer Buffer { get; protected set; }
        public long ByteOffset { get; protected set; }
        public long ByteLength { get; protected set; }
        public string ContentType { get; protected set; }
        public string ContentEncoding { get; protected set; }
        public string Name { get; protected set; }
        public JToken GetJson(ISdDtfSerializationContext context)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // This way we omit any null-value properties in json
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JObject.FromObject(
                new
                {
                    buffer = ((Buffer.PropertyId != null) && (Buffer.PropertyId.Serial >= 0)) ? Buffer.PropertyId.Serial : context.Asset.Buffers.IndexOf(Buffer),
                    byteOffset = ByteOffset,
                    byteLength = ByteLength,
                    contentType = ContentType,
                    contentEncoding = ContentEncoding,
                    name = Name
                },
                JsonSerializer.Create(settings)
            );
        }

        /// <summary>
        /// This is the raw extension specific object.
        /// For images this is a <c>IElviDexComponentImage</c>, for models this is the component.
        /// <para>
        /// This will be delegated to a property for deserialized instances, see also
        /// <c>GetObjectInBufferViewDelegate</c>. Without one it is the view's bytes, or null when
        /// the buffer holds no stream (a buffer given by uri).
        /// </para>
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual object GetObjectInBufferView(string id)
        {
            if (GetObjectInBufferViewDelegate != null)
            {
                return GetObjectInBufferViewDelegate.GetObjectInBufferView(id);
            }
            if (Buffer?.Stream == null)
                return null;
            // The sub-stream is left undisposed: disposing it would close the buffer's stream.
            var bytes = new MemoryStream();
            GetBufferViewSubStream().CopyTo(bytes);
            return bytes.ToArray();
        }

        /// <summary>
        /// This is the raw extension specific object.
        /// For images this is a <c>IElviDexComponentImage</c>, for models this is the component and so on..
        /// </summary>
        public ISdDtfBufferView GetObjectInBufferViewDelegate { get; set; }

        /// <summary>
        /// A common set of utilities for handling a SdTF file asset
        /// This is used for e.g. image and image file handling
        /// </summary>
        public IAssetUtilities AssetUtilities { get; set; }

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            if(content.TryGetValue("buffer", out JToken bufferToken) && bufferToken.Type == JTokenType.Integer)
            {
                int bufferIndex = (int)bufferToken;
                // ElementAt throws when the index lies outside the context's buffers. A missing or
                // non-integer buffer entry leaves Buffer unset.
                Buffer = context.Buffers.ElementAt(bufferIndex);
            }
            // byteOffset and byteLength default to 0 when absent.
            ByteOffset = content.Value<long?>("byteOffset") ?? 0;
            ByteLength = content.Value<long?>("byteLength") ?? 0;
            ContentType = content.Value<string>("contentType");
            ContentEncoding = content.Value<string>("contentEncoding");
            Name = content.Value<string>("name");
            return this;
        }

        /// <summary>
        /// Prepares the underlying buffer when asked during serialization
        /// <para>Should be implemented by extensions, that want to put their string based data into SdTF Buffers and BufferViews.
        /// If that is not possible, they can do it on their own: return false in this case</para>
        /// <para>When requested, this function should do three things:
        /// 1. Replace the buffer used by this BufferView e.g. by calling ReplaceBuffer with a new one
        /// 2. Adjust the ByteOffset so that it takes the new buffer into account
        /// 3. Fill the new Buffer with the data of the extension
        /// </para>
        /// </summary>
        /// <param name="serializationContext">Used to register "free" buffers</param>
        /// <returns></returns>
        public virtual bool PrepareBuffer(ISdDtfSerializationContext serializationContext)
        {
            // The base view keeps its current buffer and reports success.
            return true;
        }

        public void ReplaceBuffer(ISdDtfBuffer newBuffer, long additionalByteOffset)
        {
            Buffer = newBuffer;
            // The offset is added to, not replaced, so it must be the position of the old data
            // inside the new buffer, e.g. the value returned by SdDtfBuffer.Append.
            ByteOffset += additionalByteOffset;
        }

        /// <summary>
        /// Returns a <c>SubStream</c> of the underlying buffers stream.
        /// Use this to extract data from a <c>BufferView</c> in a generic way.
        /// </summary>
        /// <returns></returns>
        public System.IO.Stream GetBufferViewSubStream()
        {
            // The sub-stream covers ByteOffset up to ByteOffset plus ByteLength of the buffer's
            // stream, so the buffer must hold a stream; uri-only buffers have none.
            return new SubStream(Buffer.Stream, this.ByteOffset, this.ByteLength);
        }

        public override int GetHashCode()
        {
            int retVal = unchecked(13 * 7);
            retVal = (Buffer?.GetHashCode() + retVal) ?? 0 * 7;
            retVal = retVal * 7 + (ByteLength.GetHashCode());      
            retVal = retVal * 7 + (ByteOffset.GetHashCode());
            retVal = retVal * 7 + ContentEncoding?.GetHashCode() ?? 0;           
            retVal = retVal * 7 + ContentType?.GetHashCode() ?? 0;           
            return retVal;
        }
        public override bool Equals(object other)
        {                      
            ISdDtfBufferView otherView = other as ISdDtfBufferView;
            if (otherView != null)
                return Equals(otherView);
            return false;
        }

        /// <summary>
        /// Name is not compared, so views differing only by name are equal.
        /// </summary>
        public bool Equals(ISdDtfBufferView other)
        {
            if (this.ByteLength != other.ByteLength)
                return false;
            if (this.ByteOffset != other.ByteOffset)
                return false;
            if (this.ContentEncoding != other.ContentEncoding)
                return false;
            if (this.ContentType != other.ContentType)
                return false;
            // Without buffers on either side, only the same instance is equal.
            if (this.Buffer == null && other.Buffer == null)
                return this == other;
            // When this buffer is null but the other's is not, the views still count as equal.
            if (this.Buffer != null && !this.Buffer.Equals(other.Buffer))
                return false;
            return true;
        }
    }
}
