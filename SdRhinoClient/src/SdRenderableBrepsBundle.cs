/*
 * Holds a set of Breps for Rhino viewport drawing, giving their combined bounding box and drawing
 * their wires, their shaded faces, or both. Render fetches the colour and display material once
 * per call, then applies the DrawWires and ShadeSolids flags to each Brep on its own.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableBrepsBundle : SdRhinoRenderableBundle<Brep>
    {
        public SdRenderableBrepsBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderableBrepsBundle(IoType type, Guid guid, IEnumerable<Brep> collection) :
            base(type, guid, collection)
        {
        }

        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Brep geo in Collection)
            {
                // Passing false asks for the fast estimate instead of an accurate box, so the
                // union can be looser than the Breps themselves; with no Breps the result is
                // BoundingBox.Empty.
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
                var displayMaterial = GraphicHelper.GetDisplayMaterial(Graphic);

                foreach (Brep geo in Collection)
                {
                    // Both flags can be on at once, which gives wires drawn together with shading.
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawBrepWires(geo, diffuse);
                    if (Graphic.ShadeSolids)
                        drawArgs.Display.DrawBrepShaded(geo, displayMaterial);
                }
            }
        }
    }
}
