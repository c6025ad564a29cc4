/*
 * Loads a user-picked sdTF file into a Grasshopper component. Loading is refused while any input
 * wire is connected; otherwise every existing input is removed, the file is read, and each chunk
 * with a "Name" attribute gets a floating parameter to the left of the component. That parameter
 * is filled with the chunk's data tree and wired into a new generic input of the same name. The
 * reader, the chunk converter and the parameter factory are assigned through setters and must be
 * set before LoadSdtf runs.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.SdDtf.Reader;
using Rhino.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElviDex.Public.SdDtf;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
    public class GhSdtfComponentLoaderSingleton:IGhSdtfComponentLoader
    {
        public ISdGhParamUtils ParamUtils { private get; set; }
        public ISdDtfReader SdDtfReader { private get; set; }
        public IGhStructureToSdDtfAssetConverter GhStructureToSdDtfAssetConverter { private get; set; }

        /// <summary>
        /// Adds up SourceCount over all inputs, so even a single wire on one input blocks loading
        /// and sets the message.
        /// </summary>
        private bool CanLoadSdtf(GH_Component component, out string errorMessage)
        {
            errorMessage = null;
            int inputConnectionCount = 0;
            foreach (var inputParam in component.Params.Input)
            {
                inputConnectionCount += inputParam.SourceCount;
            }
            if (inputConnectionCount > 0)
            {
                errorMessage = "All wires must be disconnected before loading the Sdtf file. Please disconnect all wires from this component and try again.";
                return false;
            }
            return true;
        }

        public bool LoadSdtf(GH_Component component, out string errorMsg)
        {
            // If condition is not met, don't load the sdtf
            if (!CanLoadSdtf(component, out errorMsg))
            {
                return false;
            }

            var openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "sdTF (Structured Data Transfer Format)|*.sdtf";
            openFileDialog.Title = "Load an sdTF file (Structured Data Transfer Format)";
            openFileDialog.MultiSelect = false;

            // When the dialog is cancelled nothing changes and true is returned with errorMsg
            // still null.
            if (openFileDialog.ShowOpenDialog())
            {
                var filePath = openFileDialog.FileName;

                // The extension check is case-sensitive, so a file ending in ".SDTF" is rejected.
                if (!filePath.EndsWith(".sdtf")) {
                    errorMsg = "Selected file must be sdtf";
                    return false;
                }
                // Inputs are removed before the file is read, so a read failure leaves the
                // component with no inputs.
                DisconnectAndRemoveInputs(component);
                var sdtf = SdDtfReader.ReadFromFile(filePath);
                if (sdtf == null)
                {
                    component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,"Failed to read sdTF from " + filePath);
                    return false;
                }
                

                // The converter returns one entry per chunk in asset order, which lets the loop
                // pair each entry with the chunk at the same position through the parallel
                // enumerator.
                var chunkConverterArgs = GhStructureToSdDtfAssetConverter.ExtractChunkData(sdtf);
                
                var chunkEnumerator = sdtf.Chunks.GetEnumerator();
                var i = 0;
                var totalChunks = chunkConverterArgs.Count();
                // The longest chunk name sets one horizontal offset shared by all floating
                // parameters, so they line up in a single column.
                var maxCharCount = CalcParamMaxWidth(chunkConverterArgs);
                foreach (var chunkData in chunkConverterArgs)
                {
                    chunkEnumerator.MoveNext();
                    var chunk = chunkEnumerator.Current;
                    var structure = chunkData.GH_Structure;
                    // Chunks without a "Name" attribute, or without any attributes, get no
                    // parameter and no input.
                    if (chunkData.Attributes != null && chunkData.Attributes.TryGetValue("Name",out object chunkName)) {
                        var strChunkName = chunkName as string;
                        // i advances only for named chunks, while totalChunks-1 counts every
                        // chunk.
                        var paramLocation = CalculateFloatingParamCenter(component.Attributes.Pivot, i++, totalChunks-1, maxCharCount);
                        var param = AddParamToCanvas(component, chunk.TypeHint.Name, strChunkName, paramLocation);
                        if (param == null)
                        {
                            component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, String.Format("Failed to create floating parameter for chunk \"{0}\", type hint \"{1}\"", chunkName, chunk.TypeHint.Name));
                            // Skipping here means this chunk gets neither a floating parameter nor
                            // a component input.
                            continue;
                        }
                        IGH_Param input = CreateComponentInput(component, strChunkName);
                        // The data is placed before wiring so the new input's source already holds
                        // the chunk's tree.
                        PopulateParam(param, structure);
                        input.AddSource(param);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 0 when no chunk has a "Name" attribute.
        /// </summary>
        private int CalcParamMaxWidth(IEnumerable<IGhSdDtfChunkData> chunkConverterArgs)
        {
            int maxCharCount = 0;
            foreach (var chunkArg in chunkConverterArgs)
            {
                if (chunkArg.Attributes != null && chunkArg.Attributes.TryGetValue("Name",out object chunkName)) { 
                    int charCount = (chunkName as string).Length;
                    if (charCount > maxCharCount) {
                        maxCharCount = charCount;
                    }
                }
            }
            return maxCharCount;
        }

        /// <summary>
        /// Expires the parameter without scheduling a solution, then adds the tree as its volatile
        /// data.
        /// </summary>
        private void PopulateParam(IGH_Param param, GH_Structure<IGH_Goo> ghStructure) { 
            param.ExpireSolution(false);
            param.AddVolatileDataTree(ghStructure);
        }

        /// <summary>
        /// Places parameters 20 units apart, centred on the pivot's Y, with the first chunk on top.
        /// Example with three chunks (N = 2): top is 20, so index 0 gets shift -20, index 1 gets 0
        /// and index 2 gets +20. With a longest name of 6 characters, X is 6*5*2+50 = 110 left of
        /// the pivot.
        /// </summary>
        private PointF CalculateFloatingParamCenter(PointF elvidexInputCompCenter, int inputIndex, int N, int maxChar)
        {
            var inputIndexReverse = N - inputIndex;
            var floatingInputSeparation = 20;
            var topmostFloatingInput = N *floatingInputSeparation / 2.0f;
            var shift = - inputIndexReverse * floatingInputSeparation + topmostFloatingInput;
            var charOffset = 5.0f;
            var basalOffset = 50.0f;
            var offsetMax = maxChar * charOffset * 2+ basalOffset;
            return new PointF(elvidexInputCompCenter.X - offsetMax, elvidexInputCompCenter.Y + shift);
        }
        /// <summary>
        /// The new generic input is registered after any existing inputs and takes the chunk name
        /// as its nickname.
        /// </summary>
        private IGH_Param CreateComponentInput(GH_Component component, string name) {
            var input = new Param_GenericObject();
            input.NickName = name;
            component.Params.RegisterInputParam(input);
            return input;
        }

        /// <summary>
        /// Returns null when the factory has no parameter type for the type hint. Otherwise the
        /// parameter gets attributes if missing, is positioned and laid out, and is added to the
        /// component's document.
        /// </summary>
        private IGH_Param AddParamToCanvas(GH_Component component, string typeHint, string name, PointF pivot)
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
            param.Attributes.ExpireLayout();
            param.Attributes.PerformLayout();
            component.OnPingDocument().AddObject(param, false, Int32.MaxValue);
            return param;
        }

        /// <summary>
        /// Copies the input list first because unregistering changes component.Params.Input while
        /// it is being walked.
        /// </summary>
        public void DisconnectAndRemoveInputs(GH_Component component)
        {
            // Sources are removed before each input is unregistered so no wire is left pointing at
            // a detached input.
            List<IGH_Param> list = new List<IGH_Param>(component.Params.Input);
            for (int i = 0; i < list.Count; i++)
            {
                IGH_Param inputParam = list[i];
                inputParam.RemoveAllSources();
                component.Params.UnregisterInputParameter(inputParam);
            }
        }
    }
}
