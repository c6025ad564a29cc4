// Stands in for RhinoCommon (Rhino.Geometry.Mesh and its Rhino.Geometry.Collections lists):
// vertices, faces (a triangle stores D = C), per-vertex normals, texture coordinates and colours,
// and the topology that joins vertices at identical locations.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  public struct MeshFace
  {
    public MeshFace(int a, int b, int c) : this(a, b, c, c) { }
    public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
    public int A { get; set; }
    public int B { get; set; }
    public int C { get; set; }
    public int D { get; set; }
    public bool IsTriangle => C == D;
    internal int[] Indices => IsTriangle ? new[] { A, B, C } : new[] { A, B, C, D };
  }

  public class Mesh : GeometryBase
  {
    internal List<Point3f> V = new List<Point3f>();
    internal List<MeshFace> F = new List<MeshFace>();
    internal List<Vector3f> N = new List<Vector3f>();
    internal List<Point2f> T = new List<Point2f>();
    internal List<Color> C = new List<Color>();
    private MeshTopologyVertexList _topology;

    public Mesh() { }

    public override ObjectType ObjectType => ObjectType.Mesh;
    public MeshVertexList Vertices => new MeshVertexList(this);
    public MeshFaceList Faces => new MeshFaceList(this);
    public MeshVertexNormalList Normals => new MeshVertexNormalList(this);
    public MeshTextureCoordinateList TextureCoordinates => new MeshTextureCoordinateList(this);
    public MeshVertexColorList VertexColors => new MeshVertexColorList(this);
    public MeshTopologyVertexList TopologyVertices => _topology ?? (_topology = new MeshTopologyVertexList(this));

    /// <summary>At least one face, and every face index inside the vertex list.</summary>
    public bool IsValid => F.Count > 0 && F.All(f => f.Indices.All(i => i >= 0 && i < V.Count));

    internal void Changed() => _topology = null;

    public Mesh DuplicateMesh() => (Mesh)Duplicate();

    public void ClearTextureData() => T.Clear();

    /// <summary>Adds the other mesh's vertices and faces; a per-vertex list stays only when both meshes have it whole.</summary>
    public void Append(Mesh other)
    {
      int offset = V.Count;
      AppendList(N, other.N, other);
      AppendList(T, other.T, other);
      AppendList(C, other.C, other);
      V.AddRange(other.V);
      F.AddRange(other.F.Select(f => new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset)));
      Changed();
    }

    private void AppendList<T>(List<T> mine, List<T> theirs, Mesh other)
    {
      if (mine.Count == V.Count && theirs.Count == other.V.Count) mine.AddRange(theirs);
      else mine.Clear();
    }

    /// <summary>One mesh per set of faces connected through topology vertices.</summary>
    public Mesh[] SplitDisjointPieces()
    {
      var parent = Enumerable.Range(0, F.Count).ToArray();
      Func<int, int> root = null;
      root = i => parent[i] == i ? i : (parent[i] = root(parent[i]));
      var topology = TopologyVertices;
      for (int t = 0; t < topology.Count; t++)
      {
        var faces = topology.ConnectedFaces(t);
        foreach (var f in faces.Skip(1)) parent[root(f)] = root(faces[0]);
      }
      return Enumerable.Range(0, F.Count).GroupBy(root).Select(g => CopyFaces(g)).ToArray();
    }

    /// <summary>
    /// Vertex clustering on a grid, from fine to coarse, until at most desiredPolygonCount faces
    /// remain; faces that collapse are dropped. False when even one cell leaves too many faces.
    /// </summary>
    public bool Reduce(int desiredPolygonCount, bool allowDistortion, int accuracy, bool normalizeSize)
    {
      // This stub ignores the allowDistortion, accuracy and normalizeSize arguments and only
      // clusters vertices on a grid, unlike RhinoCommon, where Reduce decimates the mesh and those
      // arguments shape the result.
      if (F.Count <= desiredPolygonCount) return true;
      var box = GetBoundingBox(false);
      var size = Math.Max(box.Max.X - box.Min.X, Math.Max(box.Max.Y - box.Min.Y, box.Max.Z - box.Min.Z));
      if (size <= 0) return false;
      for (int cells = 1024; cells >= 1; cells /= 2)
      {
        var representative = new Dictionary<(long, long, long), int>();
        var map = V.Select((p, i) =>
        {
          var key = ((long)((p.X - box.Min.X) / size * cells), (long)((p.Y - box.Min.Y) / size * cells), (long)((p.Z - box.Min.Z) / size * cells));
          if (!representative.TryGetValue(key, out var r)) representative[key] = r = i;
          return r;
        }).ToArray();
        var faces = new List<MeshFace>();
        foreach (var f in F)
        {
          var idx = f.Indices.Select(i => map[i]).Distinct().ToArray();
          if (idx.Length == 3) faces.Add(new MeshFace(idx[0], idx[1], idx[2]));
          if (idx.Length == 4) faces.Add(new MeshFace(idx[0], idx[1], idx[2], idx[3]));
        }
        if (faces.Count > desiredPolygonCount) continue;
        F = faces;
        ReplaceWith(CopyFaces(Enumerable.Range(0, F.Count)));
        return true;
      }
      return false;
    }

    /// <summary>A new mesh of those faces with only the vertices (and their data) they use, re-indexed.</summary>
    internal Mesh CopyFaces(IEnumerable<int> faceIndices)
    {
      var mesh = new Mesh();
      var newIndex = new Dictionary<int, int>();
      Func<int, int> use = i =>
      {
        if (newIndex.TryGetValue(i, out var n)) return n;
        newIndex[i] = n = mesh.V.Count;
        mesh.V.Add(V[i]);
        if (N.Count == V.Count) mesh.N.Add(N[i]);
        if (T.Count == V.Count) mesh.T.Add(T[i]);
        if (C.Count == V.Count) mesh.C.Add(C[i]);
        return n;
      };
      foreach (var fi in faceIndices)
      {
        var f = F[fi];
        int a = use(f.A), b = use(f.B), c = use(f.C);
        mesh.F.Add(new MeshFace(a, b, c, f.IsTriangle ? c : use(f.D)));
      }
      return mesh;
    }

    internal void ReplaceWith(Mesh other)
    {
      V = other.V; F = other.F; N = other.N; T = other.T; C = other.C;
      Changed();
    }

    /// <summary>One mesh per face of the brep.</summary>
    public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters) =>
      brep.Faces.Select(f => f.NurbsForm.ToMesh()).ToArray();

    internal override GeometryBase DuplicateGeometry()
    {
      var copy = new Mesh();
      copy.V.AddRange(V); copy.F.AddRange(F); copy.N.AddRange(N); copy.T.AddRange(T); copy.C.AddRange(C);
      return copy;
    }

    /// <summary>Moves the vertices; normals follow the inverse transpose of the linear part.</summary>
    internal override void ApplyTransform(Transform x)
    {
      V = V.Select(p => { Point3d q = p; q.Transform(x); return new Point3f((float)q.X, (float)q.Y, (float)q.Z); }).ToList();
      var c0 = new Vector3d(x.M00, x.M10, x.M20);
      var c1 = new Vector3d(x.M01, x.M11, x.M21);
      var c2 = new Vector3d(x.M02, x.M12, x.M22);
      Vector3d k0 = Vector3d.CrossProduct(c1, c2), k1 = Vector3d.CrossProduct(c2, c0), k2 = Vector3d.CrossProduct(c0, c1);
      var sign = Math.Sign(c0 * k0);
      N = N.Select(n =>
      {
        var v = Vector3d.Unit((k0 * n.X + k1 * n.Y + k2 * n.Z) * sign);
        return new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
      }).ToList();
      Changed();
    }

    internal override IEnumerable<Point3d> DefiningPoints() => V.Select(p => (Point3d)p);
  }
}

namespace Rhino.Geometry.Collections
{
  public class MeshVertexList
  {
    private readonly Mesh _mesh;
    internal MeshVertexList(Mesh mesh) { _mesh = mesh; }

    public int Count => _mesh.V.Count;
    public Point3f this[int index] => _mesh.V[index];

    public int Add(Point3d vertex)
    {
      _mesh.V.Add(new Point3f((float)vertex.X, (float)vertex.Y, (float)vertex.Z));
      _mesh.Changed();
      return _mesh.V.Count - 1;
    }

    /// <summary>x, y, z of every vertex.</summary>
    public float[] ToFloatArray() => _mesh.V.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();
  }

  public class MeshFaceList
  {
    private readonly Mesh _mesh;
    internal MeshFaceList(Mesh mesh) { _mesh = mesh; }

    public int Count => _mesh.F.Count;
    public MeshFace this[int index] => _mesh.F[index];

    public int AddFace(int vertex1, int vertex2, int vertex3) => AddFace(vertex1, vertex2, vertex3, vertex3);
    public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4)
    {
      _mesh.F.Add(new MeshFace(vertex1, vertex2, vertex3, vertex4));
      _mesh.Changed();
      return _mesh.F.Count - 1;
    }

    /// <summary>As triangles: a,b,c per triangle and a,b,c + a,c,d per quad; else a,b,c,d per face.</summary>
    public int[] ToIntArray(bool asTriangles) =>
      _mesh.F.SelectMany(f => !asTriangles ? new[] { f.A, f.B, f.C, f.D }
        : f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.A, f.C, f.D }).ToArray();

    /// <summary>
    /// Moves those faces into a new mesh (with the vertices and per-vertex data they use) and
    /// removes them from this one, dropping vertices no remaining face uses.
    /// </summary>
    public Mesh ExtractFaces(IEnumerable<int> faceIndices)
    {
      var taken = new HashSet<int>(faceIndices);
      var extracted = _mesh.CopyFaces(taken.OrderBy(i => i));
      _mesh.ReplaceWith(_mesh.CopyFaces(Enumerable.Range(0, Count).Where(i => !taken.Contains(i))));
      return extracted;
    }
  }

  public class MeshVertexNormalList
  {
    private readonly Mesh _mesh;
    internal MeshVertexNormalList(Mesh mesh) { _mesh = mesh; }

    public int Count => _mesh.N.Count;
    public Vector3f this[int index] => _mesh.N[index];

    public int Add(Vector3d normal)
    {
      _mesh.N.Add(new Vector3f((float)normal.X, (float)normal.Y, (float)normal.Z));
      return _mesh.N.Count - 1;
    }

    public bool SetNormal(int index, Vector3d normal)
    {
      if (index < 0 || index >= _mesh.N.Count) return false;
      _mesh.N[index] = new Vector3f((float)normal.X, (float)normal.Y, (float)normal.Z);
      return true;
    }

    public void Clear() => _mesh.N.Clear();

    /// <summary>One unit normal per vertex: the area-weighted sum of the normals of its faces.</summary>
    public bool ComputeNormals()
    {
      if (_mesh.F.Count == 0) return false;
      var sums = new Vector3d[_mesh.V.Count];
      foreach (var f in _mesh.F)
      {
        Point3d a = _mesh.V[f.A], b = _mesh.V[f.B], c = _mesh.V[f.C], d = _mesh.V[f.D];
        // Twice the area, along the face normal (for a quad: the cross product of its diagonals).
        var n = f.IsTriangle ? Vector3d.CrossProduct(b - a, c - a) : Vector3d.CrossProduct(c - a, d - b);
        foreach (var i in f.Indices) sums[i] = sums[i] + n;
      }
      _mesh.N = sums.Select(s => { s.Unitize(); return new Vector3f((float)s.X, (float)s.Y, (float)s.Z); }).ToList();
      return true;
    }
  }

  public class MeshTextureCoordinateList
  {
    private readonly Mesh _mesh;
    internal MeshTextureCoordinateList(Mesh mesh) { _mesh = mesh; }

    public int Count => _mesh.T.Count;
    public Point2f this[int index] => _mesh.T[index];

    public int Add(double s, double t)
    {
      _mesh.T.Add(new Point2f((float)s, (float)t));
      return _mesh.T.Count - 1;
    }

    public bool SetTextureCoordinate(int index, Point2f tc)
    {
      if (index < 0 || index >= _mesh.T.Count) return false;
      _mesh.T[index] = tc;
      return true;
    }
  }

  public class MeshVertexColorList
  {
    private readonly Mesh _mesh;
    internal MeshVertexColorList(Mesh mesh) { _mesh = mesh; }

    public int Count => _mesh.C.Count;
    public Color this[int index] => _mesh.C[index];

    public int Add(Color color)
    {
      _mesh.C.Add(color);
      return _mesh.C.Count - 1;
    }

    public void Clear() => _mesh.C.Clear();
  }

  /// <summary>Vertices at identical locations share one topology vertex; built from the current faces.</summary>
  public class MeshTopologyVertexList
  {
    private readonly int[] _topologyIndex;
    private readonly List<int>[] _faces;

    internal MeshTopologyVertexList(Mesh mesh)
    {
      var byLocation = new Dictionary<(float, float, float), int>();
      _topologyIndex = mesh.V.Select(p =>
      {
        if (!byLocation.TryGetValue((p.X, p.Y, p.Z), out var t)) byLocation[(p.X, p.Y, p.Z)] = t = byLocation.Count;
        return t;
      }).ToArray();
      _faces = Enumerable.Range(0, byLocation.Count).Select(_ => new List<int>()).ToArray();
      for (int f = 0; f < mesh.F.Count; f++)
        foreach (var t in mesh.F[f].Indices.Select(i => _topologyIndex[i]).Distinct())
          _faces[t].Add(f);
    }

    public int Count => _faces.Length;
    public int TopologyVertexIndex(int vertexIndex) => _topologyIndex[vertexIndex];
    public int[] ConnectedFaces(int topologyVertexIndex) => _faces[topologyVertexIndex].ToArray();
  }
}
