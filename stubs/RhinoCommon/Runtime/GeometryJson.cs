// Stands in for RhinoCommon's JSON serialization of geometry (CommonObject.ToJSON, FromJSON and
// Rhino.FileIO.SerializationOptions) with an encoding of its own: the stand-in class's name and
// what its geometry holds (points [x,y,z], control points [x,y,z,weight], orders, knots, mesh lists).
using System;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;

namespace Rhino.FileIO
{
  /// <summary>Only handed to ToJSON; the stand-in writes one way.</summary>
  public class SerializationOptions { }
}

namespace Rhino.Runtime
{
  /// <summary>
  /// Write picks the first case that matches the runtime type, and Read rebuilds geometry only from
  /// the keys Write sets. A type with no case makes Write throw NotSupportedException, where
  /// RhinoCommon can serialize any CommonObject.
  /// </summary>
  internal static class GeometryJson
  {
    private static JArray Xyz(double x, double y, double z) => new JArray(x, y, z);
    private static JArray Write(ControlPoint c) => new JArray(c.Location.X, c.Location.Y, c.Location.Z, c.Weight);
    private static double[] D(JToken t) => t.ToObject<double[]>();
    private static Point3d Point(JToken t) { var d = D(t); return new Point3d(d[0], d[1], d[2]); }
    private static ControlPoint ControlPoint(JToken t) { var d = D(t); return new ControlPoint(d[0], d[1], d[2], d[3]); }

    /// <summary>Any surface but an extrusion is written as its NURBS form.</summary>
    internal static JObject Write(CommonObject geometry)
    {
      var json = new JObject { ["type"] = geometry.GetType().Name };
      switch (geometry)
      {
        case Geometry.Point p:
          json["location"] = Xyz(p.Location.X, p.Location.Y, p.Location.Z);
          break;
        case LineCurve l:
          json["points"] = new JArray(new[] { l.Line.From, l.Line.To }.Select(p => Xyz(p.X, p.Y, p.Z)));
          break;
        case PolylineCurve pl:
          json["points"] = new JArray(pl.ToPolyline().Select(p => Xyz(p.X, p.Y, p.Z)));
          break;
        case NurbsCurve n:
          json["order"] = n.Order;
          json["rational"] = n.IsRational;
          json["points"] = new JArray(n.ControlPoints.Select(Write));
          json["knots"] = new JArray(n.KnotValues);
          break;
        case Extrusion e:
          json["side"] = Write(e.NurbsForm);
          break;
        // Any other surface type comes back from Read as a NurbsSurface, so its class is lost,
        // unlike RhinoCommon, whose JSON restores the same type.
        case Surface s:
          var points = s.NurbsForm.Points;
          json["type"] = nameof(NurbsSurface);
          json["orders"] = new JArray(s.NurbsForm.OrderU, s.NurbsForm.OrderV);
          json["rational"] = s.NurbsForm.IsRational;
          json["points"] = new JArray(Enumerable.Range(0, points.CountU).Select(u =>
            new JArray(Enumerable.Range(0, points.CountV).Select(v => Write(points.GetControlPoint(u, v))))));
          json["knots"] = new JArray(new JArray(s.NurbsForm.KnotsU), new JArray(s.NurbsForm.KnotsV));
          break;
        // Only each face's NURBS form is kept, unlike RhinoCommon, whose Brep JSON keeps the full
        // Brep.
        case Brep b:
          json["faces"] = new JArray(b.Faces.Select(f => Write(f.NurbsForm)));
          break;
        case Mesh m:
          json["vertices"] = new JArray(m.V.Select(p => Xyz(p.X, p.Y, p.Z)));
          json["faces"] = new JArray(m.F.Select(f => new JArray(f.A, f.B, f.C, f.D)));
          json["normals"] = new JArray(m.N.Select(n => Xyz(n.X, n.Y, n.Z)));
          json["textureCoordinates"] = new JArray(m.T.Select(t => new JArray(t.X, t.Y)));
          json["colors"] = new JArray(m.C.Select(c => c.ToArgb()));
          break;
        case SubD d:
          json["controlNet"] = Write(d.ControlNet);
          break;
        default:
          throw new NotSupportedException("The stand-in has no JSON form for " + geometry.GetType().Name);
      }
      return json;
    }

    internal static CommonObject Read(JToken json)
    {
      switch ((string)json["type"])
      {
        case nameof(Geometry.Point):
          return new Geometry.Point(Point(json["location"]));
        case nameof(LineCurve):
          return new LineCurve(new Line(Point(json["points"][0]), Point(json["points"][1])));
        case nameof(PolylineCurve):
          return new PolylineCurve(json["points"].Select(Point));
        case nameof(NurbsCurve):
          return new NurbsCurve((int)json["order"], json["points"].Select(ControlPoint).ToArray(), D(json["knots"]), (bool)json["rational"]);
        case nameof(Extrusion):
          return new Extrusion((NurbsSurface)Read(json["side"]));
        case nameof(NurbsSurface):
          var rows = json["points"].Select(row => row.Select(ControlPoint).ToArray()).ToArray();
          var points = new ControlPoint[rows.Length, rows[0].Length];
          for (int u = 0; u < rows.Length; u++)
            for (int v = 0; v < rows[u].Length; v++)
              points[u, v] = rows[u][v];
          return new NurbsSurface((int)json["orders"][0], (int)json["orders"][1], points, D(json["knots"][0]), D(json["knots"][1]), (bool)json["rational"]);
        case nameof(Brep):
          return new Brep(json["faces"].Select(f => (NurbsSurface)Read(f)));
        case nameof(Mesh):
          var mesh = new Mesh();
          mesh.V.AddRange(json["vertices"].Select(t => t.ToObject<float[]>()).Select(f => new Point3f(f[0], f[1], f[2])));
          mesh.F.AddRange(json["faces"].Select(t => t.ToObject<int[]>()).Select(i => new MeshFace(i[0], i[1], i[2], i[3])));
          mesh.N.AddRange(json["normals"].Select(t => t.ToObject<float[]>()).Select(f => new Vector3f(f[0], f[1], f[2])));
          mesh.T.AddRange(json["textureCoordinates"].Select(t => t.ToObject<float[]>()).Select(f => new Point2f(f[0], f[1])));
          mesh.C.AddRange(json["colors"].Select(c => Color.FromArgb((int)c)));
          return mesh;
        case nameof(SubD):
          return new SubD((Mesh)Read(json["controlNet"]));
        default:
          throw new ArgumentException("No stand-in geometry is written as " + json["type"]);
      }
    }
  }
}
