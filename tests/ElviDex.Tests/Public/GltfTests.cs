/*
 * Tests binary glTF output and material conversion, using the dependency container started with
 * the common and public libraries. Assets are assembled from the factory's buffers, buffer views,
 * accessors, primitives, meshes and nodes, then written as GLB version 1 or 2. ReadGlb reads them
 * back and splits the container into its JSON and its binary body, so assertions can check the
 * JSON and find bytes inside the body. The material tests cover textures that become glTF images
 * and the round trip of a material through its own JSON.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Common.Container;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using ElviDex.Tests.Container;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviDex.Tests.Public
{
    public class GltfTests
    {
        /// <summary>Reads a GLB (both versions have the JSON at byte 20), checking the declared length.</summary>
        private static JObject ReadGlb(Stream glb, out int version, out byte[] body)
        {
            // The cast assumes the writer returned a MemoryStream. ToArray copies the whole
            // contents, whatever the current position.
            var bytes = ((MemoryStream)glb).ToArray();
            Assert.Equal("glTF", Encoding.ASCII.GetString(bytes, 0, 4));
            version = BitConverter.ToInt32(bytes, 4);
            // Bytes 8 to 11 hold the declared total length, which must equal the real size.
            Assert.Equal(bytes.Length, BitConverter.ToInt32(bytes, 8));
            int jsonLength = BitConverter.ToInt32(bytes, 12);
            // Version 2 puts an 8-byte chunk header (length, then type) before the binary data,
            // and version 1 does not. With a 100-byte JSON, the body starts at byte 120 in version
            // 1 and at byte 128 in version 2.
            body = bytes.Skip(20 + jsonLength + (version == 1 ? 0 : 8)).ToArray();
            return JObject.Parse(Encoding.UTF8.GetString(bytes, 20, jsonLength));
        }

        private static IGltfV1BufferView View(IGltfV1ComponentFactory factory, IGltfV1Buffer buffer, float[] values, GltfBufferViewTarget target)
        {
            // Each float takes four bytes. BlockCopy copies the floats' raw bytes in the machine's
            // byte order.
            var bytes = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            // Append returns where the bytes landed in the buffer; that becomes the view's offset,
            // and the byte count becomes its length.
            return factory.GltfV1BufferView(buffer, buffer.Append(bytes, 0, bytes.Length), bytes.Length, target);
        }

        /// <summary>Two point primitives whose accessors share one position and one index view, as SdGhPublicLib writes points.</summary>
        private static IGltfV1Asset SharedViewAsset(IGltfV1ComponentFactory factory)
        {
            var buffer = factory.GltfV1Buffer();
            // Two points, (0,0,0) and (1,2,3), held as 24 bytes in one view.
            var positionView = View(factory, buffer, new float[] { 0, 0, 0, 1, 2, 3 }, GltfBufferViewTarget.ARRAY_BUFFER);
            // Four zero bytes, read as two unsigned-short indices of 0.
            var indexView = factory.GltfV1BufferView(buffer, buffer.Append(new byte[4], 0, 4), 4, GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER);
            // Primitive i reads its index at byte 2·i, the size of one unsigned short, and its
            // position at byte 12·i, the size of one VEC3 of floats. So primitive 1 gets index
            // bytes 2 and 3 and the point (1,2,3).
            var primitives = Enumerable.Range(0, 2).Select(i => factory.GltfV1MeshPrimitive(null,
                factory.GltfV1AttributeAccessor(indexView, 2 * i, GltfAccessorComponentType.UNSIGNED_SHORT, 1, GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES),
                new[] { factory.GltfV1AttributeAccessor(positionView, 12 * i, GltfAccessorComponentType.FLOAT, 1, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION) },
                GltfMeshPrimitiveMode.POINTS)).ToList();
            // The matrix has 5 at element 12, which is the x translation in glTF's column-major
            // layout. The name contains a non-ASCII letter, so UTF-8 handling gets checked.
            var node = factory.GltfV1Node(factory.GltfV1Mesh(primitives), new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 5, 0, 0, 1 }, "Gruppe Süd");
            return factory.GltfV1Asset(new[] { factory.GltfV1Node(new[] { node }, "root") });
        }

        [Fact]
        public void GlbV1AndV2ListASharedBufferViewOnceAndKeepUtf8Names()
        {
            var factory = ContainerTests.Start("SdCommonLib", "SdPublicLib").Resolve<IGltfV1ComponentFactory>();

            var v1 = ReadGlb(SharedViewAsset(factory).CreateBinaryGltfV1(), out int version1, out var body1);
            Assert.Equal(1, version1);
            // There are four accessors, two per primitive, yet the two shared views appear only
            // once each.
            Assert.Equal(2, ((JObject)v1["bufferViews"]).Count);
            Assert.Equal(4, ((JObject)v1["accessors"]).Count);
            // Version 1 keeps the binary in a buffer named binary_glTF, whose byteLength must
            // match the body that follows the JSON.
            Assert.Equal(body1.Length, (int)v1["buffers"]["binary_glTF"]["byteLength"]);
            Assert.Contains(((JObject)v1["nodes"]).Properties(), n => (string)n.Value["name"] == "Gruppe Süd");

            var v2 = ReadGlb(SharedViewAsset(factory).CreateBinaryGltfV2(), out int version2, out var body2);
            Assert.Equal(2, version2);
            Assert.Equal(2, ((JArray)v2["bufferViews"]).Count);
            // Both primitives' accessors point at the same pair of view indices.
            Assert.Equal(new[] { 0, 1, 0, 1 }, v2["accessors"].Select(a => (int)a["bufferView"]));
            Assert.Equal(body2.Length, (int)v2["buffers"][0]["byteLength"]);
            // Node 0 is the root and lists node 1, the mesh node, as its child.
            Assert.Equal(1, (int)v2["nodes"][0]["children"][0]);
            Assert.Equal(0, (int)v2["nodes"][1]["mesh"]);
            Assert.Equal("Gruppe Süd", (string)v2["nodes"][1]["name"]);

            // a primitive without indices is written without them
            IGltfV1Asset Unindexed()
            {
                var buffer = factory.GltfV1Buffer();
                var positions = factory.GltfV1AttributeAccessor(View(factory, buffer, new float[] { 0, 0, 0 }, GltfBufferViewTarget.ARRAY_BUFFER), 0, GltfAccessorComponentType.FLOAT, 1, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION);
                return factory.GltfV1Asset(new[] { factory.GltfV1Node(factory.GltfV1Mesh(new[] { factory.GltfV1MeshPrimitive(null, null, new[] { positions }, GltfMeshPrimitiveMode.POINTS) }), null, "points") });
            }
            var points1 = ReadGlb(Unindexed().CreateBinaryGltfV1(), out _, out _);
            Assert.Single((JObject)points1["accessors"]);
            // Version 1 stores meshes as an object keyed by id, so First.First takes the value of
            // the first property.
            Assert.Null(points1["meshes"].First.First["primitives"][0]["indices"]);
            var points2 = ReadGlb(Unindexed().CreateBinaryGltfV2(), out _, out _);
            Assert.Single((JArray)points2["accessors"]);
            Assert.Null(points2["meshes"][0]["primitives"][0]["indices"]);
        }

        [Fact]
        public void MaterialsBecomeGltfMaterialsWithTexturesAndAnEmbeddedPng()
        {
            var container = ContainerTests.Start("SdCommonLib", "SdPublicLib");
            var factory = container.Resolve<IGltfV1ComponentFactory>();
            var material = container.Resolve<IMaterialFactory>().Create(MaterialVersion.GLTF2);
            // An in-memory bitmap, which the asset must embed as PNG bytes in the binary body.
            material.SetTexture(TextureType.Albedo, new Bitmap(2, 2));
            Assert.True(material.SetTexture(TextureType.Normal, "https://example.com/normal.png", true));
            // The result is keyed like the input, so key 7 in gives key 7 out.
            var gltfMaterial = container.Resolve<IGltfV1MaterialUtilities>().CreateGltfV1Materials(new Dictionary<int, IMaterial> { { 7, material } })[7];

            var buffer = factory.GltfV1Buffer();
            // The four bytes of one float serve as a single unsigned-int index.
            var indices = factory.GltfV1AttributeAccessor(View(factory, buffer, new float[1], GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER), 0, GltfAccessorComponentType.UNSIGNED_INT, 1, GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES);
            // Two floats make one VEC2 texture coordinate.
            var uv = factory.GltfV1AttributeAccessor(View(factory, buffer, new float[2], GltfBufferViewTarget.ARRAY_BUFFER), 0, GltfAccessorComponentType.FLOAT, 1, GltfAccessorType.VEC2, GltfAccessorAttributeType.TEXCOORD);
            var mesh = factory.GltfV1Mesh(new[] { factory.GltfV1MeshPrimitive(gltfMaterial, indices, new[] { uv }) });
            var json = ReadGlb(factory.GltfV1Asset(new[] { factory.GltfV1Node(mesh, null, "textured") }).CreateBinaryGltfV2(), out _, out var body);

            Assert.True(((JObject)json["meshes"][0]["primitives"][0]["attributes"]).ContainsKey("TEXCOORD_0"));
            var gltf = json["materials"][0];
            Assert.Equal("OPAQUE", (string)gltf["alphaMode"]);
            // A glTF texture refers to its image through "source". So the material's texture index
            // is resolved first to the texture, then to the image.
            var albedo = json["images"][(int)json["textures"][(int)gltf["pbrMetallicRoughness"]["baseColorTexture"]["index"]]["source"]];
            Assert.Equal("image/png", (string)albedo["mimeType"]);
            // The image view's byteOffset counts from the start of the binary body that ReadGlb
            // returns.
            int pngStart = (int)json["bufferViews"][(int)albedo["bufferView"]]["byteOffset"];
            // A PNG file starts with one non-ASCII byte followed by the letters PNG, so bytes 1 to
            // 3 are compared.
            Assert.Equal("PNG", Encoding.ASCII.GetString(body, pngStart + 1, 3));
            var normal = json["images"][(int)json["textures"][(int)gltf["normalTexture"]["index"]]["source"]];
            // The texture given by address stays an external uri instead of being embedded.
            Assert.Equal("https://example.com/normal.png", (string)normal["uri"]);
        }

        [Fact]
        public void MaterialsSurviveTheirJsonRoundTrip()
        {
            var factory = ContainerTests.Start("SdCommonLib", "SdPublicLib").Resolve<IMaterialFactory>();
            // Two materials are built here: one from a colour, with a name, a type and an albedo
            // texture, and one for GLTF2 with an alpha mask, a cutoff and an emissive colour.
            var preset = factory.Create(Color.FromArgb(255, 10, 20, 30));
            preset.Name = "brass";
            preset.Type = 205;
            preset.SetTexture(TextureType.Albedo, "https://example.com/a.png");
            var gltf2 = factory.Create(MaterialVersion.GLTF2);
            gltf2.Color = Color.FromArgb(128, 1, 2, 3);
            gltf2.AlphaMode = MaterialAlphaMode.MASK;
            gltf2.SetAlphaCutoff(0.25);
            gltf2.Emissive = Color.FromArgb(255, 200, 0, 0);

            foreach (var material in new[] { preset, gltf2 })
            {
                var loaded = factory.CreateDefault();
                // Each material goes through its own JSON into a fresh default material, and
                // Equals must then find the two the same.
                loaded.LoadFromElviDexJObject(material.ToElviDexJObject(false));
                Assert.True(loaded.Equals(material));
            }

            // whole numbers are read as well as fractions
            var whole = factory.CreateDefault();
            // Newtonsoft's parser accepts the unquoted keys and single quotes. The values are
            // written as integers, not as fractions like 1.0.
            whole.LoadFromElviDexJObject(JObject.Parse("{version:'2.0', metalness:1, roughness:0, transparency:1, alphacutoff:1}"));
            Assert.Equal((1d, 0d, 1d, 1d), (whole.Metalness, whole.Roughness, whole.Transparency, whole.AlphaCutoff));
        }
    }
}
