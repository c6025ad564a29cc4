/*
 * Holds a set of circles for Rhino viewport drawing, giving their combined bounding box and
 * drawing them as wires. Render does nothing unless it gets DrawEventArgs.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableCirclesBundle : SdRhinoRenderableBundle<Circle>
    {
        public SdRenderableCirclesBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderableCirclesBundle(IoType type, Guid guid, IEnumerable<Circle> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// The union starts from BoundingBox.Empty, so a set with no circles returns it unchanged.
        /// </summary>
        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Circle geo in Collection)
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
                foreach (Circle geo in Collection)
                {
                    // Circles are only ever drawn as wires, so turning DrawWires off hides them
                    // entirely.
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawCircle(geo, diffuse);
                }
            }
        }
    }
}
