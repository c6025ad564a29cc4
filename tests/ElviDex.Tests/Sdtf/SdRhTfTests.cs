/*
 * Checks that Rhino values written as an sdTF asset and read back keep both their type hint and
 * their value. The asset builder, writer and reader all come from the Rhino plug-in's container.
 * RoundTrip puts every value into one chunk named c, streams the built asset through the writer
 * and reads it back, expecting one chunk holding one node whose items keep input order. The tests
 * then compare type-hint names and values index by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Builder;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using Rhino.FileIO;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.Sdtf
{
    /// <summary>Rhino values, intervals and dates through the sdTF writer and reader as the Rhino plug-in's container joins them.</summary>
    public class SdRhTfTests
    {
        static List<ISdDtfDataItem> RoundTrip(IEnumerable<object> values)
        {
            var container = DalraDor.SdForRhinoIocContainer.Container;
            using (var builder = container.Resolve<ISdDtfAssetBuilder>())
            {
                builder.AddChunk(values, "c");
                var stream = container.Resolve<ISdDtfWriter>().CreateStream(builder.CreateAsset());
                // Single throws if the read asset has more than one chunk or node, so any split of
                // the values fails the test here.
                return container.Resolve<ISdDtfReader>().ReadFromStream(stream).Chunks.Single().Nodes.Single().Items.ToList();
            }
        }

        [Fact]
        public void GeometryValuesIntervalsAndDatesRoundTrip()
        {
            // A plane whose x axis is world Y and whose y axis is world -X, so the circle,
            // rectangle and box are checked in a rotated frame, not only WorldXY.
            var plane = new Plane(new Point3d(1, 2, 3), new Vector3d(0, 1, 0), new Vector3d(-1, 0, 0));
            var values = new object[]
            {
                new Interval(-1, 2.5), new DateTime(2024, 5, 6, 7, 8, 9, 10, DateTimeKind.Utc), new Point3d(1, 2, 3), new Vector3d(0, 0, -1),
                new Line(new Point3d(0, 0, 0), new Point3d(1, 1, 0)), new Circle(plane, 2), plane,
                new Rectangle3d(plane, new Point3d(1, 2, 3), new Point3d(3, 1, 3)), new Box(plane, new Interval(0, 1), new Interval(0, 2), new Interval(-1, 1)),
            };
            var items = RoundTrip(values);
            Assert.Equal(new[] { "geometry.interval", "datetime", "geometry.point3d", "geometry.vector3d", "geometry.line", "geometry.circle", "geometry.plane", "geometry.rectangle", "geometry.box" },
                items.Select(i => i.TypeHint.Name));
            // The DateTime carries 10 milliseconds, so a round trip that drops sub-second parts
            // fails this comparison.
            Assert.Equal(values, items.Select(i => i.Value));
        }

        [Fact]
        public void RhinoGeometryRoundTrips()
        {
            var box = new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 2, 3)));
            var values = new GeometryBase[]
            {
                new Circle(Plane.WorldXY, 2).ToNurbsCurve(), new Sphere(new Point3d(0, 0, 0), 1).ToNurbsSurface(), box.ToBrep(), Mesh.CreateFromBrep(box.ToBrep(), null)[0],
            };
            var items = RoundTrip(values);
            Assert.Equal(new[] { "rhino.curve", "rhino.surface", "rhino.brep", "rhino.mesh" }, items.Select(i => i.TypeHint.Name));
            var options = new SerializationOptions();
            // Each piece of geometry is compared by its runtime class name joined to its JSON text
            // under default SerializationOptions, not by Equals.
            Assert.Equal(values.Select(v => v.GetType().Name + v.ToJSON(options)), items.Select(i => i.Value.GetType().Name + ((GeometryBase)i.Value).ToJSON(options)));
        }
    }
}
