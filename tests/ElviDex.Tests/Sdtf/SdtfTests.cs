using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Common;
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Builder;
using ElviDex.Public.SdDtf.CustomTypes;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Util;
using ElviDex.Public.SdDtf.Writer;
using ElviDex.Tests.Container;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviDex.Tests.Sdtf
{
    public class SdtfTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test resolves its components from a freshly
        /// started container holding the two libraries.
        /// </summary>
        readonly IIocContainer container = ContainerTests.Start("SdCommonLib", "SdTfLib");
        ISdDtfComponentFactory Factory => container.Resolve<ISdDtfComponentFactory>();

        /// <summary>
        /// Puts all values into one chunk named "c"; chunkAttributes may be null. The builder is
        /// disposed once the asset is created.
        /// </summary>
        ISdDtfAsset Build(object values, IDictionary<string, object> chunkAttributes = null)
        {
            using (var builder = container.Resolve<ISdDtfAssetBuilder>())
            {
                builder.AddChunk(values, "c", chunkAttributes);
                return builder.CreateAsset();
            }
        }

        /// <summary>
        /// Wraps a chunk built by hand through the factory, for layouts the value-based overload
        /// cannot express.
        /// </summary>
        ISdDtfAsset Build(ISdDtfChunk chunk)
        {
            using (var builder = container.Resolve<ISdDtfAssetBuilder>())
            {
                builder.AddChunk(chunk);
                return builder.CreateAsset();
            }
        }

        /// <summary>Written without copyright, as the worked example.</summary>
        byte[] Write(ISdDtfAsset asset, string copyright = null) => ((MemoryStream)container.Resolve<ISdDtfWriter>()
            .CreateStream(asset, Factory, Factory.CreateSerializationOptions(copyright))).ToArray();

        /// <summary>
        /// Reads from a stream over the whole byte array, header included.
        /// </summary>
        ISdDtfAsset Read(byte[] bytes) => container.Resolve<ISdDtfReader>().ReadFromStream(new MemoryStream(bytes));

        /// <summary>
        /// The header built by Sdtf is five 4-byte fields, and the content length is the fourth, at
        /// offset 12. Json reads that length and decodes that many UTF-8 bytes starting at offset
        /// 20, right after the header.
        /// </summary>
        static JObject Json(byte[] sdtf) => JObject.Parse(Encoding.UTF8.GetString(sdtf, 20, BitConverter.ToInt32(sdtf, 12)));

        /// <summary>
        /// Assumes one chunk holding one node; Single throws if the asset has more.
        /// </summary>
        static IEnumerable<ISdDtfDataItem> Items(ISdDtfAsset asset) => asset.Chunks.Single().Nodes.Single().Items;

        [Fact]
        public void WorkedExampleIsWrittenByteForByteAndReadAndWrittenAgain()
        {
            // The JSON of a one-int asset: a single type hint shared by chunk, node and item, a
            // node named "[0]", and empty attribute, accessor and buffer arrays.
            const string json = "{\"attributes\":[],\"typeHints\":[{\"name\":\"int32\"}],\"chunks\":[{\"name\":\"c\",\"nodes\":[0],\"typeHint\":0}],"
                + "\"nodes\":[{\"name\":\"[0]\",\"items\":[0],\"typeHint\":0}],\"items\":[{\"value\":1,\"typeHint\":0}],\"accessors\":[],"
                + "\"bufferViews\":[],\"buffers\":[],\"asset\":{\"generator\":\"ElviDexSdtfWriter\",\"version\":\"1.0\"}}";
            var asset = Build(new object[] { 1 });
            // The in-memory asset names "SdDtfAsset" as generator, and the written file names the
            // writer instead.
            Assert.Equal(json.Replace("ElviDexSdtfWriter", "SdDtfAsset"), asset.CreateJsonSdDtf(Factory.CreateSerializationOptions(null), Factory));

            var bytes = Write(asset);
            var header = new byte[] { 0x73, 0x64, 0x74, 0x66, 1, 0, 0, 0, 0x34, 1, 0, 0, 0x20, 1, 0, 0, 0, 0, 0, 0 };
            // The file is the 20-byte header followed by that JSON and three padding spaces, with
            // no binary body.
            Assert.Equal(header.Concat(Encoding.UTF8.GetBytes(json + "   ")).ToArray(), bytes);

            var read = Read(bytes);
            var chunk = read.Chunks.Single();
            Assert.Equal("c", chunk.Name);
            Assert.Equal("int32", chunk.TypeHint.Name);
            // No chunk attributes were given, and they read back as null rather than empty.
            Assert.Null(chunk.Attributes);
            Assert.Equal("[0]", chunk.Nodes.Single().Name);
            var item = Assert.IsAssignableFrom<ISystemPrimitiveSdDtfDataItem>(Items(read).Single());
            Assert.Equal(1, item.GetValue<int>());
            Assert.Equal(("ElviDexSdtfWriter", "1.0"), (read.FileInfo.Generator, read.FileInfo.Version));
            // Writing the read asset reproduces the same bytes, so nothing the reader adds changes
            // the output.
            Assert.Equal(bytes, Write(read));
        }

        /// <summary>
        /// MemberData is static and cannot reach an instance's container. So each row carries a
        /// function that builds its value from the custom-type factory the test resolves. Each row
        /// gives the hint name, the item interface expected after reading, and that function.
        /// </summary>
        public static IEnumerable<object[]> ItemKinds()
        {
            // Packs a row in the parameter order of EachItemKindRoundTrips.
            object[] Kind(string hint, Type reader, Func<ISdTfCustomTypeFactory, object> value) => new object[] { hint, reader, value };
            var system = typeof(ISystemPrimitiveSdDtfDataItem);
            var extended = typeof(IExtendedPrimitiveSdDtfDataItem);
            yield return Kind("int32", system, f => 1);
            yield return Kind("double", system, f => 2.5);
            yield return Kind("string", system, f => "text");
            yield return Kind("boolean", system, f => true);
            yield return Kind("uint8", system, f => (byte)7);
            yield return Kind("char", system, f => 'A');
            // A new random Guid per enumeration is fine, since the value is only compared with its
            // own round trip.
            yield return Kind("guid", system, f => Guid.NewGuid());
            // Colors and the geometry and path types come back as extended primitives; the rows
            // above are system primitives.
            yield return Kind("color", extended, f => Color.FromArgb(255, 0, 51, 255));
            yield return Kind("geometry.complex", extended, f => f.CreateComplex(1, -2));
            yield return Kind("geometry.interval2", extended, f => f.CreateInterval2(3, 1, 2, 4));
            yield return Kind("grasshopper.path", extended, f => f.CreatePath(new[] { 4, 5 }));
        }

        [Theory]
        [MemberData(nameof(ItemKinds))]
        public void EachItemKindRoundTrips(string hint, Type itemType, Func<ISdTfCustomTypeFactory, object> create)
        {
            var value = create(container.Resolve<ISdTfCustomTypeFactory>());
            var item = Items(Read(Write(Build(new[] { value })))).Single();

            Assert.IsAssignableFrom(itemType, item);
            Assert.Equal(hint, item.TypeHint.Name);
            // The read value must have exactly the written type, not just a compatible one.
            Assert.Equal(value.GetType(), item.Value.GetType());
            // Compares the Json.NET serialization, so the check rests on the value's serialized
            // state rather than on its Equals.
            Assert.Equal(JsonConvert.SerializeObject(value), JsonConvert.SerializeObject(item.Value));
        }

        [Fact]
        public void BitmapsGoIntoOneAlignedBodyAndAreDecodedOnRead()
        {
            // A 1x1 red bitmap whose pixel is checked after reading, and a blank 3x2 one whose
            // size is checked.
            var small = new Bitmap(1, 1);
            small.SetPixel(0, 0, Color.Red);
            var large = new Bitmap(3, 2);
            var bytes = Write(Build(new[] { small, large }));

            var json = Json(bytes);
            // Both images share one buffer, each with its own view typed image/png.
            Assert.Single(json["buffers"]);
            Assert.Equal(new[] { "image/png", "image/png" }, json["bufferViews"].Select(v => (string)v["contentType"]));
            var offset = (long)json["bufferViews"][1]["byteOffset"];
            // The second view starts after the first one ends and on a 4-byte boundary, and the
            // whole file length is a multiple of four.
            Assert.True(offset >= (long)json["bufferViews"][0]["byteLength"] && offset % 4 == 0);
            Assert.Equal(0, bytes.Length % 4);

            var items = Items(Read(bytes)).ToList();
            // On read, image views come back as bitmap buffer views, and the item values are
            // decoded Bitmaps again.
            Assert.All(items, i => Assert.IsAssignableFrom<IBitmapSdDtfBufferView>(i.Accessor.BufferView));
            var first = Assert.IsType<Bitmap>(items[0].Value);
            Assert.Equal(Color.Red.ToArgb(), first.GetPixel(0, 0).ToArgb());
            Assert.Equal(new Size(3, 2), ((Bitmap)items[1].Value).Size);
        }

        [Fact]
        public void NonImageViewsGiveTheirBytesAfterTheBuffersAreMerged()
        {
            var hint = Factory.CreateTypeHint("bytes");
            // Each raw item gets its own buffer and a view over all of its bytes, named "raw". The
            // writer has to merge these separate buffers into one.
            ISdDtfDataItem RawItem(params byte[] bytes)
            {
                var stream = new MemoryStream();
                stream.Write(bytes, 0, bytes.Length);
                var view = Factory.CreateBufferView(Factory.CreateBuffer(stream), 0, bytes.Length, "application/octet-stream", null, "raw");
                return Factory.CreateDataItem(Factory.CreateAccessor(view), hint, null);
            }
            var node = Factory.CreateNode("[0]", null, new[] { RawItem(1, 2, 3, 4, 5), RawItem(6, 7) }, hint, null);

            // Built from a hand-made chunk because the items carry accessors, which the
            // value-based Build cannot create.
            var bytes = Write(Build(Factory.CreateChunk("c", new[] { node }, null, hint, null)));
            var items = Items(Read(bytes)).ToList();

            // The first view is 5 bytes, so the second starts at 8, the next multiple of four.
            Assert.Equal(8, (int)Json(bytes)["bufferViews"][1]["byteOffset"]);
            Assert.Equal("raw", items[0].Accessor.BufferView.Name);
            // For a non-image view the item's Value is the raw byte slice of its own view, even
            // after the buffers were merged.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, items[0].Value);
            Assert.Equal(new byte[] { 6, 7 }, items[1].Value);
        }

        [Fact]
        public void AttributesOfItemsAndChunksRoundTripAndFindChunks()
        {
            var common = container.Resolve<ISdCommonComponentsFactory>();
            var complex = container.Resolve<ISdTfCustomTypeFactory>().CreateComplex(1, 2);
            // Hyper objects carry per-item attributes alongside their values: an int with a
            // weight, and a complex number with a tag.
            var values = new[]
            {
                common.CreateHyperObject(5, common.CreateSdObjectAttributes(new Dictionary<string, object> { { "weight", 2.5 } })),
                common.CreateHyperObject(complex, common.CreateSdObjectAttributes(new Dictionary<string, object> { { "tag", "z" } })),
            };
            // The "Name" entry is what the name lookups below find. A null value checks how an
            // empty attribute survives.
            var chunkAttributes = new Dictionary<string, object> { { "Name", "Nice" }, { "colour", Color.Red }, { "none", null } };
            var bytes = Write(Build(values, chunkAttributes));

            var read = Read(bytes);
            var items = Items(read).ToList();
            Assert.Equal(2.5, items[0].Attributes.ToDictionary()["weight"]);
            Assert.Equal("z", items[1].Attributes.ToDictionary()["tag"]);
            var chunkRead = read.Chunks.Single();
            Assert.Equal(Color.Red.ToArgb(), ((Color)chunkRead.Attributes.ToDictionary()["colour"]).ToArgb());
            // A null attribute value is kept as a null data item rather than dropped.
            Assert.True(chunkRead.Attributes.TryGetValue("none", out var none) && none is INullSdtfDataItem);
            // With the flag true, the lookup by "Nice" finds the chunk through its "Name"
            // attribute; with false it fails.
            Assert.True(read.TryGetChunkByName("Nice", true, out var byName) && byName == chunkRead);
            Assert.False(read.TryGetChunkByName("Nice", false, out _));
            // The lower-case key "name" matches the "Name" attribute, so attribute keys match
            // regardless of case.
            Assert.True(read.TryGetChunkByAttribute("name", "Nice", out var byAttribute) && byAttribute == chunkRead);

            // Wrappers read chunks straight from streams. Id is the chunk's name "c", Name comes
            // from the attribute, and MatchesIdOrName accepts a match on either.
            var wrapper = container.Resolve<ISdtfUtils>().CreateChunkWrappers(new[] { new MemoryStream(bytes) }).Single();
            Assert.Equal(("c", "Nice"), (wrapper.Id, wrapper.Name));
            Assert.True(wrapper.MatchesIdOrName("other", "Nice"));
            // The int 5 is returned as a double, so TryGetFirstValue converts the value.
            Assert.True(wrapper.TryGetFirstValue(out double first) && first == 5);
            // Only the int item is yielded, as ints.Single() shows; the complex item is not in the
            // result. The weight attribute comes with it.
            Assert.True(wrapper.TryGetValues<int>(out var ints));
            Assert.Equal(2.5, ints.Single().Attributes.UserDictionary["weight"]);
        }

        [Fact]
        public void HintsAreSharedAndCommonOnlyWhenAllItemsAgree()
        {
            // Values 1, "a" and 1 share hints by index: two entries in the list, referenced as 0,
            // 1, 0. Because the items disagree, neither node nor chunk gets a common hint.
            var json = Json(Write(Build(new object[] { 1, "a", 1 })));

            Assert.Equal(new[] { "int32", "string" }, json["typeHints"].Select(h => (string)h["name"]));
            Assert.Equal(new[] { 0, 1, 0 }, json["nodes"][0]["items"].Values<int>());
            Assert.Null(json["nodes"][0]["typeHint"]);
            Assert.Null(json["chunks"][0]["typeHint"]);
        }

        /// <summary>
        /// Writes a file with no body: five little-endian uint32 fields (magic, version 1, total
        /// length 20 plus content, content length, content format), then the content.
        /// </summary>
        static byte[] Sdtf(string json, int format = 0)
        {
            var content = Encoding.UTF8.GetBytes(json);
            var header = new[] { 0x66746473u, 1u, 20u + (uint)content.Length, (uint)content.Length, (uint)format };
            return header.SelectMany(BitConverter.GetBytes).Concat(content).ToArray();
        }

        [Fact]
        public void ItemsWithoutHintGetOneOnRead()
        {
            // Items with no typeHint get one from the JSON value. 3000000000 exceeds int32's
            // maximum of 2147483647, so it becomes int64, and the array becomes "object". The file
            // has no "asset" section, so FileInfo is null.
            var read = Read(Sdtf("{\"attributes\":[],\"typeHints\":[],\"chunks\":[{\"name\":\"c\",\"nodes\":[0]}],\"nodes\":[{\"name\":\"n\",\"items\":[0,1,2,3,4,5]}],"
                + "\"items\":[{\"value\":1},{\"value\":1.5},{\"value\":\"s\"},{\"value\":false},{\"value\":[1]},{\"value\":3000000000}],\"accessors\":[],\"bufferViews\":[],\"buffers\":[]}"));

            Assert.Equal(new[] { "int32", "double", "string", "boolean", "object", "int64" }, Items(read).Select(i => i.TypeHint.Name));
            Assert.Equal(new object[] { 1, 1.5, "s", false }, Items(read).Take(4).Select(i => i.Value));
            Assert.Equal(3000000000L, Items(read).Last().Value);
            Assert.Null(read.FileInfo);
        }

        [Fact]
        public void ChunkItemsAndNestedNodesAreWrittenAndReadBack()
        {
            // One int32 hint serves every item here, and attribute values are data items
            // themselves.
            var hint = Factory.CreateTypeHint("int32");
            var inner = Factory.CreateNode("inner", null, new[] { Factory.CreateSystemPrimitiveDataItem(2, hint, null) }, hint, null);
            var outerAttributes = Factory.CreateAttributes(new Dictionary<string, object> { { "level", Factory.CreateSystemPrimitiveDataItem(1, hint, null) } });
            var outer = Factory.CreateNode("outer", new[] { inner }, null, null, outerAttributes);
            // The chunk holds an item directly besides its node, and the outer node holds only the
            // inner node plus attributes.
            var chunk = Factory.CreateChunk("c", new[] { outer }, new[] { Factory.CreateSystemPrimitiveDataItem(3, hint, null) }, null, null);

            var bytes = Write(Build(chunk));
            var read = Read(bytes).Chunks.Single();

            Assert.Equal(3, read.Items.Single().Value);
            var outerRead = read.Nodes.Single();
            // The attribute stored as a data item reads back through ToDictionary as the plain
            // value 1.
            Assert.Equal(1, outerRead.Attributes.ToDictionary()["level"]);
            Assert.Equal(2, outerRead.Nodes.Single().Items.Single().Value);
            Assert.Equal("inner", outerRead.Nodes.Single().Name);
        }

        [Fact]
        public void CopyrightReachesTheFile()
        {
            Assert.Equal("(c) me", Read(Write(Build(1), "(c) me")).FileInfo.Copyright);
            var byDefault = container.Resolve<ISdDtfWriter>().CreateStream(Build(1));
            Assert.EndsWith("(c) ElviDex GmbH", container.Resolve<ISdDtfReader>().ReadFromStream(byDefault).FileInfo.Copyright);
        }

        [Theory]
        [InlineData("sdtx", 0)]
        [InlineData("sdtf", 1)]
        public void ReaderRefusesOtherMagicOrContentFormat(string magic, int format)
        {
            // A valid header around "{}", then the first four bytes are overwritten with the given
            // magic. The cases differ in magic and in the content-format field, and the reader
            // must throw ArgumentException for each.
            var bytes = Sdtf("{}", format);
            Encoding.ASCII.GetBytes(magic).CopyTo(bytes, 0);
            Assert.Throws<ArgumentException>(() => Read(bytes));
        }
    }
}
