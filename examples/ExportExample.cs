using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Rhino;
using ElviDex.Public.Rhino.Assets;
using ElviDex.Public.Rhino.Export;
using ElviDex.Public.Rhino.Import;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace ElviDex.Examples
{
    /// <summary>
    /// Objects in a Rhino document → glb (glTF 2, and glTF 1 with the sdgTF block); the sphere
    /// mesh → OBJ through Rhino's export command, read back by the OBJ loader; a mesh join and a
    /// mesh reduction.
    /// </summary>
    static class ExportExample
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1 || !args[0].EndsWith(".glb"))
            {
                Console.WriteLine("usage: ElviDex.Examples.exe export <output.glb>");
                return 1;
            }
            var glbPath = Path.GetFullPath(args[0]);

            var container = Program.StartContainer("SdCommonLib", "SdPublicLib", "SdGhPublicLib");

            var doc = RhinoDoc.CreateHeadless(null);
            RhinoDoc.ActiveDoc = doc;
            container.Resolve<IRhGeometryDiscretizer>().TryConvertToMesh(new Sphere(new Point3d(0, 6, 0), 1), out var sphere);
            var sphereId = CreateObjects(doc, sphere);

            // glb: glTF 2, then glTF 1 with the sdgTF block appended
            var converter = container.Resolve<IRhObjectToGeometryAssetConverter>();
            var sdgtfPath = Path.ChangeExtension(glbPath, ".sdgtf.glb");
            foreach (var (path, v2) in new[] { (glbPath, true), (sdgtfPath, false) })
            {
                var messages = new List<string>();
                var asset = converter.CreateGeometryAssetFromRhinoObjects(doc.Objects.ToList(), true, false, true, true, true, true, !v2, v2, false, ref messages);
                var bytes = ReadAll(asset.Stream);
                File.WriteAllBytes(path, bytes);
                var json = GlbJson(bytes);
                Console.WriteLine($"{path}: {bytes.Length} bytes, glTF {(v2 ? 2 : 1)}, {asset.ContentType}");
                Console.WriteLine($"  meshes: {Count(json["meshes"])}, nodes: {Count(json["nodes"])}, materials: {Count(json["materials"])}");
                Console.WriteLine("  node names: " + string.Join(", ", Names(json["nodes"])));
                if (!v2)
                    Console.WriteLine($"  sdgTF block after the glb: {bytes.Length - BitConverter.ToInt32(bytes, 8)} bytes");
                foreach (var message in messages)
                    Console.WriteLine("  " + message);
            }

            // the sphere through Rhino's export command, read back by the OBJ loader
            var objPath = Path.ChangeExtension(glbPath, ".obj");
            File.Delete(objPath);
            var status = container.Resolve<IRhObjectExporter>().ExportObjects(doc, new[] { sphereId }, objPath);
            var loaded = container.Resolve<IObjLoader>().Load(File.ReadAllText(objPath));
            Console.WriteLine($"{objPath}: {status}; loaded back: {loaded.Vertices.Count} vertices, {loaded.Faces.Count} faces");

            // join the loaded sphere with the box's mesh, reduce the sphere to half its vertices
            container.Resolve<IRhGeometryDiscretizer>().TryConvertToMesh(Box(), out var boxMesh);
            var joined = container.Resolve<IMeshJoiner>().JoinMeshesToMaxVertexCount(new[] { loaded, boxMesh });
            Console.WriteLine($"joined {loaded.Vertices.Count} + {boxMesh.Vertices.Count} vertices: " + string.Join(", ", joined.Select(m => m.Vertices.Count + " vertices")));
            var reduced = container.Resolve<IMeshReducer>().SplitAndReduceToMaxVertexCount(loaded, loaded.Vertices.Count / 2, true);
            Console.WriteLine($"reduced the sphere: " + string.Join(", ", reduced.Select(m => m.Vertices.Count + " vertices")));
            return 0;
        }

        static Box Box() => new Box(Plane.WorldXY, new Interval(2, 3), new Interval(0, 1), new Interval(0, 1));

        /// <summary>
        /// A mesh with vertex colours and texture coordinates, the sphere mesh, a box brep, a curve,
        /// two points and a block placed twice. Returns the sphere's id.
        /// </summary>
        static Guid CreateObjects(RhinoDoc doc, Mesh sphere)
        {
            var quad = new Mesh();
            foreach (var p in new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0) })
            {
                quad.Vertices.Add(p);
                quad.TextureCoordinates.Add(p.X, p.Y);
                quad.VertexColors.Add(Color.FromArgb((int)(255 * p.X), (int)(255 * p.Y), 128));
            }
            quad.Faces.AddFace(0, 1, 2, 3);

            var red = new ObjectAttributes { Name = "box", ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Red };
            doc.Objects.AddMesh(quad, new ObjectAttributes { Name = "quad" });
            doc.Objects.AddBrep(Box().ToBrep(), red);
            doc.Objects.AddCurve(new Circle(Plane.WorldXY, 2).ToNurbsCurve(), new ObjectAttributes { Name = "circle" });
            doc.Objects.AddPoint(new Point3d(5, 0, 0), null);
            doc.Objects.AddPoint(new Point3d(5, 1, 0), null);
            var sphereId = doc.Objects.AddMesh(sphere, new ObjectAttributes { Name = "sphere" });

            var block = doc.InstanceDefinitions.Add("block", "", new Point3d(0, 0, 0), new GeometryBase[] { Box().ToBrep() }, null);
            foreach (var x in new[] { 10, 20 })
            {
                var move = Transform.Identity;
                move.M03 = x;
                doc.Objects.AddInstanceObject(block, move);
            }
            return sphereId;
        }

        static byte[] ReadAll(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        /// <summary>The JSON of a binary glTF: in both versions its length is at byte 12 and it starts at byte 20.</summary>
        static JObject GlbJson(byte[] glb)
        {
            return JObject.Parse(Encoding.UTF8.GetString(glb, 20, BitConverter.ToInt32(glb, 12)));
        }

        /// <summary>glTF 2 lists items in arrays, glTF 1 in objects keyed by id.</summary>
        static int Count(JToken items) => items == null ? 0 : items.Count();

        static IEnumerable<string> Names(JToken nodes) =>
            nodes.Select(n => (string)((n as JProperty)?.Value ?? n)["name"]).Where(n => !string.IsNullOrEmpty(n));
    }
}
