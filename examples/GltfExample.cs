/*
 * Builds a textured quad from the glTF version 1 component factory and writes it in both binary
 * formats. One shared buffer receives three views in order: indices, positions and texture
 * coordinates. Accessors describe those views, a primitive joins them with the material, and two
 * nodes reuse the same mesh. One asset then produces both a glTF 2 and a glTF 1 glb. The JSON
 * chunk of the glTF 2 file is printed for inspection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;

namespace ElviDex.Examples
{
    /// <summary>
    /// Builds a textured quad shown by two nodes through the glTF library and writes it as glTF 2.0
    /// (glb) and as binary glTF 1.0. Arguments: [v2 file] [v1 file].
    /// </summary>
    static class GltfExample
    {
        public static int Run(string[] args)
        {
            var container = Program.StartContainer("SdCommonLib", "SdPublicLib");
            var factory = container.Resolve<IGltfV1ComponentFactory>();

            // a material with a 2x2 checker texture, turned into a glTF material
            var checker = new Bitmap(2, 2);
            // Setting the two diagonals black and the other two pixels white makes a 2 by 2
            // checker.
            checker.SetPixel(0, 0, Color.Black);
            checker.SetPixel(1, 1, Color.Black);
            checker.SetPixel(0, 1, Color.White);
            checker.SetPixel(1, 0, Color.White);
            var material = container.Resolve<IMaterialFactory>().Create(MaterialVersion.GLTF2);
            material.Name = "checker";
            material.SetTexture(TextureType.Albedo, checker);
            var gltfMaterial = container.Resolve<IGltfV1MaterialUtilities>()
                .CreateGltfV1Materials(new Dictionary<int, IMaterial> { { 0, material } })[0];

            // one buffer: indices, positions, texture coordinates
            var buffer = factory.GltfV1Buffer();
            // The size argument is bytes per element: 6 ushort indices take 12 bytes, 12 position
            // floats 48 bytes and 8 texture floats 32 bytes.
            var indexView = View(factory, buffer, new ushort[] { 0, 1, 2, 0, 2, 3 }, 2, GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER);
            var positionView = View(factory, buffer, new float[] { 0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0 }, 4, GltfBufferViewTarget.ARRAY_BUFFER);
            // Vertex (0,0) gets UV (0,1) and vertex (1,1) gets UV (1,0), so V runs opposite to Y.
            var uvView = View(factory, buffer, new float[] { 0, 1, 1, 1, 1, 0, 0, 0 }, 4, GltfBufferViewTarget.ARRAY_BUFFER);
            // Six indices form the two triangles (0,1,2) and (0,2,3) over the four quad corners.
            var indices = factory.GltfV1AttributeAccessor(indexView, 0, GltfAccessorComponentType.UNSIGNED_SHORT, 6, GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES);
            // The minimum and maximum match the position data exactly: x and y span 0 to 1 and z
            // is always 0.
            var positions = factory.GltfV1AttributeAccessor(positionView, 0, GltfAccessorComponentType.FLOAT, 4, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION,
                new float[] { 0, 0, 0 }, new float[] { 1, 1, 0 });
            var uvs = factory.GltfV1AttributeAccessor(uvView, 0, GltfAccessorComponentType.FLOAT, 4, GltfAccessorType.VEC2, GltfAccessorAttributeType.TEXCOORD);
            var quad = factory.GltfV1Mesh(new[] { factory.GltfV1MeshPrimitive(gltfMaterial, indices, new[] { positions, uvs }) }, "quad");

            // two nodes with the same mesh, moved apart along x (column-major matrices)
            var left = factory.GltfV1Node(quad, new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, -1.5f, 0, 0, 1 }, "left");
            var right = factory.GltfV1Node(quad, new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0.5f, 0, 0, 1 }, "right");
            var asset = factory.GltfV1Asset(new[] { left, right });

            var v2File = args.Length > 0 ? args[0] : "quad.glb";
            var v1File = args.Length > 1 ? args[1] : "quad.gltf1.glb";
            var v2 = Write(asset.CreateBinaryGltfV2(), v2File);
            Write(asset.CreateBinaryGltfV1(), v1File);
            // In a glb the JSON chunk length is at byte 12 and its text starts at byte 20; TrimEnd
            // drops the trailing padding spaces.
            Console.WriteLine(Encoding.ASCII.GetString(v2, 20, BitConverter.ToInt32(v2, 12)).TrimEnd());
            Console.WriteLine($"wrote {v2File} (glTF 2.0) and {v1File} (glTF 1.0)");
            return 0;
        }

        /// <summary>Appends the values on a 4-byte boundary and returns the view over them.</summary>
        private static IGltfV1BufferView View(IGltfV1ComponentFactory factory, IGltfV1Buffer buffer, Array values, int size, GltfBufferViewTarget target)
        {
            // Buffer.BlockCopy needs a primitive array, and size must equal the element's byte
            // size; otherwise the byte count is wrong.
            var bytes = new byte[values.Length * size];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            // Padding before each append makes every view start on a 4-byte boundary, which float
            // accessors need. After the 12 index bytes no padding is added.
            buffer.FillToMultipleBytes(4);
            return factory.GltfV1BufferView(buffer, buffer.Append(bytes, 0, bytes.Length), bytes.Length, target);
        }

        private static byte[] Write(Stream glb, string file)
        {
            // The cast throws InvalidCastException if the stream is not a MemoryStream; ToArray
            // copies the whole content whatever the position.
            var bytes = ((MemoryStream)glb).ToArray();
            File.WriteAllBytes(file, bytes);
            return bytes;
        }
    }
}
