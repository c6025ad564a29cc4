// Stands in for RhinoCommon (Rhino.Geometry.Transform): a plain 4x4 double matrix, M<row><column>.
using System;
using System.Linq;

namespace Rhino.Geometry
{
  public struct Transform
  {
    public double M00 { get; set; }
    public double M01 { get; set; }
    public double M02 { get; set; }
    public double M03 { get; set; }
    public double M10 { get; set; }
    public double M11 { get; set; }
    public double M12 { get; set; }
    public double M13 { get; set; }
    public double M20 { get; set; }
    public double M21 { get; set; }
    public double M22 { get; set; }
    public double M23 { get; set; }
    public double M30 { get; set; }
    public double M31 { get; set; }
    public double M32 { get; set; }
    public double M33 { get; set; }

    /// <summary>
    /// Only the sum row * 4 + column is checked, so an index such as (0, 5) reaches M11 here, while
    /// RhinoCommon throws IndexOutOfRangeException whenever the row or the column is outside 0 to
    /// 3.
    /// </summary>
    public double this[int row, int column]
    {
      get
      {
        switch (row * 4 + column)
        {
          case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
          case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
          case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
          case 12: return M30; case 13: return M31; case 14: return M32; case 15: return M33;
          default: throw new IndexOutOfRangeException();
        }
      }
      set
      {
        switch (row * 4 + column)
        {
          case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
          case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
          case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
          case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; case 15: M33 = value; break;
          default: throw new IndexOutOfRangeException();
        }
      }
    }

    public static Transform Identity => new Transform { M00 = 1, M11 = 1, M22 = 1, M33 = 1 };

    public bool IsIdentity => this == Identity;
    public bool IsZero => Values().All(v => v == 0);

    /// <summary>The matrix product a·b: b is applied first.</summary>
    public static Transform Multiply(Transform a, Transform b)
    {
      var r = new Transform();
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
        {
          double sum = 0;
          for (int k = 0; k < 4; k++) sum += a[i, k] * b[k, j];
          r[i, j] = sum;
        }
      return r;
    }

    public static Transform operator *(Transform a, Transform b) => Multiply(a, b);

    /// <summary>
    /// The rotation about the axis startDirection × endDirection, through rotationCenter, that
    /// turns startDirection into endDirection (a half turn about a perpendicular axis when they
    /// are opposite).
    /// </summary>
    public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
    {
      var a = Vector3d.Unit(startDirection);
      var b = Vector3d.Unit(endDirection);
      var axis = Vector3d.CrossProduct(a, b);
      double sin = axis.Length, cos = a * b;
      if (sin < 1e-12)
      {
        if (cos > 0) return Identity;
        axis = Vector3d.CrossProduct(a, Math.Abs(a.X) < 0.9 ? new Vector3d(1, 0, 0) : new Vector3d(0, 1, 0));
        sin = 0;
      }
      axis.Unitize();
      double x = axis.X, y = axis.Y, z = axis.Z, t = 1 - cos;
      var r = new Transform
      {
        M00 = cos + x * x * t, M01 = x * y * t - z * sin, M02 = x * z * t + y * sin,
        M10 = y * x * t + z * sin, M11 = cos + y * y * t, M12 = y * z * t - x * sin,
        M20 = z * x * t - y * sin, M21 = z * y * t + x * sin, M22 = cos + z * z * t,
        M33 = 1,
      };
      var c = rotationCenter;
      var rc = c;
      rc.Transform(r);
      r.M03 = c.X - rc.X; r.M13 = c.Y - rc.Y; r.M23 = c.Z - rc.Z;
      return r;
    }

    internal static Transform Scale(double factor) => new Transform { M00 = factor, M11 = factor, M22 = factor, M33 = 1 };

    /// <summary>The 16 values, row by row when rowDominant, else column by column.</summary>
    public float[] ToFloatArray(bool rowDominant)
    {
      var r = new float[16];
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          r[rowDominant ? i * 4 + j : j * 4 + i] = (float)this[i, j];
      return r;
    }

    private double[] Values()
    {
      var v = new double[16];
      for (int i = 0; i < 16; i++) v[i] = this[i / 4, i % 4];
      return v;
    }

    public static bool operator ==(Transform a, Transform b) => a.Values().SequenceEqual(b.Values());
    public static bool operator !=(Transform a, Transform b) => !(a == b);
    public override bool Equals(object obj) => obj is Transform t && t == this;
    public override int GetHashCode() => Values().Aggregate(17, (h, v) => h * 31 + (v == 0 ? 0 : v.GetHashCode()));

    public override string ToString()
    {
      var m = this;
      return string.Join(", ", Enumerable.Range(0, 4).Select(i =>
        FormattableString.Invariant($"R{i}=({m[i, 0]},{m[i, 1]},{m[i, 2]},{m[i, 3]})")));
    }
  }
}
