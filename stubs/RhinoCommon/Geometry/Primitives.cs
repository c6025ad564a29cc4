// Stands in for RhinoCommon (Rhino.Geometry): planes, lines, rays, circles, arcs, ellipses,
// rectangles and boxes, with plain vector math.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public struct Plane
  {
    /// <summary>X is unitized, Y made perpendicular to X within the X/Y span and unitized, Z = X × Y.</summary>
    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      Origin = origin;
      XAxis = Vector3d.Unit(xDirection);
      YAxis = Vector3d.Unit(yDirection - XAxis * (yDirection * XAxis));
      ZAxis = Vector3d.CrossProduct(XAxis, YAxis);
    }

    public Point3d Origin { get; set; }
    public Vector3d XAxis { get; set; }
    public Vector3d YAxis { get; set; }
    public Vector3d ZAxis { get; set; }

    public static Plane WorldXY => new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));

    internal Point3d PointAt(double u, double v, double w = 0) => Origin + XAxis * u + YAxis * v + ZAxis * w;
    internal Plane Moved(Vector3d offset) { var p = this; p.Origin = Origin + offset; return p; }

    public override bool Equals(object obj) =>
      obj is Plane p && p.Origin == Origin && p.XAxis == XAxis && p.YAxis == YAxis && p.ZAxis == ZAxis;
    public override int GetHashCode() => (Origin, XAxis, YAxis, ZAxis).GetHashCode();
    public override string ToString() => $"Origin={Origin} XAxis={XAxis} YAxis={YAxis} ZAxis={ZAxis}";
  }

  public struct Line
  {
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    /// <summary>To = start + unit(span) · length.</summary>
    public Line(Point3d start, Vector3d span, double length) : this(start, start + Vector3d.Unit(span) * length) { }

    public Point3d From { get; set; }
    public Point3d To { get; set; }
    public BoundingBox BoundingBox => new BoundingBox(new[] { From, To });

    public override bool Equals(object obj) => obj is Line l && l.From == From && l.To == To;
    public override int GetHashCode() => (From, To).GetHashCode();
    public override string ToString() => $"{From},{To}";
  }

  public struct Ray3d
  {
    public Ray3d(Point3d position, Vector3d direction) { Position = position; Direction = direction; }
    public Point3d Position { get; set; }
    public Vector3d Direction { get; set; }
  }

  public struct Circle
  {
    public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }

    public Plane Plane { get; set; }
    public double Radius { get; set; }
    public Point3d Center => Plane.Origin;
    public BoundingBox BoundingBox => new Arc(Plane, Radius, 2 * Math.PI).BoundingBox();
    public NurbsCurve ToNurbsCurve() => new Arc(Plane, Radius, 2 * Math.PI).ToNurbsCurve();

    public override bool Equals(object obj) => obj is Circle c && c.Plane.Equals(Plane) && c.Radius == Radius;
    public override int GetHashCode() => (Plane, Radius).GetHashCode();
  }

  public struct Arc
  {
    /// <summary>The arc of the circle (plane, radius) from angle 0 to angleRadians.</summary>
    public Arc(Plane plane, double radius, double angleRadians)
    {
      Plane = plane; Radius = radius; StartAngle = 0; EndAngle = angleRadians;
    }

    public Plane Plane { get; set; }
    public double Radius { get; set; }
    public double StartAngle { get; set; }
    public double EndAngle { get; set; }
    public Point3d Center => Plane.Origin;
    public bool IsValid => Radius > 0 && EndAngle > StartAngle && EndAngle - StartAngle <= 2 * Math.PI && Plane.ZAxis.Length > 0;

    internal Point3d PointAt(double angle) => Plane.PointAt(Radius * Math.Cos(angle), Radius * Math.Sin(angle));

    /// <summary>The box of the end points and of the per-axis extremes within the angle range.</summary>
    public BoundingBox BoundingBox()
    {
      var angles = new List<double> { StartAngle, EndAngle };
      foreach (var axis in new Func<Vector3d, double>[] { v => v.X, v => v.Y, v => v.Z })
      {
        var phi = Math.Atan2(axis(Plane.YAxis), axis(Plane.XAxis));
        foreach (var a in new[] { phi, phi + Math.PI })
        {
          var offset = a - StartAngle;
          offset -= Math.Floor(offset / (2 * Math.PI)) * 2 * Math.PI;
          if (StartAngle + offset <= EndAngle) angles.Add(StartAngle + offset);
        }
      }
      var self = this;
      return new BoundingBox(angles.Select(a => self.PointAt(a)));
    }

    /// <summary>The exact rational quadratic curve, parameterized by angle.</summary>
    public NurbsCurve ToNurbsCurve() => NurbsCurve.ArcInPlane(Plane, Radius, Radius, StartAngle, EndAngle);

    public override bool Equals(object obj) =>
      obj is Arc a && a.Plane.Equals(Plane) && a.Radius == Radius && a.StartAngle == StartAngle && a.EndAngle == EndAngle;
    public override int GetHashCode() => (Plane, Radius, StartAngle, EndAngle).GetHashCode();
  }

  public struct Ellipse
  {
    public Plane Plane { get; set; }
    public double Radius1 { get; set; }
    public double Radius2 { get; set; }
    public NurbsCurve ToNurbsCurve() => NurbsCurve.ArcInPlane(Plane, Radius1, Radius2, 0, 2 * Math.PI);
  }

  public struct Rectangle3d
  {
    private readonly Plane _plane;
    private readonly Interval _x, _y;

    /// <summary>The rectangle in the plane spanned by the two corners (projected onto it).</summary>
    public Rectangle3d(Plane plane, Point3d cornerA, Point3d cornerB)
    {
      _plane = plane;
      _x = new Interval((cornerA - plane.Origin) * plane.XAxis, (cornerB - plane.Origin) * plane.XAxis);
      _y = new Interval((cornerA - plane.Origin) * plane.YAxis, (cornerB - plane.Origin) * plane.YAxis);
    }

    /// <summary>The rectangle spanning the two intervals along the plane's X and Y axes.</summary>
    public Rectangle3d(Plane plane, Interval x, Interval y) { _plane = plane; _x = x; _y = y; }

    public Plane Plane => _plane;
    public Interval X => _x;
    public Interval Y => _y;

    /// <summary>The four corners, closed by repeating the first.</summary>
    public Polyline ToPolyline()
    {
      var p = _plane;
      return new Polyline(new[] { (_x.T0, _y.T0), (_x.T1, _y.T0), (_x.T1, _y.T1), (_x.T0, _y.T1), (_x.T0, _y.T0) }
        .Select(c => p.PointAt(c.Item1, c.Item2)));
    }
  }

  public struct Box
  {
    public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
    {
      Plane = basePlane; X = xSize; Y = ySize; Z = zSize;
    }

    /// <summary>A world-aligned box.</summary>
    public Box(BoundingBox bbox)
      : this(Plane.WorldXY, new Interval(bbox.Min.X, bbox.Max.X), new Interval(bbox.Min.Y, bbox.Max.Y), new Interval(bbox.Min.Z, bbox.Max.Z)) { }

    public Plane Plane { get; set; }
    public Interval X { get; set; }
    public Interval Y { get; set; }
    public Interval Z { get; set; }

    /// <summary>Corner (i, j, k): the X, Y and Z interval end 0 (T0) or 1 (T1).</summary>
    internal Point3d Corner(int i, int j, int k) =>
      Plane.PointAt(i == 0 ? X.T0 : X.T1, j == 0 ? Y.T0 : Y.T1, k == 0 ? Z.T0 : Z.T1);

    private IEnumerable<Point3d> Corners()
    {
      for (int i = 0; i < 8; i++) yield return Corner(i & 1, (i >> 1) & 1, (i >> 2) & 1);
    }

    public BoundingBox BoundingBox => new BoundingBox(Corners());

    /// <summary>Six planar faces, each one bilinear patch facing outwards.</summary>
    public Brep ToBrep()
    {
      var b = this;
      Func<int, int, int, Point3d> c = (i, j, k) => b.Corner(i, j, k);
      var faces = new[]
      {
        NurbsSurface.Bilinear(c(0, 0, 0), c(0, 1, 0), c(1, 1, 0), c(1, 0, 0)),
        NurbsSurface.Bilinear(c(0, 0, 1), c(1, 0, 1), c(1, 1, 1), c(0, 1, 1)),
        NurbsSurface.Bilinear(c(0, 0, 0), c(1, 0, 0), c(1, 0, 1), c(0, 0, 1)),
        NurbsSurface.Bilinear(c(0, 1, 0), c(0, 1, 1), c(1, 1, 1), c(1, 1, 0)),
        NurbsSurface.Bilinear(c(0, 0, 0), c(0, 0, 1), c(0, 1, 1), c(0, 1, 0)),
        NurbsSurface.Bilinear(c(1, 0, 0), c(1, 1, 0), c(1, 1, 1), c(1, 0, 1)),
      };
      // RhinoCommon's Box.ToBrep gives a closed polysurface whose six faces are joined along
      // shared edges; here the six sides are separate untrimmed patches with no edge data between
      // them.
      return new Brep(faces);
    }

    public override bool Equals(object obj) => obj is Box b && b.Plane.Equals(Plane) && b.X == X && b.Y == Y && b.Z == Z;
    public override int GetHashCode() => (Plane, X, Y, Z).GetHashCode();
  }
}
