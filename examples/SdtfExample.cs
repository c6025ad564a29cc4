/*
 * Builds an sdTF asset, writes it to args[0], reads it back and prints it. Run starts the
 * container with the common and sdTF libraries, gathers mixed values (numbers, text, colour,
 * custom types, a bitmap, a value with attributes) into one chunk, and assembles a second chunk by
 * hand from buffer, view, accessor, data item and node. The builder makes the asset and the writer
 * stores it; then the reader reloads the file and every chunk, node and item is printed through
 * the two Describe overloads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ElviDex.Common;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Builder;
using ElviDex.Public.SdDtf.CustomTypes;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Examples
{
    /// <summary>
    /// Builds an sdTF asset, writes it to the file given as first argument, reads the file back
    /// and prints what it holds.
    /// </summary>
    static class SdtfExample
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: ElviDex.Examples.exe sdtf <file.sdtf>");
                return 1;
            }

            var container = Program.StartContainer("SdCommonLib", "SdTfLib");

            var types = container.Resolve<ISdTfCustomTypeFactory>();
            var common = container.Resolve<ISdCommonComponentsFactory>();
            var factory = container.Resolve<ISdDtfComponentFactory>();

            var image = new Bitmap(3, 2);
            image.SetPixel(0, 0, Color.Red);
            // The value 7 is wrapped with attributes so that item attributes appear when the file
            // is read back.
            var withAttributes = common.CreateHyperObject(7, common.CreateSdObjectAttributes(
                new Dictionary<string, object> { { "Name", "seven" }, { "weight", 0.5 } }));
            var values = new object[]
            {
                42, 2.5, "text", true, Color.FromArgb(255, 0, 128, 255), types.CreateComplex(1, -2),
                types.CreateInterval2(0, 1, 2, 3), types.CreatePath(new[] { 0, 1 }), image, withAttributes,
            };

            // A chunk of raw bytes, made from its parts: buffer, view, accessor, item, node.
            var bytes = factory.CreateBufferView(factory.CreateBuffer(new MemoryStream(new byte[] { 1, 2, 3, 4, 5 })),
                0, 5, "application/octet-stream", null, "bytes");
            // The item's type hint "bytes" is reused for the node and the chunk below, so all
            // three carry the same hint.
            var bytesItem = factory.CreateDataItem(factory.CreateAccessor(bytes), factory.CreateTypeHint("bytes"), null);
            var bytesNode = factory.CreateNode("[0]", null, new[] { bytesItem }, bytesItem.TypeHint, null);

            // The asset is created and written inside the using block, before the builder is
            // disposed.
            using (var builder = container.Resolve<ISdDtfAssetBuilder>())
            {
                builder.AddChunk(values, "values", new Dictionary<string, object> { { "Name", "Example values" } });
                builder.AddChunk(factory.CreateChunk("raw", new[] { bytesNode }, null, bytesItem.TypeHint, null));
                var length = container.Resolve<ISdDtfWriter>().WriteToFile(builder.CreateAsset(), args[0]);
                Console.WriteLine($"wrote {length} bytes to {args[0]}");
            }

            // Reads the file just written, so the printout shows what survived the round trip.
            var asset = container.Resolve<ISdDtfReader>().ReadFromFile(args[0]);
            Console.WriteLine($"generator {asset.FileInfo.Generator}, version {asset.FileInfo.Version}, copyright {asset.FileInfo.Copyright}");
            foreach (var chunk in asset.Chunks)
            {
                // A chunk without a type hint prints "none"; null attributes make Describe return
                // "", so nothing is appended.
                Console.WriteLine($"chunk {chunk.Name} (hint {chunk.TypeHint?.Name ?? "none"}){Describe(chunk.Attributes)}");
                foreach (var node in chunk.Nodes)
                {
                    Console.WriteLine($"  node {node.Name}");
                    foreach (var item in node.Items)
                        Console.WriteLine($"    {item.TypeHint?.Name}: {Describe(item.Value)}{Describe(item.Attributes)}");
                }
            }
            return 0;
        }

        /// <summary>
        /// Each attribute value goes through the object overload, so an attribute holding a complex
        /// number or path prints the same way as an item.
        /// </summary>
        static string Describe(ISdDtfAttributes attributes) => attributes == null ? "" :
            " with attributes " + string.Join(", ", attributes.ToDictionary().Select(a => $"{a.Key}={Describe(a.Value)}"));

        static string Describe(object value)
        {
            switch (value)
            {
                // The format "+0;-0" always prints the imaginary part's sign and no decimals: Real
                // 1, Imaginary -2 gives "1-2i".
                case ISdTfComplex c: return $"{c.Real}{c.Imaginary:+0;-0}i";
                case ISdTfPath p: return "{" + string.Join(";", p.Indices) + "}";
                case Bitmap b: return $"image {b.Width}x{b.Height}, first pixel {b.GetPixel(0, 0)}";
                // BitConverter.ToString gives hyphenated hex, so the five raw bytes print as "5
                // bytes: 01-02-03-04-05".
                case byte[] a: return $"{a.Length} bytes: {BitConverter.ToString(a)}";
                // Other values use ToString; a null value prints "null".
                default: return value?.ToString() ?? "null";
            }
        }
    }
}
