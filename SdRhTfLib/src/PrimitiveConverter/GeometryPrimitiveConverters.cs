/*
 * Encodes RhinoCommon's value-type geometry as plain JSON arrays and objects of doubles, and
 * decodes it back. A shared static helper holds the array layout for points, vectors, intervals
 * and planes, and the converters compose it. A plane is four nested triples, and circles,
 * rectangles and boxes are objects whose "plane" key reuses that plane layout. Each converter
 * class answers to exactly one geometry.* type hint name.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    /// <summary>
    /// The plain values of the geometry.* hints as JSON numbers: points and vectors as [x, y, z], a
    /// plane as [origin, x axis, y axis, z axis], the intervals of a shape as [t0, t1].
    /// </summary>
    internal static class GeometryJson
    {
        internal static JArray Write(Point3d p) => new JArray { p.X, p.Y, p.Z };
        internal static JArray Write(Vector3d v) => new JArray { v.X, v.Y, v.Z };
        internal static JArray Write(Interval i) => new JArray { i.T0, i.T1 };
        /// <summary>
        /// The result is a 4×3 nested array; for example, the world XY plane gives
        /// [[0,0,0],[1,0,0],[0,1,0],[0,0,1]].
        /// </summary>
        internal static JArray Write(Plane p) => new JArray { Write(p.Origin), Write(p.XAxis), Write(p.YAxis), Write(p.ZAxis) };

        /// <summary>
        /// ToObject&lt;double[]&gt; converts the JSON array. Fewer than three entries throws
        /// IndexOutOfRangeException, and entries past the third are ignored; the same holds for
        /// Vector, and for Interval past the second entry.
        /// </summary>
        internal static Point3d Point(JToken t) { var d = t.ToObject<double[]>(); return new Point3d(d[0], d[1], d[2]); }
        internal static Vector3d Vector(JToken t) { var d = t.ToObject<double[]>(); return new Vector3d(d[0], d[1], d[2]); }
        internal static Interval Interval(JToken t) { var d = t.ToObject<double[]>(); return new Interval(d[0], d[1]); }
        /// <summary>
        /// The four triples are set through the property setters as read instead of being derived
        /// by a constructor from an origin and two axes, so a plane read here keeps the axes that
        /// were written.
        /// </summary>
        internal static Plane Plane(JToken t) => new Plane { Origin = Point(t[0]), XAxis = Vector(t[1]), YAxis = Vector(t[2]), ZAxis = Vector(t[3]) };
    }

    public class IntervalPrimitiveConverter : PrimitiveConverter<Interval>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var i = (Interval)rhinoObject;
            // [Min, Max] as SdTfSdPublicLib writes each interval of a 2-D one, so a reversed interval comes back increasing.
            return new JArray() { i.Min, i.Max };
        }

        /// <summary>
        /// Reading takes the two numbers in order as T0 and T1 without reordering. For example, (5,
        /// 2) is written as [2, 5] and read as (2, 5), while the intervals inside rectangles and
        /// boxes go through GeometryJson.Write and keep their T0/T1 order.
        /// </summary>
        public override object FromJson(JToken data_token) => GeometryJson.Interval(data_token);

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.interval" };
    }

    public class Point3dPrimitiveConverter : PrimitiveConverter<Point3d>
    {
        public override JToken ToJson(object rhinoObject) => GeometryJson.Write((Point3d)rhinoObject);

        public override object FromJson(JToken data_token) => GeometryJson.Point(data_token);

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.point3d" };
    }

    public class Vector3dPrimitiveConverter : PrimitiveConverter<Vector3d>
    {
        public override JToken ToJson(object rhinoObject) => GeometryJson.Write((Vector3d)rhinoObject);

        public override object FromJson(JToken data_token) => GeometryJson.Vector(data_token);

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.vector3d" };
    }

    /// <summary>[from, to].</summary>
    public class LinePrimitiveConverter : PrimitiveConverter<Line>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var line = (Line)rhinoObject;
            // Writes a nested pair of triples; for example, a line from the origin to (1, 2, 3)
            // becomes [[0,0,0],[1,2,3]].
            return new JArray() { GeometryJson.Write(line.From), GeometryJson.Write(line.To) };
        }

        /// <summary>
        /// The two points are read by position, and any element past index 1 is ignored.
        /// </summary>
        public override object FromJson(JToken data_token) => new Line(GeometryJson.Point(data_token[0]), GeometryJson.Point(data_token[1]));

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.line" };
    }

    public class PlanePrimitiveConverter : PrimitiveConverter<Plane>
    {
        public override JToken ToJson(object rhinoObject) => GeometryJson.Write((Plane)rhinoObject);

        public override object FromJson(JToken data_token) => GeometryJson.Plane(data_token);

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.plane" };
    }

    /// <summary>{"plane": plane, "radius": r}.</summary>
    public class CirclePrimitiveConverter : PrimitiveConverter<Circle>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var circle = (Circle)rhinoObject;
            // Only the plane and the radius are stored, because the circle's centre is the plane's
            // origin.
            return new JObject { ["plane"] = GeometryJson.Write(circle.Plane), ["radius"] = circle.Radius };
        }

        /// <summary>
        /// The explicit double conversion of the "radius" token throws when the key is missing or
        /// does not hold a number.
        /// </summary>
        public override object FromJson(JToken data_token) => new Circle(GeometryJson.Plane(data_token["plane"]), (double)data_token["radius"]);

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.circle" };
    }

    /// <summary>{"plane": plane, "x": [t0, t1], "y": [t0, t1]}, the extents along the plane's axes.</summary>
    public class Rectangle3dPrimitiveConverter : PrimitiveConverter<Rectangle3d>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var r = (Rectangle3d)rhinoObject;
            // Unlike geometry.interval, the x and y extents keep their T0/T1 order, so a rectangle
            // whose X runs from 4 to 0 is written as [4, 0] and read back the same way.
            return new JObject { ["plane"] = GeometryJson.Write(r.Plane), ["x"] = GeometryJson.Write(r.X), ["y"] = GeometryJson.Write(r.Y) };
        }

        /// <summary>
        /// The intervals are extents measured along the plane's x and y axes, so the plane's origin
        /// need not be a corner of the rectangle.
        /// </summary>
        public override object FromJson(JToken data_token) =>
            new Rectangle3d(GeometryJson.Plane(data_token["plane"]), GeometryJson.Interval(data_token["x"]), GeometryJson.Interval(data_token["y"]));

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.rectangle" };
    }

    /// <summary>{"plane": plane, "x": [t0, t1], "y": [t0, t1], "z": [t0, t1]}.</summary>
    public class BoxPrimitiveConverter : PrimitiveConverter<Box>
    {
        public override JToken ToJson(object rhinoObject)
        {
            var b = (Box)rhinoObject;
            // All three intervals keep their T0/T1 order, as with rectangles, and the box's
            // orientation comes entirely from the written plane.
            return new JObject { ["plane"] = GeometryJson.Write(b.Plane), ["x"] = GeometryJson.Write(b.X), ["y"] = GeometryJson.Write(b.Y), ["z"] = GeometryJson.Write(b.Z) };
        }

        public override object FromJson(JToken data_token) => new Box(GeometryJson.Plane(data_token["plane"]),
            GeometryJson.Interval(data_token["x"]), GeometryJson.Interval(data_token["y"]), GeometryJson.Interval(data_token["z"]));

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.box" };
    }
}
