/*
 * Holds surfaces as Breps and unions their fast boxes into one extent. On each DrawEventArgs it
 * draws each Brep's wires in the diffuse colour and its shaded faces with a display material built
 * from the graphic. The code is the same as the Brep bundle's, so the two differ only by their
 * class.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableSurfacesBundle : SdRhinoRenderableBundle<Brep>
    {
        public SdRenderableSurfacesBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderableSurfacesBundle(IoType type, Guid guid, IEnumerable<Brep> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// Same as the Brep bundle: fast, possibly looser boxes, and an invalid box when empty.
        /// </summary>
        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Brep geo in Collection)
            {
                _bBox = BoundingBox.Union(_bBox, geo.GetBoundingBox(false));
            }

            return _bBox;
        }

        public override void Render(object args)
        {
            // Any other args, including null, fail the type test and draw nothing.
            if(args is DrawEventArgs)
            {
                DrawEventArgs drawArgs = (DrawEventArgs)args;

                var diffuse = Graphic.DiffuseColor;
                // One material per frame, shared by every surface.
                var displayMaterial = GraphicHelper.GetDisplayMaterial(Graphic);

                foreach (Brep geo in Collection)
                {
                    // Wires are drawn before shading, and each flag is tested on its own, so
                    // either, both or neither may appear.
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawBrepWires(geo, diffuse);
                    if (Graphic.ShadeSolids)
                        drawArgs.Display.DrawBrepShaded(geo, displayMaterial);
                }
            }
        }
    }
}
