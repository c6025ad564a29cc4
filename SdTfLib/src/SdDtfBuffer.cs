/*
 * Holds the binary data of an SdTF asset, either as a stream it writes into or as a uri with a
 * declared byte length. Append copies another buffer's stream onto the end of this one and returns
 * the offset where the copy starts. FillToMultipleBytes pads the stream with zero bytes up to a
 * boundary. GetJson writes the length and uri, and LoadFromJObject takes the uri when one is given
 * or else adopts the context's binary stream. Equality rests on stream identity and uri text,
 * never on the bytes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System.IO;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfBuffer : ISdDtfBuffer
    {
        public SdDtfBuffer()
        {            
        }

        public SdDtfBuffer(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }

        public SdDtfBuffer(Stream s)
        {
            Stream = s;
            InitializePropertyId();
        }

        public SdDtfBuffer(string uri, long byteLength)
        {
            Uri = uri;
            ByteLengthOfUri = byteLength;
            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("buffer");
        }

        public Stream Stream { get; private set; }
        private long ByteLengthOfUri { get; set; }
        /// <summary>
        /// Reads the live stream length when there is a stream, so the value grows with every
        /// Append; a uri-only buffer reports the length declared for it.
        /// </summary>
        public long ByteLength {
            get
            {
                if (Stream != null)
                    return Stream.Length;
                return ByteLengthOfUri;
            }
        }

        public string Uri { get; private set; }

        /// <summary>
        /// The length before the copy is the offset at which the other buffer's bytes begin here.
        /// For example, appending 20 bytes to a 100-byte buffer returns 100 and leaves 120. The
        /// source is rewound first, so all of it is copied whatever its position. Both streams must
        /// exist and be seekable.
        /// </summary>
        public long Append(ISdDtfBuffer buf)
        {
            long retVal = ByteLength;
            Stream.Seek(0, SeekOrigin.End);
            buf.Stream.Seek(0, SeekOrigin.Begin);
            buf.Stream.CopyTo(this.Stream);
            return retVal;
        }

        public uint FillToMultipleBytes(uint divisor)
        {
            // The outer modulo maps an already aligned length to zero. Length 10 with divisor 4
            // gives (4 - 2) % 4 = 2 bytes, and length 12 gives (4 - 0) % 4 = 0. A divisor of zero
            // throws on the modulo.
            uint numBytesToAdd = (divisor - (uint)(ByteLength % divisor)) % divisor;
            if(numBytesToAdd > 0)
            {
                // A new array is zero-filled, so the padding is zero bytes.
                byte[] fillData = new byte[numBytesToAdd];
                this.Append(fillData, 0, (int)numBytesToAdd);
            }
            return numBytesToAdd;
        }

        private long Append(byte[] data, int offset, int count)
        {
            long retVal = ByteLength;
            Stream.Seek(0, SeekOrigin.End);
            Stream.Write(data, offset, count);
            return retVal;
        }

        public ISdDtfPropertyId PropertyId { get; private set; }
        /// <summary>
        /// Null values are ignored, so a stream-backed buffer writes only byteLength and leaves out
        /// uri.
        /// </summary>
        public JToken GetJson(ISdDtfSerializationContext context)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // This way we omit any null-value properties in json
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JObject.FromObject(new
            {
                byteLength = ByteLength,
                uri = Uri
            }, JsonSerializer.Create(settings));
        }

        /// <summary>
        /// Without a uri the data is taken to be the context's binary buffer, and an
        /// ArgumentException is thrown if that is absent. With a uri, only the declared byteLength
        /// is kept and no stream is opened.
        /// </summary>
        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            Uri = content.Value<string>("uri");
            // If it has a uri, read it later when serializing the glb
            if(Uri == null)
            {
                if (context.BinarySdDtfBuffer == null)
                    throw new ArgumentException("Can not instantiate an ISdDtfBuffer without uri nor binary buffer");
                Stream = context.BinarySdDtfBuffer;
            }
            else
            {                       
                ByteLengthOfUri = content.Value<long>("byteLength");
            }
            return this;
        }

        /// <summary>
        /// Built from the same two members that Equals compares, so buffers with the same stream
        /// and uri hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int retVal = unchecked(13 * 7);
            retVal = ((Stream?.GetHashCode() + retVal) ?? 0) * 7;
            retVal = (Uri?.GetHashCode() + retVal) ?? 0 * 7;
            return retVal;
        }

        // We better don't base this on any file content since it may be invalid in this moment, e.g. byte length or use GetStreamContent of it
        public override bool Equals(object other)
        {
            ISdDtfBuffer otherBuffer = other as ISdDtfBuffer;
            if (otherBuffer != null)
                return Equals(otherBuffer);
            return false;
        }

        bool AllPropertiesAreNull(ISdDtfBuffer buffer)
        {
            return buffer.Stream == null && buffer.Uri == null;
        }

        /// <summary>
        /// Two buffers with neither stream nor uri are equal only if they are the same instance.
        /// Otherwise streams are compared by reference and uris by string value.
        /// </summary>
        public bool Equals(ISdDtfBuffer other)
        {
            if(AllPropertiesAreNull(this) && AllPropertiesAreNull(other))
            {
                return this == other;
            }
            if (this.Stream != other.Stream)
                return false;
            if (this.Uri != other.Uri)
                return false;
            return true;
        }
    }
}
