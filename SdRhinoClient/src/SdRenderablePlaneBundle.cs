/*
 * Draws a small axis marker for each plane in a collection by adding geometry to a Rhino
 * CustomDisplay rather than drawing straight through the DrawEventArgs. Display must be assigned
 * before Render or Dispose is called, because both use it directly. The class derives from
 * SdRenderableBundleBase rather than SdRhinoRenderableBundle, so it supplies no bounding box
 * computation.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using System.Drawing;
using TalviRix;
using TalviRix.Models;
using PrivaDor.ViewModels;

namespace SdRhinoClient
{
    public class SdRenderablePlaneBundle : SdRenderableBundleBase<Plane>
    {
        public SdRenderablePlaneBundle(IoType type, Guid guid, IEnumerable<Plane> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// The CustomDisplay that receives the plane markers; Dispose clears it and disposes it.
        /// </summary>
        public CustomDisplay Display { get; set; }

        public override void Render(object args)
        {
            // DrawEventArgs is only used as a gate here; the geometry goes to Display instead.
            if(args is DrawEventArgs)
            {
                var cX = Color.Red;
                var cY = Color.Green;
                var cZ = Color.Blue;
                foreach(var plane in Collection)
                {
                    if (Graphic.DrawWires)
                    {
                        // Add vector
                        Display.AddVector(plane.Origin, plane.XAxis, cX);
                        Display.AddVector(plane.Origin, plane.YAxis, cY);
                        Display.AddVector(plane.Origin, plane.ZAxis, cZ);
                        
                        // Each of these segments starts at the plane origin and runs 0.25 along
                        // one axis. They are not drawn themselves; their end points anchor the
                        // offset strokes below.
                        Line lX = new Line(plane.Origin, plane.XAxis, 0.25);
                        Line lY = new Line(plane.Origin, plane.YAxis, 0.25);
                        Line lZ = new Line(plane.Origin, plane.ZAxis, 0.25);

                        // Each stroke starts at the tip of one axis segment and runs 0.25 along
                        // another axis. For the world XY plane, lX ends at (0.25,0,0), so
                        // lX_YDouble runs from (0.25,0,0) to (0.25,0.25,0).
                        Line lX_YDouble = new Line(lX.To, plane.YAxis, 0.25);
                        Line lZ_YDouble = new Line(lZ.To, plane.YAxis, 0.25);
                        Line lY_XDouble = new Line(lY.To, plane.XAxis, 0.25);
                        Line lZ_XDouble = new Line(lZ.To, plane.XAxis, 0.25);
                        Line lX_ZDouble = new Line(lX.To, plane.ZAxis, 0.25);
                        Line lY_ZDouble = new Line(lY.To, plane.ZAxis, 0.25);

                        Display.AddLine(lX_YDouble, cX);
                        Display.AddLine(lZ_YDouble, cY);
                        Display.AddLine(lY_XDouble, cX);
                        Display.AddLine(lZ_XDouble, cZ);
                        Display.AddLine(lX_ZDouble, cZ);
                        Display.AddLine(lY_ZDouble, cY);
                    }
                }
            }
        }

        public override void Dispose()
        {
            // The added vectors and lines are cleared before the display itself is released.
            Display.Clear();
            Display.Dispose();
        }
    }
}
