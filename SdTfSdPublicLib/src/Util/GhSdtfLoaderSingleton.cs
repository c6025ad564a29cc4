/*
 * Loads sdTF data onto a Grasshopper canvas as floating parameters held in a group named after the
 * file. The dialog overload picks and reads a file and passes the asset to the asset overload.
 * That overload converts each chunk to a data tree, then either builds a new cyan group of
 * parameters stacked around the canvas centre or, when a group with that nickname already exists,
 * refills its parameters matched by description. GhSdDtfChunkData is the holder of one chunk's
 * tree, name and attributes that the converter produces.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Reader;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Utilities;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
    /// <summary>
    /// Values are set once in the constructor; the setters are private.
    /// </summary>
    public class GhSdDtfChunkData:IGhSdDtfChunkData
    {
        public GhSdDtfChunkData(GH_Structure<IGH_Goo> tree, string name, IDictionary<string, object> attributes)
        {
            GH_Structure = tree;
            Name = name;
            Attributes = attributes;
        }
        public string Name { get;private set; }
        public GH_Structure<IGH_Goo> GH_Structure { get;private set; }
        public IDictionary<string, object> Attributes { get; private set; }
    }
    public class GhSdtfLoaderSingleton:IGhSdtfLoader
    {
        public ISdGhParamUtils ParamUtils { private get; set; }
        public ISdDtfReader SdDtfReader { private get; set; }
        public IGhStructureToSdDtfAssetConverter GhStructureToSdDtfAssetConverter { private get; set; }

        /// <summary>
        /// Returns false with an empty message for a null document or a cancelled dialog, and with
        /// a message for a wrong extension or an unreadable file.
        /// </summary>
        public bool LoadSdtf(GH_Document doc, PointF canvasCenter, out string errorMsg)
        {
            errorMsg = "";
            if (doc == null)
            {
                return false;
            }
            var openFileDialog = new global::Rhino.UI.OpenFileDialog();

            openFileDialog.Filter = "sdTF (Structured Data Transfer Format)|*.sdtf";
            openFileDialog.Title = "Load an sdTF file (Structured Data Transfer Format)";
            openFileDialog.MultiSelect = false;

            if (!openFileDialog.ShowOpenDialog())
            {
                return false;
            }
            var filePath = openFileDialog.FileName;

            if (!filePath.EndsWith(".sdtf")) {
                errorMsg = "The selected file must be an sdTF.";
                return false;
            }
            var sdtf = SdDtfReader.ReadFromFile(filePath);
            if (sdtf == null)
            {
                errorMsg = "Failed to read sdTF from " + filePath + ".";
                return false;
            }
            // The file name with extension, e.g. "model.sdtf", becomes the group nickname, so
            // loading the same file again finds the existing group.
            return LoadSdtf(sdtf,doc, canvasCenter, Path.GetFileName(filePath), out errorMsg);
        }

        public bool LoadSdtf(ISdDtfAsset asset, GH_Document doc, PointF canvasCenter, string groupName, out string errorMsg)
        {
            errorMsg = "";
            if (asset == null)
            {
                return false;
            }
            // One entry per chunk in asset order, paired by position with asset.Chunks through the
            // enumerator below.
            var chunkConverterArgs = GhStructureToSdDtfAssetConverter.ExtractChunkData(asset);
            
            var chunkEnumerator = asset.Chunks.GetEnumerator();
            var i = 0;
            var totalChunks = chunkConverterArgs.Count();
            // The group is matched by nickname only, and the first match is used.
            GH_Group group = (GH_Group)doc.Objects.Where((IGH_DocumentObject o) => o.NickName == groupName && o is GH_Group).FirstOrDefault();
            GH_Group newGroup = null;
            // A new group is prepared only when none exists; in the other case no parameters are
            // added.
            if (group == null) {
                newGroup = new GH_Group();
                newGroup.NickName = groupName;
                newGroup.Colour = System.Drawing.Color.Cyan;
            }
            var success = true;
            foreach (var chunkData in chunkConverterArgs)
            {
                chunkEnumerator.MoveNext();
                var chunk = chunkEnumerator.Current;
                var structure = chunkData.GH_Structure;
                // SdDTF specification states names of chunks must be unique
                var chunkId = chunk.Name;
                var chunkName = chunk.Name;
                // A string "Name" attribute replaces the chunk id as the parameter nickname.
                var foundName = TryGetAttributeName(chunk.Attributes, out var name);
                if (foundName)
                {
                    chunkName = name;
                }
                var typeHint = chunk.TypeHint?.Name;
                if (typeHint == null) {
                    // Without a Name attribute, name is null and shows as empty text in the
                    // message.
                    errorMsg = "The sdTF does not contain a typehint for chunk id \"" + chunk.Name + "\", name \"" + name + "\".";
                    success = false;
                    continue;
                }
                string description;
                // The description carries the id, name and type hint and is the key used to find
                // the same parameter on a later load; a parameter whose description was changed is
                // no longer matched.
                if (chunkId != chunkName) {
                    description = "Chunk id: " + chunkId + ", chunk name: " + chunkName + ", typehint: " + typeHint;
                } else {
                    description = "Chunk id and name: " + chunkId + ", typehint: " + typeHint;
                }
                if (group == null) {
                    // i advances only for chunks that reach placement, while totalChunks-1 counts
                    // every chunk.
                    var paramLocation = CalculateFloatingParamCenter(canvasCenter, i++, totalChunks-1);
                    var param = AddParamToCanvas(doc, typeHint, chunkName, description, paramLocation);
                    if (param == null) {
                        errorMsg = "Failed to create floating parameter for chunk id \"" + chunk.Name + "\", name \"" + name + "\", typehint \"" + typeHint + "\"";
                        success = false;
                        continue;
                    }
                    newGroup.AddObject(param.InstanceGuid);
                    PopulateParam(param, structure);
                } else {
                    // A chunk with no matching parameter in the existing group is dropped, and no
                    // new parameter is added to that group.
                    var existingParam = (IGH_Param)group.Objects().Where((IGH_DocumentObject o) => o.Description == description && o is IGH_Param).FirstOrDefault();
                    if (existingParam!=null) { 
                        PopulateParam(existingParam, structure);
                    }
                }
            }
            // A new group left empty, e.g. when every chunk failed, is not added to the document.
            if (newGroup!=null && newGroup.ObjectIDs.Count >0) { 
                doc.AddObject(newGroup, false, Int32.MaxValue);
            }
            // False if any chunk failed; errorMsg holds only the last failure.
            return success;
        }

        private bool TryGetAttributeName(ISdDtfAttributes attributes, out string name)
        {
            name = null;
            ISdDtfDataItem item;
            // Attributes whose Name value is not a string are treated as having no name.
            if (attributes != null && attributes.TryGetValue("Name",out item) && item.Value is string)
            {
                name = (string)item.Value;
                return true;
            }
            return false;
        }

        private void PopulateParam(IGH_Param param, GH_Structure<IGH_Goo> ghStructure) {
            param.ExpireSolution(false);
            param.AddVolatileDataTree(ghStructure);
    }

        /// <summary>
        /// Spacing is 30 units with no horizontal offset. With three chunks (N = 2), top is 30, so
        /// the shifts are -30, 0 and +30 around the centre's Y, and X equals the centre's X.
        /// </summary>
        private PointF CalculateFloatingParamCenter(PointF center, int inputIndex, int N)
        {
            var inputIndexReverse = N - inputIndex;
            var floatingInputSeparation = 30;
            var topmostFloatingInput = N *floatingInputSeparation / 2.0f;
            var shift = - inputIndexReverse * floatingInputSeparation + topmostFloatingInput;
            var offset = 0f;
            return new PointF(center.X - offset, center.Y + shift);
        }

        /// <summary>
        /// Works like the component loader's placement, and also sets the description that later
        /// loads use for matching.
        /// </summary>
        private IGH_Param AddParamToCanvas(GH_Document ghDoc, string typeHint, string name,string description, PointF pivot)
        {
            IGH_Param param = ParamUtils.CreateGhParameter(typeHint);
            if (param == null) {
                return null;
            }
            if (param.Attributes == null)
            {
                param.CreateAttributes();
            }
            param.Attributes.Pivot = pivot;
            param.NickName = name;
            param.Description = description;
            param.Attributes.ExpireLayout();
            param.Attributes.PerformLayout();
            ghDoc.AddObject(param, false, Int32.MaxValue);
            return param;
        }
    }
}
