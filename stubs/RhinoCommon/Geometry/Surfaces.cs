// Stands in for RhinoCommon (Rhino.Geometry): NURBS surfaces, extrusions and breps. A brep is a
// list of untrimmed faces; meshing gives one mesh per face.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  public abstract class Surface : GeometryBase
  {
    public override ObjectType ObjectType => ObjectType.Surface;

    /// <summary>The NURBS form the stand-in meshes and copies.</summary>
    internal abstract NurbsSurface NurbsForm { get; }
  }

  public class NurbsSurface : Surface
  {
    private readonly ControlPoint[,] _points;
    private readonly double[] _knotsU, _knotsV;

    internal NurbsSurface(int orderU, int orderV, ControlPoint[,] points, double[] knotsU, double[] knotsV, bool rational)
    {
      OrderU = orderU; OrderV = orderV; _points = points; _knotsU = knotsU; _knotsV = knotsV; IsRational = rational;
    }

    /// <summary>All control points at the origin with weight 1, all knots 0 (dimension is always 3).</summary>
    public static NurbsSurface Create(int dimension, bool isRational, int orderU, int orderV, int pointCountU, int pointCountV)
    {
      var points = new ControlPoint[pointCountU, pointCountV];
      for (int u = 0; u < pointCountU; u++)
        for (int v = 0; v < pointCountV; v++)
          points[u, v] = new ControlPoint(new Point3d());
      return new NurbsSurface(orderU, orderV, points, new double[orderU + pointCountU - 2], new double[orderV + pointCountV - 2], isRational);
    }

    /// <summary>The degree-1 patch p00 (u0 v0), p10 (u1 v0), p11, p01; its normal is du × dv.</summary>
    internal static NurbsSurface Bilinear(Point3d p00, Point3d p10, Point3d p11, Point3d p01) =>
      new NurbsSurface(2, 2, new[,]
      {
        { new ControlPoint(p00), new ControlPoint(p01) },
        { new ControlPoint(p10), new ControlPoint(p11) },
      }, new[] { 0.0, 1.0 }, new[] { 0.0, 1.0 }, false);

    public int OrderU { get; }
    public int OrderV { get; }
    public bool IsRational { get; }
    public NurbsSurfaceKnotList KnotsU => new NurbsSurfaceKnotList(_knotsU);
    public NurbsSurfaceKnotList KnotsV => new NurbsSurfaceKnotList(_knotsV);
    public NurbsSurfacePointList Points => new NurbsSurfacePointList(_points);

    internal override NurbsSurface NurbsForm => this;

    internal Point3d PointAt(double u, double v)
    {
      int countU = _points.GetLength(0), countV = _points.GetLength(1);
      var column = new double[countU][];
      for (int i = 0; i < countU; i++)
        column[i] = NurbsMath.Evaluate(OrderV, _knotsV,
          Enumerable.Range(0, countV).Select(j => NurbsMath.Homogeneous(_points[i, j])).ToArray(), v);
      return NurbsMath.Euclidean(NurbsMath.Evaluate(OrderU, _knotsU, column, u)).Location;
    }

    /// <summary>Sample parameters: the distinct knots of the domain, each span cut in 8 (1 for degree 1).</summary>
    private static List<double> Samples(int order, double[] knots, int count)
    {
      var domain = NurbsMath.Domain(order, knots, count);
      var breaks = knots.Distinct().Where(k => k >= domain.T0 && k <= domain.T1).ToList();
      int cuts = order == 2 ? 1 : 8;
      var samples = new List<double> { breaks[0] };
      for (int i = 1; i < breaks.Count; i++)
        for (int j = 1; j <= cuts; j++)
          samples.Add(breaks[i - 1] + (breaks[i] - breaks[i - 1]) * j / cuts);
      return samples;
    }

    /// <summary>A quad grid over the parameter samples, with texture coordinates and normals.</summary>
    internal Mesh ToMesh()
    {
      var us = Samples(OrderU, _knotsU, _points.GetLength(0));
      var vs = Samples(OrderV, _knotsV, _points.GetLength(1));
      var mesh = new Mesh();
      foreach (var u in us)
        foreach (var v in vs)
        {
          mesh.Vertices.Add(PointAt(u, v));
          mesh.TextureCoordinates.Add((u - us[0]) / (us.Last() - us[0]), (v - vs[0]) / (vs.Last() - vs[0]));
        }
      for (int i = 0; i + 1 < us.Count; i++)
        for (int j = 0; j + 1 < vs.Count; j++)
          mesh.Faces.AddFace(i * vs.Count + j, (i + 1) * vs.Count + j, (i + 1) * vs.Count + j + 1, i * vs.Count + j + 1);
      mesh.Normals.ComputeNormals();
      return mesh;
    }

    internal override GeometryBase DuplicateGeometry() =>
      new NurbsSurface(OrderU, OrderV, (ControlPoint[,])_points.Clone(), (double[])_knotsU.Clone(), (double[])_knotsV.Clone(), IsRational);

    internal override void ApplyTransform(Transform xform)
    {
      for (int u = 0; u < _points.GetLength(0); u++)
        for (int v = 0; v < _points.GetLength(1); v++)
        {
          var location = _points[u, v].Location;
          location.Transform(xform);
          _points[u, v].Location = location;
        }
    }

    internal override IEnumerable<Point3d> DefiningPoints() => _points.Cast<ControlPoint>().Select(cp => cp.Location);
  }

  /// <summary>Only type-tested and turned into a brep by the callers: the stand-in keeps its side surface.</summary>
  public class Extrusion : Surface
  {
    private readonly NurbsSurface _side;
    internal Extrusion(NurbsSurface side) { _side = side; }

    public override ObjectType ObjectType => ObjectType.Extrusion;
    public bool HasBrepForm => true;
    public Brep ToBrep() => new Brep(new[] { (NurbsSurface)_side.DuplicateGeometry() });

    internal override NurbsSurface NurbsForm => _side;
    internal override GeometryBase DuplicateGeometry() => new Extrusion((NurbsSurface)_side.DuplicateGeometry());
    internal override void ApplyTransform(Transform xform) => _side.ApplyTransform(xform);
    internal override IEnumerable<Point3d> DefiningPoints() => _side.DefiningPoints();
  }

  public class Brep : GeometryBase
  {
    private readonly List<BrepFace> _faces;

    internal Brep(IEnumerable<NurbsSurface> faces) { _faces = faces.Select(s => new BrepFace(s)).ToList(); }

    /// <summary>A one-face brep holding a copy of the surface.</summary>
    public static Brep CreateFromSurface(Surface surface) =>
      surface == null ? null : new Brep(new[] { (NurbsSurface)surface.NurbsForm.DuplicateGeometry() });

    public override ObjectType ObjectType => ObjectType.Brep;
    public BrepFaceList Faces => new BrepFaceList(_faces);
    public bool IsSurface => _faces.Count == 1;

    internal override GeometryBase DuplicateGeometry() => new Brep(_faces.Select(f => (NurbsSurface)f.NurbsForm.DuplicateGeometry()));
    internal override void ApplyTransform(Transform xform) => _faces.ForEach(f => f.ApplyTransform(xform));
    internal override IEnumerable<Point3d> DefiningPoints() => _faces.SelectMany(f => f.DefiningPoints());
  }

  public class BrepFace : Surface
  {
    private readonly NurbsSurface _surface;
    internal BrepFace(NurbsSurface surface) { _surface = surface; }

    /// <summary>A copy of the face's surface, detached from the brep.</summary>
    public Surface DuplicateSurface() => (Surface)_surface.DuplicateGeometry();

    internal override NurbsSurface NurbsForm => _surface;
    internal override GeometryBase DuplicateGeometry() => new BrepFace((NurbsSurface)_surface.DuplicateGeometry());
    internal override void ApplyTransform(Transform xform) => _surface.ApplyTransform(xform);
    internal override IEnumerable<Point3d> DefiningPoints() => _surface.DefiningPoints();
  }
}

namespace Rhino.Geometry.Collections
{
  public class NurbsSurfaceKnotList : IEnumerable<double>
  {
    private readonly double[] _knots;
    internal NurbsSurfaceKnotList(double[] knots) { _knots = knots; }

    public int Count => _knots.Length;
    public double this[int index] { get => _knots[index]; set => _knots[index] = value; }

    public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)_knots).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>Control points; enumerated u-major (v fastest).</summary>
  public class NurbsSurfacePointList : IEnumerable<ControlPoint>
  {
    private readonly ControlPoint[,] _points;
    internal NurbsSurfacePointList(ControlPoint[,] points) { _points = points; }

    public int CountU => _points.GetLength(0);
    public int CountV => _points.GetLength(1);
    public ControlPoint GetControlPoint(int u, int v) => _points[u, v];
    public bool SetPoint(int u, int v, Point3d point) => SetControlPoint(u, v, new ControlPoint(point));
    public bool SetControlPoint(int u, int v, ControlPoint cp) { _points[u, v] = cp; return true; }

    public IEnumerator<ControlPoint> GetEnumerator() => _points.Cast<ControlPoint>().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public class BrepFaceList : IEnumerable<BrepFace>
  {
    private readonly List<BrepFace> _faces;
    internal BrepFaceList(List<BrepFace> faces) { _faces = faces; }

    public int Count => _faces.Count;
    public BrepFace this[int index] => _faces[index];

    public IEnumerator<BrepFace> GetEnumerator() => _faces.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
