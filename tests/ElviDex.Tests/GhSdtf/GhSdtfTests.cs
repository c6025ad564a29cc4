/*
 * Checks the round trip between Grasshopper data trees and sdTF assets. A tree is converted into
 * chunk data, written to a binary file, read back into trees, and finally loaded onto a canvas or
 * into a component. Every test resolves the converter, factory, writer, reader and loaders from
 * one container started with a fixed list of modules, and builds its trees with the Tree helper.
 * The worked JSON is checked in both directions: written from a tree it must equal the string
 * exactly, and wrapped by Sdtf into a file it must read back into the same tree. Loader tests
 * write a temporary file, queue its path on RhinoGet.ScriptedAnswers before each load call, and
 * delete it at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Common.Container;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using ElviDex.Tests.Container;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using Rhino.Input;
using Xunit;

namespace ElviDex.Tests.GhSdtf
{
    public class GhSdtfTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test starts its own
        /// container from these modules.
        /// </summary>
        readonly IIocContainer container = ContainerTests.Start("SdCommonLib", "SdPublicLib", "SdTfLib", "SdGhPublicLib", "GrasshopperHyperGoo", "SdTfSdPublicLib");
        /// <summary>
        /// Resolved anew on every access rather than kept in a field; the tests only use whatever
        /// instance the container hands out.
        /// </summary>
        IGhStructureToSdDtfAssetConverter Converter => container.Resolve<IGhStructureToSdDtfAssetConverter>();
        ISdDtfComponentFactory Factory => container.Resolve<ISdDtfComponentFactory>();

        /// <summary>The worked example's JSON part: {0;0}: 1, 2; {0;1}: 3.5; {1}: {4;5}, 1+2i, as chunk "chunkA" named "A".</summary>
        const string WorkedJson = "{\"attributes\":[{\"Name\":{\"value\":\"A\",\"typeHint\":4}}],\"typeHints\":[{\"name\":\"int32\"},{\"name\":\"double\"},"
            + "{\"name\":\"grasshopper.path\"},{\"name\":\"geometry.complex\"},{\"name\":\"string\"}],\"chunks\":[{\"name\":\"chunkA\",\"nodes\":[0,1,2],\"attributes\":0}],"
            + "\"nodes\":[{\"name\":\"[0,0]\",\"items\":[0,1],\"typeHint\":0},{\"name\":\"[0,1]\",\"items\":[2],\"typeHint\":1},{\"name\":\"[1]\",\"items\":[3,4]}],"
            + "\"items\":[{\"value\":1,\"typeHint\":0},{\"value\":2,\"typeHint\":0},{\"value\":3.5,\"typeHint\":1},{\"value\":[4,5],\"typeHint\":2},"
            + "{\"value\":[1.0,2.0],\"typeHint\":3}],\"accessors\":[],\"bufferViews\":[],\"buffers\":[],\"asset\":{\"generator\":\"ElviDexSdtfWriter\",\"version\":\"1.0\"}}";

        /// <summary>
        /// Serializes with default options (null is passed) and copies the whole stream into an
        /// array; the cast holds only while the writer returns a MemoryStream.
        /// </summary>
        byte[] Write(ISdDtfAsset asset) => ((MemoryStream)container.Resolve<ISdDtfWriter>()
            .CreateStream(asset, Factory, Factory.CreateSerializationOptions(null))).ToArray();

        /// <summary>
        /// Wraps the bytes in a fresh stream each time, so the same array can be read any number of
        /// times.
        /// </summary>
        ISdDtfAsset Read(byte[] bytes) => container.Resolve<ISdDtfReader>().ReadFromStream(new MemoryStream(bytes));

        /// <summary>An sdTF file around the given JSON part, with no body.</summary>
        static byte[] Sdtf(string json)
        {
            // Pads the JSON with spaces to a multiple of four characters, e.g. a length of 10
            // becomes (10 + 3) / 4 * 4 = 12; the first test also trims trailing spaces from the
            // JSON it reads out of a written file.
            var body = Encoding.UTF8.GetBytes(json.PadRight((json.Length + 3) / 4 * 4));
            // Five 32-bit words make the 20-byte header the tests rely on: the third holds header
            // plus JSON length, the fourth the JSON length that the first test reads at offset 12,
            // and the fifth is 0.
            var header = new[] { 0x66746473u, 1u, (uint)(20 + body.Length), (uint)body.Length, 0u }.SelectMany(BitConverter.GetBytes);
            return header.Concat(body).ToArray();
        }

        /// <summary>
        /// Appends each branch's items under its path in argument order; an empty item array still
        /// hands its path to AppendRange, and the empty-branch test checks what becomes of such a
        /// branch.
        /// </summary>
        static GH_Structure<IGH_Goo> Tree(params (GH_Path path, IGH_Goo[] items)[] branches)
        {
            var tree = new GH_Structure<IGH_Goo>();
            foreach (var (path, items) in branches)
                tree.AppendRange(items, path);
            return tree;
        }

        /// <summary>
        /// Renders a tree as space-separated branches, each a path, a colon, then comma-separated
        /// Type=value pairs, e.g. {0;0}:GH_Integer=1,GH_Integer=2, so whole trees, goo types
        /// included, compare as one string.
        /// </summary>
        static string Describe(GH_Structure<IGH_Goo> tree) => string.Join(" ", tree.Paths.Select(p =>
            p + ":" + string.Join(",", tree.get_Branch(p).Cast<IGH_Goo>().Select(g => g.GetType().Name + "=" + g))));

        [Fact]
        public void StructureBecomesOneNodePerBranchAsInTheWorkedExample()
        {
            // The three branches cover a uniform int branch, a single double, and a branch mixing
            // two types; in WorkedJson the mixed node [1] has no typeHint of its own, while its
            // items carry hints 2 and 3.
            var tree = Tree((new GH_Path(0, 0), new IGH_Goo[] { new GH_Integer(1), new GH_Integer(2) }),
                (new GH_Path(0, 1), new IGH_Goo[] { new GH_Number(3.5) }),
                (new GH_Path(1), new IGH_Goo[] { new GH_StructurePath(new GH_Path(4, 5)), new GH_ComplexNumber(new Complex(1, 2)) }));
            // Name=A lands in the top-level attributes list with typeHint 4, the string hint, and
            // the chunk refers to it by index 0.
            var chunk = Converter.CreateChunkData(tree, "chunkA", new Dictionary<string, object> { { "Name", "A" } });

            var sdtf = Write(Converter.CreateAsset(new[] { chunk }));

            // The JSON part starts right after the 20-byte header, and its length is the int at
            // offset 12; trailing spaces are padding, not JSON.
            Assert.Equal(WorkedJson, Encoding.UTF8.GetString(sdtf, 20, BitConverter.ToInt32(sdtf, 12)).TrimEnd(' '));
        }

        [Fact]
        public void ChunkBecomesStructureWithTheGrasshopperConvertersWinning()
        {
            // Reads a hand-built file rather than a written one, so this direction is tested apart
            // from the writer.
            var data = Converter.ExtractChunkData(Read(Sdtf(WorkedJson))).Single();

            Assert.Equal("chunkA", data.Name);
            Assert.Equal("A", data.Attributes["Name"]);
            // Each type hint must come back as its Grasshopper goo, e.g. grasshopper.path [4,5] as
            // GH_StructurePath {4;5} and geometry.complex [1.0,2.0] as GH_ComplexNumber 1+2i.
            Assert.Equal("{0;0}:GH_Integer=1,GH_Integer=2 {0;1}:GH_Number=3.5 {1}:GH_StructurePath={4;5},GH_ComplexNumber=1+2i", Describe(data.GH_Structure));
        }

        [Fact]
        public void ItemAttributesComeBackAsHyperGoo()
        {
            // Attaches a user dictionary holding one number under weight to a plain string goo.
            container.Resolve<IHyperGooUtils>().TryCreateHyperGoo(new GH_String("a"),
                new Dictionary<string, object> { { "weight", new GH_Number(0.5) } }, out var hyper);
            var chunk = Converter.CreateChunkData(Tree((new GH_Path(0), new IGH_Goo[] { hyper })), "c", null);

            // Full round trip: chunk, asset, written bytes, read asset, chunk data; Single on the
            // structure takes its only item.
            var goo = Converter.ExtractChunkData(Read(Write(Converter.CreateAsset(new[] { chunk })))).Single().GH_Structure.Single();

            // The item must come back as the hyper form of its goo, with the weight attribute
            // still a GH_Number of 0.5.
            Assert.Equal("a", Assert.IsType<HyperString>(goo).Value);
            Assert.Equal(0.5, Assert.IsType<GH_Number>(((IHyperGoo)goo).Attributes.Value.UserDictionary["weight"]).Value);
        }

        /// <summary>
        /// Looks up the primitive converter registered for a type hint built from the given name.
        /// </summary>
        IPrimitiveConverter ConverterFor(string hint) => container.Resolve<IPrimitiveConverterHelper>().FindConverterFromTypeHint(Factory.CreateTypeHint(hint));

        [Fact]
        public void Interval2ConverterWritesUAndV()
        {
            var converter = ConverterFor("geometry.interval2");
            // Writing gives u and v as arrays of doubles.
            var json = converter.ToJson(new UVInterval(new Interval(0, 1), new Interval(2, 3)));
            Assert.Equal("{\"u\":[0.0,1.0],\"v\":[2.0,3.0]}", json.ToString(Newtonsoft.Json.Formatting.None));
            // Reading accepts integers such as 5 and gives Min and Max back as doubles.
            var back = Assert.IsType<UVInterval>(converter.FromJson(JToken.Parse("{\"u\":[5,6],\"v\":[7,8]}")));
            Assert.Equal((5.0, 6.0, 7.0, 8.0), (back.U.Min, back.U.Max, back.V.Min, back.V.Max));
        }

        [Fact]
        public void EmptyBranchesAndTreesLoadWithoutFailing()
        {
            // Branch {1} has no items; after the round trip only {0} is left in the chunk's tree.
            var tree = Tree((new GH_Path(0), new IGH_Goo[] { new GH_Number(1) }), (new GH_Path(1), new IGH_Goo[0]));
            // Chunk b is made from a tree with no paths at all.
            var chunks = new[] { Converter.CreateChunkData(tree, "a", null), Converter.CreateChunkData(new GH_Structure<IGH_Goo>(), "b", null) };

            var data = Converter.ExtractChunkData(Read(Write(Converter.CreateAsset(chunks)))).ToList();

            Assert.Equal("{0}:GH_Number=1", Describe(data[0].GH_Structure));
            // An empty tree loads as a chunk with zero paths instead of failing.
            Assert.Equal(0, data[1].GH_Structure.PathCount);
        }

        /// <summary>A file written from a parameter, loaded onto the canvas, then loaded again into the same group.</summary>
        [Fact]
        public void FileLoadsIntoAGroupOfParametersAndRefillsIt()
        {
            // The nickname becomes the chunk name and InstanceGuid the chunk id, as the
            // description checked below shows.
            var source = new Param_Number { NickName = "lengths" };
            source.AddVolatileDataTree(Tree((new GH_Path(0), new IGH_Goo[] { new GH_Number(1), new GH_Number(2) }), (new GH_Path(1), new IGH_Goo[] { new GH_Number(3) })));
            // A random file name keeps runs apart; the group takes this file name as its nickname.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdtf");
            File.WriteAllBytes(file, Write(Converter.CreateAsset(new[] { Converter.CreateChunkData(source) })));
            var doc = new GH_Document();
            var loader = container.Resolve<IGhSdtfLoader>();

            // A path is queued before each LoadSdtf call; the second call loads the same file.
            RhinoGet.ScriptedAnswers.Enqueue(file);
            // The error text becomes the assert message if loading fails.
            Assert.True(loader.LoadSdtf(doc, new PointF(100, 50), out var error), error);
            RhinoGet.ScriptedAnswers.Enqueue(file);
            // Loading the same file again at the same point must refill the existing group, not
            // add a second group or parameter.
            Assert.True(loader.LoadSdtf(doc, new PointF(100, 50), out error), error);

            var group = Assert.IsType<GH_Group>(doc.Objects.Single(o => o is GH_Group));
            Assert.Equal((Path.GetFileName(file), Color.Cyan), (group.NickName, group.Colour));
            var param = Assert.IsType<Param_Number>(group.Objects().Single());
            // The parameter keeps the chunk name and sits at the pivot passed to LoadSdtf.
            Assert.Equal(("lengths", new PointF(100, 50)), (param.NickName, param.Attributes.Pivot));
            Assert.Equal($"Chunk id: {source.InstanceGuid}, chunk name: lengths, typehint: double", param.Description);
            // The loaded data is cast back to goo so that it compares through Describe as the
            // source tree did.
            Assert.Equal("{0}:GH_Number=1,GH_Number=2 {1}:GH_Number=3", Describe(Converter.CastGhStructureGoo(param.VolatileData)));
            // Only the group and its one parameter: the second load added nothing.
            Assert.Equal(2, doc.Objects.Count);
            File.Delete(file);

            // a chunk without attributes keeps its id as its name
            var unnamed = Read(Write(Converter.CreateAsset(new[] { Converter.CreateChunkData(Tree((new GH_Path(0), new IGH_Goo[] { new GH_Number(1) })), "c", null) })));
            var other = new GH_Document();
            // This overload takes an asset already read and a group name instead of a queued file
            // path.
            Assert.True(loader.LoadSdtf(unnamed, other, new PointF(0, 0), "g", out error), error);
            // Without a Name attribute the id and name are both c, and the description shows them
            // once.
            Assert.Equal("Chunk id and name: c, typehint: double", other.Objects.OfType<Param_Number>().Single().Description);
        }

        /// <summary>
        /// A minimal component with one generic item input, no outputs and an empty solve, to host
        /// the inputs the component loader replaces.
        /// </summary>
        class Host : GH_Component
        {
            public Host() : base("Host", "Host", "", "", "") { }
            protected override void RegisterInputParams(GH_InputParamManager pManager) => pManager.AddGenericParameter("in", "in", "", GH_ParamAccess.item);
            protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }
            protected override void SolveInstance(IGH_DataAccess DA) { }
            /// <summary>
            /// A fixed id, which GH_Component requires each component class to supply.
            /// </summary>
            public override Guid ComponentGuid => new Guid("8b5f0a3e-2c1d-4e7f-9a6b-3c2d1e0f4a5b");
        }

        [Fact]
        public void ComponentLoaderRefusesWiredInputsThenReplacesThemByChunkInputs()
        {
            var source = new Param_Number { NickName = "lengths" };
            source.AddVolatileDataTree(Tree((new GH_Path(0), new IGH_Goo[] { new GH_Number(7) })));
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdtf");
            File.WriteAllBytes(file, Write(Converter.CreateAsset(new[] { Converter.CreateChunkData(source) })));
            var doc = new GH_Document();
            var host = new Host();
            host.CreateAttributes();
            doc.AddObject(host, false, 0);
            var loader = container.Resolve<IGhSdtfComponentLoader>();

            // A wired input makes the loader refuse, returning false with an error.
            host.Params.Input[0].AddSource(new Param_Number());
            Assert.False(loader.LoadSdtf(host, out var error));
            Assert.StartsWith("All wires must be disconnected", error);

            // With the wire removed, the loader swaps the input for one per chunk, here a single
            // generic parameter named after the chunk.
            host.Params.Input[0].RemoveAllSources();
            RhinoGet.ScriptedAnswers.Enqueue(file);
            Assert.True(loader.LoadSdtf(host, out error));
            var input = Assert.IsType<Param_GenericObject>(host.Params.Input.Single());
            Assert.Equal("lengths", input.NickName);
            // The chunk's data goes into a new floating Param_Number on the document holding 7,
            // which feeds the new input as its only source.
            var floating = Assert.IsType<Param_Number>(doc.Objects.Single(o => o != host));
            Assert.Equal(7, floating.VolatileData.Single().Value);
            Assert.Equal(1, input.SourceCount);
            File.Delete(file);
        }
    }
}
