/*
 * Round-trips a mixed Grasshopper tree through sdTF. The tree becomes one chunk named "tree" with
 * a Name attribute, the converter wraps that chunk into an asset, and the writer puts it in a
 * file. The reader then loads the file and the same converter extracts the chunks again. Printing
 * the tree before and after with the same routine makes the two outputs directly comparable,
 * including any attributes carried by hyper goo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Examples
{
    /// <summary>
    /// The components example's last part: builds a Grasshopper data tree (three branches: numbers and
    /// a complex number; text with attributes and a 2D interval; points, a domain and a date), writes
    /// it as an sdTF file (tree.sdtf in the current folder), loads the file back into a tree and
    /// prints both.
    /// </summary>
    static class GhSdtfExample
    {
        public static int Run()
        {
            const string file = "tree.sdtf";

            var container = Program.StartContainer("SdCommonLib", "SdPublicLib", "SdTfLib", "SdRhTfLib", "SdGhPublicLib", "GrasshopperHyperGoo", "SdTfSdPublicLib");

            var hyperGooUtils = container.Resolve<IHyperGooUtils>();
            // Wraps a string in hyper goo carrying two attributes; the bool result is ignored and
            // the wrapped item comes out as left.
            hyperGooUtils.TryCreateHyperGoo(new GH_String("left"),
                new Dictionary<string, object> { { "colour", new GH_String("red") }, { "weight", new GH_Number(0.5) } }, out var left);
            var tree = new GH_Structure<IGH_Goo>();
            // Branches {0}, {1} and {2} each mix goo types, so the writer has to handle several
            // kinds within one branch.
            tree.Append(new GH_Number(1), new GH_Path(0));
            tree.Append(new GH_Number(2.5), new GH_Path(0));
            tree.Append(new GH_ComplexNumber(new Complex(1, -2)), new GH_Path(0));
            tree.Append(left, new GH_Path(1));
            tree.Append(new GH_String("right"), new GH_Path(1));
            tree.Append(new GH_Interval2D(new UVInterval(new Interval(0, 1), new Interval(2, 3))), new GH_Path(1));
            tree.Append(new GH_Point(new Point3d(1, 2, 3)), new GH_Path(2));
            tree.Append(new GH_Point(new Point3d(-4, 0, 5.5)), new GH_Path(2));
            tree.Append(new GH_Interval(new Interval(0, 10)), new GH_Path(2));
            tree.Append(new GH_Time(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc)), new GH_Path(2));
            Print("tree before", tree);

            var converter = container.Resolve<IGhStructureToSdDtfAssetConverter>();
            var chunk = converter.CreateChunkData(tree, "tree", new Dictionary<string, object> { { "Name", "Example tree" } });
            var length = container.Resolve<ISdDtfWriter>().WriteToFile(converter.CreateAsset(new[] { chunk }), file);
            Console.WriteLine($"wrote {length} bytes to {file}");

            // Single throws unless the file yields exactly one chunk, which holds here because
            // exactly one chunk was written.
            var loaded = converter.ExtractChunkData(container.Resolve<ISdDtfReader>().ReadFromFile(file)).Single();
            Console.WriteLine($"read chunk {loaded.Name}, Name {loaded.Attributes["Name"]}");
            Print("tree after", loaded.GH_Structure);
            return 0;
        }

        static void Print(string title, GH_Structure<IGH_Goo> tree)
        {
            Console.WriteLine(title);
            foreach (var path in tree.Paths)
            {
                Console.WriteLine($"  {path}");
                foreach (IGH_Goo goo in tree.get_Branch(path))
                {
                    // Only hyper goo has attributes. The null-conditional chain lets plain goo and
                    // null entries print without attributes, and goo?.TypeName covers null items.
                    var attributes = (goo as IHyperGoo)?.Attributes?.Value.UserDictionary;
                    Console.WriteLine($"    {goo?.TypeName}: {goo}" + (attributes == null ? "" :
                        " with attributes " + string.Join(", ", attributes.Select(a => $"{a.Key}={a.Value}"))));
                }
            }
        }
    }
}
