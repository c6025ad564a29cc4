/*
 * Holds a set of curves for Rhino viewport drawing, giving their combined bounding box and drawing
 * them as wires. Render only acts when it gets DrawEventArgs.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableCurvesBundle : SdRhinoRenderableBundle<Curve>
    {
        public SdRenderableCurvesBundle(IoType type, Guid guid) : 
            base(type, guid)
        {
        }
        public SdRenderableCurvesBundle(IoType type, Guid guid, IEnumerable<Curve> collection) :
            base(type, guid, collection)
        {
        }

        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Curve geo in Collection)
            {
                // False requests the fast estimate rather than an accurate box, which can be
                // larger than the curve, for example around control points that lie off the curve.
                _bBox = BoundingBox.Union(_bBox, geo.GetBoundingBox(false));
            }

            return _bBox;
        }

        public override void Render(object args)
        {
            if(args is DrawEventArgs)
            {
                DrawEventArgs drawArgs = (DrawEventArgs)args;

                var diffuse = Graphic.DiffuseColor;
                foreach (Curve geo in Collection)
                {
                    // No shaded form exists for curves, so ShadeSolids has no effect here.
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawCurve(geo, diffuse);
                }
            }
        }
    }
}
