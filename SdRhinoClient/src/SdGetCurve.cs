/*
 * Extends point picking to collect points for a degree-3 NURBS curve and to preview that curve
 * while the cursor moves. When the cursor comes near the first point, the preview closes the curve
 * and IsPeriodic becomes true. The helper's picking loop reads IsPeriodic to stop.
 */
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.Runtime;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SdRhinoClient
{
  public class SdGetCurve : GetPoint
  {
    public List<Point3d> CollectedPoints { get; set; } = new List<Point3d>();
    public bool IsPeriodic { get; private set; }

    public NurbsCurve GetCurve()
    {
      return Rhino.Geometry.NurbsCurve.Create(IsPeriodic, 3, CollectedPoints);
    }

    protected override void OnDynamicDraw(GetPointDrawEventArgs e)
    {
      base.OnDynamicDraw(e);
      var ptList = (e.Source as SdGetCurve).CollectedPoints.Where(s => true).ToList();
      e.Display.DrawPoints(ptList, Rhino.Display.PointStyle.Asterisk, 3, Color.Black);
      e.Display.DrawPoints(ptList, Rhino.Display.PointStyle.Asterisk, 2, Color.White);
      IsPeriodic = false;
      double snappingDistance = 20;
      if (ptList.Count > 0)
      {
        // The distance is measured in client pixels, so the 20-pixel closing zone stays the same
        // on screen at any zoom.
        if(GetOnScreenDistance(ptList[0], e.CurrentPoint) <= snappingDistance)
          IsPeriodic = true;
        // A closed preview leaves out the cursor point, because it sits on the first point.
        if (!IsPeriodic) ptList.Add(e.CurrentPoint);
        var nc = Rhino.Geometry.NurbsCurve.Create(IsPeriodic, 3, ptList);
        if (nc != null)
          e.Display.DrawCurve(nc, Color.Black, 2);
      }
    }

    public double GetOnScreenDistance(Point3d ptOne, Point3d ptTwo)
    {
      Point2d ssOne = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.WorldToClient(ptOne);
      Point2d ssTwo = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.WorldToClient(ptTwo);
      return ssOne.DistanceTo(ssTwo);
    }

  }
}
