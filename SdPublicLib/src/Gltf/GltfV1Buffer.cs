/*
 * Collects binary data for a glTF buffer in a stream, either a new in-memory stream or one
 * supplied by the caller. Append writes data to the end of the stream and returns the byte offset
 * where that data begins, and a buffer view can later use this offset to locate its bytes.
 * FillToMultipleBytes pads the buffer with zero bytes so the next append starts on an aligned
 * offset. ToJObject writes only the byte length and, when it is set, the URI.
 */
using System.IO;
using global::Newtonsoft.Json;
using global::Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1Buffer : GltfV1Base, IGltfV1Buffer
    {
        public GltfV1Buffer()
            : base()
        {
            Id = new GltfV1PropertyId("buffer");
            Stream = new MemoryStream();
        }
        public GltfV1Buffer(Stream stream)
            : base()
        {
            Id = new GltfV1PropertyId("buffer");
            Stream = stream;
        }

        public Stream Stream { get; private set; }

        public long ByteLength { get { return Stream.Length; } }

        public string Uri { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        /// <summary>
        /// appends a buffer containing binary data to this buffer.
        /// </summary>
        /// <returns>returns the byte offset of the appended buffer.</returns>
        public long Append(IGltfV1Buffer buf)
        {
            // The length before the write is the position where the new bytes begin, so it is
            // returned as their offset.
            var offset = ByteLength;
            Stream.Seek(0, SeekOrigin.End);
            // The source is rewound so its whole content is copied, whatever its position was, and
            // afterwards it is left at its end.
            buf.Stream.Seek(0, SeekOrigin.Begin);
            buf.Stream.CopyTo(Stream);
            return offset;
        }

        /// <summary>
        /// appends binary data to this buffer.
        /// </summary>
        /// <returns>returns the byte offset of the appended buffer.</returns>
        public long Append(byte[] data, int offset, int count)
        {
            var cur_offset = ByteLength;
            Stream.Seek(0, SeekOrigin.End);
            Stream.Write(data, offset, count);
            return cur_offset;
        }

        public uint FillToMultipleBytes(uint divisor)
        {
            // For a length of 10 and a divisor of 4, 10 % 4 = 2, so 2 zero bytes are added and the
            // length becomes 12. If the length is already a multiple, the result equals divisor
            // and nothing is written.
            uint missing_bytes = divisor - (uint)(ByteLength % divisor);
            if (missing_bytes > 0 && missing_bytes != divisor)
            {
                byte[] empty = new byte[missing_bytes];
                Append(empty, 0, (int)missing_bytes);
            }
            return missing_bytes;
        }

        public JObject ToJObject(bool glTFv1 = true)
        {
            // Null values are dropped, so a buffer with no Uri set serializes to just its
            // byteLength.
            return JObject.FromObject(
                new
                {
                    byteLength = ByteLength,
                    uri = Uri
                },
                new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }
    }
}
