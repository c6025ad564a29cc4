// Stands in for RhinoCommon (Rhino.Display): conduits, views and a display pipeline that records
// what it is asked to draw (nothing is rasterised).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Display
{
  public enum PointStyle { Simple = 0, ControlPoint = 1, ActivePoint = 2, X = 3, Asterisk = 12 }

  /// <summary>Drawn into every view's frames while enabled.</summary>
  public class DisplayConduit
  {
    private static readonly List<DisplayConduit> EnabledConduits = new List<DisplayConduit>();

    public bool Enabled
    {
      get => EnabledConduits.Contains(this);
      set
      {
        EnabledConduits.Remove(this);
        if (value) EnabledConduits.Add(this);
      }
    }

    protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
    protected virtual void PreDrawObjects(DrawEventArgs e) { }

    /// <summary>One frame: every enabled conduit's CalculateBoundingBox, then its PreDrawObjects.</summary>
    internal static void DrawFrame(DisplayPipeline pipeline, CalculateBoundingBoxEventArgs bounds)
    {
      var conduits = EnabledConduits.ToList();
      conduits.ForEach(c => c.CalculateBoundingBox(bounds));
      conduits.ForEach(c => c.PreDrawObjects(new DrawEventArgs(pipeline)));
    }
  }

  public class DrawEventArgs : EventArgs
  {
    internal DrawEventArgs(DisplayPipeline display) { Display = display; }
    public DisplayPipeline Display { get; }
  }

  public class CalculateBoundingBoxEventArgs : DrawEventArgs
  {
    internal CalculateBoundingBoxEventArgs(DisplayPipeline display) : base(display) { }

    /// <summary>The union of the included boxes.</summary>
    public BoundingBox BoundingBox { get; private set; } = BoundingBox.Empty;
    public void IncludeBoundingBox(BoundingBox box) => BoundingBox = BoundingBox.Union(BoundingBox, box);
  }

  public class DisplayPipeline
  {
    /// <summary>Stand-in: every draw call in order, as the method name and its arguments (point lists copied).</summary>
    public List<Tuple<string, object[]>> Calls { get; } = new List<Tuple<string, object[]>>();

    private void Record(string method, params object[] args) => Calls.Add(Tuple.Create(method, args));

    public void DrawArc(Arc arc, Color color) => Record(nameof(DrawArc), arc, color);
    public void DrawBox(Box box, Color color) => Record(nameof(DrawBox), box, color);
    public void DrawBrepShaded(Brep brep, DisplayMaterial material) => Record(nameof(DrawBrepShaded), brep, material);
    public void DrawBrepWires(Brep brep, Color color) => Record(nameof(DrawBrepWires), brep, color);
    public void DrawCircle(Circle circle, Color color) => Record(nameof(DrawCircle), circle, color);
    public void DrawCurve(Curve curve, Color color) => Record(nameof(DrawCurve), curve, color);
    public void DrawCurve(Curve curve, Color color, int thickness) => Record(nameof(DrawCurve), curve, color, thickness);
    public void DrawLine(Line line, Color color) => Record(nameof(DrawLine), line, color);
    public void DrawMeshFalseColors(Mesh mesh) => Record(nameof(DrawMeshFalseColors), mesh);
    public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) => Record(nameof(DrawMeshShaded), mesh, material);
    public void DrawMeshWires(Mesh mesh, Color color) => Record(nameof(DrawMeshWires), mesh, color);
    public void DrawPolyline(IEnumerable<Point3d> polyline, Color color) => Record(nameof(DrawPolyline), polyline.ToList(), color);
    public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, int radius, Color color) =>
      Record(nameof(DrawPoints), points.ToList(), style, radius, color);
  }

  public class DisplayMaterial
  {
    /// <summary>The diffuse colour with the defaults for the rest (white specular, black ambient and emission).</summary>
    public DisplayMaterial(Color diffuse) : this(diffuse, Color.White, Color.Black, Color.Black, 0, 0) { }

    public DisplayMaterial(Color diffuse, Color specular, Color ambient, Color emission, double shine, double transparency)
    {
      Diffuse = diffuse; Specular = specular; Ambient = ambient; Emission = emission; Shine = shine; Transparency = transparency;
    }

    public DisplayMaterial(DocObjects.Material material)
      : this(material.DiffuseColor, material.SpecularColor, material.AmbientColor, material.EmissionColor, material.Shine, material.Transparency) { }

    public Color Diffuse { get; set; }
    public Color Specular { get; set; }
    public Color Ambient { get; set; }
    public Color Emission { get; set; }
    public double Shine { get; set; }
    public double Transparency { get; set; }
  }

  /// <summary>Keeps the added vectors and lines until Clear; Dispose disables it.</summary>
  public class CustomDisplay : IDisposable
  {
    public CustomDisplay(bool enable) { Enabled = enable; }

    public bool Enabled { get; set; }

    /// <summary>Stand-in: what is shown, in order, as the method name and its arguments.</summary>
    public List<Tuple<string, object[]>> Items { get; } = new List<Tuple<string, object[]>>();

    public void AddVector(Point3d anchor, Vector3d span, Color color) => Items.Add(Tuple.Create(nameof(AddVector), new object[] { anchor, span, color }));
    public void AddLine(Line line, Color color) => Items.Add(Tuple.Create(nameof(AddLine), new object[] { line, color }));
    public void Clear() => Items.Clear();
    public void Dispose() => Enabled = false;
  }

  public class RhinoView
  {
    private readonly RhinoDoc _doc;

    internal RhinoView(RhinoDoc doc) { _doc = doc; }

    public RhinoViewport ActiveViewport { get; } = new RhinoViewport();

    /// <summary>Stand-in: what the last frame Redraw drew and bounded.</summary>
    public DisplayPipeline LastFrame { get; private set; }
    public BoundingBox LastFrameBoundingBox { get; private set; } = BoundingBox.Empty;

    /// <summary>Draws one frame through the enabled conduits (nothing while the document's redraw is off).</summary>
    public void Redraw()
    {
      if (!_doc.Views.RedrawEnabled) return;
      var pipeline = new DisplayPipeline();
      var bounds = new CalculateBoundingBoxEventArgs(pipeline);
      DisplayConduit.DrawFrame(pipeline, bounds);
      LastFrame = pipeline;
      LastFrameBoundingBox = bounds.BoundingBox;
    }
  }

  /// <summary>A fixed top view: 10 pixels per unit, the world origin at pixel (400, 300), y up.</summary>
  public class RhinoViewport
  {
    internal RhinoViewport() { }

    public Point2d WorldToClient(Point3d worldPoint) => new Point2d(400 + 10 * worldPoint.X, 300 - 10 * worldPoint.Y);
  }
}
