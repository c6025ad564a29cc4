/*
 * Runs the attribute and hyper-goo components the way Grasshopper runs them, through Solve, which
 * puts one branch {0} on each input and computes the component once. Out then reads every item of
 * an output, nulls included, and Messages reads the runtime messages of one level. Attributes
 * builds attribute goo by running ConstructAttributesComponent itself, so most tests depend on
 * that component working. The tests check outputs, exact warning and error texts, whether goo are
 * copied or edited in place, the vetting report, and how transform lists keep or drop repeats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper.Parameters;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooComponents.Component;
using GrasshopperHyperGooInfo.Goos;
using Rhino.Geometry;
using TalviRix;
using Xunit;

namespace ElviDex.Tests.HyperGoo
{
    /// <summary>The components as Grasshopper runs them: parameterless constructor, inputs on the params, one solve.</summary>
    public class HyperGooComponentsTests
    {
        /// <summary>
        /// An identity matrix with M03 = 10, a translation of 10 along x; the diagonal is set by
        /// hand because a new Transform struct is all zeros.
        /// </summary>
        static readonly Transform Move = new Transform { M00 = 1, M11 = 1, M22 = 1, M33 = 1, M03 = 10 };
        /// <summary>
        /// A uniform scale by 2 about the origin, with M33 set to 1.
        /// </summary>
        static readonly Transform Scale = new Transform { M00 = 2, M11 = 2, M22 = 2, M33 = 1 };

        /// <summary>Puts one branch on each input (null: left empty), solves and returns the component.</summary>
        static T Solve<T>(T component, params IGH_Goo[][] inputs) where T : GH_Component
        {
            // Input i gets inputs[i]; a null array skips that input, so it stays without data.
            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i] == null)
                    continue;
                var tree = new GH_Structure<IGH_Goo>();
                // All items of one input go into the single branch {0}.
                tree.AppendRange(inputs[i], new GH_Path(0));
                component.Params.Input[i].AddVolatileDataTree(tree);
            }
            // Runs the solution once for this component alone; outputs and messages are read
            // afterwards.
            component.ComputeData();
            return component;
        }

        static IGH_Goo[] In(params IGH_Goo[] items) => items;
        /// <summary>
        /// AllData(false) keeps null items, so a miss that outputs null shows up as one null entry.
        /// </summary>
        static List<IGH_Goo> Out(GH_Component component, int index = 0) => component.Params.Output[index].VolatileData.AllData(false).ToList();
        static IList<string> Messages(GH_Component component, GH_RuntimeMessageLevel level) => component.RuntimeMessages(level);

        static SdObjectAttributesGoo Attributes(params string[] keysAndValues)
        {
            // Even positions become the key input and odd positions the value input, e.g. (a, 1,
            // b, 2) gives keys a, b and values 1, 2, all as GH_String.
            var construct = Solve(new ConstructAttributesComponent(),
                keysAndValues.Where((_, i) => i % 2 == 0).Select(k => (IGH_Goo)new GH_String(k)).ToArray(),
                keysAndValues.Where((_, i) => i % 2 == 1).Select(v => (IGH_Goo)new GH_String(v)).ToArray());
            return (SdObjectAttributesGoo)Out(construct).Single();
        }

        [Fact]
        public void ConstructPairsKeysWithValuesAndNullsAfterTheLastValue()
        {
            // Two keys but one value: the first key gets 7 and the second is still added, with a
            // null value.
            var construct = Solve(new ConstructAttributesComponent(), In(new GH_String("name"), new GH_String("material")), In(new GH_Number(7)));
            var dictionary = ((SdObjectAttributesGoo)Out(construct).Single()).Value.UserDictionary;
            Assert.Equal(7, ((GH_Number)dictionary["name"]).Value);
            Assert.True(dictionary.ContainsKey("material"));
            Assert.Null(dictionary["material"]);
        }

        [Fact]
        public void DeconstructGivesKeysAndValuesAndWarnsOnOtherInput()
        {
            // Keys and values come out on outputs 0 and 1 in insertion order.
            var deconstruct = Solve(new DeconstructAttributesComponent(), In(Attributes("a", "1", "b", "2")));
            Assert.Equal(new[] { "a", "b" }, Out(deconstruct, 0).Select(k => k.ToString()));
            Assert.Equal(new[] { "1", "2" }, Out(deconstruct, 1).Select(v => v.ToString()));

            // A number is not attribute goo, so the component warns and both outputs stay empty.
            var wrong = Solve(new DeconstructAttributesComponent(), In(new GH_Number(1)));
            Assert.Equal(new[] { "Input must be Attribute" }, Messages(wrong, GH_RuntimeMessageLevel.Warning));
            Assert.Empty(Out(wrong, 0));
            Assert.Empty(Out(wrong, 1));
        }

        [Fact]
        public void AddKeyValuePairCopiesThePairsAndReportsDuplicateOrMissingInput()
        {
            var existing = Attributes("a", "1");
            // Adds b=2 to attributes holding a=1.
            var add = Solve(new AddKeyValuePairComponent(), In(existing), In(new GH_String("b")), In(new GH_Number(2)));
            var added = ((SdObjectAttributesGoo)Out(add).Single()).Value.UserDictionary;
            Assert.Equal(new[] { "a", "b" }, added.Keys);
            Assert.Equal(2, ((GH_Number)added["b"]).Value);
            // The input's dictionary still holds only a, so the component worked on a copy.
            Assert.Single(existing.Value.UserDictionary);

            // Adding a key that already exists is an error and leaves a=1 unchanged in the output.
            var duplicate = Solve(new AddKeyValuePairComponent(), In(existing), In(new GH_String("a")), In(new GH_Number(2)));
            Assert.Equal(new[] { "Duplicated key found in the attribute." }, Messages(duplicate, GH_RuntimeMessageLevel.Error));
            Assert.Equal("1", ((SdObjectAttributesGoo)Out(duplicate).Single()).Value.UserDictionary["a"].ToString());

            // A null value counts as missing: a warning, and the output dictionary is empty.
            var missing = Solve(new AddKeyValuePairComponent(), In(existing), In(new GH_String("b")), In((IGH_Goo)null));
            Assert.Equal(new[] { "Missing key/value inputs." }, Messages(missing, GH_RuntimeMessageLevel.Warning));
            Assert.Empty(((SdObjectAttributesGoo)Out(missing).Single()).Value.UserDictionary);

            // A non-attribute first input is an error here, while Deconstruct and Access only
            // warn.
            var wrong = Solve(new AddKeyValuePairComponent(), In(new GH_Number(1)), In(new GH_String("b")), In(new GH_Number(2)));
            Assert.Equal(new[] { "Invalid Attribute Input." }, Messages(wrong, GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void AccessKeyGivesTheValueNullOnAMissAndWarnsOnOtherInput()
        {
            var attributes = Attributes("a", "1");
            // A found key gives its value; a missing key gives a null item rather than no item.
            Assert.Equal("1", Out(Solve(new AccessAttributeValueComponent(), In(attributes), In(new GH_String("a")))).Single().ToString());
            Assert.Null(Out(Solve(new AccessAttributeValueComponent(), In(attributes), In(new GH_String("z")))).Single());

            var wrong = Solve(new AccessAttributeValueComponent(), In(new GH_Number(1)), In(new GH_String("a")));
            Assert.Equal(new[] { "Input must be Attribute" }, Messages(wrong, GH_RuntimeMessageLevel.Warning));
        }

        /// <summary>
        /// Theory data: one goo of each kind the inject component handles, paired with the hyper
        /// type it must produce.
        /// </summary>
        public static IEnumerable<object[]> GooKinds()
        {
            // A mesh with a single vertex is enough to be wrapped.
            var mesh = new Mesh();
            mesh.Vertices.Add(new Point3d(0, 0, 0));
            var plane = Plane.WorldXY;
            // One NURBS surface feeds both the Brep case and, through its first face, the Surface
            // case.
            var brep = Brep.CreateFromSurface(NurbsSurface.Create(3, false, 2, 2, 2, 2));
            yield return new object[] { new GH_Mesh(mesh), typeof(HyperMesh) };
            yield return new object[] { new GH_Point(new Point3d(1, 2, 3)), typeof(HyperPoint) };
            yield return new object[] { new GH_Box(new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1)))), typeof(HyperBox) };
            yield return new object[] { new GH_Arc(new Arc(plane, 2, Math.PI)), typeof(HyperArc) };
            yield return new object[] { new GH_Circle(new Circle(plane, 2)), typeof(HyperCircle) };
            yield return new object[] { new GH_Line(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0))), typeof(HyperLine) };
            yield return new object[] { new GH_Rectangle(new Rectangle3d(plane, new Point3d(0, 0, 0), new Point3d(2, 1, 0))), typeof(HyperRectangle) };
            yield return new object[] { new GH_Curve(new LineCurve(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)))), typeof(HyperCurve) };
            yield return new object[] { new GH_Brep(brep), typeof(HyperBrep) };
            yield return new object[] { new GH_Plane(plane), typeof(HyperPlane) };
            yield return new object[] { new GH_Surface(brep.Faces[0]), typeof(HyperSurface) };
            yield return new object[] { new GH_Vector(new Vector3d(0, 0, 1)), typeof(HyperVector) };
            yield return new object[] { new GH_Number(1.5), typeof(HyperNumber) };
            yield return new object[] { new GH_Integer(3), typeof(HyperInteger) };
            yield return new object[] { new GH_Boolean(true), typeof(HyperBoolean) };
            yield return new object[] { new GH_String("text"), typeof(HyperString) };
            yield return new object[] { new GrasshopperBitmapGoo(new Bitmap(2, 2)), typeof(HyperBitmap) };
            // An object wrapper around a Uri covers plain objects wrapped in GH_ObjectWrapper.
            yield return new object[] { new GH_ObjectWrapper(new Uri("http://127.0.0.1/model.glb")), typeof(HyperObjectWrapper) };
        }

        [Theory]
        [MemberData(nameof(GooKinds))]
        public void InjectWrapsEachSupportedGooKindAroundTheSameValue(IGH_Goo goo, Type hyperType)
        {
            var attributes = Attributes("a", "1");
            var inject = Solve(new InjectAttributesComponent(), In(goo), In(attributes));
            var hyper = (IHyperGoo)Out(inject).Single();
            Assert.IsType(hyperType, hyper);
            // The hyper goo holds the very attributes instance passed in, not a copy.
            Assert.Same(attributes, hyper.Attributes);
            // Both casts to object must give equal values, so wrapping leaves the wrapped value
            // unchanged.
            Assert.True(goo.CastTo(out object value));
            Assert.True(hyper.CastTo(out object hyperValue));
            Assert.Equal(value, hyperValue);
            // Extract hands back that same attributes instance.
            Assert.Same(Out(Solve(new ExtractAttributesComponent(), In(hyper))).Single(), attributes);
        }

        [Fact]
        public void InjectIntoAttributedGooWarnsAndReportsAndOtherGooIsAnError()
        {
            // First builds a hyper number carrying a=1.
            var hyper = Out(Solve(new InjectAttributesComponent(), In(new GH_Number(1)), In(Attributes("a", "1")))).Single();
            var replacement = Attributes("b", "2");
            // Injecting into goo that already has attributes edits it in place: the output is the
            // same object, now holding the replacement.
            var inject = Solve(new InjectAttributesComponent(), In(hyper), In(replacement));
            Assert.Same(hyper, Out(inject).Single());
            Assert.Same(replacement, ((IHyperGoo)hyper).Attributes);
            var warning = Assert.Single(Messages(inject, GH_RuntimeMessageLevel.Warning));
            // The warning starts with a code and the component's nickname, then the message.
            Assert.StartsWith("[GH-WARN-7]-[name: InjectAttr]: Some input objects already contain attributes.", warning);
            // Vetting turns that warning into an Acceptable status with one GhWarning carrying the
            // same message.
            var report = inject.Vet();
            Assert.Equal(SdVettingStatus.Acceptable, report.Status);
            Assert.Equal(warning, Assert.Single(report.GhWarnings).Message);

            // Colour has no hyper form, so the component reports an error naming the type.
            var unsupported = Solve(new InjectAttributesComponent(), In(new GH_Colour(Color.Red)), In(replacement));
            Assert.Equal(new[] { "Colour is not supported." }, Messages(unsupported, GH_RuntimeMessageLevel.Error));
            // That error still leaves the vetting status AllClear.
            Assert.Equal(SdVettingStatus.AllClear, unsupported.Vet().Status);
        }

        [Fact]
        public void ExtractWarnsWhenTheInputCarriesNoAttributes()
        {
            // A goo without attributes gives a warning naming its type and no output item.
            var extract = Solve(new ExtractAttributesComponent(), In(new GH_Number(1)));
            Assert.Equal(new[] { "Number does not have any attributes." }, Messages(extract, GH_RuntimeMessageLevel.Warning));
            Assert.Empty(Out(extract));
        }

        [Fact]
        public void AttachStoresDistinctTransformsAndEditsAttributedGooInPlace()
        {
            // Move, Scale, Move: the repeated Move is dropped and first occurrences stay in order.
            var attach = Solve(new AttachTransformationAttributeComponent(), In(new GH_Point(new Point3d(1, 2, 3))),
                In(new GH_Transform(Move), new GH_Transform(Scale), new GH_Transform(Move)));
            var point = (HyperPoint)Out(attach).Single();
            Assert.Equal(new Point3d(1, 2, 3), point.Value);
            Assert.Equal(new[] { Move, Scale }, ((SdTransformListGoo)point.Attributes.Value.UserDictionary["transform"]).Value);

            // Attaching to a hyper point edits it in place, and the new list replaces the old one
            // instead of adding to it.
            var again = Solve(new AttachTransformationAttributeComponent(), In(point), In(new GH_Transform(Scale)));
            Assert.Same(point, Out(again).Single());
            Assert.Equal(new[] { Scale }, ((SdTransformListGoo)point.Attributes.Value.UserDictionary["transform"]).Value);
        }

        [Fact]
        public void CreateAndExplodeTransformListKeepOrderAndRepeats()
        {
            // Unlike Attach, Create keeps both the order and the repeats.
            var create = Solve(new CreateTransformListComponent(), In(new GH_Transform(Move), new GH_Transform(Scale), new GH_Transform(Move)));
            var list = (SdTransformListGoo)Out(create).Single();
            Assert.Equal(new[] { Move, Scale, Move }, list.Value);

            // Explode gives the matrices back one item each, in list order.
            var explode = Solve(new ExplodeTransformListComponent(), In(list));
            Assert.Equal(new[] { Move, Scale, Move }, Out(explode).Select(t => ((GH_Transform)t).Value));
        }

        [Fact]
        public void TransformListWritesAndReadsBackItsMatrices()
        {
            var chunk = new GH_Chunk("Item");
            Assert.True(new SdTransformListGoo(new[] { Move, Scale }).Write(chunk));
            // The byte array is 4 bytes plus 64 per transform, so 132 for two.
            Assert.Equal(4 + 2 * 64, chunk.GetByteArray("Transform").Length);
            var read = new SdTransformListGoo();
            // Reading into an empty list restores both matrices in order.
            Assert.True(read.Read(chunk));
            Assert.Equal(new[] { Move, Scale }, read.Value);
        }
    }
}
