/*
 * Holds a set of points for Rhino viewport drawing, giving their bounding box and drawing them all
 * at once as X markers in an opaque version of the diffuse colour.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;
using System.Drawing;

namespace SdRhinoClient
{
    public class SdRenderablePointsBundle : SdRhinoRenderableBundle<Point3d>
    {
        public SdRenderablePointsBundle(IoType type, Guid guid, IEnumerable<Point3d> collection) :
            base(type, guid, collection)
        {
        }

        /// <summary>
        /// Render never uses this, but Dispose does, so it must be set before the bundle is
        /// disposed.
        /// </summary>
        public CustomDisplay Display { get; set; }

        protected override BoundingBox CalculateBoundingBox()
        {
            // A single point, or none, gives BoundingBox.Empty instead of a degenerate box.
            if(Collection.Count > 1)
            {
                return new BoundingBox(Collection);
            }
            return BoundingBox.Empty;
        }

        public override void Render(object args)
        {
            if(args is DrawEventArgs)
            {
                DrawEventArgs drawArgs = (DrawEventArgs)args;

                var diffuse = Graphic.DiffuseColor;
                // The alpha is forced to 255, so a translucent diffuse colour such as alpha 100
                // still draws fully opaque points.
                var adjustedColor = Color.FromArgb(255, diffuse.R, diffuse.G, diffuse.B);

                // The whole collection is drawn in one call using size 5 X markers, and no Graphic
                // flag is checked.
                drawArgs.Display.DrawPoints(Collection, PointStyle.X, 5, adjustedColor);
            }
        }

        public override void Dispose()
        {
            Display.Clear();
            Display.Dispose();
        }
    }
}
