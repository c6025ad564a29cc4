// Stands in for RhinoCommon (Rhino.Input, Rhino.Input.Custom): user input answered from a queue
// of scripted answers that the caller (host or test) fills.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Input
{
  public enum GetResult { NoResult = 0, Cancel = 1, Nothing = 2, Point = 8 }

  public static class RhinoGet
  {
    /// <summary>
    /// Stand-in: the answers to the coming requests for input, in order. An entry is a Result
    /// (the user ended the request that way; nothing is picked) or the picked value: a Point3d,
    /// Polyline, Box, Plane, Circle, Line, Point3d[] corners, a RhinoObject or several, or a
    /// file path. An empty queue answers Cancel; an entry of another kind, Failure.
    /// </summary>
    public static Queue<object> ScriptedAnswers { get; } = new Queue<object>();

    internal static Result Next<T>(out T value)
    {
      value = default(T);
      if (ScriptedAnswers.Count == 0) return Result.Cancel;
      var answer = ScriptedAnswers.Dequeue();
      if (answer is Result result) return result;
      if (!(answer is T picked)) return Result.Failure;
      value = picked;
      return Result.Success;
    }

    /// <summary>The picked document objects of the filter's kinds (any kind for None).</summary>
    private static Result NextObjects(ObjectType filter, out ObjRef[] picked)
    {
      picked = null;
      var result = Next(out object answer);
      if (result != Result.Success) return result;
      var objects = (answer as IEnumerable<RhinoObject> ?? (answer is RhinoObject one ? new[] { one } : null))?
        .Where(o => filter == ObjectType.None || (o.ObjectType & filter) != 0).Select(o => new ObjRef(o)).ToArray();
      if (objects == null) return Result.Failure;
      if (objects.Length == 0) return Result.Nothing;
      picked = objects;
      return Result.Success;
    }

    public static Result GetOneObject(string prompt, bool acceptNothing, ObjectType filter, out ObjRef rhObject)
    {
      var result = NextObjects(filter, out var picked);
      rhObject = picked?[0];
      return result;
    }

    public static Result GetMultipleObjects(string prompt, bool acceptNothing, ObjectType filter, out ObjRef[] rhObjects) =>
      NextObjects(filter, out rhObjects);

    public static Result GetPolyline(out Polyline polyline) => Next(out polyline);
    public static Result GetBox(out Box box) => Next(out box);
    public static Result GetPlane(out Plane plane) => Next(out plane);
    public static Result GetRectangle(out Point3d[] corners) => Next(out corners);
    public static Result GetCircle(out Circle circle) => Next(out circle);
    public static Result GetLine(out Line line) => Next(out line);
    public static Result GetPoint(string prompt, bool acceptNothing, out Point3d point) => Next(out point);
  }
}

namespace Rhino.Input.Custom
{
  /// <summary>Each Get takes the next scripted answer; a point is shown through OnDynamicDraw first.</summary>
  public class GetPoint
  {
    private Result _result = Result.Nothing;
    private Point3d _point;

    public event EventHandler<GetPointDrawEventArgs> DynamicDraw;

    public void SetCommandPrompt(string prompt) { }

    public GetResult Get()
    {
      _result = RhinoGet.Next(out Point3d point);
      if (_result != Result.Success) return _result == Result.Nothing ? GetResult.Nothing : GetResult.Cancel;
      OnDynamicDraw(new GetPointDrawEventArgs(this, point, new DisplayPipeline()));
      _point = point;
      return GetResult.Point;
    }

    public Result CommandResult() => _result;
    public Point3d Point() => _point;

    protected virtual void OnDynamicDraw(GetPointDrawEventArgs e) => DynamicDraw?.Invoke(this, e);
  }

  public class GetPointDrawEventArgs : DrawEventArgs
  {
    internal GetPointDrawEventArgs(GetPoint source, Point3d currentPoint, DisplayPipeline display) : base(display)
    {
      Source = source; CurrentPoint = currentPoint;
    }

    public GetPoint Source { get; }
    public Point3d CurrentPoint { get; }
  }
}
