/*
 * Builds a Grasshopper document in code, runs one solution and writes the results to the console,
 * then runs two further examples. Objects enter the document only through Add and data only
 * through Set. AddSource wires outputs, params and inputs together, and a single NewSolution
 * computes everything before the results are read. Run returns 1 if the public example fails;
 * otherwise it returns whatever the sdTF example returns.
 */
using System;
using System.Drawing;
using System.Linq;
using ElviDex.Public.Grasshopper.Parameters;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooComponents.Component;
using GrasshopperHyperGooInfo.Params;
using Rhino.Geometry;

namespace ElviDex.Examples
{
    /// <summary>
    /// Does Grasshopper's part for the attribute and transform-list components: places the nine
    /// components and two params on a document, wires them, sets the inputs, solves and prints
    /// every output and runtime message.
    /// </summary>
    static class ComponentsExample
    {
        public static int Run(string[] args)
        {
            var doc = new GH_Document();
            var construct = Add(doc, new ConstructAttributesComponent());
            var attrParam = Add(doc, new AttributeParamComponent());
            var deconstruct = Add(doc, new DeconstructAttributesComponent());
            var addPair = Add(doc, new AddKeyValuePairComponent());
            var access = Add(doc, new AccessAttributeValueComponent());
            var inject = Add(doc, new InjectAttributesComponent());
            var extract = Add(doc, new ExtractAttributesComponent());
            var attach = Add(doc, new AttachTransformationAttributeComponent());
            var create = Add(doc, new CreateTransformListComponent());
            var listParam = Add(doc, new SdTransformListParam());
            var explode = Add(doc, new ExplodeTransformListComponent());

            // A single triangle: three vertices and one face that joins them by their indices 0, 1
            // and 2.
            var mesh = new Mesh();
            mesh.Vertices.Add(new Point3d(0, 0, 0));
            mesh.Vertices.Add(new Point3d(1, 0, 0));
            mesh.Vertices.Add(new Point3d(0, 1, 0));
            mesh.Faces.AddFace(0, 1, 2);
            // M03 is the x entry of the translation column, so move shifts by 10 along x, while
            // scale doubles all three axes through the diagonal.
            var move = Transform.Identity;
            move.M03 = 10;
            var scale = Transform.Identity;
            scale.M00 = scale.M11 = scale.M22 = 2;

            // The user's inputs: keys and values, a key-value pair, a mesh, a point and two transforms.
            Set(construct.Params.Input[0], new GH_String("name"), new GH_String("material"));
            // Each Set call puts its items on path {0} in the given order, so the keys and the
            // values are each lists of two.
            Set(construct.Params.Input[1], new GH_String("triangle"), new GH_Colour(Color.Red));
            // The attributes pass through a standalone param, which then feeds both the
            // deconstruct and the add-pair components.
            attrParam.AddSource(construct.Params.Output[0]);
            deconstruct.Params.Input[0].AddSource(attrParam);
            addPair.Params.Input[0].AddSource(attrParam);
            Set(addPair.Params.Input[1], new GH_String("height"));
            Set(addPair.Params.Input[2], new GH_Number(3));
            // Both access and inject read the output of add-pair, and access looks up "height",
            // the key that add-pair just added.
            access.Params.Input[0].AddSource(addPair.Params.Output[0]);
            Set(access.Params.Input[1], new GH_String("height"));
            Set(inject.Params.Input[0], new GH_Mesh(mesh));
            inject.Params.Input[1].AddSource(addPair.Params.Output[0]);
            extract.Params.Input[0].AddSource(inject.Params.Output[0]);
            Set(attach.Params.Input[0], new GH_Point(new Point3d(1, 2, 3)));
            // The attach input receives three transforms in order: move, scale, then move again.
            Set(attach.Params.Input[1], new GH_Transform(move), new GH_Transform(scale), new GH_Transform(move));
            Set(create.Params.Input[0], new GH_Transform(move), new GH_Transform(scale));
            listParam.AddSource(create.Params.Output[0]);
            explode.Params.Input[0].AddSource(listParam);

            // This one solve reads the volatile data put in place by Set, so every Set and
            // AddSource must come before it.
            doc.NewSolution(false);

            // OfType<GH_Component> skips the two params, so their data is not printed.
            // AllData(false) flattens every branch and keeps nulls, which Describe prints as
            // "null".
            foreach (var component in doc.Objects.OfType<GH_Component>())
            {
                Console.WriteLine($"{component.Name} ({component.NickName})");
                foreach (var output in component.Params.Output)
                    Console.WriteLine($"  {output.NickName}: " + string.Join(" | ", output.VolatileData.AllData(false).Select(Describe)));
                // All message levels are walked, so errors, warnings and remarks are all printed
                // for each component.
                foreach (GH_RuntimeMessageLevel level in Enum.GetValues(typeof(GH_RuntimeMessageLevel)))
                    foreach (var message in component.RuntimeMessages(level))
                        Console.WriteLine($"  {level}: {message}");
            }
            Console.WriteLine($"Inject vetting report: {inject.Vet().Status}");
            // If the public example fails, the method returns 1 here and the sdTF example does not
            // run.
            if (GhPublicExample.Run(args) != 0)
                return 1;
            return GhSdtfExample.Run();
        }

        static T Add<T>(GH_Document doc, T obj) where T : IGH_DocumentObject
        {
            // Returns the object with the type it was passed as, so the caller can reach its
            // Params right after adding it.
            doc.AddObject(obj, false, int.MaxValue);
            return obj;
        }

        static void Set(IGH_Param param, params IGH_Goo[] items)
        {
            // All items go into one branch, {0}, as the param's volatile data.
            var tree = new GH_Structure<IGH_Goo>();
            tree.AppendRange(items, new GH_Path(0));
            param.AddVolatileDataTree(tree);
        }

        /// <summary>An item with its type; attributes are listed with their pairs.</summary>
        static string Describe(IGH_Goo goo)
        {
            if (goo == null)
                return "null";
            var text = $"{goo.GetType().Name} {goo}";
            // An SdObjectAttributesGoo is itself the attributes; other items expose attributes
            // only through IHyperGoo. Anything else gives null and is printed without pairs.
            var attributes = goo as SdObjectAttributesGoo ?? (goo as IHyperGoo)?.Attributes;
            if (attributes?.Value != null)
                text += " {" + string.Join(", ", attributes.Value.UserDictionary.Select(p => $"{p.Key}: {p.Value}")) + "}";
            return text;
        }
    }
}
