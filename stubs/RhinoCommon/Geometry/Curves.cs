// Stands in for RhinoCommon (Rhino.Geometry): curves as point lists (line, polyline, NURBS).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  public abstract class Curve : GeometryBase
  {
    public override ObjectType ObjectType => ObjectType.Curve;

    public abstract NurbsCurve ToNurbsCurve();

    public virtual Interval Domain => ToNurbsCurve().Domain;
    public virtual Point3d PointAt(double t) => ToNurbsCurve().PointAt(t);

    /// <summary>True for curves made of straight segments (lines, polylines, degree-1 NURBS).</summary>
    public bool TryGetPolyline(out Polyline polyline)
    {
      var nurbs = this as NurbsCurve ?? ToNurbsCurve();
      polyline = nurbs.Degree == 1 ? new Polyline(nurbs.Points.Select(cp => cp.Location)) : null;
      return polyline != null;
    }

    /// <summary>Straight curves give their points; others are sampled 16 times per knot span.</summary>
    public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
    {
      // The four tolerance arguments are never read, so the result does not depend on them.
      // RhinoCommon uses them to decide how finely a curved shape is divided.
      if (TryGetPolyline(out var polyline)) return polyline.ToPolylineCurve();
      var nurbs = ToNurbsCurve();
      var breaks = nurbs.Knots.Distinct().Where(k => k >= nurbs.Domain.T0 && k <= nurbs.Domain.T1).ToList();
      var points = new List<Point3d> { nurbs.PointAt(breaks[0]) };
      for (int i = 1; i < breaks.Count; i++)
        for (int j = 1; j <= 16; j++)
          points.Add(nurbs.PointAt(breaks[i - 1] + (breaks[i] - breaks[i - 1]) * j / 16));
      return new PolylineCurve(points);
    }
  }

  public class LineCurve : Curve
  {
    public LineCurve(Line line) { Line = line; }

    public Line Line { get; set; }

    public override NurbsCurve ToNurbsCurve() =>
      new NurbsCurve(2, new[] { new ControlPoint(Line.From), new ControlPoint(Line.To) }, new[] { 0.0, 1.0 }, false);

    internal override GeometryBase DuplicateGeometry() => new LineCurve(Line);
    internal override void ApplyTransform(Transform xform)
    {
      Point3d a = Line.From, b = Line.To;
      a.Transform(xform); b.Transform(xform);
      Line = new Line(a, b);
    }
    internal override IEnumerable<Point3d> DefiningPoints() => new[] { Line.From, Line.To };
  }

  public class PolylineCurve : Curve
  {
    private readonly Polyline _points;

    public PolylineCurve(IEnumerable<Point3d> points) { _points = new Polyline(points); }

    public Polyline ToPolyline() => _points.Duplicate();

    /// <summary>Degree 1 through the points, parameterized by point index.</summary>
    public override NurbsCurve ToNurbsCurve() =>
      new NurbsCurve(2, _points.Select(p => new ControlPoint(p)).ToArray(), Enumerable.Range(0, _points.Count).Select(i => (double)i).ToArray(), false);

    internal override GeometryBase DuplicateGeometry() => new PolylineCurve(_points);
    internal override void ApplyTransform(Transform xform) => _points.Transform(xform);
    internal override IEnumerable<Point3d> DefiningPoints() => _points;
  }

  public class NurbsCurve : Curve
  {
    internal ControlPoint[] ControlPoints;
    internal double[] KnotValues;
    private bool _rational;

    /// <summary>All control points at the origin with weight 1, all knots 0 (dimension is always 3).</summary>
    public NurbsCurve(int dimension, bool rational, int order, int pointCount)
      : this(order, Enumerable.Repeat(new ControlPoint(new Point3d()), pointCount).ToArray(), new double[order + pointCount - 2], rational) { }

    internal NurbsCurve(int order, ControlPoint[] points, double[] knots, bool rational)
    {
      Order = order; ControlPoints = points; KnotValues = knots; _rational = rational;
    }

    public int Order { get; }
    public int Degree => Order - 1;
    public bool IsRational => _rational;
    public NurbsCurveKnotList Knots => new NurbsCurveKnotList(this);
    public NurbsCurvePointList Points => new NurbsCurvePointList(this);

    public override Interval Domain => NurbsMath.Domain(Order, KnotValues, ControlPoints.Length);
    public override Point3d PointAt(double t) =>
      NurbsMath.Euclidean(NurbsMath.Evaluate(Order, KnotValues, ControlPoints.Select(NurbsMath.Homogeneous).ToArray(), t)).Location;

    public override NurbsCurve ToNurbsCurve() => (NurbsCurve)DuplicateGeometry();

    /// <summary>
    /// Uniform curve with the points as control points: clamped at both ends, or, when periodic,
    /// closed by repeating the first degree points. Null when there are fewer than degree + 1 points.
    /// </summary>
    public static NurbsCurve Create(bool periodic, int degree, IEnumerable<Point3d> points)
    {
      var pts = points.ToList();
      if (degree < 1 || pts.Count < degree + 1) return null;
      if (periodic)
      {
        pts.AddRange(pts.Take(degree).ToList());
        return new NurbsCurve(degree + 1, pts.Select(p => new ControlPoint(p)).ToArray(),
          Enumerable.Range(0, pts.Count + degree - 1).Select(i => (double)(i - degree + 1)).ToArray(), false);
      }
      int spans = pts.Count - degree;
      var knots = Enumerable.Range(0, pts.Count + degree - 1).Select(i => (double)Math.Max(0, Math.Min(spans, i - degree + 1))).ToArray();
      return new NurbsCurve(degree + 1, pts.Select(p => new ControlPoint(p)).ToArray(), knots, false);
    }

    internal static NurbsCurve ArcInPlane(Plane plane, double radius1, double radius2, double start, double end)
    {
      NurbsMath.UnitArc(start, end, out var points, out var knots);
      return new NurbsCurve(3, points.Select(p =>
      {
        var location = plane.PointAt(radius1 * p[0], radius2 * p[1]);
        return new ControlPoint(location.X, location.Y, location.Z, p[2]);
      }).ToArray(), knots, true);
    }

    internal override GeometryBase DuplicateGeometry() => new NurbsCurve(Order, (ControlPoint[])ControlPoints.Clone(), (double[])KnotValues.Clone(), _rational);
    internal override void ApplyTransform(Transform xform)
    {
      for (int i = 0; i < ControlPoints.Length; i++)
      {
        var location = ControlPoints[i].Location;
        location.Transform(xform);
        ControlPoints[i].Location = location;
      }
    }
    internal override IEnumerable<Point3d> DefiningPoints() => ControlPoints.Select(cp => cp.Location);
  }

  /// <summary>An ordered list of points; reference equality as in RhinoCommon.</summary>
  public class Polyline : List<Point3d>
  {
    public Polyline(IEnumerable<Point3d> collection) : base(collection) { }

    public BoundingBox BoundingBox => new BoundingBox(this);
    public Polyline Duplicate() => new Polyline(this);
    public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);

    public bool Transform(Transform xform)
    {
      for (int i = 0; i < Count; i++)
      {
        var p = this[i];
        p.Transform(xform);
        this[i] = p;
      }
      return true;
    }
  }
}

namespace Rhino.Geometry.Collections
{
  public class NurbsCurveKnotList : IEnumerable<double>
  {
    private readonly NurbsCurve _curve;
    internal NurbsCurveKnotList(NurbsCurve curve) { _curve = curve; }

    public int Count => _curve.KnotValues.Length;
    public double this[int index]
    {
      get => _curve.KnotValues[index];
      set => _curve.KnotValues[index] = value;
    }

    /// <summary>Clamped: the first (last) Degree knots are equal.</summary>
    public bool IsClampedStart => _curve.KnotValues[0] == _curve.KnotValues[_curve.Degree - 1];
    public bool IsClampedEnd => _curve.KnotValues[Count - 1] == _curve.KnotValues[Count - _curve.Degree];

    /// <summary>Clamps the curve in place at that end (or both), keeping its shape.</summary>
    public bool ClampEnd(CurveEnd end)
    {
      if (_curve.Degree < 1) return false;
      if (end == CurveEnd.Start || end == CurveEnd.Both)
        NurbsMath.ClampStart(_curve.Order, ref _curve.KnotValues, ref _curve.ControlPoints);
      if (end == CurveEnd.End || end == CurveEnd.Both)
        NurbsMath.ClampEnd(_curve.Order, ref _curve.KnotValues, ref _curve.ControlPoints);
      return true;
    }

    public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)_curve.KnotValues).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public class NurbsCurvePointList : IEnumerable<ControlPoint>
  {
    private readonly NurbsCurve _curve;
    internal NurbsCurvePointList(NurbsCurve curve) { _curve = curve; }

    public int Count => _curve.ControlPoints.Length;
    public bool SetPoint(int index, Point3d point) => SetPoint(index, point.X, point.Y, point.Z, 1);
    /// <summary>Stores the Euclidean point (x, y, z) with weight w.</summary>
    public bool SetPoint(int index, double x, double y, double z, double weight)
    {
      _curve.ControlPoints[index] = new ControlPoint(x, y, z, weight);
      return true;
    }

    public IEnumerator<ControlPoint> GetEnumerator() => ((IEnumerable<ControlPoint>)_curve.ControlPoints).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
