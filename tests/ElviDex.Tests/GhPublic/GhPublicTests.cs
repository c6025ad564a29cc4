/*
 * Exercises the Grasshopper public library through a container started with the common, public,
 * TalviRix, hyper-goo and Grasshopper assemblies. It covers casting between plain values and goo,
 * material factories, the general and geometry exporters, parameter creation and type hints,
 * definition metadata and the dataframe archive, the disallowed-component list, headless file
 * loading, and the display and sdgtf glTF builders. Each test starts its own container. Param
 * fills a Grasshopper param with values wrapped by the same IGhCasting under test, so the
 * exporters and display utilities see data shaped like casting output. NumberInput, MeshOutput and
 * TimerStandIn are small param types that a GH_Document can hold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Common;
using ElviDex.Common.Container;
using ElviDex.Public.Export;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Assets;
using ElviDex.Public.Grasshopper.Checker;
using ElviDex.Public.Grasshopper.Display;
using ElviDex.Public.Grasshopper.Export;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Import;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Material;
using ElviDex.Public.Model;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.Tests.Container;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using TalviRix;
using Xunit;

namespace ElviDex.Tests.GhPublic
{
    /// <summary>A definition input as the ElviDex input components describe themselves.</summary>
    public class NumberInput : Param_Number, IGhSerializableInputInterface
    {
        /// <summary>
        /// Reports one Number parameter named "Length" with Item access, so metadata reading counts
        /// this object as the single input.
        /// </summary>
        public List<ISdParameterRepresentation> GetSdParameters() => new List<ISdParameterRepresentation>
        {
            new SdParameterRepresentation(InstanceGuid, Guid.Empty, "Length", "", ParamTypeCodes.Number, "Item", new Dictionary<string, object>(), 0)
        };
    }

    public class MeshOutput : Param_Mesh, IGhSerializableOutputInterface
    {
        /// <summary>
        /// Reports one Mesh parameter named "Shape" with Tree access; metadata reading lists it as
        /// the single output.
        /// </summary>
        public List<ISdParameterRepresentation> GetSdParameters() => new List<ISdParameterRepresentation>
        {
            new SdParameterRepresentation(InstanceGuid, Guid.Empty, "Shape", "", ParamTypeCodes.Mesh, "Tree", new Dictionary<string, object>(), 0)
        };
    }

    /// <summary>A component carrying the native Timer's GUID.</summary>
    public class TimerStandIn : Param_Boolean
    {
        /// <summary>
        /// Overriding ComponentGuid makes the disallowed-component check and the geometry exporter
        /// treat this Boolean param as that component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5a2b0735-ba98-4b7d-a7d3-c1dfc04475ad");
    }

    /// <summary>Shares a collection with the other tests that set RhinoDoc.ActiveDoc, so they never run at once.</summary>
    [Collection("RhinoDoc.ActiveDoc")]
    public class GhPublicTests
    {
        /// <summary>
        /// Reuses the host start sequence, so these assemblies are installed before the test
        /// assembly and the typed factories.
        /// </summary>
        static IIocContainer Start() => ContainerTests.Start("SdCommonLib", "SdPublicLib", "TalviRix", "GrasshopperHyperGoo", "SdGhPublicLib");

        static Mesh Quad()
        {
            // A unit square in the XY plane: four vertices and one quad face, which gives four "v
            // " lines when exported as obj.
            var mesh = new Mesh();
            foreach (var corner in new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0) })
                mesh.Vertices.Add(corner);
            mesh.Faces.AddFace(0, 1, 2, 3);
            return mesh;
        }

        /// <summary>A param holding the values, wrapped as the casting wraps them.</summary>
        static T Param<T>(IIocContainer container, params object[] items) where T : IGH_Param, new()
        {
            // Each item goes through WrapObjectForGrasshopper, and whatever goo it leaves is
            // appended in order to one tree. That tree becomes the param's volatile data.
            var param = new T();
            var data = new Grasshopper.Kernel.Data.GH_Structure<IGH_Goo>();
            foreach (var item in items)
            {
                IGH_Goo goo = null;
                container.Resolve<IGhCasting>().WrapObjectForGrasshopper(item, ref goo);
                data.Append(goo);
            }
            param.AddVolatileDataTree(data);
            return param;
        }

        static Transform Move(double x)
        {
            // M03 is row 0, column 3 of the matrix, the x translation, so Move(2) shifts points by
            // 2 along x.
            var move = Transform.Identity;
            move.M03 = x;
            return move;
        }

        /// <summary>
        /// Copies from the stream's current position without rewinding, so the streams must still
        /// be at their start.
        /// </summary>
        static byte[] Bytes(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        /// <summary>
        /// Each row pairs a value with the goo type wrapping must produce; the PDF gets one page
        /// before it is used.
        /// </summary>
        public static IEnumerable<object[]> Values()
        {
            var pdf = new PdfDocument();
            pdf.AddPage();
            yield return new object[] { 2.5, typeof(GH_Number) };
            yield return new object[] { 7, typeof(GH_Integer) };
            yield return new object[] { true, typeof(GH_Boolean) };
            yield return new object[] { "text", typeof(GH_String) };
            yield return new object[] { new Point3d(1, 2, 3), typeof(GH_Point) };
            yield return new object[] { new Vector3d(0, 0, 1), typeof(GH_Vector) };
            yield return new object[] { new Line(new Point3d(0, 0, 0), new Point3d(1, 1, 1)), typeof(GH_Line) };
            yield return new object[] { new Circle(Plane.WorldXY, 2), typeof(GH_Circle) };
            yield return new object[] { Quad(), typeof(GH_Mesh) };
            yield return new object[] { Color.FromArgb(255, 10, 20, 30), typeof(GH_Colour) };
            yield return new object[] { new Interval(1, 4), typeof(GH_Interval) };
            yield return new object[] { Move(2), typeof(GH_Transform) };
            yield return new object[] { new Bitmap(2, 3), typeof(GrasshopperBitmapGoo) };
            yield return new object[] { pdf, typeof(GrasshopperPdfDocumentGoo) };
            yield return new object[] { new global::ElviDex.Public.Material.Material(Color.Red), typeof(MaterialGoo) };
        }

        [Theory]
        [MemberData(nameof(Values))]
        public void CastingWrapsIntoTheGooFamilyAndUnwrapsBack(object value, Type gooType)
        {
            var casting = Start().Resolve<IGhCasting>();
            IGH_Goo goo = null;
            // Wrapping must succeed, give exactly the expected goo type, and unwrap back to a
            // value equal to the original.
            Assert.True(casting.WrapObjectForGrasshopper(value, ref goo));
            Assert.IsType(gooType, goo);
            object back = null;
            Assert.True(casting.UnwrapObjectFromGrasshopper(goo, ref back));
            Assert.Equal(value, back);
        }

        [Fact]
        public void CastingRefusesNullAndUnknownValues()
        {
            var casting = Start().Resolve<IGhCasting>();
            IGH_Goo goo = new GH_Number(1);
            // Null is refused, and the goo that held a GH_Number is set to null. A Uri is refused
            // too, but it still leaves a GH_ObjectWrapper behind.
            Assert.False(casting.WrapObjectForGrasshopper(null, ref goo));
            Assert.Null(goo);
            Assert.False(casting.WrapObjectForGrasshopper(new Uri("http://127.0.0.1/"), ref goo));
            Assert.IsType<GH_ObjectWrapper>(goo);
            object back = "unchanged";
            // Unwrapping something that is not goo returns false and leaves the out value
            // untouched.
            Assert.False(casting.UnwrapObjectFromGrasshopper(new object(), ref back));
            Assert.Equal("unchanged", back);
        }

        [Fact]
        public void CastingReadsMaterialAndTransformsFromHyperAttributes()
        {
            var container = Start();
            var casting = container.Resolve<IGhCasting>();
            var move = Move(5);
            // The attributes carry a colour goo, a list of two equal 5-unit moves and a name.
            var attributes = container.Resolve<ISdCommonComponentsFactory>().CreateSdObjectAttributes(new Dictionary<string, object>
            {
                { "color", new GH_Colour(Color.Blue) },
                { "transform", new List<GH_Transform> { new GH_Transform(move), new GH_Transform(move) } },
                { "name", new GH_String("part") },
            });
            var hyper = new HyperMesh(new GH_Mesh(Quad()), new SdObjectAttributesGoo(attributes));

            Assert.True(casting.TryGetTransformFromAttributes(hyper, out var transforms));
            // The list of two equal moves comes back as one transform equal to a single move of 5,
            // not a combined move of 10.
            Assert.Equal(move, Assert.Single(transforms));
            Assert.True(casting.TryGetMaterialFromAttributes(attributes, out var material));
            Assert.Equal(Color.Blue.ToArgb(), material.Color.ToArgb());
            // without the colour fallback the colour stays a plain value; the transform list
            // cannot be unwrapped, is dropped and makes the result false
            Assert.False(casting.CastAttributeValuesToNonGhTypes(attributes, out var plain));
            Assert.Equal(Color.Blue, plain.UserDictionary["color"]);
            Assert.Equal("part", plain.UserDictionary["name"]);
            Assert.False(plain.UserDictionary.ContainsKey("transform"));
            Assert.False(casting.TryExtractHyperAttribute(new GH_Mesh(Quad()), out _));
        }

        [Theory]
        [InlineData("\"text\"", typeof(GH_String))]
        [InlineData("true", typeof(GH_Boolean))]
        [InlineData("5", typeof(GH_Number))]
        [InlineData("null", null)]
        public void JsonTokensBecomeGoo(string json, Type gooType)
        {
            // The token is parsed and wrapped; a JSON null gives no goo at all, so the expected
            // type is null.
            var goo = Start().Resolve<IGhCasting>().UnwrapNewtonsoftJsonObjects(new GH_ObjectWrapper(JToken.Parse(json)));
            Assert.Equal(gooType, goo?.GetType());
        }

        [Fact]
        public void MaterialFromGoo()
        {
            var factory = Start().Resolve<IGhMaterialFactory>();
            // Green diffuse, gray third colour and 0.25 transparency; the material built from it
            // is checked as Phong, and its PhongAmbient is the gray.
            var display = new DisplayMaterial(Color.Green, Color.White, Color.Gray, Color.Yellow, 0.4, 0.25);
            var phong = factory.TryCreateFromGrasshopperGoo(new GH_Material(display));
            Assert.IsType<GhMaterial>(phong);
            Assert.True(phong.IsPhongMaterial);
            Assert.Equal(Color.Green, phong.Color);
            Assert.Equal(Color.Gray, phong.PhongAmbient);
            Assert.Equal(0.25, phong.Transparency);
            // A colour gives a material with that colour. A MaterialGoo hands back its own
            // instance. A string and null give null.
            Assert.Equal(Color.Red, factory.TryCreateFromGrasshopperGoo(new GH_Colour(Color.Red)).Color);
            var own = new global::ElviDex.Public.Material.Material(Color.Blue);
            Assert.Same(own, factory.TryCreateFromGrasshopperGoo(new MaterialGoo(own)));
            Assert.Null(factory.TryCreateFromGrasshopperGoo(new GH_String("wood")));
            Assert.Null(factory.TryCreateFromGrasshopperGoo(null));
            Assert.False(factory.CreateDefault().IsPhongMaterial);
        }

        [Fact]
        public void GltfMaterialFromParameterValues()
        {
            var factory = Start().Resolve<IGhMaterialFactory>();
            // The keys are glTF material fields, each read from a goo. Bitmap and absolute-URL
            // textures are accepted, while a relative texture path and an out-of-range factor give
            // warnings.
            var material = factory.CreateGltfV2MaterialFromGrasshopperParameterKvps(new Dictionary<string, IGH_Goo>
            {
                { "Name", new GH_String("steel") },
                { "BaseColorFactor", new GH_Colour(Color.Silver) },
                { "BaseColorTexture", new GrasshopperBitmapGoo(new Bitmap(1, 1)) },
                { "NormalTexture", new GH_String("relative/normal.png") },
                { "MetallicRoughnessTexture", new GH_String("http://127.0.0.1/mr.png") },
                { "MetallicFactor", new GH_Number(0.8) },
                { "RoughnessFactor", new GH_Number(3) },
                { "AlphaMode", new GH_String("blend") },
                { "DoubleSided", new GH_Boolean(false) },
            }, out var warnings, out var errors);

            Assert.Equal(MaterialVersion.GLTF2, material.Version);
            Assert.Equal("steel", material.Name);
            Assert.Equal(0.8, material.Metalness);
            // RoughnessFactor 3 lies outside 0 to 1: it produces the warning at 539, and the
            // roughness read back is 1.
            Assert.Equal(1, material.Roughness);
            Assert.Equal(MaterialAlphaMode.BLEND, material.AlphaMode);
            Assert.False(material.DoubleSided);
            Assert.True(material.HasTexture(TextureType.Albedo));
            Assert.True(material.HasTexture(TextureType.Metalness));
            // The relative normal texture path is not kept, so the material has no normal texture.
            Assert.False(material.HasTexture(TextureType.Normal));
            Assert.Equal(new[] { "NormalTexture ignored, please supply an absolute URL.", "RoughnessFactor ignored, please provide a value between 0 and 1." }, warnings);
            Assert.Empty(errors);
        }

        [Fact]
        public void GeneralExporterWritesTextOneLinePerItem()
        {
            var container = Start();
            var param = Param<Param_GenericObject>(container, "a", 2.5, true);
            var asset = container.Resolve<IGhGeneralExporter>().ExportData(param, "txt").Single();
            Assert.Equal("text/plain", asset.ContentType);
            // Environment.NewLine is used because each item ends with the platform newline. A
            // leading byte order mark is trimmed before comparing.
            var nl = Environment.NewLine;
            Assert.Equal("a" + nl + "2.5" + nl + "True" + nl, Encoding.UTF8.GetString(Bytes(asset.Stream)).TrimStart('\uFEFF'));
        }

        [Fact]
        public void GeneralExporterWritesImagesAndPdfAndSkipsWhatDoesNotFit()
        {
            var container = Start();
            var exporter = container.Resolve<IGhGeneralExporter>();
            var bitmap = new Bitmap(4, 2);
            bitmap.SetPixel(1, 1, Color.Red);
            // Only the bitmap in the param can become a PNG, so the 3.0 is skipped and one asset
            // comes back.
            var png = exporter.ExportData(Param<Param_GenericObject>(container, 3.0, bitmap), "png").Single();
            Assert.Equal("image/png", png.ContentType);
            using (var read = new Bitmap(png.Stream))
                Assert.Equal(Color.Red.ToArgb(), read.GetPixel(1, 1).ToArgb());

            var options = container.Resolve<IExportOptions>();
            // Options choose JPEG with quality 50. The check at 570 only looks at the JPEG
            // start-of-image marker bytes FF D8.
            options.SetExportFormat(ExportFormat.Jpg);
            options.AddProperty(container.Resolve<global::ElviDex.Public.Misc.IPropertyFactory>().Integer("QualityLevel", 50));
            var jpg = exporter.ExportData(Param<Param_GenericObject>(container, bitmap), options).Single();
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, Bytes(jpg.Stream).Take(2));

            var pdf = new PdfDocument();
            pdf.AddPage();
            var pdfParam = Param<Param_GenericObject>(container, pdf);
            // "report.pdf" as the format still selects PDF output, so the name's extension appears
            // to decide the format.
            var document = exporter.ExportData(pdfParam, "report.pdf").Single();
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(Bytes(document.Stream)));
            // PDFsharp saves a document once; a second export gives the same bytes
            Assert.Equal(document.Stream.Length, exporter.ExportData(pdfParam, "pdf").Single().Stream.Length);

            // A number cannot become a PNG and text cannot become obj, so both give no assets, and
            // "obj" is not supported by this exporter.
            Assert.Empty(exporter.ExportData(Param<Param_GenericObject>(container, 2.5), "png"));
            Assert.Empty(exporter.ExportData(Param<Param_GenericObject>(container, "a"), "obj"));
            Assert.False(exporter.IsSupported("obj"));
        }

        [Fact]
        public void GeometryExporterBakesExportsAndRemovesTheObjects()
        {
            var container = Start();
            var exporter = container.Resolve<IGhGeometryExporter>();
            // A headless document is set as active because baking works through it; finally clears
            // ActiveDoc so other tests in the collection do not see it.
            var doc = RhinoDoc.CreateHeadless(null);
            RhinoDoc.ActiveDoc = doc;
            try
            {
                // The quad is baked into the document, exported as obj, and the baked objects are
                // removed afterwards, leaving doc.Objects empty.
                var asset = exporter.BakeAndExportGeometry(Param<Param_Mesh>(container, Quad()), "obj", doc, null).Single();
                Assert.Equal("model/obj", asset.ContentType);
                var text = Encoding.ASCII.GetString(Bytes(asset.Stream));
                Assert.Equal(4, text.Split('\n').Count(l => l.StartsWith("v ")));
                Assert.Empty(doc.Objects);
                // An unsupported format, or a param whose ComponentGuid matches the timer, makes
                // the exporter return null rather than an empty list.
                Assert.Null(exporter.BakeAndExportGeometry(Param<Param_Mesh>(container, Quad()), "txt", doc, null));
                Assert.Null(exporter.BakeAndExportGeometry(new TimerStandIn(), "obj", doc, null));
            }
            finally
            {
                RhinoDoc.ActiveDoc = null;
            }
        }

        [Theory]
        [InlineData("rhino.mesh", typeof(Param_Mesh))]
        [InlineData("Mesh", typeof(Param_Mesh))]
        [InlineData("image", typeof(GrasshopperBitmapParam))]
        [InlineData("double", typeof(Param_Number))]
        [InlineData("no such type", null)]
        public void ParameterFromBackendTypeName(string typeName, Type paramType)
        {
            // "rhino.mesh" and "Mesh" both map to Param_Mesh; an unknown name gives null, and ?.
            // turns that into a null type.
            Assert.Equal(paramType, Start().Resolve<ISdGhParamUtils>().CreateGhParameter(typeName)?.GetType());
        }

        [Fact]
        public void ParameterFromBackendParameterAndTypeHintChecks()
        {
            var utils = Start().Resolve<ISdGhParamUtilsExt>();
            // An sInteger list becomes a Param_Integer with the DTO's name and list access, and
            // TryGetSTypeName maps it back to "sInteger".
            var param = utils.CreateGhParameter(new GeometryBackendParameterDto { Name = "Count", Type = ParameterTypeEnum.sInteger, Structure = ParameterStructureEnum.List });
            Assert.IsType<Param_Integer>(param);
            Assert.Equal(("Count", GH_ParamAccess.list), (param.Name, param.Access));
            Assert.True(utils.TryGetSTypeName(param, out var sTypeName));
            Assert.Equal("sInteger", sTypeName);
            // A number slider fits the "int32" hint. A mesh param fits neither a point hint nor an
            // unknown hint.
            Assert.True(utils.IsTypeCompatibleWithTypeHint(new GH_NumberSlider(), "int32"));
            Assert.False(utils.IsTypeCompatibleWithTypeHint(new Param_Mesh(), "geometry.point3d"));
            Assert.False(utils.IsTypeCompatibleWithTypeHint(new Param_Mesh(), "nonsense"));
            // sStringList has no matching Grasshopper parameter, so nothing is created.
            Assert.Null(utils.CreateGhParameter(new GeometryBackendParameterDto { Type = ParameterTypeEnum.sStringList }));
        }

        [Fact]
        public void DefinitionMetadataReadsInputsOutputsAndTheDataframe()
        {
            var doc = new GH_Document();
            doc.AddObject(new NumberInput(), false, -1);
            doc.AddObject(new MeshOutput(), false, -1);
            var dataframe = new ElviDexDataframeParam();
            // The dataframe supplies app name, document name, description, an absolute tolerance
            // of 0.01 and a unit system of 4, and the payload reads them back from it.
            dataframe.PersistentData.Append(new GH_SdDataframe(new SdDefinitionDataframe("Bridge", "bridge.gh", "A bridge", null, null, 0.01, 0.1, 2, 4)));
            doc.AddObject(dataframe, false, -1);

            var payload = Start().Resolve<IGhInputParsing>().ReadGrasshopperDocumentMetadata(doc);
            Assert.Equal(("Bridge", "bridge.gh", "A bridge"), (payload.AppName, payload.DocumentName, payload.Description));
            Assert.Equal(ParamTypeCodes.Number, payload.InputParameters.Single().TypeCode);
            Assert.Equal(ParamTypeCodes.Mesh, payload.OutputParameters.Single().TypeCode);
            Assert.Equal((0.01, 4), (payload.ToleranceSettings.AbsoluteTolerance, payload.ToleranceSettings.UnitSystem));
        }

        [Fact]
        public void DataframeRoundTripsThroughTheArchiveAndOldFilesGetMinusOne()
        {
            var chunk = new GH_Chunk("dataframe");
            // Writes a dataframe into an archive chunk and reads it into a new goo; the tuple
            // checks that name, tolerances and unit system survive.
            new GH_SdDataframe(new SdDefinitionDataframe("App", "doc", "desc", null, null, 0.5, 0.1, 3, 2)).Write(chunk);
            var read = new GH_SdDataframe();
            read.Read(chunk);
            Assert.Equal(("App", 0.5, 3.0, 2), (read.Value.AppName, read.Value.AbsoluteTolerance, read.Value.AngleTolerance, read.Value.UnitSystem));

            // A chunk with only the names and empty group JSON, and no tolerance or unit fields,
            // reads back with -1 for both.
            var old = new GH_Chunk("old");
            foreach (var key in new[] { "AppName", "DocumentName", "AppDescription" })
                old.SetString(key, key);
            old.SetString("InputGroups", "{}");
            old.SetString("OutputGroups", "{}");
            read.Read(old);
            Assert.Equal((-1.0, -1), (read.Value.AbsoluteTolerance, read.Value.UnitSystem));
        }

        [Fact]
        public void CheckerFindsADisallowedNativeComponent()
        {
            // The list has 20 entries, and the legacy VB script entry is marked as a script
            // component.
            var disallowed = Start().Resolve<IGhxDisallowedNativeComponents>().DisallowedNativeComponents.ToList();
            Assert.Equal(20, disallowed.Count);
            Assert.Contains(disallowed, c => c.Name == "DotNET VB Script (LEGACY)" && c.IsScriptComponent);

            var doc = new GH_Document();
            doc.AddObject(new Param_Number(), false, -1);
            doc.AddObject(new TimerStandIn(), false, -1);
            // Components are matched to document objects by ComponentGuid. The plain number param
            // matches nothing, and TimerStandIn matches the Timer entry.
            var found = disallowed.Where(c => doc.Objects.Any(o => o.ComponentGuid == c.Id)).ToList();
            Assert.Equal("Timer", found.Single().Name);
            // Equals looks at more than Id and Name: a copy with both but Guid.Empty and true as
            // its last arguments is not equal.
            Assert.False(found[0].Equals(new GhxDisallowedComponent(found[0].Id, "Timer", Guid.Empty, true)));
        }

        [Fact]
        public void HeadlessDocumentLoadGivesHyperGooPerMaterialBranch()
        {
            var loader = Start().Resolve<IRhinoHeadlessDocumentLoader>();
            // Two obj groups, "left" and "right", each with one triangle; loading gives one
            // material and two items.
            var obj = "g left\nv 0 0 0\nv 1 0 0\nv 1 1 0\nf 1 2 3\ng right\nv 2 0 0\nv 3 0 0\nv 3 1 0\nf 4 5 6\n";
            var tree = loader.LoadUsingRhino(new MemoryStream(Encoding.ASCII.GetBytes(obj)), "obj", out var err, out var materials);

            Assert.Equal("", err);
            Assert.Single(materials);
            var items = tree.Paths.SelectMany(path => tree.EnsurePath(path)).ToList();
            Assert.Equal(2, items.Count);
            // Each loaded item is a HyperMesh whose attributes keep the group name under "name".
            var hyper = Assert.IsType<HyperMesh>(items[0]);
            Assert.Equal("left", hyper.Attributes.Value.UserDictionary["name"]);

            // An unreadable byte with the "xyz" extension gives a null tree and the import failure
            // message.
            Assert.Null(loader.LoadUsingRhino(new MemoryStream(new byte[] { 1 }), "xyz", out err, out _));
            Assert.Equal("Failed to import the file using Rhino", err);
        }

        [Fact]
        public void DisplayUtilitiesBuildAGlbAndReportWhatTheyCannotAdd()
        {
            var container = Start();
            var utils = container.Resolve<ISdGhDisplayComponentUtils>();
            var geometry = Param<Param_GenericObject>(container, Quad(), new Point3d(1, 2, 3));
            var material = Param<Param_GenericObject>(container, new global::ElviDex.Public.Material.Material(Color.Red));

            // The one red material is paired with each of the two geometry items, the mesh and the
            // point.
            var pairs = utils.IterateParameterData(geometry, material).ToList();
            Assert.Equal(2, pairs.Count);
            Assert.All(pairs, p => Assert.Equal(Color.Red, p.Material.Color));

            // Both items are added without complaint, so the report is empty. The asset starts
            // with the GLB "glTF" magic and prefers the "glb" ending.
            var asset = utils.CreateGltfV2Asset(geometry, material, out var report);
            Assert.Equal("", report);
            Assert.Equal("glTF", Encoding.ASCII.GetString(Bytes(asset.Stream), 0, 4));
            Assert.Equal("glb", asset.PreferredFileEnding);
        }

        [Fact]
        public void SdgtfBuilderUnwrapsGooForTheRhinoBuilder()
        {
            // The builder is disposable, so it is used in a using block.
            using (var builder = Start().Resolve<IGhSdgtfGltfGeometryAssetBuilder>())
            {
                // Mesh goo is unwrapped and added, while a wrapper around a plain object is
                // refused. The accepted mesh alone gives the builder geometry and a bounding box.
                Assert.True(builder.AddGeometry(new GH_Mesh(Quad()), "deck", null));
                Assert.False(builder.AddGeometry(new GH_ObjectWrapper(new object()), "deck", null));
                Assert.True(builder.HasGeometry && builder.HasBoundingBox);
                Assert.Equal("glTF", Encoding.ASCII.GetString(Bytes(builder.CreateAsset(true).Stream), 0, 4));
            }
        }
    }
}
