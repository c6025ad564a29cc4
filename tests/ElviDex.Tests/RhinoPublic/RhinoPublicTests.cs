/*
 * Tests the Rhino side of the public library in headless Rhino documents, each test with a
 * container started from the common, public, TalviRix and SdGhPublicLib assemblies. Small helpers
 * build the inputs: Document fills a document with one object of each kind plus two block
 * placements, Grid makes flat quad meshes, and Move builds translations. Exported assets are read
 * back through Bytes and Json, and Walk follows node children. Together they let the tests check
 * glTF structure, OBJ parsing, mesh joining and splitting, serialization, baking from the queue
 * and export through Rhino's export command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.Public.Export;
using ElviDex.Public.Material;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino;
using ElviDex.Public.Rhino.Assets;
using ElviDex.Public.Rhino.Baking;
using ElviDex.Public.Rhino.Export;
using ElviDex.Public.Rhino.Import;
using ElviDex.Public.Rhino.Misc;
using ElviDex.Tests.Container;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.RhinoPublic
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel with each other. That matters because
    /// one test sets the shared static RhinoDoc.ActiveDoc.
    /// </summary>
    [Collection("RhinoDoc.ActiveDoc")]
    public class RhinoPublicTests
    {
        /// <summary>
        /// Each call starts a fresh container, so tests share no resolved instances.
        /// </summary>
        static IIocContainer Start() => ContainerTests.Start("SdCommonLib", "SdPublicLib", "TalviRix", "SdGhPublicLib");

        /// <summary>A textured, vertex-coloured quad, a red box brep, a circle curve, a point and a grid block placed at x = 10 and x = 20.</summary>
        static RhinoDoc Document()
        {
            var doc = RhinoDoc.CreateHeadless(null);
            // Grid(1) gives the four corners (0,0), (1,0), (0,1) and (1,1). Each corner gets its
            // own x and y as texture coordinates and a green vertex colour.
            var quad = Grid(1);
            foreach (var i in Enumerable.Range(0, 4))
            {
                quad.TextureCoordinates.Add(quad.Vertices[i].X, quad.Vertices[i].Y);
                quad.VertexColors.Add(Color.Green);
            }
            doc.Objects.AddMesh(quad, new ObjectAttributes { Name = "quad" });
            var box = new Box(Plane.WorldXY, new Interval(2, 3), new Interval(0, 1), new Interval(0, 1));
            // Only the box takes its colour from the object; the other objects keep the layer
            // colour, which the material count in the export test depends on.
            doc.Objects.AddBrep(box.ToBrep(), new ObjectAttributes { ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Red });
            doc.Objects.AddCurve(new Circle(Plane.WorldXY, 2).ToNurbsCurve(), null);
            doc.Objects.AddPoint(new Point3d(5, 0, 0), null);
            // The definition holds a 2 × 2 grid with its base point at the origin, and the two
            // instances place it at x = 10 and x = 20.
            var block = doc.InstanceDefinitions.Add("block", "", new Point3d(0, 0, 0), new GeometryBase[] { Grid(2) }, null);
            foreach (var x in new[] { 10, 20 })
                doc.Objects.AddInstanceObject(block, Move(x, 0, 0));
            return doc;
        }

        static Transform Move(double x, double y, double z)
        {
            var move = Transform.Identity;
            // M03, M13 and M23 form the last column, the translation, of an otherwise identity
            // matrix.
            move.M03 = x; move.M13 = y; move.M23 = z;
            return move;
        }

        /// <summary>A flat n × n grid of quads.</summary>
        static Mesh Grid(int n)
        {
            var mesh = new Mesh();
            // Vertices are laid out row by row, so point (i, j) has index j·(n+1)+i, giving (n+1)²
            // vertices in all.
            for (int j = 0; j <= n; j++)
                for (int i = 0; i <= n; i++)
                    mesh.Vertices.Add(new Point3d(i, j, 0));
            // Each quad runs counter-clockwise as seen from +z. For n = 1 the one face is 0, 1, 3,
            // 2; Grid(2) gives 9 vertices and 4 faces.
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                    mesh.Faces.AddFace(j * (n + 1) + i, j * (n + 1) + i + 1, (j + 1) * (n + 1) + i + 1, (j + 1) * (n + 1) + i);
            return mesh;
        }

        static byte[] Bytes(Stream stream)
        {
            var memory = new MemoryStream();
            // The stream is rewound first because the asset's stream may be left at its end after
            // writing. This needs a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        /// <summary>The JSON of a binary glTF (both versions: length at byte 12, JSON from byte 20).</summary>
        static JObject Json(byte[] glb) => JObject.Parse(Encoding.UTF8.GetString(glb, 20, BitConverter.ToInt32(glb, 12)));

        /// <summary>
        /// Depth-first, parent before children. A node without "children" contributes only itself,
        /// and each child index is looked up in the nodes array.
        /// </summary>
        static IEnumerable<JToken> Walk(JToken node, JArray nodes) =>
            new[] { node }.Concat((node["children"] ?? new JArray()).SelectMany(c => Walk(nodes[(int)c], nodes)));

        [Fact]
        public void ExportsEachObjectKindWithMaterialsAndBlockPlacementsToGlb()
        {
            var container = Start();
            var doc = Document();
            var messages = new List<string>();
            // The boolean flags are passed by position. Messages collects any problems and must
            // stay empty.
            var asset = container.Resolve<IRhObjectToGeometryAssetConverter>().CreateGeometryAssetFromRhinoObjects(
                doc.Objects.ToList(), true, false, true, true, true, true, false, true, false, ref messages);

            Assert.Empty(messages);
            Assert.Equal("model/gltf-binary", asset.ContentType);
            var json = Json(Bytes(asset.Stream));
            var nodes = (JArray)json["nodes"];
            var root = nodes[(int)json["scenes"][0]["nodes"][0]];
            // The scene's single root node is named TransformZUpToYUp, and every model node hangs
            // below it.
            Assert.Equal("TransformZUpToYUp", (string)root["name"]);
            // every primitive has its indices and positions; the quad keeps its texture coordinates and colours
            var primitives = json["meshes"].SelectMany(m => m["primitives"]).ToList();
            Assert.All(primitives, p => Assert.NotNull(p["indices"]));
            Assert.All(primitives, p => Assert.NotNull(p["attributes"]["POSITION"]));
            Assert.Contains(primitives, p => p["attributes"]["TEXCOORD_0"] != null && p["attributes"]["COLOR_0"] != null);
            // In glTF, primitive modes 0, 1 and 4 are points, lines and triangles: here the point,
            // the circle, and the meshes and brep.
            Assert.Equal(new[] { 0, 1, 4 }, primitives.Select(p => (int)p["mode"]).Distinct().OrderBy(m => m));
            // red box and the layer-coloured objects
            Assert.Equal(2, json["materials"].Count());
            // the block's grid: one mesh, placed twice
            var placed = Walk(root, nodes).Where(n => n["matrix"] != null && n["mesh"] != null).ToList();
            // Element 12 of a column-major glTF matrix is the x translation, so the two placements
            // give 10 and 20.
            Assert.Equal(new[] { 10.0, 20.0 }, placed.Select(n => (double)n["matrix"][12]).OrderBy(x => x));
            // Both placements point at the same mesh index, so the block's grid is written only
            // once.
            Assert.Single(placed.Select(n => (int)n["mesh"]).Distinct());
        }

        [Fact]
        public void HierarchicalBuilderNestsNodesByDottedNames()
        {
            var builder = Start().Resolve<IRhHierarchicalGltfAssetBuilder>();
            // Nothing has been added yet, so there is no bounding box.
            Assert.False(builder.HasBoundingBox);
            var mesh = Grid(1);
            mesh.Transform(Move(5, 5, 5));
            // Dotted names act as paths: "a.b" and "a.c" make one node "a" with children "b" and
            // "c".
            builder.AddGeometry(mesh, "a.b", null, null);
            // The line is added with two placements, shifted by 1 and by 2 along x. Shifted by 2
            // it ends at (8, 7, 5), the expected maximum.
            builder.AddGeometry(new Line(new Point3d(5, 5, 5), new Point3d(6, 7, 5)), "a.c", null, new HashSet<Transform> { Move(1, 0, 0), Move(2, 0, 0) });

            var asset = builder.CreateAsset(false);
            var json = Json(Bytes(asset.Stream));
            var nodes = (JArray)json["nodes"];
            var root = nodes[(int)json["scenes"][0]["nodes"][0]];
            var a = nodes[(int)root["children"].Single()];
            Assert.Equal("a", (string)a["name"]);
            Assert.Equal(new[] { "b", "c" }, a["children"].Select(c => (string)nodes[(int)c]["name"]).OrderBy(n => n));
            // The moved grid spans x and y from 5 to 6 at z = 5, which gives the minimum (5, 5,
            // 5).
            Assert.Equal(new[] { 5.0, 5.0, 5.0 }, asset.BoundingBox.Min);
            Assert.Equal(new[] { 8.0, 7.0, 5.0 }, asset.BoundingBox.Max);
        }

        [Fact]
        public void SdgtfExtensionAppendsTheCurvesAndPointsAfterTheGlb()
        {
            var container = Start();
            var doc = Document();
            var messages = new List<string>();
            var asset = container.Resolve<IRhObjectToGeometryAssetConverter>().CreateGeometryAssetFromRhinoObjects(
                doc.Objects.ToList(), false, false, true, false, false, false, true, false, false, ref messages);

            var bytes = Bytes(asset.Stream);
            // Bytes 8 to 11 of the GLB header give its total length, which is where the appended
            // sdgTF block starts.
            var glbLength = BitConverter.ToInt32(bytes, 8);
            Assert.Equal(1, BitConverter.ToInt32(bytes, 4));
            Assert.Equal("sdgTF", Encoding.ASCII.GetString(bytes, glbLength, 5));
            // The sdgTF block stores its own length, measured from its start to the end of the
            // stream, at offset 9.
            Assert.Equal(bytes.Length - glbLength, BitConverter.ToInt32(bytes, glbLength + 9));
            // The JSON length sits at offset 13 of the block and the JSON itself starts at offset
            // 21. The document's one circle and one point give one entry each.
            var sdgtf = JObject.Parse(Encoding.ASCII.GetString(bytes, glbLength + 21, BitConverter.ToInt32(bytes, glbLength + 13)));
            Assert.Single(sdgtf["bezierCurves"]);
            Assert.Single(sdgtf["pointArrays"]);
            Assert.Empty(messages);
        }

        [Fact]
        public void ObjLoaderSplitsGroupsOfCrlfText()
        {
            // Lines end in CRLF. The first group has three vertices with 0–255 colours and a
            // triangle. The second has four uncoloured vertices and a face with relative indices,
            // where -4 to -1 name the last four vertices read.
            var text = "g first\r\nv 0 0 0 255 0 0\r\nv 1 0 0 0 255 0\r\nv 0 1 0 0 0 255\r\nf 1 2 3\r\n"
                + "g second\r\nv 0 0 1\r\nv 1 0 1\r\nv 1 1 1\r\nv 0 1 1\r\nf -4 -3 -2 -1\r\n";
            var loader = Start().Resolve<IObjLoader>();

            Assert.True(loader.LoadMultiple(text, out var meshes, out var names));
            Assert.Equal(new[] { "first", "second" }, names);
            // Vertex 1 of the first group is green.
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), meshes[0].VertexColors[1].ToArgb());
            Assert.Equal(0, meshes[1].VertexColors.Count);
            // The second group's faces are renumbered to its own vertices, 0 to 3, not to their
            // file positions 3 to 6.
            Assert.Equal(new[] { 0, 1, 2, 3 }, meshes[1].Faces.ToIntArray(false).Distinct());
            // Load reads the whole text as one mesh, with all seven vertices.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, loader.Load(text).Faces.ToIntArray(false).Distinct());

            // a pentagon becomes three triangles; colours given as fractions are left out
            var pentagon = "v 0 0 0 0.5 0.5 0.5\nv 1 0 0\nv 2 1 0\nv 1 2 0\nv 0 1 0\nf 1 2 3 4 5\n";
            Assert.Equal(3, loader.Load(pentagon).Faces.Count);
            Assert.True(loader.LoadMultiple(pentagon, out meshes, out names));
            // The first vertex's 0.5 values are fractions, so no colours are read for any vertex.
            Assert.Equal((3, 0), (meshes.Single().Faces.Count, meshes.Single().VertexColors.Count));

            // groups may share one vertex list read before them: each takes the vertices, with their colours, its faces name
            var shared = "v 0 0 0 255 0 0\nv 1 0 0 0 255 0\nv 0 1 0 0 0 255\nv 1 1 0 9 9 9\ng a\nf 1 2 3\ng b\nf 2 4 3\n";
            // The vertices come before both groups, and each group copies only the vertices its
            // faces use.
            Assert.True(loader.LoadMultiple(shared, out meshes, out names));
            Assert.Equal(new[] { "a", "b" }, names);
            Assert.All(meshes, m => Assert.True(m.IsValid));
            // Group b's face 2 4 3 takes file vertices 2, 4 and 3 as its vertices 0, 1 and 2,
            // whose x values are 1, 1 and 0.
            Assert.Equal(new[] { 1f, 1f, 0f }, Enumerable.Range(0, 3).Select(i => meshes[1].Vertices[i].X));
            // Its vertex 1 is file vertex 4, so it carries that vertex's colour, (9, 9, 9).
            Assert.Equal(Color.FromArgb(9, 9, 9).ToArgb(), meshes[1].VertexColors[1].ToArgb());

            // normals and texture coordinates are numbered through the file and reach the vertices their faces name
            var shaded = "g a\nv 0 0 0\nv 1 0 0\nv 0 1 0\nvt 0 0\nvt 1 1\nvn 0 0 1\nf 1/2/1 2/1/1 3/2/1\n"
                + "g b\nv 0 0 1\nv 1 0 1\nv 0 1 1\nvn 1 0 0\nf 4/1/2 5/2/2 6/1/-1\n";
            // vt 1 is (0,0) and vt 2 is (1,1). Group a's face 1/2/1 2/1/1 3/2/1 gives texture x
            // values 1, 0, 1 and the normal (0,0,1) on all three vertices.
            Assert.True(loader.LoadMultiple(shaded, out meshes, out names));
            Assert.Equal(new[] { 1f, 0f, 1f }, Enumerable.Range(0, 3).Select(i => meshes[0].TextureCoordinates[i].X));
            Assert.Equal(new[] { 1f, 1f, 1f }, Enumerable.Range(0, 3).Select(i => meshes[0].Normals[i].Z));
            // In group b, vt and vn keep the file's numbering: vn 2 is (1,0,0), and -1 in 6/1/-1
            // means the last normal read so far, which is also vn 2.
            Assert.Equal(new[] { 0f, 1f, 0f }, Enumerable.Range(0, 3).Select(i => meshes[1].TextureCoordinates[i].X));
            Assert.Equal(new[] { 1f, 1f, 1f }, Enumerable.Range(0, 3).Select(i => meshes[1].Normals[i].X));
            var whole = loader.Load(shaded);
            Assert.Equal((6, 6), (whole.Normals.Count, whole.TextureCoordinates.Count));
            // As one mesh, the first three vertices take the +z normal (x = 0) and the last three
            // take the +x normal.
            Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f }, Enumerable.Range(0, 6).Select(i => whole.Normals[i].X));
            // a cube's eight corners and six normals give each face four vertices of its own normal
            var cube = loader.Load("v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\n"
                + "vn 0 0 -1\nvn 0 0 1\nvn 0 -1 0\nvn 1 0 0\nvn 0 1 0\nvn -1 0 0\n"
                + "f 1//1 4//1 3//1 2//1\nf 5//2 6//2 7//2 8//2\nf 1//3 2//3 6//3 5//3\nf 2//4 3//4 7//4 6//4\nf 3//5 4//5 8//5 7//5\nf 4//6 1//6 5//6 8//6\n");
            // Each corner lies on three faces with different normals, so the 8 corners become 24
            // vertices, four per face.
            Assert.Equal((24, 24, true), (cube.Vertices.Count, cube.Normals.Count, cube.IsValid));
            // For each of the six quads, the normals of its four vertices collapse to one value;
            // Single fails if any vertex differs.
            var faceNormals = Enumerable.Range(0, 6).Select(f => new[] { cube.Faces[f].A, cube.Faces[f].B, cube.Faces[f].C, cube.Faces[f].D }.Select(i => cube.Normals[i]).Distinct().Single());
            Assert.Equal(6, faceNormals.Distinct().Count());
        }

        [Fact]
        public void MeshJoinerFillsMeshesUpToTheVertexLimitAndKeepsColouredOnesApart()
        {
            var joiner = Start().Resolve<IMeshJoiner>();
            var coloured = Grid(1);
            for (int i = 0; i < 4; i++)
                coloured.VertexColors.Add(Color.Red);

            // The meshes have 4, 9, 16 and 4 vertices, with a limit of 13. The first two join to
            // exactly 13, Grid(3) alone exceeds the limit and stays a mesh of its own, and the
            // coloured grid is kept apart from the uncoloured ones.
            var joined = joiner.JoinMeshesToMaxVertexCount(new[] { Grid(1), Grid(2), Grid(3), coloured }, 13).ToList();
            Assert.Equal(new[] { 13, 16, 4 }, joined.Select(m => m.Vertices.Count));
        }

        [Fact]
        public void MeshReducerSplitsOrReducesToTheVertexLimit()
        {
            var reducer = Start().Resolve<IMeshReducer>();
            // Grid(20) has 441 vertices and 400 faces, more than the 200-vertex limit, so it is
            // cut into several pieces.
            var pieces = reducer.SplitAndReduceToMaxVertexCount(Grid(20), 200).ToList();
            Assert.True(pieces.Count > 1);
            Assert.All(pieces, p => Assert.True(p.Faces.Count <= 40));
            // Splitting keeps every face: the pieces' faces add up to 400.
            Assert.Equal(400, pieces.Sum(p => p.Faces.Count));

            // With the third argument true, a single mesh comes back with at most 200 vertices.
            var reduced = reducer.SplitAndReduceToMaxVertexCount(Grid(20), 200, true).Single();
            Assert.InRange(reduced.Vertices.Count, 1, 200);
        }

        [Fact]
        public void SerializationWritesRhinoTypesAndReadsThemBack()
        {
            var utilities = Start().Resolve<IRhSerializationUtilities>();
            var move = Move(1, 2, 3);
            // "data" is stored column by column, so [3][2] is M23, the z translation of 3.
            Assert.Equal(3.0, (double)utilities.Serialize(move)["data"][3][2]);
            Assert.Equal(move, utilities.Deserialize(utilities.Serialize(move)));
            var box = new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 2), new Interval(0, 3));
            Assert.Equal(box, utilities.Deserialize(utilities.Serialize(box)));
            // A point is written as a plain array of its coordinates.
            Assert.Equal("[1.0,2.0,3.0]", utilities.Serialize(new Point3d(1, 2, 3)).ToString(Newtonsoft.Json.Formatting.None));
            var curve = (NurbsCurve)utilities.Deserialize(utilities.Serialize(new Circle(Plane.WorldXY, 2).ToNurbsCurve()));
            // A circle's NURBS form is rational, so its weights must survive the round trip.
            Assert.True(curve.IsRational);
            // The circle has radius 2 around the origin in the XY plane, so the curve starts at x
            // = 2, compared to six decimals.
            Assert.Equal(2, curve.PointAt(curve.Domain.T0).X, 6);
            // anything else goes to the base class
            Assert.Equal(Color.FromArgb(1, 2, 3), utilities.Deserialize(utilities.Serialize(Color.FromArgb(1, 2, 3))));
        }

        [Fact]
        public void BakingTakesTheQueueIntoTheDocumentWithConvertedAttributes()
        {
            var container = Start();
            var doc = RhinoDoc.CreateHeadless(null);
            var factory = container.Resolve<ISdCommonComponentsFactory>();
            var inclusion = factory.CreateAttributeInclusionSettings();
            // Every attribute kind is included, so all five dictionary entries are converted.
            inclusion.Name = inclusion.Layer = inclusion.ObjectColor = inclusion.Material = inclusion.UserText = true;
            var material = container.Resolve<IMaterialFactory>().Create(Color.Blue);
            var sdAttributes = factory.CreateSdObjectAttributes(new Dictionary<string, object>
                { { "name", "baked" }, { "layer", "results" }, { "color", Color.Green }, { "material", material }, { "note", 7 } });
            var converter = container.Resolve<IRhObjectAttributeConverter>();
            var repository = container.Resolve<IBakeRepository>();
            var attributes = converter.ConvertSdObjectAttributesToRhinoObjectAttributes(sdAttributes, inclusion, doc);
            // A key with no matching attribute, here "note", becomes user text, with the value 7
            // converted to "7".
            Assert.Equal("7", attributes.GetUserString("note"));
            repository.Push(Grid(1), attributes);
            repository.Push(new Point3d(1, 2, 3), null);
            repository.Push(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)), null);
            repository.Push(new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)), null);
            // A string is not geometry and produces no document object.
            repository.Push("not geometry", null);

            // the bake command's loop, on the queue the pipeline filled
            var sameRepository = container.Resolve<IBakeRepository>();
            var baking = container.Resolve<ICommonObjectBaking>();
            // Popping until Count reaches 0 empties the queue, and the resulting object order
            // matches the push order.
            while (sameRepository.Count > 0)
            {
                var item = sameRepository.Pop();
                baking.AddObjectToDocument(item.Item1, item.Item2, doc);
            }

            var objects = doc.Objects.ToList();
            // The line becomes a curve and the box a brep. The string adds nothing, so four
            // objects remain.
            Assert.Equal("Mesh Point Curve Brep", string.Join(" ", objects.Select(o => o.ObjectType)));
            var back = converter.ConvertRhinoObjectAttributesToSdObjectAttributes(objects[0], inclusion, null).UserDictionary;
            Assert.Equal("baked", back["name"]);
            Assert.Equal("results", back["layer"]);
            Assert.Equal(Color.Green, back["color"]);
            Assert.Equal(Color.Blue.ToArgb(), ((IMaterial)back["material"]).Color.ToArgb());
            // a picked object comes without settings: nothing is included
            Assert.Empty(converter.ConvertRhinoObjectAttributesToSdObjectAttributes(objects[0], null, null).UserDictionary);
        }

        [Fact]
        public void ExporterWritesTheSupportedObjectsThroughRhinosExportCommand()
        {
            var container = Start();
            var doc = Document();
            // The export runs as a Rhino command, which works on the active document. The finally
            // block resets it so later tests find no document.
            RhinoDoc.ActiveDoc = doc;
            var exporter = container.Resolve<IRhObjectExporter>();
            var ids = doc.Objects.Select(o => o.Id).ToList();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".obj");
            try
            {
                Assert.Equal(ExportStatus.EXPORT_SUCCESS, exporter.ExportObjects(doc, ids, path));
                Assert.Contains("v ", File.ReadAllText(path));
                // A second export to the path, which now exists, reports EXPORT_ERROR, so the file
                // is deleted before the next export.
                Assert.Equal(ExportStatus.EXPORT_ERROR, exporter.ExportObjects(doc, ids, path));
                File.Delete(path);

                var options = container.Resolve<IRhObjectExporterOptions>();
                options.SetExportFormat(ExportFormat.Obj);
                options.AddProperty(options.PropertyFactory.Create("YUp", true));
                // The YUp property is written in Rhino's option syntax, with underscores and Yes
                // for true.
                Assert.Equal("_YUp=_Yes", options.GetUserOptionsString());
                Assert.StartsWith("-_Export _SaveSmall=_Yes", options.GetRhinoExportCommand(path));
                Assert.Equal(ExportStatus.EXPORT_SUCCESS, exporter.ExportObjects(doc, ids, path, options));
                Assert.True(File.Exists(path));
                // Skip(2).Take(2) picks the circle and the point, and exporting just those is
                // reported as EXPORT_SUCCESS_NOOBJECTS.
                Assert.Equal(ExportStatus.EXPORT_SUCCESS_NOOBJECTS, exporter.ExportObjects(doc, ids.Skip(2).Take(2), path + ".obj"));
                Assert.False(exporter.IsSupported("png"));
            }
            finally
            {
                File.Delete(path);
                RhinoDoc.ActiveDoc = null;
            }
        }

        [Fact]
        public void LargeMeshesAndPolylinesAreSplitWithoutLosingParts()
        {
            var builder = Start().Resolve<IRhGltfGenericGeometryAssetBuilder>();
            // 257² = 66 049 vertices is above the 65 536 that an unsigned-short index can address,
            // and the polyline has 70 000 points; the expected index totals show that neither
            // loses parts when split.
            var mesh = Grid(256);
            var polyline = new Polyline(Enumerable.Range(0, 70000).Select(i => new Point3d(i, 0, 0)));
            builder.AddGeometry(mesh, "mesh", null);
            builder.AddGeometry(polyline, "polyline", null);

            var json = Json(Bytes(builder.CreateAsset(false).Stream));
            var accessors = (JArray)json["accessors"];
            // Sums the index counts of all primitives with one mode, so splitting can change how
            // many primitives there are but not the total.
            int IndexCount(int mode) => json["meshes"].SelectMany(m => m["primitives"])
                .Where(p => (int?)p["mode"] == mode).Sum(p => (int)accessors[(int)p["indices"]]["count"]);
            // 256 × 256 quads, each made of two triangles with three indices apiece.
            Assert.Equal(256 * 256 * 6, IndexCount(4));
            // 69 999 segments of two indices each.
            Assert.Equal(2 * 69999, IndexCount(1));
        }
    }
}
