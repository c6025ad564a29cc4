// Stands in for RhinoCommon (Rhino.DocObjects): document objects, blocks, attributes, layers,
// materials and object references.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
  public enum ObjectColorSource { ColorFromLayer = 0, ColorFromObject = 1, ColorFromMaterial = 2, ColorFromParent = 3 }

  public enum ObjectMaterialSource { MaterialFromLayer = 0, MaterialFromObject = 1, MaterialFromParent = 3 }

  /// <summary>One geometry with its id, attributes and owning document.</summary>
  public class RhinoObject
  {
    private Mesh[] _renderMeshes = new Mesh[0];

    internal RhinoObject(RhinoDoc document, GeometryBase geometry, ObjectAttributes attributes)
    {
      Document = document; Geometry = geometry; Attributes = attributes;
    }

    internal static RhinoObject Create(RhinoDoc document, GeometryBase geometry, ObjectAttributes attributes) =>
      geometry is Mesh mesh ? new MeshObject(document, mesh, attributes)
      : geometry is InstanceReferenceGeometry reference ? new InstanceObject(document, reference, attributes)
      : new RhinoObject(document, geometry, attributes);

    public Guid Id { get; } = Guid.NewGuid();
    public string Name => Attributes.Name;
    public ObjectAttributes Attributes { get; }
    public GeometryBase Geometry { get; }
    public RhinoDoc Document { get; }
    internal bool IsSelected { get; set; }

    /// <summary>The geometry's kind; a brep of one face is a surface object.</summary>
    public virtual ObjectType ObjectType =>
      Geometry is Brep brep && brep.IsSurface ? ObjectType.Surface : Geometry.ObjectType;

    /// <summary>The attributes' material, else the layer's, else a default (white) material.</summary>
    public Material GetMaterial(bool frontMaterial)
    {
      var index = Attributes.MaterialSource == ObjectMaterialSource.MaterialFromObject ? Attributes.MaterialIndex
        : Attributes.LayerIndex >= 0 && Attributes.LayerIndex < Document.Layers.Count ? Document.Layers[Attributes.LayerIndex].RenderMaterialIndex : -1;
      return index >= 0 && index < Document.Materials.Count ? Document.Materials[index] : new Material();
    }

    /// <summary>Breps, surfaces, extrusions and SubDs (and meshes); not curves or points.</summary>
    public bool IsMeshable(MeshType meshType) => MeshForms().Length > 0;

    /// <summary>The number of render meshes made so far by CreateMeshes.</summary>
    public virtual int MeshCount(MeshType meshType) => _renderMeshes.Length;

    public MeshingParameters GetRenderMeshParameters() => new MeshingParameters();

    /// <summary>Makes the render meshes: one per brep face.</summary>
    public int CreateMeshes(MeshType meshType, MeshingParameters parameters, bool ignoreCustomParameters)
    {
      _renderMeshes = MeshForms();
      return _renderMeshes.Length;
    }

    /// <summary>Copies of the render meshes.</summary>
    public virtual Mesh[] GetMeshes(MeshType meshType) => _renderMeshes.Select(m => m.DuplicateMesh()).ToArray();

    internal Mesh[] MeshForms()
    {
      switch (Geometry)
      {
        case Mesh mesh: return new[] { mesh.DuplicateMesh() };
        case Brep brep: return Mesh.CreateFromBrep(brep, null);
        case Extrusion extrusion: return Mesh.CreateFromBrep(extrusion.ToBrep(), null);
        case SubD subD: return new[] { subD.ControlNet.DuplicateMesh() };
        default: return new Mesh[0];
      }
    }

    /// <summary>Scales the object about the origin (unit changes).</summary>
    internal virtual void Scale(double factor) => Geometry.Transform(Rhino.Geometry.Transform.Scale(factor));
  }

  public class MeshObject : RhinoObject
  {
    internal MeshObject(RhinoDoc document, Mesh mesh, ObjectAttributes attributes) : base(document, mesh, attributes) { }

    public Mesh MeshGeometry => (Mesh)Geometry;
    public override int MeshCount(MeshType meshType) => 1;
    public override Mesh[] GetMeshes(MeshType meshType) => new[] { MeshGeometry.DuplicateMesh() };
  }

  /// <summary>A placed block: its definition and the transform that places it.</summary>
  public class InstanceObject : RhinoObject
  {
    internal InstanceObject(RhinoDoc document, InstanceReferenceGeometry reference, ObjectAttributes attributes) : base(document, reference, attributes) { }

    private InstanceReferenceGeometry Reference => (InstanceReferenceGeometry)Geometry;
    public override ObjectType ObjectType => ObjectType.InstanceReference;
    public Transform InstanceXform => Reference.Xform;
    public InstanceDefinition InstanceDefinition => Document.InstanceDefinitions.FirstOrDefault(d => d.Id == Reference.ParentIdefId);

    /// <summary>The definition's members are scaled themselves, so only the placement moves.</summary>
    internal override void Scale(double factor)
    {
      var x = Reference.Xform;
      x.M03 *= factor; x.M13 *= factor; x.M23 *= factor;
      Reference.Xform = x;
    }
  }

  /// <summary>A block definition; it owns its member objects, which are not in the object table.</summary>
  public class InstanceDefinition
  {
    private readonly List<RhinoObject> _objects;

    internal InstanceDefinition(string name, List<RhinoObject> objects) { Name = name; _objects = objects; }

    public Guid Id { get; } = Guid.NewGuid();
    public string Name { get; }
    public RhinoObject[] GetObjects() => _objects.ToArray();
  }

  public class ObjectAttributes
  {
    private NameValueCollection _userStrings = new NameValueCollection(StringComparer.Ordinal);

    public string Name { get; set; }
    public int LayerIndex { get; set; }
    public ObjectColorSource ColorSource { get; set; } = ObjectColorSource.ColorFromLayer;
    public Color ObjectColor { get; set; } = Color.Black;
    public Color PlotColor { get; set; } = Color.Black;
    public double PlotWeight { get; set; }
    public int MaterialIndex { get; set; } = -1;
    public ObjectMaterialSource MaterialSource { get; set; } = ObjectMaterialSource.MaterialFromLayer;

    /// <summary>Null when the key is absent; keys are case-sensitive.</summary>
    public string GetUserString(string key) => _userStrings[key];
    public bool SetUserString(string key, string value) { _userStrings[key] = value; return true; }
    public NameValueCollection GetUserStrings() => new NameValueCollection(_userStrings);

    internal ObjectAttributes Duplicate()
    {
      var copy = (ObjectAttributes)MemberwiseClone();
      copy._userStrings = new NameValueCollection(_userStrings);
      return copy;
    }
  }

  public class Layer
  {
    public string Name { get; set; }
    /// <summary>The stand-in has no nested layers: the full path is the name.</summary>
    public string FullPath => Name;
    public Color Color { get; set; } = Color.Black;
    public int RenderMaterialIndex { get; set; } = -1;
  }

  public class Material
  {
    public string Name { get; set; }
    public Color DiffuseColor { get; set; } = Color.White;
    public Color SpecularColor { get; set; } = Color.White;
    public Color AmbientColor { get; set; } = Color.Black;
    public Color EmissionColor { get; set; } = Color.Black;
    public double Shine { get; set; }
    public double Transparency { get; set; }
  }

  /// <summary>A reference to a document object; each accessor gives its geometry when of that kind, else null.</summary>
  public class ObjRef
  {
    private readonly RhinoObject _object;

    public ObjRef(RhinoObject rhinoObject) { _object = rhinoObject; }

    public RhinoObject Object() => _object;
    public Geometry.Point Point() => _object.Geometry as Geometry.Point;
    public Curve Curve() => _object.Geometry as Curve;
    /// <summary>A surface, or the face of a one-face brep.</summary>
    public Surface Surface() => _object.Geometry is Brep brep ? (brep.IsSurface ? brep.Faces[0] : null) : _object.Geometry as Surface;
    public Brep Brep() => _object.Geometry as Brep;
    public Mesh Mesh() => _object.Geometry as Mesh;
    public SubD SubD() => _object.Geometry as SubD;
  }
}

namespace Rhino.Geometry
{
  /// <summary>A block placement: the definition's id and the placing transform.</summary>
  public class InstanceReferenceGeometry : GeometryBase
  {
    public InstanceReferenceGeometry(Guid instanceDefinitionId, Transform transform) { ParentIdefId = instanceDefinitionId; Xform = transform; }

    public Guid ParentIdefId { get; }
    public Transform Xform { get; internal set; }
    public override DocObjects.ObjectType ObjectType => DocObjects.ObjectType.InstanceReference;

    internal override GeometryBase DuplicateGeometry() => new InstanceReferenceGeometry(ParentIdefId, Xform);
    internal override void ApplyTransform(Transform xform) => Xform = xform * Xform;
    internal override IEnumerable<Point3d> DefiningPoints() => new[] { new Point3d(Xform.M03, Xform.M13, Xform.M23) };
  }
}
