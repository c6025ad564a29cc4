/*
 * Converts RhinoCommon geometry into Sdgtf components. Coordinates, weights and knots are
 * flattened into float arrays and passed to the injected ISdgtfComponentFactory, which must be set
 * before any method is called. All double values are narrowed to float, so precision beyond single
 * precision is lost. Curve, point, polyline and surface conversions forward the caller's
 * transformation sequence unchanged. Arcs, circles, cylinders and spheres are described only by
 * their defining points, axes, radii and angles.
 */
using Rhino.Geometry;
using ElviDex.Public.Extensions;
using ElviDex.Public.Rhino.Sdgtf;
using ElviDex.Public.Sdgtf;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Factory
{
  /// <summary>
  /// Dependency injections via properties needed
  /// </summary>
  public class RhSdgtfComponentFactory : IRhSdgtfComponentFactory
  {
    public ISdgtfComponentFactory SdgtfComponentFactory { private get; set; }
    #region IRhSdgtfComponentFactory

    public ISdgtfArc SdgtfArc(Arc arc)
    {
      // The arc is sent as its centre, its plane's X and Y axes, its radius and its start and end
      // angles, without any transformations.
      return SdgtfComponentFactory.SdgtfArc(
        arc.Center.ToFloatArray(),
        arc.Plane.XAxis.ToFloatArray(),
        arc.Plane.YAxis.ToFloatArray(),
        (float)arc.Radius,
        (float)arc.StartAngle,
        (float)arc.EndAngle);
    }

    public ISdgtfBezierCurve SdgtfBezierCurve(NurbsCurve crv, IEnumerable<ISdgtfTransform> transformations)
    {
      // Clamping changes the knot vector of the curve passed in, so the caller's curve is
      // modified. Both ends are clamped before the knots are read.
      if (!crv.Knots.IsClampedStart)
        crv.Knots.ClampEnd(CurveEnd.Start);
      if (!crv.Knots.IsClampedEnd)
        crv.Knots.ClampEnd(CurveEnd.End);
      // Knots are copied in the order and count the knot list exposes them.
      var knots = crv.Knots.Select(o => (float)o).ToArray();
      var weights = crv.Points.Select(o => (float)o.Weight).ToArray();
      // Points are interleaved as x, y, z, so two control points give six floats. Weights are read
      // separately from the same point list, one per point.
      var points = crv.Points.SelectMany(o => new List<float>() { (float)o.Location.X, (float)o.Location.Y, (float)o.Location.Z }).ToArray();
      return SdgtfComponentFactory.SdgtfBezierCurve(
        points,
        weights,
        knots,
        (uint)crv.Degree,
        transformations);
    }

    public ISdgtfCircle SdgtfCircle(Circle circle)
    {
      return SdgtfComponentFactory.SdgtfCircle(circle.Center.ToFloatArray(), circle.Plane.XAxis.ToFloatArray(), circle.Plane.YAxis.ToFloatArray(), (float)circle.Radius);
    }

    public ISdgtfCylinder SdgtfCylinder(Cylinder cyl)
    {
      // Both end points lie on the axis through Center. For example, Height1 = 0 and Height2 = 5
      // give ptTop at the centre and ptBottom five axis lengths along it.
      var ptTop = cyl.Center + cyl.Axis * cyl.Height1;
      var ptBottom = cyl.Center + cyl.Axis * cyl.Height2;
      return SdgtfComponentFactory.SdgtfCylinder(
        ptTop.ToFloatArray(),
        ptBottom.ToFloatArray(),
        (float)cyl.CircleAt(0).Radius);
    }

    public ISdgtfPointArray SdgtfPointArray(IEnumerable<Point3d> points, IEnumerable<ISdgtfTransform> transformations)
    {
      // Count() and the foreach each enumerate points, so a lazy sequence is evaluated twice and
      // must give the same items both times.
      var pts = new float[points.Count() * 3];
      int i = 0;
      foreach (var pt in points)
      {
        pts[i++] = (float)pt.X;
        pts[i++] = (float)pt.Y;
        pts[i++] = (float)pt.Z;
      }

      return SdgtfComponentFactory.SdgtfPointArray(pts, transformations);
    }

    public ISdgtfPolyline SdgtfPolyline(Polyline polyline, IEnumerable<ISdgtfTransform> transformations)
    {
      var coords = new float[polyline.Count * 3];
      for (int i = 0; i < polyline.Count; i++)
      {
        coords[3 * i] = (float)polyline[i].X;
        coords[3 * i + 1] = (float)polyline[i].Y;
        coords[3 * i + 2] = (float)polyline[i].Z;
      }
      return SdgtfComponentFactory.SdgtfPolyline(coords, transformations);

    }

    public ISdgtfSphere SdgtfSphere(Sphere sphere)
    {
      return SdgtfComponentFactory.SdgtfSphere(sphere.Center.ToFloatArray(), (float)sphere.Radius);
    }

    public ISdgtfSurfacePatch SdgtfSurfacePatch(NurbsSurface srf, IEnumerable<ISdgtfTransform> transformations)
    {
      // Both knot vectors are copied as exposed by the surface, with no clamping.
      var knotsu = srf.KnotsU.Select(o => (float)o).ToArray();
      var knotsv = srf.KnotsV.Select(o => (float)o).ToArray();
      var weights = new float[srf.Points.CountU * srf.Points.CountV];
      var points = new float[srf.Points.CountU * srf.Points.CountV * 3];
      int cnt = 0;
      int cnt_weights = 0;
      // Control points are written with u as the outer loop, so the point at (u, v) sits at weight
      // index u * CountV + v. Its coordinates start at three times that index.
      for (int u = 0; u < srf.Points.CountU; u++)
        for (int v = 0; v < srf.Points.CountV; v++)
        {
          var cp = srf.Points.GetControlPoint(u, v);
          points[cnt++] = (float)cp.Location.X;
          points[cnt++] = (float)cp.Location.Y;
          points[cnt++] = (float)cp.Location.Z;
          weights[cnt_weights++] = (float)cp.Weight;
        }
      return SdgtfComponentFactory.SdgtfSurfacePatch(
        points,
        weights,
        knotsu,
        knotsv,
        (uint)(srf.OrderU - 1),
        (uint)(srf.OrderV - 1),
        (uint)(srf.Points.CountU),
        (uint)(srf.Points.CountV),
        transformations);
    }

    public ISdgtfTransform SdgtfTransform(Transform transform)
    {
      return SdgtfComponentFactory.SdgtfTransform(transform.ToFloatArray(false));
    }

    #endregion
  }
}
