/*
 * Holds a set of meshes for Rhino viewport drawing, giving their combined fast-estimate bounding
 * box. Render chooses a shading path for each mesh: meshes that carry vertex colours are shaded
 * with those colours, and the rest are shaded with the material built from Graphic. Wires are
 * drawn the same way in both cases.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;
using TalviRix;
using TalviRix.Models;

namespace SdRhinoClient
{
    public class SdRenderableMeshesBundle : SdRhinoRenderableBundle<Mesh>
    {
        public SdRenderableMeshesBundle(IoType type, Guid guid) :
            base(type, guid)
        {
        }
        public SdRenderableMeshesBundle(IoType type, Guid guid, IEnumerable<Mesh> collection) :
            base(type, guid, collection)
        {
        }

        protected override BoundingBox CalculateBoundingBox()
        {
            BoundingBox _bBox = BoundingBox.Empty;
            foreach (Mesh geo in Collection)
            {
                // False gives the quick estimate, not a tight box.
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

                foreach (Mesh geo in Collection)
                {
                    // A null or empty VertexColors list sends the mesh to material shading. Any
                    // colour entries send it to false-colour shading, which uses the per-vertex
                    // colours in place of the display material.
                    if (geo.VertexColors != null && geo.VertexColors.Count > 0)
                    {
                        if (Graphic.ShadeSolids)
                            drawArgs.Display.DrawMeshFalseColors(geo);
                        if (Graphic.DrawWires)
                            drawArgs.Display.DrawMeshWires(geo, diffuse);
                    }
                    else
                    {
                        // The display material is built once before the loop and reused for every
                        // uncoloured mesh.
                        if (Graphic.ShadeSolids)
                            drawArgs.Display.DrawMeshShaded(geo, displayMaterial);
                        if (Graphic.DrawWires)
                            drawArgs.Display.DrawMeshWires(geo, diffuse);
                    }
                }
            }
        }
    }
}
