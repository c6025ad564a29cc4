// Stands in for RhinoCommon (Rhino.Geometry): axis-aligned boxes and intervals.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
  /// <summary>
  /// World-aligned box. As in RhinoCommon the default value is valid: a point box at the origin;
  /// Unset and Empty are invalid, and a union ignores an invalid box.
  /// </summary>
  public struct BoundingBox
  {
    public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

    /// <summary>The box of the points; Empty when there are none.</summary>
    public BoundingBox(IEnumerable<Point3d> points)
    {
      this = Empty;
      foreach (var p in points) Union(p);
    }

    public Point3d Min { get; set; }
    public Point3d Max { get; set; }

    public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);
    public static BoundingBox Empty => new BoundingBox(new Point3d(1, 1, 1), new Point3d(-1, -1, -1));

    public bool IsValid => Min.IsSet && Max.IsSet && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;

    public static BoundingBox Union(BoundingBox a, BoundingBox b)
    {
      if (!a.IsValid) return b;
      if (!b.IsValid) return a;
      return new BoundingBox(
        new Point3d(Math.Min(a.Min.X, b.Min.X), Math.Min(a.Min.Y, b.Min.Y), Math.Min(a.Min.Z, b.Min.Z)),
        new Point3d(Math.Max(a.Max.X, b.Max.X), Math.Max(a.Max.Y, b.Max.Y), Math.Max(a.Max.Z, b.Max.Z)));
    }

    public void Union(BoundingBox other) { this = Union(this, other); }
    public void Union(Point3d point) { this = Union(this, new BoundingBox(point, point)); }

    public override string ToString() => $"{Min} - {Max}";
  }

  public struct Interval
  {
    public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

    public double T0 { get; set; }
    public double T1 { get; set; }
    public double Min => Math.Min(T0, T1);
    public double Max => Math.Max(T0, T1);

    public static bool operator ==(Interval a, Interval b) => a.T0 == b.T0 && a.T1 == b.T1;
    public static bool operator !=(Interval a, Interval b) => !(a == b);
    public override bool Equals(object obj) => obj is Interval i && i == this;
    public override int GetHashCode() => (T0 + 0.0, T1 + 0.0).GetHashCode();
    public override string ToString() => FormattableString.Invariant($"{T0},{T1}");
  }
}
