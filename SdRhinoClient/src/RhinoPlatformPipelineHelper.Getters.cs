using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;

namespace SdRhinoClient
{
  /// <summary>
  /// The interactive getters: each asks the user once and returns the exact type that Cast&lt;T&gt;
  /// unboxes, with the get's result.
  /// </summary>
  public partial class RhinoPlatformPipelineHelper
  {
    private delegate Result RhinoGetter<TValue>(out TValue value);

    private static TValue Ask<TValue>(RhinoGetter<TValue> get, out Result result)
    {
      result = get(out TValue value);
      return value;
    }

    private Box GetBox(out Result result) => Ask<Box>(RhinoGet.GetBox, out result);

    private Plane GetPlane(out Result result) => Ask<Plane>(RhinoGet.GetPlane, out result);

    private Circle GetCircle(out Result result) => Ask<Circle>(RhinoGet.GetCircle, out result);

    private Line GetOneLine(out Result result) => Ask<Line>(RhinoGet.GetLine, out result);

    /// <summary>
    /// The four corners are picked in order around the rectangle; the first is its origin.
    /// </summary>
    private Rectangle3d GetRectangle(out Result result)
    {
      var corners = Ask<Point3d[]>(RhinoGet.GetRectangle, out result);
      if (result != Result.Success)
        return default(Rectangle3d);
      return new Rectangle3d(new Plane(corners[0], corners[1] - corners[0], corners[3] - corners[0]), corners[0], corners[2]);
    }

    /// <summary>
    /// Picks the tail, then the tip; the result is the tip's get.
    /// </summary>
    private Vector3d GetVector(out Result result)
    {
      result = RhinoGet.GetPoint("Pick vector start", false, out Point3d tail);
      if (result != Result.Success)
        return default(Vector3d);
      result = RhinoGet.GetPoint("Pick vector end", false, out Point3d tip);
      return tip - tail;
    }
  }
}
