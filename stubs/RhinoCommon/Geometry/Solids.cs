// Stands in for RhinoCommon (Rhino.Geometry): spheres, cylinders, cones and tori, turned into
// exact rational NURBS surfaces of revolution.
using System;
using System.Linq;

namespace Rhino.Geometry
{
  internal static class Revolution
  {
    /// <summary>
    /// The profile (radius, height, weight) in the plane's X/Z half-plane, turned a full circle
    /// about the plane's Z axis: u runs around the circle, v along the profile.
    /// </summary>
    internal static NurbsSurface Revolve(Plane plane, double[][] profile, double[] profileKnots, int profileOrder)
    {
      NurbsMath.UnitArc(0, 2 * Math.PI, out var circle, out var circleKnots);
      var points = new ControlPoint[circle.Length, profile.Length];
      for (int i = 0; i < circle.Length; i++)
        for (int j = 0; j < profile.Length; j++)
        {
          var p = plane.PointAt(profile[j][0] * circle[i][0], profile[j][0] * circle[i][1], profile[j][1]);
          points[i, j] = new ControlPoint(p.X, p.Y, p.Z, circle[i][2] * profile[j][2]);
        }
      return new NurbsSurface(3, profileOrder, points, circleKnots, profileKnots, true);
    }

    /// <summary>A straight profile from (r0, z0) to (r1, z1).</summary>
    internal static NurbsSurface Revolve(Plane plane, double r0, double z0, double r1, double z1) =>
      Revolve(plane, new[] { new[] { r0, z0, 1 }, new[] { r1, z1, 1 } }, new[] { 0.0, 1.0 }, 2);
  }

  public struct Sphere
  {
    public Sphere(Point3d center, double radius) { Center = center; Radius = radius; }

    public Point3d Center { get; set; }
    public double Radius { get; set; }

    public NurbsSurface ToNurbsSurface()
    {
      var r = Radius;
      NurbsMath.UnitArc(-Math.PI / 2, Math.PI / 2, out var arc, out var knots);
      var plane = Plane.WorldXY;
      plane.Origin = Center;
      return Revolution.Revolve(plane, arc.Select(p => new[] { r * p[0], r * p[1], p[2] }).ToArray(), knots, 3);
    }
  }

  public struct Torus
  {
    public Plane Plane { get; set; }
    public double MajorRadius { get; set; }
    public double MinorRadius { get; set; }

    public NurbsSurface ToNurbsSurface()
    {
      double major = MajorRadius, minor = MinorRadius;
      NurbsMath.UnitArc(0, 2 * Math.PI, out var circle, out var knots);
      return Revolution.Revolve(Plane, circle.Select(p => new[] { major + minor * p[0], minor * p[1], p[2] }).ToArray(), knots, 3);
    }
  }

  public struct Cylinder
  {
    private readonly Plane _plane;
    private readonly double _radius;

    /// <summary>The base circle swept height along its plane's normal.</summary>
    public Cylinder(Circle baseCircle, double height)
    {
      _plane = baseCircle.Plane; _radius = baseCircle.Radius; Height1 = 0; Height2 = height;
    }

    public Point3d Center => _plane.Origin;
    public Vector3d Axis => _plane.ZAxis;
    public double Height1 { get; set; }
    public double Height2 { get; set; }

    /// <summary>The circle of the cylinder's radius at height t along the axis.</summary>
    public Circle CircleAt(double t) => new Circle(_plane.Moved(Axis * t), _radius);

    public Brep ToBrep(bool capBottom, bool capTop)
    {
      var faces = new[] { Revolution.Revolve(_plane, _radius, Height1, _radius, Height2) }.ToList();
      if (capBottom) faces.Add(Revolution.Revolve(_plane, 0, Height1, _radius, Height1));
      if (capTop) faces.Add(Revolution.Revolve(_plane, _radius, Height2, 0, Height2));
      return new Brep(faces);
    }
  }

  public struct Cone
  {
    /// <summary>Apex at the plane's origin, base circle of the radius at height along the plane's normal.</summary>
    public Plane Plane { get; set; }
    public double Height { get; set; }
    public double Radius { get; set; }

    public Brep ToBrep(bool capBottom)
    {
      var faces = new[] { Revolution.Revolve(Plane, 0, 0, Radius, Height) }.ToList();
      if (capBottom) faces.Add(Revolution.Revolve(Plane, Radius, Height, 0, Height));
      return new Brep(faces);
    }
  }
}
