// Stands in for RhinoCommon (Rhino.RhinoDoc): an in-memory document with object, layer, material,
// block and view tables, a unit system and fixed tolerances.
using System;
using System.IO;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
  public class RhinoDoc : IDisposable
  {
    private static uint _lastSerialNumber;

    private RhinoDoc()
    {
      RuntimeSerialNumber = ++_lastSerialNumber;
      Objects = new ObjectTable(this);
      Layers = new LayerTable();
      Layers.Add(new Layer { Name = "Default" });
      Materials = new MaterialTable();
      InstanceDefinitions = new InstanceDefinitionTable(this);
      Views = new ViewTable(this);
    }

    /// <summary>Set by the host (and tests) to the document commands work on.</summary>
    public static RhinoDoc ActiveDoc { get; set; }

    /// <summary>A new empty document; it does not become the active one.</summary>
    public static RhinoDoc CreateHeadless(string templateFileName) => new RhinoDoc();

    public uint RuntimeSerialNumber { get; }
    public ObjectTable Objects { get; }
    public LayerTable Layers { get; }
    public MaterialTable Materials { get; }
    public InstanceDefinitionTable InstanceDefinitions { get; }
    public ViewTable Views { get; }

    public UnitSystem ModelUnitSystem { get; private set; } = UnitSystem.Millimeters;
    public double ModelAbsoluteTolerance => 0.001;
    public double ModelRelativeTolerance => 0.01;
    public double ModelAngleToleranceDegrees => 1;

    /// <summary>Sets the unit system; with scale, the objects are scaled by the ratio of the units.</summary>
    public bool AdjustModelUnitSystem(UnitSystem newUnitSystem, bool scale)
    {
      if (scale)
      {
        var factor = RhinoApp.MetersPerUnit(ModelUnitSystem) / RhinoApp.MetersPerUnit(newUnitSystem);
        foreach (var obj in Objects.Concat(InstanceDefinitions.SelectMany(d => d.GetObjects())))
          obj.Scale(factor);
      }
      ModelUnitSystem = newUnitSystem;
      return true;
    }

    /// <summary>Adds the meshes of an obj file (one object per named group); false for other files.</summary>
    public bool Import(string path)
    {
      if (!File.Exists(path) || !string.Equals(Path.GetExtension(path), ".obj", StringComparison.OrdinalIgnoreCase)) return false;
      foreach (var named in ObjFile.Read(path))
        Objects.AddMesh(named.Item2, new ObjectAttributes { Name = named.Item1 });
      return true;
    }

    public void Dispose()
    {
      if (ActiveDoc == this) ActiveDoc = null;
    }
  }
}
