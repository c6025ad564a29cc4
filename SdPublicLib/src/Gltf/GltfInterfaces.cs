using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Newtonsoft.Json.Linq;
using Material = ElviDex.Public.Material;

namespace ElviDex.Public.Gltf
{
    /// <summary>Component types of an accessor, written to JSON as their GL codes.</summary>
    public enum GltfAccessorComponentType
    {
        /// <summary>
        /// The numbers are written into the file as they are, so a member may be renamed but never
        /// renumbered.
        /// </summary>
        BYTE = 5120,
        UNSIGNED_BYTE = 5121,
        SHORT = 5122,
        UNSIGNED_SHORT = 5123,
        INT = 5124,
        UNSIGNED_INT = 5125,
        FLOAT = 5126
    }

    /// <summary>Targets of a buffer view, written to JSON as their GL codes; NOTSET is left out.</summary>
    public enum GltfBufferViewTarget
    {
        /// <summary>
        /// NOTSET is for views that hold neither vertex nor index data, such as the embedded images
        /// the factory creates.
        /// </summary>
        NOTSET = 0,
        ARRAY_BUFFER = 34962,
        ELEMENT_ARRAY_BUFFER = 34963
    }

    /// <summary>Primitive modes, written to JSON as their GL codes.</summary>
    public enum GltfMeshPrimitiveMode
    {
        /// <summary>
        /// The gaps are modes not listed here; a new mode must take its GL code, not the next free
        /// number.
        /// </summary>
        POINTS = 0,
        LINES = 1,
        TRIANGLES = 4
    }

    /// <summary>Element types of an accessor, written to JSON by name.</summary>
    public enum GltfAccessorType
    {
        /// <summary>
        /// Renaming a member changes the output.
        /// </summary>
        SCALAR,
        VEC2,
        VEC3,
        VEC4,
        MAT2,
        MAT3,
        MAT4
    }

    /// <summary>The vertex attribute an accessor feeds; the name is the attribute key in glTF 1.0.</summary>
    public enum GltfAccessorAttributeType
    {
        /// <summary>
        /// Renaming a member changes the attribute key written out.
        /// </summary>
        POSITION,
        NORMAL,
        TEXCOORD,
        COLOR,
        JOINTS,
        WEIGHTS,
        INDICES,
        TANGENT_BITANGENT
    }

    public interface IGltfPropertyId
    {
        object Value { get; }
        int Serial { get; set; }
        void Override(object value);
        /// <summary>
        /// Defaults to the glTF 1.0 form, so callers writing 2.0 must pass false.
        /// </summary>
        object VersionSpecificRepresentation(bool glTFv1 = true);
    }

    public interface IGltfV1Extension
    {
        string Name { get; }
        bool Required { get; }
    }

    public interface IGltfV1Base
    {
        IGltfPropertyId Id { get; }
        IEnumerable<IGltfV1Extension> Extensions { get; }
        /// <summary>
        /// Defaults to glTF 1.0 as well; pass false for 2.0 JSON.
        /// </summary>
        JObject ToJObject(bool glTFv1 = true);
    }

    public interface IGltfV1Buffer : IGltfV1Base
    {
        Stream Stream { get; }
        long ByteLength { get; }
        string Uri { get; }
        long Append(IGltfV1Buffer buf);
        long Append(byte[] data, int offset, int count);
        uint FillToMultipleBytes(uint divisor);
    }

    public interface IGltfV1BufferView : IGltfV1Base
    {
        IGltfV1Buffer Buffer { get; }
        long ByteOffset { get; }
        long ByteLength { get; }
        GltfBufferViewTarget Target { get; }
        void ReplaceBuffer(IGltfV1Buffer newBuffer, long additionalByteOffset);
    }

    public interface IGltfV1Accessor : IGltfV1Base
    {
        IGltfV1BufferView BufferView { get; }
        long ByteOffset { get; }
        uint ByteStride { get; }
        GltfAccessorComponentType ComponentType { get; }
        uint Count { get; }
        GltfAccessorType Type { get; }
        float[] Min { get; set; }
        float[] Max { get; set; }
        bool? Normalized { get; set; }
        bool MinMaxValid { get; }
        int NumberOfComponents { get; }
        int BytesPerComponent { get; }
    }

    public interface IGltfV1AttributeAccessor : IGltfV1Accessor
    {
        GltfAccessorAttributeType AttributeType { get; }
        /// <summary>
        /// Defaults to the glTF 1.0 name; callers writing 2.0 must pass false.
        /// </summary>
        string GetAttributeTypeName(bool glTFv1 = true);
    }

    public interface IGltfV1Image : IGltfV1Base
    {
        string Uri { get; }
        string MimeType { get; }
        IGltfV1BufferView BufferView { get; }
    }

    public interface IGltfV1Texture : IGltfV1Base
    {
        IGltfV1Image Image { get; }
    }

    public interface IGltfV1Material : IGltfV1Base
    {
        Material.IMaterial Material { get; }
        IEnumerable<IGltfV1Texture> Textures { get; }
        bool HasTexture(Material.TextureType textureType);
        IGltfV1Texture GetTexture(Material.TextureType textureType);
    }

    public interface IGltfV1MeshPrimitive : IGltfV1Base
    {
        IGltfV1Material Material { get; }
        IGltfV1Accessor Indices { get; }
        IEnumerable<IGltfV1AttributeAccessor> Attributes { get; }
        GltfMeshPrimitiveMode Mode { get; }
    }

    public interface IGltfV1Mesh : IGltfV1Base
    {
        IEnumerable<IGltfV1MeshPrimitive> Primitives { get; }
        string Name { get; }
    }

    public interface IGltfV1Node : IGltfV1Base
    {
        string Name { get; }
        IEnumerable<IGltfV1Node> Children { get; }
        IGltfV1Mesh Mesh { get; }
        IEnumerable<IGltfV1Mesh> Meshes { get; }
        float[] Matrix { get; }
        void AddChild(params IGltfV1Node[] child_nodes);
    }

    public interface IGltfV1Scene : IGltfV1Base
    {
        string Name { get; }
        IEnumerable<IGltfV1Node> Nodes { get; }
    }

    /// <summary>
    /// The same set of components can be written as binary glTF 1.0 or as binary glTF 2.0.
    /// </summary>
    public interface IGltfV1Asset : IGltfV1Base
    {
        IGltfV1Scene DefaultScene { get; }
        IEnumerable<IGltfV1Scene> Scenes { get; }
        IEnumerable<IGltfV1Node> Nodes { get; }
        IEnumerable<IGltfV1Mesh> Meshes { get; }
        IEnumerable<IGltfV1Material> Materials { get; }
        IEnumerable<IGltfV1Texture> Textures { get; }
        IEnumerable<IGltfV1Image> Images { get; }
        IEnumerable<IGltfV1Accessor> Accessors { get; }
        IEnumerable<IGltfV1BufferView> BufferViews { get; }
        IEnumerable<IGltfV1Buffer> Buffers { get; }
        Stream CreateBinaryGltfV1();
        Stream CreateBinaryGltfV2();
    }

    public interface IGltfV1MaterialUtilities
    {
        Dictionary<int, IGltfV1Material> CreateGltfV1Materials(Dictionary<int, Material.IMaterial> materials);
        /// <summary>
        /// A HashSet keeps only one of any textures that are equal, so the returned map has one
        /// entry for each such group.
        /// </summary>
        Dictionary<Material.ITexture, IGltfV1Texture> CreateGltfV1Textures(HashSet<Material.ITexture> textures);
    }

    /// <summary>
    /// Creates the glTF components; the classes themselves are internal to this library.
    /// </summary>
    public interface IGltfV1ComponentFactory
    {
        IGltfV1Buffer GltfV1Buffer();
        IGltfV1BufferView GltfV1BufferView(IGltfV1Buffer buffer, long byteOffset, long byteLength, GltfBufferViewTarget target);
        IGltfV1AttributeAccessor GltfV1AttributeAccessor(IGltfV1BufferView bufferView, long byteOffset, GltfAccessorComponentType componentType, uint count, GltfAccessorType type, GltfAccessorAttributeType attributeType, float[] min = null, float[] max = null, bool? normalized = null);
        IGltfV1MeshPrimitive GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes);
        IGltfV1MeshPrimitive GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes, GltfMeshPrimitiveMode mode);
        IGltfV1Mesh GltfV1Mesh(IEnumerable<IGltfV1MeshPrimitive> primitives, string name = null);
        IGltfV1Node GltfV1Node(IGltfV1Mesh mesh, float[] matrix, string name);
        IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name);
        IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name, float[] matrix);
        IGltfV1Asset GltfV1Asset(IEnumerable<IGltfV1Node> nodes);
        IGltfV1Material GltfV1Material(Material.IMaterial material, Dictionary<Material.ITexture, IGltfV1Texture> gltfTextureMap = null);
        IGltfV1Texture GltfV1Texture(IGltfV1Image image);
        IGltfV1Image GltfV1Image(string uri, string mimeType, IGltfV1BufferView bufferView);
        IGltfV1Image GltfV1Image(Bitmap bitmap, string mimeType);
        IGltfV1Extension GltfV1Extension(string name, bool required);
    }
}
