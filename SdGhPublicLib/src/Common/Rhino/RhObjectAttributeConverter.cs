/*
 * Maps a Rhino object's attributes into an ElviDex attribute dictionary, and maps such a
 * dictionary back onto new Rhino ObjectAttributes, each entry gated by its flag in the inclusion
 * settings. Reading goes through the attribute reader, which resolves colour and material along
 * the block parent chain, and the material factory turns the resulting display material into an
 * ElviDex material. The four dependencies are set through public setters and must be in place
 * before either conversion runs. Writing back can add layers and materials to the document it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using ElviDex.Common.Attributes;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Material;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using RhMaterial = Rhino.DocObjects.Material;

namespace ElviDex.Common.Rhino.Attributes
{
    public interface IRhObjectAttributeConverter
    {
        ISdObjectAttributes ConvertRhinoObjectAttributesToSdObjectAttributes(RhinoObject rhinoObject, IAttributeInclusionSettings attributeInclusion, IRhObjectParentHierarchy parent);
        ObjectAttributes ConvertSdObjectAttributesToRhinoObjectAttributes(ISdObjectAttributes attributes, IAttributeInclusionSettings attributeInclusion, RhinoDoc doc);
    }

    /// <summary>
    /// Converts Rhino object attributes to ElviDex object attributes and back. Each entry is taken
    /// only when its inclusion flag is set.
    /// </summary>
    public class RhObjectAttributeConverter : IRhObjectAttributeConverter
    {
        /// <summary>
        /// These keys cover entries that have no reserved key; both directions use the same
        /// constants, so a dictionary written by one is recognised by the other.
        /// </summary>
        private const string NameKey = "name";
        private const string LayerKey = "layer";
        private const string PlotColorKey = "plotcolor";
        private const string PlotWeightKey = "plotweight";

        public ISdCommonComponentsFactory SdCommonComponentsFactory { private get; set; }
        public IReservedAttributeKeys ReservedAttributeKeys { private get; set; }
        public IRhObjectAttributeReader RhObjectAttributeReader { private get; set; }
        public IRhMaterialFactory RhMaterialFactory { private get; set; }

        public ISdObjectAttributes ConvertRhinoObjectAttributesToSdObjectAttributes(RhinoObject rhinoObject, IAttributeInclusionSettings attributeInclusion, IRhObjectParentHierarchy parent)
        {
            // No settings (a picked document object) include nothing.
            attributeInclusion = attributeInclusion ?? SdCommonComponentsFactory.CreateAttributeInclusionSettings();
            var attributes = rhinoObject.Attributes;
            var dict = new Dictionary<string, object>();
            // With priority the user text is written last, so it wins on a key clash.
            if (attributeInclusion.UserText && !attributeInclusion.UserTextPriority)
                AddUserText(attributes, dict);
            if (attributeInclusion.Name)
                dict[NameKey] = attributes.Name;
            if (attributeInclusion.Layer)
                dict[LayerKey] = rhinoObject.Document.Layers[attributes.LayerIndex].FullPath;
            if (attributeInclusion.ObjectColor)
                dict[ReservedAttributeKeys.Color] = RhObjectAttributeReader.ReadColor(rhinoObject, parent);
            if (attributeInclusion.Material)
            {
                // Without a render material, a display material is built from the object's shown
                // colour; otherwise the render material is converted. Both paths end in a display
                // material for the factory.
                var displayMaterial = RhObjectAttributeReader.UsesDefaultRenderMaterial(rhinoObject, parent, out var renderMaterial) ?
                    new DisplayMaterial(RhObjectAttributeReader.ReadColor(rhinoObject, parent)) :
                    RhObjectAttributeReader.CreateDisplayMaterialFromRenderMaterial(renderMaterial);
                dict[ReservedAttributeKeys.Material] = RhMaterialFactory.CreateFromRhinoDisplayMaterial(displayMaterial);
            }
            if (attributeInclusion.PlotColor)
                dict[PlotColorKey] = attributes.PlotColor;
            if (attributeInclusion.PlotWeight)
                dict[PlotWeightKey] = attributes.PlotWeight;
            // Example: with user text name=Door, Name on and attribute name Wall, the entry ends
            // as Wall without priority and as Door with priority.
            if (attributeInclusion.UserText && attributeInclusion.UserTextPriority)
                AddUserText(attributes, dict);
            return SdCommonComponentsFactory.CreateSdObjectAttributes(dict);
        }

        private static void AddUserText(ObjectAttributes attributes, Dictionary<string, object> dict)
        {
            var userStrings = attributes.GetUserStrings();
            // Later keys overwrite earlier ones, so a user key equal to a reserved key such as
            // color replaces that entry with a string.
            foreach (string key in userStrings.AllKeys)
                dict[key] = userStrings[key];
        }

        /// <summary>
        /// Entries are dispatched on their key, and unknown keys go to user text only when UserText
        /// is set. Unlike the other direction, attributeInclusion is dereferenced without a default
        /// here, so it must not be null.
        /// </summary>
        public ObjectAttributes ConvertSdObjectAttributesToRhinoObjectAttributes(ISdObjectAttributes attributes, IAttributeInclusionSettings attributeInclusion, RhinoDoc doc)
        {
            var result = new ObjectAttributes();
            foreach (var entry in attributes.UserDictionary)
            {
                var key = entry.Key;
                var value = entry.Value;
                // Key comparison is exact, so a key "Name" is not treated as the name entry and is
                // handled as user text instead.
                if (key == NameKey)
                {
                    if (attributeInclusion.Name)
                        result.Name = value?.ToString();
                }
                else if (key == LayerKey)
                {
                    if (attributeInclusion.Layer && value != null)
                    {
                        var index = doc.Layers.FindByFullPath(value.ToString(), -1);
                        // FindByFullPath returns -1 when no layer matches. A new layer is then
                        // added with the whole value as its name, with no parent set.
                        result.LayerIndex = index >= 0 ? index : doc.Layers.Add(new Layer { Name = value.ToString() });
                    }
                }
                else if (key == ReservedAttributeKeys.Color)
                {
                    // Only a System.Drawing.Color value counts; a colour stored as a string is
                    // skipped.
                    if (attributeInclusion.ObjectColor && value is Color color)
                    {
                        result.ObjectColor = color;
                        // Without this line the default colour source, the layer, would take
                        // effect and hide the object colour.
                        result.ColorSource = ObjectColorSource.ColorFromObject;
                    }
                }
                else if (key == PlotColorKey)
                {
                    if (attributeInclusion.PlotColor && value is Color plotColor)
                        result.PlotColor = plotColor;
                }
                else if (key == PlotWeightKey)
                {
                    if (attributeInclusion.PlotWeight && value != null)
                        result.PlotWeight = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                else if (key == ReservedAttributeKeys.Material)
                {
                    if (attributeInclusion.Material && value is IMaterial material)
                    {
                        // Each material entry adds a new document material, even when an equal one
                        // already exists. Only the name, diffuse colour, emission and transparency
                        // are carried over.
                        result.MaterialIndex = doc.Materials.Add(new RhMaterial
                        {
                            Name = material.Name,
                            DiffuseColor = material.Color,
                            EmissionColor = material.Emissive,
                            Transparency = material.Transparency
                        });
                        result.MaterialSource = ObjectMaterialSource.MaterialFromObject;
                    }
                }
                else if (attributeInclusion.UserText)
                {
                    // Values are stored as strings formatted in the current culture, so a double
                    // 2.5 comes back as text on a later read, not as a number.
                    result.SetUserString(key, value?.ToString());
                }
            }
            return result;
        }
    }
}
