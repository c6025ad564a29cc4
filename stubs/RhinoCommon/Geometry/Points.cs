// Stands in for RhinoCommon (Rhino.Geometry): points and vectors with plain double/float math.
using System;

namespace Rhino.Geometry
{
  public struct Point3d
  {
    internal const double UnsetValue = -1.23432101234321e+308;

    public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public Point3d(Point3d point) : this(point.X, point.Y, point.Z) { }

    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }

    public static Point3d Unset => new Point3d(UnsetValue, UnsetValue, UnsetValue);
    internal bool IsSet => X != UnsetValue && Y != UnsetValue && Z != UnsetValue;

    /// <summary>Applies the 4x4 matrix; the result is divided by w when w is not 1.</summary>
    public void Transform(Transform xform)
    {
      double x = X, y = Y, z = Z;
      double w = xform.M30 * x + xform.M31 * y + xform.M32 * z + xform.M33;
      // When w is 0 this stub divides by 1 and keeps the affine result, whereas RhinoCommon's
      // Point3d.Transform multiplies by a zero weight there and gives the origin.
      if (w == 0) w = 1;
      X = (xform.M00 * x + xform.M01 * y + xform.M02 * z + xform.M03) / w;
      Y = (xform.M10 * x + xform.M11 * y + xform.M12 * z + xform.M13) / w;
      Z = (xform.M20 * x + xform.M21 * y + xform.M22 * z + xform.M23) / w;
    }

    public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Point3d a, Point3d b) => !(a == b);
    public static implicit operator Point3d(Point3f p) => new Point3d(p.X, p.Y, p.Z);

    public override bool Equals(object obj) => obj is Point3d p && p == this;
    // Adding 0.0 turns -0.0 into 0.0, which == treats as equal.
    public override int GetHashCode() => (X + 0.0, Y + 0.0, Z + 0.0).GetHashCode();
    public override string ToString() => FormattableString.Invariant($"{X},{Y},{Z}");
  }

  public struct Point3f
  {
    public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }
    public override string ToString() => FormattableString.Invariant($"{X},{Y},{Z}");
  }

  public struct Point2d
  {
    public Point2d(double x, double y) { X = x; Y = y; }
    public double X { get; set; }
    public double Y { get; set; }
    public double DistanceTo(Point2d other) => Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));
    public override string ToString() => FormattableString.Invariant($"{X},{Y}");
  }

  public struct Point2f
  {
    public Point2f(float x, float y) { X = x; Y = y; }
    public float X { get; set; }
    public float Y { get; set; }
    public override string ToString() => FormattableString.Invariant($"{X},{Y}");
  }

  public struct Point4d
  {
    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }
    public double W { get; set; }
  }

  public struct Vector3d
  {
    public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }

    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

    /// <summary>Scales the vector to length 1; false (and unchanged) for a zero vector.</summary>
    public bool Unitize()
    {
      var length = Length;
      if (length == 0) return false;
      X /= length; Y /= length; Z /= length;
      return true;
    }

    public static Vector3d CrossProduct(Vector3d a, Vector3d b) =>
      new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

    public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
    public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
    /// <summary>Dot product.</summary>
    public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
    public static implicit operator Vector3d(Vector3f v) => new Vector3d(v.X, v.Y, v.Z);

    internal static Vector3d Unit(Vector3d v) { v.Unitize(); return v; }

    public override bool Equals(object obj) => obj is Vector3d v && v == this;
    // Adding 0.0 turns -0.0 into 0.0, which == treats as equal.
    public override int GetHashCode() => (X + 0.0, Y + 0.0, Z + 0.0).GetHashCode();
    public override string ToString() => FormattableString.Invariant($"{X},{Y},{Z}");
  }

  public struct Vector3f
  {
    public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }
    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }

    /// <summary>True when every component differs from the other's by at most epsilon.</summary>
    public bool EpsilonEquals(Vector3f other, float epsilon) =>
      Math.Abs(X - other.X) <= epsilon && Math.Abs(Y - other.Y) <= epsilon && Math.Abs(Z - other.Z) <= epsilon;

    public override string ToString() => FormattableString.Invariant($"{X},{Y},{Z}");
  }

  public struct Vector2d
  {
    public double X { get; set; }
    public double Y { get; set; }
  }

  public struct Vector2f
  {
    public float X { get; set; }
    public float Y { get; set; }
  }

  /// <summary>A NURBS control point: its Euclidean location and its weight.</summary>
  public struct ControlPoint
  {
    public ControlPoint(double x, double y, double z, double weight) { Location = new Point3d(x, y, z); Weight = weight; }
    public ControlPoint(Point3d location) { Location = location; Weight = 1; }
    public Point3d Location { get; set; }
    public double Weight { get; set; }
  }
}
