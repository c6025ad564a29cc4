using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Material = ElviDex.Public.Material;

namespace ElviDex.Public.Gltf
{
    /// <summary>
    /// Creates the internal glTF components for the library's clients.
    /// </summary>
    public class GltfV1ComponentFactory : IGltfV1ComponentFactory
    {
        public IGltfV1Buffer GltfV1Buffer() => new GltfV1Buffer();

        public IGltfV1BufferView GltfV1BufferView(IGltfV1Buffer buffer, long byteOffset, long byteLength, GltfBufferViewTarget target) => new GltfV1BufferView(buffer, byteOffset, byteLength, target);

        public IGltfV1AttributeAccessor GltfV1AttributeAccessor(IGltfV1BufferView bufferView, long byteOffset, GltfAccessorComponentType componentType, uint count, GltfAccessorType type, GltfAccessorAttributeType attributeType, float[] min = null, float[] max = null, bool? normalized = null)
            => new GltfV1AttributeAccessor(bufferView, byteOffset, componentType, count, type, attributeType, min, max, normalized);

        public IGltfV1MeshPrimitive GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes) => new GltfV1MeshPrimitive(material, indices, attributes);

        public IGltfV1MeshPrimitive GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes, GltfMeshPrimitiveMode mode) => new GltfV1MeshPrimitive(material, indices, attributes, mode);

        public IGltfV1Mesh GltfV1Mesh(IEnumerable<IGltfV1MeshPrimitive> primitives, string name = null) => new GltfV1Mesh(primitives, name);

        public IGltfV1Node GltfV1Node(IGltfV1Mesh mesh, float[] matrix, string name) => new GltfV1Node(mesh, matrix, name);

        public IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name) => new GltfV1Node(children, name);

        public IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name, float[] matrix) => new GltfV1Node(children, name, matrix);

        /// <summary>
        /// One unnamed scene holding the given nodes; it becomes the default scene.
        /// </summary>
        public IGltfV1Asset GltfV1Asset(IEnumerable<IGltfV1Node> nodes) => new GltfV1Asset(new[] { new GltfV1Scene(nodes, null) });

        /// <summary>
        /// The material receives this factory, and gltfTextureMap may be left null.
        /// </summary>
        public IGltfV1Material GltfV1Material(Material.IMaterial material, Dictionary<Material.ITexture, IGltfV1Texture> gltfTextureMap = null) => new GltfV1Material(material, this, gltfTextureMap);

        public IGltfV1Texture GltfV1Texture(IGltfV1Image image) => new GltfV1Texture(image);

        public IGltfV1Image GltfV1Image(string uri, string mimeType, IGltfV1BufferView bufferView) => new GltfV1Image(uri, mimeType, bufferView);

        /// <summary>
        /// Embeds the bitmap as PNG in a buffer of its own; writing the asset merges that buffer
        /// into the first one.
        /// </summary>
        public IGltfV1Image GltfV1Image(Bitmap bitmap, string mimeType)
        {
            var buffer = new GltfV1Buffer();
            // The bitmap must be saved before the view is made, because the view reads its length
            // from the buffer.
            bitmap.Save(buffer.Stream, ImageFormat.Png);
            // ByteLength now covers the whole encoded image. NOTSET is used because this is
            // neither vertex nor index data, and it keeps the target out of the JSON.
            var view = new GltfV1BufferView(buffer, 0, buffer.ByteLength, GltfBufferViewTarget.NOTSET);
            // There is no URI because the image is found through its buffer view.
            return new GltfV1Image(null, mimeType, view);
        }

        public IGltfV1Extension GltfV1Extension(string name, bool required) => new GltfV1Extension(name, required);
    }
}
