// Stands in for RhinoCommon (Rhino.Geometry): the NURBS arithmetic behind curves and surfaces.
// Knot vectors hold order + pointCount - 2 knots, as in RhinoCommon.
using System;
using System.Linq;

namespace Rhino.Geometry
{
  internal static class NurbsMath
  {
    internal static double[] Homogeneous(ControlPoint cp) =>
      new[] { cp.Location.X * cp.Weight, cp.Location.Y * cp.Weight, cp.Location.Z * cp.Weight, cp.Weight };

    internal static ControlPoint Euclidean(double[] h) =>
      h[3] == 0 ? new ControlPoint(h[0], h[1], h[2], 0) : new ControlPoint(h[0] / h[3], h[1] / h[3], h[2] / h[3], h[3]);

    private static double[] Mix(double[] a, double[] b, double alpha) =>
      new[] { (1 - alpha) * a[0] + alpha * b[0], (1 - alpha) * a[1] + alpha * b[1], (1 - alpha) * a[2] + alpha * b[2], (1 - alpha) * a[3] + alpha * b[3] };

    internal static Interval Domain(int order, double[] knots, int count) => new Interval(knots[order - 2], knots[count - 1]);

    /// <summary>Full knot U[i] = knots[i - 1]; the two outermost full knots are never read.</summary>
    private static double U(double[] knots, int i) => knots[Math.Max(0, Math.Min(knots.Length - 1, i - 1))];

    /// <summary>De Boor's algorithm on homogeneous points; t is clamped to the domain.</summary>
    internal static double[] Evaluate(int order, double[] knots, double[][] points, double t)
    {
      int p = order - 1, n = points.Length - 1;
      t = Math.Max(U(knots, p), Math.Min(U(knots, n + 1), t));
      int k = p;
      for (int i = p; i <= n; i++)
        if (U(knots, i) <= t && U(knots, i) < U(knots, i + 1)) k = i;
      var d = new double[p + 1][];
      for (int j = 0; j <= p; j++) d[j] = points[j + k - p];
      for (int r = 1; r <= p; r++)
        for (int j = p; j >= r; j--)
        {
          int i = j + k - p;
          double span = U(knots, i + p - r + 1) - U(knots, i);
          d[j] = Mix(d[j - 1], d[j], span == 0 ? 0 : (t - U(knots, i)) / span);
        }
      return d[p];
    }

    /// <summary>
    /// Inserts the domain start knot until the first order - 1 knots are equal, dropping each
    /// control point that no longer reaches the domain; the shape is kept.
    /// </summary>
    internal static void ClampStart(int order, ref double[] knots, ref ControlPoint[] points)
    {
      int p = order - 1;
      while (knots[0] != knots[p - 1])
      {
        double a = knots[p - 1];
        var full = new[] { knots[0] }.Concat(knots).Concat(new[] { knots[knots.Length - 1] }).ToArray();
        int k = Array.FindLastIndex(full, u => u <= a);
        int s = full.Count(u => u == a);
        var hp = points.Select(Homogeneous).ToArray();
        var q = new double[hp.Length + 1][];
        for (int i = 0; i < q.Length; i++)
        {
          if (i <= k - p) q[i] = hp[i];
          else if (i <= k - s) q[i] = Mix(hp[i - 1], hp[i], (a - full[i]) / (full[i + p] - full[i]));
          else q[i] = hp[i - 1];
        }
        var newFull = full.Take(k + 1).Concat(new[] { a }).Concat(full.Skip(k + 1)).ToArray();
        knots = newFull.Skip(2).Take(newFull.Length - 3).ToArray();
        points = q.Skip(1).Select(Euclidean).ToArray();
      }
    }

    /// <summary>The same clamping at the end: done on the reversed curve.</summary>
    internal static void ClampEnd(int order, ref double[] knots, ref ControlPoint[] points)
    {
      var rk = Enumerable.Reverse(knots).Select(u => -u).ToArray();
      var rp = Enumerable.Reverse(points).ToArray();
      ClampStart(order, ref rk, ref rp);
      knots = Enumerable.Reverse(rk).Select(u => -u).ToArray();
      points = Enumerable.Reverse(rp).ToArray();
    }

    /// <summary>
    /// Unit-circle arc control points (x, y, weight) from start to end angle, in quadratic
    /// segments of at most a quarter turn, with knots at the segment angles.
    /// </summary>
    internal static void UnitArc(double start, double end, out double[][] points, out double[] knots)
    {
      int segments = Math.Max(1, (int)Math.Ceiling((end - start) / (Math.PI / 2) - 1e-9));
      double delta = (end - start) / segments, w = Math.Cos(delta / 2);
      points = new double[2 * segments + 1][];
      knots = new double[2 * segments + 2];
      for (int s = 0; s <= segments; s++)
      {
        double a = start + s * delta;
        points[2 * s] = new[] { Math.Cos(a), Math.Sin(a), 1 };
        knots[2 * s] = knots[2 * s + 1] = a;
        if (s < segments)
          points[2 * s + 1] = new[] { Math.Cos(a + delta / 2) / w, Math.Sin(a + delta / 2) / w, w };
      }
    }
  }
}
