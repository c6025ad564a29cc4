// Stands in for RhinoCommon: the common base of geometry classes (Rhino.Runtime, Rhino.Geometry),
// the user dictionary (Rhino.Collections) and the geometry kinds (Rhino.DocObjects.ObjectType).
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.DocObjects;

namespace Rhino.Runtime
{
  public abstract class CommonObject
  {
    private ArchivableDictionary _userDictionary;

    /// <summary>Created on first read; Duplicate copies it.</summary>
    public ArchivableDictionary UserDictionary => _userDictionary ?? (_userDictionary = new ArchivableDictionary());

    /// <summary>The geometry as JSON (the stand-in's own encoding, see GeometryJson); the options are not read.</summary>
    public string ToJSON(FileIO.SerializationOptions options) => GeometryJson.Write(this).ToString(Newtonsoft.Json.Formatting.None);

    public static CommonObject FromJSON(string json) => GeometryJson.Read(Newtonsoft.Json.Linq.JToken.Parse(json));

    internal void CopyUserDictionary(CommonObject source) =>
      _userDictionary = source._userDictionary == null ? null : new ArchivableDictionary(source._userDictionary);
  }
}

namespace Rhino.Collections
{
  /// <summary>String keys; each value comes back with the runtime type it was stored with.</summary>
  public class ArchivableDictionary
  {
    private readonly Dictionary<string, object> _items;

    public ArchivableDictionary() { _items = new Dictionary<string, object>(); }
    internal ArchivableDictionary(ArchivableDictionary source) { _items = new Dictionary<string, object>(source._items); }

    public IEnumerable<string> Keys => _items.Keys.ToList();
    public object this[string key] => _items[key];
    public bool Set(string key, string value) { _items[key] = value; return true; }
  }
}

namespace Rhino.DocObjects
{
  [System.Flags]
  public enum ObjectType : uint
  {
    None = 0, Point = 1, PointSet = 2, Curve = 4, Surface = 8, Brep = 16, Mesh = 32,
    Annotation = 512, InstanceReference = 4096, TextDot = 8192, Hatch = 65536, SubD = 262144,
    Extrusion = 1073741824,
  }
}

namespace Rhino.Geometry
{
  public enum MeshType { Default = 0, Render = 1, Analysis = 2, Preview = 3, Any = 4 }

  public enum CurveEnd { None = 0, Start = 1, End = 2, Both = 3 }

  /// <summary>Only passed between the document's meshing calls; the stand-in meshes one way.</summary>
  public class MeshingParameters { }

  /// <summary>Only type-tested by the callers.</summary>
  public class Matrix
  {
    private Matrix() { }
  }

  /// <summary>
  /// Geometry in the document. Duplicate is a deep copy of the same class; Transform moves every
  /// defining point in place; GetBoundingBox(false) is the box of the defining points.
  /// </summary>
  public abstract class GeometryBase : Runtime.CommonObject
  {
    public abstract ObjectType ObjectType { get; }

    public GeometryBase Duplicate()
    {
      var copy = DuplicateGeometry();
      copy.CopyUserDictionary(this);
      return copy;
    }

    public bool Transform(Transform xform)
    {
      ApplyTransform(xform);
      return true;
    }

    public BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(DefiningPoints());

    /// <summary>The box of the transformed copy (not the transformed box).</summary>
    public BoundingBox GetBoundingBox(Transform xform)
    {
      var copy = DuplicateGeometry();
      copy.ApplyTransform(xform);
      return copy.GetBoundingBox(false);
    }

    internal abstract GeometryBase DuplicateGeometry();
    internal abstract void ApplyTransform(Transform xform);
    internal abstract IEnumerable<Point3d> DefiningPoints();
  }

  public class Point : GeometryBase
  {
    public Point(Point3d location) { Location = location; }

    public Point3d Location { get; set; }
    public override ObjectType ObjectType => ObjectType.Point;

    internal override GeometryBase DuplicateGeometry() => new Point(Location);
    internal override void ApplyTransform(Transform xform) { var p = Location; p.Transform(xform); Location = p; }
    internal override IEnumerable<Point3d> DefiningPoints() { yield return Location; }
  }

  /// <summary>Only held and type-tested by the callers; the stand-in keeps its control net as a mesh.</summary>
  public class SubD : GeometryBase
  {
    internal SubD(Mesh controlNet) { ControlNet = controlNet; }

    internal Mesh ControlNet { get; }
    public override ObjectType ObjectType => ObjectType.SubD;

    internal override GeometryBase DuplicateGeometry() => new SubD(ControlNet.DuplicateMesh());
    internal override void ApplyTransform(Transform xform) => ControlNet.ApplyTransform(xform);
    internal override IEnumerable<Point3d> DefiningPoints() => ControlNet.DefiningPoints();
  }
}
