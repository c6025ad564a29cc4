using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Castle.Windsor;
using Castle.Windsor.Installer;
using ElviDex.Common.Container;
using ElviDex.Public.Assets;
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
    /// Objects in a Rhino document → glb (glTF 2, and glTF 1 with the sdgTF block), the document's
    /// meshes → OBJ through Rhino's export command, that OBJ back through the OBJ loader, then a
    /// mesh join and a mesh reduction.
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

            // the container as the hosts start it
            var windsor = new WindsorContainer();
            windsor.Install(FromAssembly.Named("SdContainerCastleWindsor"));
            var container = windsor.Resolve<IIocContainer>();
            container.SetContainer(windsor);
            foreach (var name in new[] { "SdCommonLib", "SdPublicLib", "SdGhPublicLib" })
                container.InstallFromAssembly(name);
            container.RegisterTypedFactories();
            container.ResolveLateDependencies();

            var doc = RhinoDoc.CreateHeadless(null);
            RhinoDoc.ActiveDoc = doc;
            var ids = CreateObjects(doc);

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

            // the document's meshes through Rhino's export command, read back by the OBJ loader
            var objPath = Path.ChangeExtension(glbPath, ".obj");
            File.Delete(objPath);
            var status = container.Resolve<IRhObjectExporter>().ExportObjects(doc, ids, objPath);
            Console.WriteLine($"{objPath}: {status}");
            container.Resolve<IObjLoader>().LoadMultiple(File.ReadAllText(objPath), out var meshes, out var names);
            for (int i = 0; i < meshes.Count; i++)
                Console.WriteLine($"  OBJ group '{names[i]}': {meshes[i].Vertices.Count} vertices, {meshes[i].Faces.Count} faces");

            // join two meshes, reduce a finer one
            var joined = container.Resolve<IMeshJoiner>().JoinMeshesToMaxVertexCount(new[] { Grid(2), Grid(3) });
            Console.WriteLine("joined: " + string.Join(", ", joined.Select(m => m.Vertices.Count + " vertices")));
            var fine = Grid(30);
            var reduced = container.Resolve<IMeshReducer>().SplitAndReduceToMaxVertexCount(fine, 500, true);
            Console.WriteLine($"reduced: {fine.Vertices.Count} vertices → " + string.Join(", ", reduced.Select(m => m.Vertices.Count + " vertices")));
            return 0;
        }

        /// <summary>A mesh with vertex colours and texture coordinates, a box brep, a curve, two points and a block placed twice.</summary>
        static List<Guid> CreateObjects(RhinoDoc doc)
        {
            var quad = new Mesh();
            foreach (var p in new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0) })
            {
                quad.Vertices.Add(p);
                quad.TextureCoordinates.Add(p.X, p.Y);
                quad.VertexColors.Add(Color.FromArgb((int)(255 * p.X), (int)(255 * p.Y), 128));
            }
            quad.Faces.AddFace(0, 1, 2, 3);

            var box = new Box(Plane.WorldXY, new Interval(2, 3), new Interval(0, 1), new Interval(0, 1));
            var red = new ObjectAttributes { Name = "box", ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Red };
            var ids = new List<Guid>
            {
                doc.Objects.AddMesh(quad, new ObjectAttributes { Name = "quad" }),
                doc.Objects.AddBrep(box.ToBrep(), red),
                doc.Objects.AddCurve(new Circle(Plane.WorldXY, 2).ToNurbsCurve(), new ObjectAttributes { Name = "circle" }),
                doc.Objects.AddPoint(new Point3d(5, 0, 0), null),
                doc.Objects.AddPoint(new Point3d(5, 1, 0), null),
            };

            var block = doc.InstanceDefinitions.Add("block", "", Point3d.Origin, new GeometryBase[] { Grid(2) }, null);
            foreach (var x in new[] { 10, 20 })
            {
                var move = Transform.Identity;
                move.M03 = x;
                ids.Add(doc.Objects.AddInstanceObject(block, move));
            }
            return ids;
        }

        /// <summary>A flat n × n grid of quads.</summary>
        static Mesh Grid(int n)
        {
            var mesh = new Mesh();
            for (int j = 0; j <= n; j++)
                for (int i = 0; i <= n; i++)
                    mesh.Vertices.Add(new Point3d(i, j, 0));
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                    mesh.Faces.AddFace(j * (n + 1) + i, j * (n + 1) + i + 1, (j + 1) * (n + 1) + i + 1, (j + 1) * (n + 1) + i);
            return mesh;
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
            nodes.Select(n => (string)((n as JProperty)?.Value ?? n)["name"]).Where(n => n != null);
    }
}
