// Stands in for the host's file import and export: the one format the RhinoCommon stand-in reads
// and writes, Wavefront OBJ text (meshes with normals, texture coordinates and vertex colours).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Rhino.Geometry;

namespace Rhino
{
  internal static class ObjFile
  {
    private static string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);

    /// <summary>One "o" group per object, holding all its meshes.</summary>
    internal static void Write(string path, IEnumerable<Tuple<string, Mesh[]>> objects)
    {
      int offsetV = 1, offsetT = 1, offsetN = 1, count = 0;
      using (var w = new StreamWriter(path))
        foreach (var obj in objects)
        {
          w.WriteLine("o " + (string.IsNullOrEmpty(obj.Item1) ? "object" + ++count : obj.Item1));
          foreach (var m in obj.Item2)
          {
            bool hasT = m.T.Count == m.V.Count, hasN = m.N.Count == m.V.Count, hasC = m.C.Count == m.V.Count;
            for (int i = 0; i < m.V.Count; i++)
              w.WriteLine($"v {F(m.V[i].X)} {F(m.V[i].Y)} {F(m.V[i].Z)}" + (hasC ? $" {m.C[i].R} {m.C[i].G} {m.C[i].B}" : ""));
            if (hasT) m.T.ForEach(t => w.WriteLine($"vt {F(t.X)} {F(t.Y)}"));
            if (hasN) m.N.ForEach(n => w.WriteLine($"vn {F(n.X)} {F(n.Y)} {F(n.Z)}"));
            foreach (var f in m.F)
              w.WriteLine("f " + string.Join(" ", f.Indices.Select(i =>
                $"{i + offsetV}" + (hasT || hasN ? "/" + (hasT ? $"{i + offsetT}" : "") : "") + (hasN ? $"/{i + offsetN}" : ""))));
            offsetV += m.V.Count;
            if (hasT) offsetT += m.V.Count;
            if (hasN) offsetN += m.V.Count;
          }
        }
    }

    /// <summary>One mesh per "o" or "g" group (faces before any group form one unnamed mesh).</summary>
    internal static List<Tuple<string, Mesh>> Read(string path)
    {
      var v = new List<double[]>();
      var vt = new List<double[]>();
      var vn = new List<double[]>();
      var result = new List<Tuple<string, Mesh>>();
      Mesh mesh = null;
      Dictionary<string, int> corners = null;
      string name = null;
      foreach (var raw in File.ReadLines(path))
      {
        var parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) continue;
        Func<int, double[]> numbers = skip => parts.Skip(skip).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        switch (parts[0])
        {
          case "v": v.Add(numbers(1)); break;
          case "vt": vt.Add(numbers(1)); break;
          case "vn": vn.Add(numbers(1)); break;
          case "o":
          case "g":
            name = string.Join(" ", parts.Skip(1));
            mesh = null;
            break;
          case "f":
            if (mesh == null)
            {
              mesh = new Mesh();
              corners = new Dictionary<string, int>();
              result.Add(Tuple.Create(name, mesh));
            }
            var m = mesh;
            var idx = parts.Skip(1).Select(corner =>
            {
              if (corners.TryGetValue(corner, out var known)) return known;
              var refs = corner.Split('/');
              Func<int, List<double[]>, double[]> at = (k, list) =>
              {
                if (refs.Length <= k || refs[k].Length == 0) return null;
                var i = int.Parse(refs[k], CultureInfo.InvariantCulture);
                return list[i > 0 ? i - 1 : list.Count + i];
              };
              var p = at(0, v);
              m.Vertices.Add(new Point3d(p[0], p[1], p[2]));
              if (p.Length >= 6) m.VertexColors.Add(Color.FromArgb((int)p[3], (int)p[4], (int)p[5]));
              var t = at(1, vt);
              if (t != null) m.TextureCoordinates.Add(t[0], t[1]);
              var n = at(2, vn);
              if (n != null) m.Normals.Add(new Vector3d(n[0], n[1], n[2]));
              return corners[corner] = m.Vertices.Count - 1;
            }).ToArray();
            if (idx.Length == 3) m.Faces.AddFace(idx[0], idx[1], idx[2]);
            else if (idx.Length == 4) m.Faces.AddFace(idx[0], idx[1], idx[2], idx[3]);
            break;
        }
      }
      foreach (var named in result)
      {
        var m = named.Item2;
        if (m.N.Count != m.V.Count) m.N.Clear();
        if (m.T.Count != m.V.Count) m.T.Clear();
        if (m.C.Count != m.V.Count) m.C.Clear();
      }
      return result;
    }
  }
}
