/*
 * Exercises the Grasshopper side of the public library on values built in memory, all through one
 * container. Its casting service is shared by the goo round trip, by Wrap and by the exporters.
 * The example round-trips seven values of different types through goo and builds a glTF 2 material
 * from named goo values, printing any warnings. It then assembles a definition from two
 * self-describing parameters, a component carrying a native component's GUID and a dataframe,
 * reads its metadata and checks it against the disallowed list. Finally it exports wrapped data as
 * text, as png and, through a headless Rhino document, as obj.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Checker;
using ElviDex.Public.Grasshopper.Export;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using PdfSharp.Pdf;
using Rhino;
using Rhino.Geometry;
using TalviRix;

namespace ElviDex.Examples
{
    /// <summary>
    /// The Grasshopper side of the public library: casting values to goo and back, a material from
    /// goo, the metadata of a definition, the disallowed-component check and the exporters.
    /// </summary>
    static class GhPublicExample
    {
        /// <summary>A definition input, as the ElviDex input components describe themselves.</summary>
        class LengthInput : Param_Number, IGhSerializableInputInterface
        {
            /// <summary>
            /// Returns a single description tied to this object by its InstanceGuid, with a Number
            /// type code and "Item" structure.
            /// </summary>
            public List<ISdParameterRepresentation> GetSdParameters() => new List<ISdParameterRepresentation>
            {
                new SdParameterRepresentation(InstanceGuid, Guid.Empty, "Length", "span in m", ParamTypeCodes.Number, "Item", new Dictionary<string, object>(), 0)
            };
        }

        /// <summary>
        /// The output counterpart of LengthInput: the same shape of description, but with a Mesh
        /// type code and "Tree" structure, and implementing the output interface.
        /// </summary>
        class ShapeOutput : Param_Mesh, IGhSerializableOutputInterface
        {
            public List<ISdParameterRepresentation> GetSdParameters() => new List<ISdParameterRepresentation>
            {
                new SdParameterRepresentation(InstanceGuid, Guid.Empty, "Shape", "the deck", ParamTypeCodes.Mesh, "Tree", new Dictionary<string, object>(), 0)
            };
        }

        /// <summary>A component carrying the GUID of Grasshopper's native Timer.</summary>
        class Timer : Param_Boolean
        {
            /// <summary>
            /// Only the reported GUID changes, and it is what the disallowed-component check
            /// compares; behaviour stays that of Param_Boolean.
            /// </summary>
            public override Guid ComponentGuid => new Guid("5a2b0735-ba98-4b7d-a7d3-c1dfc04475ad");
        }

        public static int Run(string[] args)
        {
            var container = Program.StartContainer("SdCommonLib", "SdPublicLib", "TalviRix", "GrasshopperHyperGoo", "SdGhPublicLib");
            var casting = container.Resolve<IGhCasting>();

            var mesh = new Mesh();
            foreach (var corner in new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 1, 0), new Point3d(0, 1, 0) })
                mesh.Vertices.Add(corner);
            mesh.Faces.AddFace(0, 1, 2, 3);
            // An 8 by 4 bitmap with one orange pixel; the other pixels keep the bitmap's initial
            // value.
            var bitmap = new Bitmap(8, 4);
            bitmap.SetPixel(2, 1, Color.Orange);
            var pdf = new PdfDocument();
            pdf.AddPage();

            Console.WriteLine("Casting to goo and back:");
            // Each value gets fresh goo and back variables, so one result cannot carry over into
            // the next.
            foreach (var value in new object[] { 12.5, new Point3d(1, 2, 3), mesh, Color.Teal, "span", bitmap, pdf })
            {
                IGH_Goo goo = null;
                object back = null;
                var wrapped = casting.WrapObjectForGrasshopper(value, ref goo);
                var unwrapped = casting.UnwrapObjectFromGrasshopper(goo, ref back);
                // Assumes both calls filled goo and back, since GetType on a null would throw. The
                // "same value" check uses Equals, which for types without value equality such as
                // Bitmap is true only if the very same instance comes back.
                Console.WriteLine($"  {value.GetType().Name} -> {goo.GetType().Name} ({goo}) -> {back.GetType().Name}, same value: {wrapped && unwrapped && Equals(value, back)}");
            }

            var materials = container.Resolve<IGhMaterialFactory>();
            // Inputs are keyed by name; the second out value is discarded.
            var material = materials.CreateGltfV2MaterialFromGrasshopperParameterKvps(new Dictionary<string, IGH_Goo>
            {
                { "Name", new GH_String("steel") },
                { "BaseColorFactor", new GH_Colour(Color.SteelBlue) },
                { "MetallicFactor", new GH_Number(0.9) },
                { "RoughnessFactor", new GH_Number(1.5) },
                { "AlphaMode", new GH_String("mask") },
            }, out var warnings, out _);
            Console.WriteLine($"Material from goo: {material.Name}, {material.Version}, colour {material.Color.Name}, metalness {material.Metalness}, alpha {material.AlphaMode}");
            // Each warning from building the material is printed on its own line.
            warnings.ForEach(w => Console.WriteLine("  warning: " + w));
            Console.WriteLine($"Material from a colour goo: {materials.TryCreateFromGrasshopperGoo(new GH_Colour(Color.Olive)).Color.Name}");

            var definition = new GH_Document();
            definition.AddObject(new LengthInput(), false, -1);
            definition.AddObject(new ShapeOutput(), false, -1);
            definition.AddObject(new Timer(), false, -1);
            var dataframe = new ElviDexDataframeParam();
            // Added as persistent data, so the value belongs to the parameter itself rather than
            // to a solution result.
            dataframe.PersistentData.Append(new GH_SdDataframe(new SdDefinitionDataframe("Bridge", "bridge.gh", "A foot bridge", null, null, 0.001, 0.01, 1, 4)));
            definition.AddObject(dataframe, false, -1);
            var payload = container.Resolve<IGhInputParsing>().ReadGrasshopperDocumentMetadata(definition);
            Console.WriteLine($"Definition: {payload.AppName} ({payload.DocumentName}): {payload.Description}, tolerance {payload.ToleranceSettings.AbsoluteTolerance}, units {payload.ToleranceSettings.UnitSystem}");
            payload.InputParameters.ForEach(p => Console.WriteLine($"  input {p.Name}: {p.TypeCode}, {p.Structure}"));
            payload.OutputParameters.ForEach(p => Console.WriteLine($"  output {p.Name}: {p.TypeCode}, {p.Structure}"));

            var disallowed = container.Resolve<IGhxDisallowedNativeComponents>().DisallowedNativeComponents;
            // Each disallowed entry is printed at most once, whenever any object in the definition
            // reports its Id as ComponentGuid.
            foreach (var found in disallowed.Where(c => definition.Objects.Any(o => o.ComponentGuid == c.Id)))
                Console.WriteLine($"Disallowed component in the definition: {found.Name} ({found.Id}), script: {found.IsScriptComponent}");

            var exporter = container.Resolve<IGhGeneralExporter>();
            // Three values in one parameter are exported together as txt. Print replaces line
            // breaks with " | " so the output stays on one console line.
            var text = Wrap(casting, new Param_GenericObject(), "first line", 2.5, true);
            var image = Wrap(casting, new Param_GenericObject(), bitmap);
            Print("text", exporter.ExportData(text, "txt"), bytes => Encoding.UTF8.GetString(bytes).Replace(Environment.NewLine, " | "));
            Print("image", exporter.ExportData(image, "png"), bytes => $"{bytes.Length} bytes");

            // The geometry exporter takes a Rhino document, so a headless one is created and made
            // active first.
            var doc = RhinoDoc.CreateHeadless(null);
            RhinoDoc.ActiveDoc = doc;
            var geometry = Wrap(casting, new Param_Mesh(), mesh);
            Print("geometry", container.Resolve<IGhGeometryExporter>().BakeAndExportGeometry(geometry, "obj", doc, null),
                bytes => Encoding.ASCII.GetString(bytes).Replace("\n", " | "));
            return 0;
        }

        /// <summary>
        /// Wraps each value into goo, appends it to a fresh structure and sets that as the
        /// parameter's volatile data. The bool from wrapping is ignored, so whatever goo the call
        /// leaves is appended. Returning T lets callers keep the concrete parameter type.
        /// </summary>
        static T Wrap<T>(IGhCasting casting, T param, params object[] values) where T : IGH_Param
        {
            var data = new Grasshopper.Kernel.Data.GH_Structure<IGH_Goo>();
            foreach (var value in values)
            {
                IGH_Goo goo = null;
                casting.WrapObjectForGrasshopper(value, ref goo);
                data.Append(goo);
            }
            param.AddVolatileDataTree(data);
            return param;
        }

        /// <summary>
        /// A null asset list prints nothing. CopyTo reads from the stream's current position, so
        /// each asset is expected to be positioned at its start.
        /// </summary>
        static void Print(string what, IEnumerable<Public.Assets.IAsset> assets, Func<byte[], string> show)
        {
            foreach (var asset in assets ?? Enumerable.Empty<Public.Assets.IAsset>())
            {
                var bytes = new MemoryStream();
                asset.Stream.CopyTo(bytes);
                Console.WriteLine($"Exported {what}: {asset.ContentType}, .{asset.PreferredFileEnding}: {show(bytes.ToArray())}");
            }
        }
    }
}
