/*
 * Loads the Rhino plug-in once into a shared container. The tests then drive its platform
 * pipeline, display pipeline and parameter view models against a headless active document.
 * Interactive gets are answered from RhinoGet.ScriptedAnswers, which each test fills before the
 * call, and the answers are taken in order. Each test makes a fresh document through NewActiveDoc.
 * The collection attribute keeps the tests of that collection from running at the same time,
 * because they all replace RhinoDoc.ActiveDoc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Baking;
using PrivaDor.ViewModels;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using SdRhinoClient;
using TalviRix;
using TalviRix.Pipeline;
using Xunit;

namespace ElviDex.Tests.RhinoClient
{
    [Collection("RhinoDoc.ActiveDoc")]
    public class RhinoClientTests
    {
        /// <summary>The plug-in loaded as RhinoHost loads it: the plug-in first, then its commands.</summary>
        static readonly Lazy<IIocContainer> Plugin = new Lazy<IIocContainer>(() =>
        {
            // The container is read only after the plug-in and both commands exist, and the Lazy
            // makes this happen once for all tests.
            new SdRhinoClientPlugIn();
            new ElviDexCommand();
            new ElviDexBakeCommand();
            return DalraDor.SdForRhinoIocContainer.Container;
        });

        /// <summary>
        /// Makes a new headless document and sets it as the active one, replacing whatever an
        /// earlier test left.
        /// </summary>
        static RhinoDoc NewActiveDoc() => RhinoDoc.ActiveDoc = RhinoDoc.CreateHeadless(null);

        static IPlatformPipelineDataContext Context(SdStructure structure, string curveType = null)
        {
            // Name inclusion is switched on, so baked and picked objects carry their name
            // attribute.
            var context = new PlatformPipelineDataContext(structure, new AttributeInclusionSettings { Name = true }, "param", Guid.NewGuid().ToString(), "");
            // CurveType is set only when a test asks for a particular curve kind.
            if (curveType != null)
                context.SetString("CurveType", curveType);
            return context;
        }

        static List<T> Get<T>(SdStructure structure, params object[] answers)
        {
            // Clears answers left by an earlier test, so the getter sees only these, in order.
            RhinoGet.ScriptedAnswers.Clear();
            foreach (var answer in answers)
                RhinoGet.ScriptedAnswers.Enqueue(answer);
            // Only the values are kept and the attributes are dropped.
            return Plugin.Value.Resolve<IPlatformPipeline>().Get<T>(Context(structure)).Select(i => i.Value).ToList();
        }

        [Fact]
        public void PlugInInstallsItsPartsAndRegistersItsCommands()
        {
            var container = Plugin.Value;
            NewActiveDoc();
            // Both pipelines resolve to their Rhino singletons.
            Assert.IsType<RhinoPlatformPipelineSingleton>(container.Resolve<IPlatformPipeline>());
            Assert.IsType<RhinoDisplayPipelineSingleton>(container.Resolve<IDisplayPipeline>());
            // the command and the pipeline helper share the one bake queue of SdGhPublicLib
            Assert.Same(container.Resolve<IBakeRepository>(), ElviDexBakeCommand.Instance.BakeRepository);
            Assert.Contains(container.AvailableTypes, t => t.FullName == "TormeTo.ViewModels.TormeToInstanceSingleton");
            // Both commands must run by name and succeed on a fresh, empty document.
            Assert.Equal(Result.Success, RhinoApp.RunCommand("ElviDex"));
            Assert.Equal(Result.Success, RhinoApp.RunCommand("ElviDexBake"));
        }

        [Fact]
        public void BakeQueuesTheObjectsAndElviDexBakeAddsThemToTheDocument()
        {
            var container = Plugin.Value;
            var doc = NewActiveDoc();
            var pipeline = container.Resolve<IPlatformPipeline>();
            var factory = container.Resolve<IPlatformPipelineDataFactory>();
            var named = new SdObjectAttributes(new Dictionary<string, object> { ["name"] = "baked" });

            var points = factory.CreatePlatformPipelineDataCollectionGeneric<Point3d>();
            points.Add(new Point3d(1, 2, 3), named);
            points.Add(new Point3d(4, 5, 6), null);
            // These points are baked with a context, so the first point keeps its name and the
            // second, with null attributes, gets none.
            Assert.True(pipeline.Bake(points, Context(SdStructure.List)));
            var solids = factory.CreatePlatformPipelineDataCollectionGeneric<Box>();
            solids.Add(new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1))), named);
            // without a context the attributes are left out
            Assert.True(pipeline.Bake(solids));
            var lines = factory.CreatePlatformPipelineDataCollectionGeneric<Line>();
            lines.Add(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)), null);
            Assert.True(pipeline.Bake(lines));

            // The box is baked as a Brep and the line as a LineCurve, in the order of the Bake
            // calls.
            Assert.Equal(new[] { "Point", "Point", "Brep", "LineCurve" }, doc.Objects.Select(o => o.Geometry.GetType().Name));
            // Only the first point has a name, because the box was baked without a context and
            // lost its own.
            Assert.Equal(new[] { "baked", null, null, null }, doc.Objects.Select(o => o.Name));
            // The bake repository is empty after the Bake calls return.
            Assert.Equal(0, container.Resolve<IBakeRepository>().Count);

            // nothing to bake, or a type that is no Rhino geometry: nothing is queued or sent
            Assert.False(pipeline.Bake(factory.CreatePlatformPipelineDataCollectionGeneric<Line>()));
            var texts = factory.CreatePlatformPipelineDataCollectionGeneric<string>();
            texts.Add("text", null);
            Assert.False(pipeline.Bake(texts));
            // The document still holds only the four objects from above.
            Assert.Equal(4, doc.Objects.Count());
        }

        [Fact]
        public void InteractiveGettersAnswerWithTheExactTypes()
        {
            // Reading Plugin.Value makes the plug-in load before any get runs.
            Plugin.Value.ToString();
            NewActiveDoc();
            var box = new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 2, 3)));
            // An Item get takes one answer and returns it unchanged.
            Assert.Equal(new[] { box }, Get<Box>(SdStructure.Item, box));
            var raised = new Plane(new Point3d(0, 0, 1), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));
            // Result.Nothing between the two planes does not end the list, so both planes come
            // back.
            Assert.Equal(new[] { Plane.WorldXY, raised }, Get<Plane>(SdStructure.List, Plane.WorldXY, Result.Nothing, raised));
            var corners = new[] { new Point3d(1, 1, 0), new Point3d(3, 1, 0), new Point3d(3, 2, 0), new Point3d(1, 2, 0) };
            // The corners go in as one answer, cast to object so that params does not spread them.
            // ToPolyline closes the rectangle, so the first corner appears again at the end.
            Assert.Equal(corners.Concat(corners.Take(1)), Get<Rectangle3d>(SdStructure.Item, (object)corners).Single().ToPolyline());
            var circle = new Circle(Plane.WorldXY, 2);
            Assert.Equal(new[] { circle }, Get<Circle>(SdStructure.Item, circle));
            var line = new Line(new Point3d(0, 0, 0), new Point3d(0, 0, 5));
            // Result.Cancel ends the list get and keeps the lines picked before it.
            Assert.Equal(new[] { line, line }, Get<Line>(SdStructure.List, line, line, Result.Cancel));
            // A vector is picked as two points and comes back as their difference: (3,4,5) minus
            // (1,1,1) is (2,3,4).
            Assert.Equal(new[] { new Vector3d(2, 3, 4) }, Get<Vector3d>(SdStructure.Item, new Point3d(1, 1, 1), new Point3d(3, 4, 5)));

            // a get that does not succeed adds nothing
            Assert.Empty(Get<Circle>(SdStructure.Item, Result.Nothing));
            // A list get with no answers queued returns nothing.
            Assert.Empty(Get<Line>(SdStructure.List));
            Assert.Empty(Get<Vector3d>(SdStructure.Item, Result.Cancel));
            // A type with no getter throws NotImplementedException.
            Assert.Throws<NotImplementedException>(() => Get<string>(SdStructure.Item));
        }

        [Fact]
        public void PicksGiveDocumentGeometryAndFreehandCurvesCloseNearTheirStart()
        {
            var pipeline = Plugin.Value.Resolve<IPlatformPipeline>();
            var doc = NewActiveDoc();
            doc.Objects.AddPoint(new Point3d(1, 2, 3), new ObjectAttributes { Name = "p" });
            doc.Objects.AddPolyline(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0) }, null);
            RhinoGet.ScriptedAnswers.Clear();
            // The whole array of document objects is one answer. Only the point matches a Point3d
            // get, so a single value comes back, carrying the name "p".
            RhinoGet.ScriptedAnswers.Enqueue(doc.Objects.ToArray());
            var points = pipeline.Get<Point3d>(Context(SdStructure.List));
            Assert.Equal(new Point3d(1, 2, 3), points.Single().Value);
            Assert.True(points.Single().Attributes.TryGetValue("name", out var name) && (string)name == "p");
            RhinoGet.ScriptedAnswers.Enqueue(doc.Objects.Last());
            // With CurveType set to polyline, picking the polyline object gives a Polyline of its
            // three vertices.
            Assert.Equal(3, pipeline.Get<Polyline>(Context(SdStructure.List, "polyline")).Single().Value.Count);

            // four picks, the fifth within 20 pixels of the first closes the curve
            var square = new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 0) };
            foreach (var p in square.Concat(new[] { new Point3d(0.5, 0.5, 0) }))
                RhinoGet.ScriptedAnswers.Enqueue(p);
            // The five picks give a closed NURBS curve with seven control points, whose start and
            // end points match.
            var closed = (NurbsCurve)pipeline.Get<Curve>(Context(SdStructure.Item)).Single().Value;
            Assert.Equal(7, closed.Points.Count);
            Assert.Equal(closed.PointAt(closed.Domain.T0), closed.PointAt(closed.Domain.T1));
            foreach (var p in square)
                RhinoGet.ScriptedAnswers.Enqueue(p);
            // Without the closing pick the curve keeps four control points.
            Assert.Equal(4, ((NurbsCurve)pipeline.Get<Curve>(Context(SdStructure.Item)).Single().Value).Points.Count);
        }

        [Fact]
        public void DisplayPipelineDrawsEachKindInItsBundleBoundsOnlyThemAndClears()
        {
            var display = Plugin.Value.Resolve<IDisplayPipeline>();
            var view = NewActiveDoc().Views.ActiveView;
            var guid = Guid.NewGuid();
            var geometry = new object[]
            {
                new Point3d(1, 1, 1), new Point3d(2, 2, 2), new Line(new Point3d(1, 1, 1), new Point3d(3, 1, 1)),
                new Circle(new Plane(new Point3d(5, 5, 1), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0)), 1),
                new Box(new BoundingBox(new Point3d(1, 1, 1), new Point3d(2, 2, 2))), Plane.WorldXY, "text", 3.0,
            };
            // Bundles come grouped by kind in this order, and the string and the double make no
            // bundle.
            var bundles = display.CreateBundles(geometry, IoType.Output, guid).ToList();
            Assert.Equal(new[] { typeof(SdRenderableBoxesBundle), typeof(SdRenderableCirclesBundle), typeof(SdRenderableLinesBundle), typeof(SdRenderablePointsBundle), typeof(SdRenderablePlaneBundle) },
                bundles.Select(b => b.GetType()));
            // Each bundle carries the guid it was created with, which RemoveGeometry later
            // matches.
            Assert.All(bundles, b => Assert.Equal(guid, b.BundleGuid));

            display.AddGeometry(bundles);
            // The box is drawn twice, once with DrawBox and once shaded as a Brep.
            Assert.Equal(new[] { "DrawBox", "DrawBrepShaded", "DrawCircle", "DrawLine", "DrawPoints" }, view.LastFrame.Calls.Select(c => c.Item1));
            // the box holds the bundles only, not the origin
            Assert.Equal(new Point3d(1, 1, 1), view.LastFrameBoundingBox.Min);
            // The circle of radius 1 around (5,5,1) in the XY plane reaches 6 in x and y, and the
            // points reach 2 in z.
            Assert.Equal(new Point3d(6, 6, 2), view.LastFrameBoundingBox.Max);
            var planes = (SdRenderablePlaneBundle)bundles.Last();
            Assert.Equal(9, planes.Display.Items.Count);

            // Removing by the same guid for the Input side leaves the Output bundles drawn.
            display.RemoveGeometry(guid, IoType.Input);
            Assert.Equal(5, view.LastFrame.Calls.Count);
            // Removing the Output side clears the frame, leaves the bounding box invalid and
            // disables the plane display.
            display.RemoveGeometry(guid, IoType.Output);
            Assert.Empty(view.LastFrame.Calls);
            Assert.False(view.LastFrameBoundingBox.IsValid);
            Assert.False(planes.Display.Enabled);

            display.AddGeometry(display.CreateBundles(new object[] { new Point3d(1, 1, 1) }, IoType.Input, guid));
            // Clear removes the input bundle as well, so the frame is empty again.
            display.Clear();
            Assert.Empty(view.LastFrame.Calls);
        }

        [Fact]
        public void GeometryParameterPicksAndShowsItsInputAndBakesItsOutput()
        {
            var container = Plugin.Value;
            var doc = NewActiveDoc();
            var factory = container.Resolve<IParamViewModelTypedFactory>();
            var circle = new Circle(Plane.WorldXY, 2);
            // With display mode Always, the input draws its value as soon as it is picked.
            var input = (GeometryInputParamViewModel)factory.CreateGeometryInputParam(ParamTypeCodes.Circle, Guid.NewGuid(), default(Guid), "Rim", "", SdParamDisplayMode.Always, 0, SdStructure.Item, ParamTypeFamily.SdtfParam, null, null, "");
            RhinoGet.ScriptedAnswers.Clear();
            RhinoGet.ScriptedAnswers.Enqueue(circle);
            // SelectCommand runs the interactive get, which takes the queued circle.
            input.SelectCommand.Execute(null);
            Assert.Equal(new object[] { circle }, input.Value.Select(h => h.Object));
            // drawn at once
            Assert.Equal(new[] { "DrawCircle" }, doc.Views.ActiveView.LastFrame.Calls.Select(c => c.Item1));
            // Clearing here keeps the drawn circle out of the output's checks.
            container.Resolve<IDisplayPipeline>().Clear();

            // The output parameter gets the input's value and has display disabled.
            var output = factory.CreateGeometryInputParam(ParamTypeCodes.Circle, Guid.NewGuid(), default(Guid), "Result", "", SdParamDisplayMode.Disabled, 0, SdStructure.Item, ParamTypeFamily.SdtfParam, null, input.Value, "");
            ((GeometryInputParamViewModel)output).BakeCommand.Execute(null);
            // Baking the output adds the circle to the document as a NURBS curve.
            Assert.Equal(new[] { "NurbsCurve" }, doc.Objects.Select(o => o.Geometry.GetType().Name));
        }
    }
}
