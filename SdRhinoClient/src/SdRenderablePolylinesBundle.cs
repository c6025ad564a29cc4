/*
 * Keeps a set of polylines, unions their boxes into one extent, and, when given DrawEventArgs with
 * DrawWires on, draws each polyline in the graphic's diffuse colour.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderablePolylinesBundle : SdRhinoRenderableBundle<Polyline>
    {
        public SdRenderablePolylinesBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderablePolylinesBundle(IoType type, Guid guid, IEnumerable<Polyline> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// Starts from an invalid box; an empty collection returns it unchanged.
        /// </summary>
        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Polyline geo in Collection)
            {
                // Union grows the running box to cover both inputs; for example, polylines
                // spanning x 0..2 and x 5..6 give x 0..6.
                _bBox = BoundingBox.Union(_bBox, geo.BoundingBox);
            }

            return _bBox;
        }

        /// <summary>
        /// Polylines are wires only; nothing is drawn when DrawWires is false.
        /// </summary>
        public override void Render(object args)
        {
            if(args is DrawEventArgs)
            {
                DrawEventArgs drawArgs = (DrawEventArgs)args;

                var diffuse = Graphic.DiffuseColor;
                // DrawWires is read for each polyline inside the loop, so when it is off the loop
                // still runs but draws nothing.
                foreach (Polyline geo in Collection)
                {
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawPolyline(geo, diffuse);
                }
            }
        }
    }
}
