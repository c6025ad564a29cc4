using System.Drawing;
using Rhino.Display;
using Rhino.DocObjects;
using RhMaterial = Rhino.DocObjects.Material;

namespace ElviDex.Common.Rhino.Attributes
{
    /// <summary>
    /// The chain of block instances that encloses an object, innermost first.
    /// </summary>
    public interface IRhObjectParentHierarchy
    {
        RhinoObject Object { get; }
        IRhObjectParentHierarchy Parent { get; }
    }

    public interface IRhObjectAttributeReader
    {
        bool UsesDefaultRenderMaterial(RhinoObject rhinoObject, IRhObjectParentHierarchy parent, out RhMaterial renderMaterial);
        DisplayMaterial CreateDisplayMaterialFromRenderMaterial(RhMaterial renderMaterial);
        Color ReadColor(RhinoObject rhinoObject, IRhObjectParentHierarchy parent);
    }

    /// <summary>
    /// Reads the render material and the colour an object shows, following their sources: the
    /// object, its layer, its material, or the enclosing block instance ("from parent", the layer
    /// at top level).
    /// </summary>
    public class RhObjectAttributeReader : IRhObjectAttributeReader
    {
        public bool UsesDefaultRenderMaterial(RhinoObject rhinoObject, IRhObjectParentHierarchy parent, out RhMaterial renderMaterial)
        {
            var index = RenderMaterialIndex(rhinoObject, parent);
            renderMaterial = index < 0 ? null : rhinoObject.Document.Materials[index];
            return renderMaterial == null;
        }

        private int RenderMaterialIndex(RhinoObject rhinoObject, IRhObjectParentHierarchy parent)
        {
            var attributes = rhinoObject.Attributes;
            if (attributes.MaterialSource == ObjectMaterialSource.MaterialFromObject)
                return attributes.MaterialIndex;
            if (attributes.MaterialSource == ObjectMaterialSource.MaterialFromParent && parent != null)
                return RenderMaterialIndex(parent.Object, parent.Parent);
            return GetLayer(rhinoObject).RenderMaterialIndex;
        }

        public DisplayMaterial CreateDisplayMaterialFromRenderMaterial(RhMaterial renderMaterial)
        {
            return new DisplayMaterial(renderMaterial);
        }

        public Color ReadColor(RhinoObject rhinoObject, IRhObjectParentHierarchy parent)
        {
            var attributes = rhinoObject.Attributes;
            switch (attributes.ColorSource)
            {
                case ObjectColorSource.ColorFromObject:
                    return attributes.ObjectColor;
                case ObjectColorSource.ColorFromMaterial:
                    // An object without a render material shows Rhino's default material, which is white.
                    return UsesDefaultRenderMaterial(rhinoObject, parent, out var material) ? Color.White : material.DiffuseColor;
                case ObjectColorSource.ColorFromParent:
                    if (parent != null)
                        return ReadColor(parent.Object, parent.Parent);
                    break;
            }
            return GetLayer(rhinoObject).Color;
        }

        private static Layer GetLayer(RhinoObject rhinoObject)
        {
            return rhinoObject.Document.Layers[rhinoObject.Attributes.LayerIndex];
        }
    }
}
