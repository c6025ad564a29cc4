/*
 * Holds a set of boxes for Rhino viewport drawing, giving their combined bounding box and drawing
 * each box as wires, as a shaded solid, or both. Render reads the colour and display material
 * once, then checks the two Graphic flags separately for every box.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableBoxesBundle : SdRhinoRenderableBundle<Box>
    {
        public SdRenderableBoxesBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderableBoxesBundle(IoType type, Guid guid, IEnumerable<Box> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// With no boxes the result stays BoundingBox.Empty.
        /// </summary>
        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Box geo in Collection)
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
                // The material is built once per Render call and shared by every box.
                var displayMaterial = GraphicHelper.GetDisplayMaterial(Graphic);

                foreach (Box geo in Collection)
                {
                    if (Graphic.DrawWires)
                        drawArgs.Display.DrawBox(geo, diffuse);
                    // The shaded pass converts each box to a Brep on every draw, because shading
                    // goes through DrawBrepShaded.
                    if (Graphic.ShadeSolids)
                        drawArgs.Display.DrawBrepShaded(geo.ToBrep(), displayMaterial);
                }
            }
        }
    }
}
