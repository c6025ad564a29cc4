// Stands in for RhinoCommon (Rhino.DocObjects.Tables): the document's object, layer, material,
// block definition and view tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
  /// <summary>The top-level objects, each with its id and a selected flag.</summary>
  public class ObjectTable : IEnumerable<RhinoObject>
  {
    private readonly RhinoDoc _doc;
    private readonly List<RhinoObject> _objects = new List<RhinoObject>();

    internal ObjectTable(RhinoDoc doc) { _doc = doc; }

    public RhinoObject Find(Guid objectId) => _objects.FirstOrDefault(o => o.Id == objectId);

    public int Select(IEnumerable<Guid> objectIds)
    {
      var objects = objectIds.Select(Find).Where(o => o != null).ToList();
      objects.ForEach(o => o.IsSelected = true);
      return objects.Count;
    }

    public int UnselectAll()
    {
      var selected = _objects.Where(o => o.IsSelected).ToList();
      selected.ForEach(o => o.IsSelected = false);
      return selected.Count;
    }

    public int Delete(IEnumerable<Guid> objectIds, bool quiet) =>
      objectIds.Distinct().ToList().Sum(id => _objects.RemoveAll(o => o.Id == id));

    /// <summary>Adds a copy of the geometry (a surface as a one-face brep); null attributes mean the defaults.</summary>
    public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
    {
      var copy = geometry is Surface surface && !(geometry is Extrusion) ? Brep.CreateFromSurface(surface) : geometry.Duplicate();
      var obj = RhinoObject.Create(_doc, copy, (attributes ?? new ObjectAttributes()).Duplicate());
      _objects.Add(obj);
      return obj.Id;
    }

    public Guid AddPoint(Point3d point, ObjectAttributes attributes) => Add(new Point(point), attributes);
    public Guid AddCurve(Curve curve, ObjectAttributes attributes) => Add(curve, attributes);
    public Guid AddBrep(Brep brep, ObjectAttributes attributes) => Add(brep, attributes);
    public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh, attributes);
    public Guid AddLine(Line line, ObjectAttributes attributes) => Add(new LineCurve(line), attributes);
    public Guid AddPolyline(IEnumerable<Point3d> points, ObjectAttributes attributes) => Add(new PolylineCurve(points), attributes);
    public Guid AddCircle(Circle circle, ObjectAttributes attributes) => Add(circle.ToNurbsCurve(), attributes);
    public Guid AddArc(Arc arc, ObjectAttributes attributes) => Add(arc.ToNurbsCurve(), attributes);
    public Guid AddBox(Box box, ObjectAttributes attributes) => Add(box.ToBrep(), attributes);

    /// <summary>Places the block definition at that index.</summary>
    public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform) =>
      Add(new InstanceReferenceGeometry(_doc.InstanceDefinitions[instanceDefinitionIndex].Id, instanceXform), null);

    public IEnumerator<RhinoObject> GetEnumerator() => _objects.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>A new document holds one default layer at index 0, which new objects use.</summary>
  public class LayerTable
  {
    private readonly List<Layer> _layers = new List<Layer>();

    public int Count => _layers.Count;
    public Layer this[int index] => _layers[index];
    /// <summary>
    /// Always appends and returns the new index, with no check on the layer's name. RhinoCommon
    /// instead returns -1 when the name is invalid or is already used by a layer with the same
    /// parent.
    /// </summary>
    public int Add(Layer layer) { _layers.Add(layer); return _layers.Count - 1; }
    public int FindByFullPath(string layerPath, int notFoundReturnValue)
    {
      var index = _layers.FindIndex(l => l.FullPath == layerPath);
      return index < 0 ? notFoundReturnValue : index;
    }
  }

  public class MaterialTable
  {
    private readonly List<Material> _materials = new List<Material>();

    public int Count => _materials.Count;
    public Material this[int index] => _materials[index];
    public int Add(Material material) { _materials.Add(material); return _materials.Count - 1; }
  }

  public class InstanceDefinitionTable : IEnumerable<InstanceDefinition>
  {
    private readonly RhinoDoc _doc;
    private readonly List<InstanceDefinition> _definitions = new List<InstanceDefinition>();

    internal InstanceDefinitionTable(RhinoDoc doc) { _doc = doc; }

    public InstanceDefinition this[int index] => _definitions[index];

    /// <summary>
    /// A definition owning copies of the geometry, moved so that basePoint is its origin; an
    /// InstanceReferenceGeometry member places another definition. Returns its index.
    /// </summary>
    public int Add(string name, string description, Point3d basePoint, IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes)
    {
      var toOrigin = Transform.Identity;
      toOrigin.M03 = -basePoint.X; toOrigin.M13 = -basePoint.Y; toOrigin.M23 = -basePoint.Z;
      var attrs = (attributes ?? Enumerable.Empty<ObjectAttributes>()).ToList();
      var members = geometry.Select((g, i) =>
      {
        var copy = g.Duplicate();
        copy.Transform(toOrigin);
        return RhinoObject.Create(_doc, copy, (i < attrs.Count && attrs[i] != null ? attrs[i] : new ObjectAttributes()).Duplicate());
      }).ToList();
      // Any name is accepted here, even one already in the table. RhinoCommon's Add returns -1
      // when the name is already in use.
      _definitions.Add(new InstanceDefinition(name, members));
      return _definitions.Count - 1;
    }

    public IEnumerator<InstanceDefinition> GetEnumerator() => _definitions.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>The document's views: one, which is the active view.</summary>
  public class ViewTable : IEnumerable<RhinoView>
  {
    private readonly List<RhinoView> _views;

    internal ViewTable(RhinoDoc doc) { _views = new List<RhinoView> { new RhinoView(doc) }; }

    public RhinoView ActiveView => _views.FirstOrDefault();

    /// <summary>While false, view redraws draw nothing.</summary>
    public bool RedrawEnabled { get; set; } = true;

    public IEnumerator<RhinoView> GetEnumerator() => _views.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
