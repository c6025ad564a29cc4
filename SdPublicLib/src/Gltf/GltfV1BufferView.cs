/*
 * Describes a byte range inside a glTF buffer: the buffer it belongs to, its offset and length,
 * and an optional target. ReplaceBuffer moves the view into another buffer. ToJObject writes the
 * buffer as an id reference rather than inlining it.
 */
using global::Newtonsoft.Json;
using global::Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1BufferView : GltfV1Base, IGltfV1BufferView
    {
        public GltfV1BufferView(IGltfV1Buffer gltfV1Buffer, long byteOffset, long byteLength, GltfBufferViewTarget target)
            : base()
        {
            Id = new GltfV1PropertyId("bufferView");
            Buffer = gltfV1Buffer;
            ByteOffset = byteOffset;
            ByteLength = byteLength;
            Target = target;
        }

        public IGltfV1Buffer Buffer { get; private set; }

        public long ByteOffset { get; private set; }

        public long ByteLength { get; private set; }

        public GltfBufferViewTarget Target { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        /// <summary>
        /// Matches the offset returned by GltfV1Buffer.Append. When this view's buffer is appended
        /// into newBuffer at that offset, a view at 16 shifted by 1024 starts at 1040 and still
        /// covers the same bytes.
        /// </summary>
        public void ReplaceBuffer(IGltfV1Buffer newBuffer, long additionalByteOffset)
        {
            this.Buffer = newBuffer;
            this.ByteOffset += additionalByteOffset;
        }

        public JObject ToJObject(bool glTFv1 = true)
        {
            // NOTSET maps to null, and the serializer skips nulls, so no target key is written.
            object target = null;
            if (Target != GltfBufferViewTarget.NOTSET)
                target = Target;

            return JObject.FromObject(
                new
                {
                    buffer = Buffer.Id.VersionSpecificRepresentation(glTFv1),
                    byteLength = ByteLength,
                    byteOffset = ByteOffset,
                    target = target
                },
                new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }
    }
}
