/*
 * Holds a set of arcs for Rhino viewport drawing, giving their combined bounding box and drawing
 * them as wires. CalculateBoundingBox merges each arc's box into an accumulator that starts as
 * BoundingBox.Empty. Render draws only when it is handed DrawEventArgs and the Graphic settings
 * turn wires on.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableArcsBundle : SdRhinoRenderableBundle<Arc>
    {
        public SdRenderableArcsBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderableArcsBundle(IoType type, Guid guid, IEnumerable<Arc> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// With no arcs the loop never runs, so BoundingBox.Empty is returned.
        /// </summary>
        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Arc geo in Collection)
            {
                _bBox = BoundingBox.Union(_bBox, geo.BoundingBox());
            }

            return _bBox;
        }

        public override void Render(object args)
        {
            if(args is DrawEventArgs)
            {
                DrawEventArgs drawArgs = (DrawEventArgs)args;

                var diffuse = Graphic.DiffuseColor;
                foreach (Arc geo in Collection)
                {
                    // Arcs have no shaded form, so if DrawWires is off nothing is drawn.
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawArc(geo, diffuse);
                }
            }
        }
    }
}
