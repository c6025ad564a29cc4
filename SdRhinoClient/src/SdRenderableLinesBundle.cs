/*
 * Holds a set of straight lines for Rhino viewport drawing, giving their combined bounding box and
 * drawing them in the diffuse colour.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableLinesBundle : SdRhinoRenderableBundle<Line>
    {
        public SdRenderableLinesBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderableLinesBundle(IoType type, Guid guid, IEnumerable<Line> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// Each line's box covers its two endpoints; with no lines the result stays
        /// BoundingBox.Empty.
        /// </summary>
        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Line geo in Collection)
            {
                _bBox = BoundingBox.Union(_bBox, geo.BoundingBox);
            }

            return _bBox;
        }

        public override void Render(object args)
        {
            if(args is DrawEventArgs)
            {
                DrawEventArgs drawArgs = (DrawEventArgs)args;

                var diffuse = Graphic.DiffuseColor;
                foreach (Line geo in Collection)
                {
                    // Only the DrawWires flag matters here; if it is off, Render leaves the
                    // viewport unchanged.
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawLine(geo, diffuse);
                }
            }
        }
    }
}
