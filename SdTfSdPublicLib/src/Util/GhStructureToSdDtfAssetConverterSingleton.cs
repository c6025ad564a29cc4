/*
 * Translates between sdTF assets and Grasshopper data trees. Reading goes chunk by chunk: each
 * node name is parsed as a JSON integer array giving the branch path. Each item value is converted
 * from its 3dm form to RhinoCommon when needed and wrapped as Grasshopper goo. If the item carries
 * attributes, the goo is combined with them into a hyper goo. Writing builds chunk data from a
 * parameter's volatile data and feeds the supported trees to an asset builder resolved from the
 * container.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Common;
using ElviDex.Common.Container;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Builder;
using SdRhCommon3dmLib;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
    public class GhStructureToSdDtfAssetConverterSingleton:IGhStructureToSdDtfAssetConverter
    {
        public IIocContainer Container { private get; set; }
        public IRhCommon3dmConverter RhCommon3dmConverter { private get; set; }
        public IGhCasting GhCasting { private get; set; }
        public ISdCommonComponentsFactory CommonComponentsFactory { private get; set; }
        public IHyperGooUtils HyperGooUtils { private get; set; }
        /// <summary>
        /// Trees the builder reports as unsupported are skipped without notice; the builder is
        /// disposed once the asset has been created.
        /// </summary>
        public ISdDtfAsset CreateAsset(IEnumerable<IGhSdDtfChunkData> chunkInputArgs)
        {
            using (var builder = Container.Resolve<ISdDtfAssetBuilder>())
            {
                foreach (var inputArg in chunkInputArgs)
                {
                    if (builder.IsObjectSupported(inputArg.GH_Structure))
                    {
                        builder.AddChunk(inputArg.GH_Structure, inputArg.Name, inputArg.Attributes);
                    }
                }
                return builder.CreateAsset();
            }
        }
        /// <summary>
        /// Returns one entry per chunk in asset order, which both loaders rely on to pair entries
        /// with asset.Chunks.
        /// </summary>
        public IEnumerable<IGhSdDtfChunkData> ExtractChunkData(ISdDtfAsset content)
        {
            List<IGhSdDtfChunkData> result = new List<IGhSdDtfChunkData>();
            foreach (var chunk in content.Chunks)
            {
                IGhSdDtfChunkData chunkData = ExtractChunkData(chunk);
                result.Add(chunkData);
            }
            return result;
        }

        public IGhSdDtfChunkData ExtractChunkData(ISdDtfChunk chunk)
        {
            var chunkName = chunk.Name;
            // Attributes stay null when the chunk has none, which callers check before looking up
            // "Name".
            var chunkAttributes = chunk.Attributes?.ToDictionary();
            var structure = new GH_Structure<IGH_Goo>();
            foreach (var node in chunk.Nodes)
            {
                var pathString = node.Name; // 'name' od a node is the JSON serialzed ghPath
                // A node name of "[0,1]" gives path {0;1}.
                var path = new GH_Path(DeserializePath(pathString));
                foreach (var item in node.Items)
                {
                    // Each item is converted to either a .NET or a Rhino object
                    var obj = item.Value;
                    // Convert SD3DM object to it's external counterpart
                    if (RhCommon3dmConverter.IsR3dmObject(obj))
                    {
                        obj = RhCommon3dmConverter.ConvertObjectToRhinoCommon(obj);
                    }
                    // .NET and RhinoCommon objects are converted to Grasshopper objects...
                    IGH_Goo wrappedGoo = null;
                    // The success flag is not checked here; the item is appended with whatever
                    // wrappedGoo holds afterwards.
                    GhCasting.WrapObjectForGrasshopper(obj, ref wrappedGoo);
                    // ...or wrapped in IHyperGoos if they have attributes
                    IGH_Goo finalObj;
                    // Falls back to the plain goo when hyper goo creation fails.
                    if (ItemHasAttributes(item) && TryAddAttributes(wrappedGoo, item.Attributes, out IHyperGoo hyperGoo))
                    {
                        finalObj = hyperGoo;
                    }
                    else
                    {
                        finalObj = wrappedGoo;
                    }
                    // Items are appended in node order, so order within each branch matches the
                    // sdTF.
                    structure.Append(finalObj, path);
                }
            }
            return new GhSdDtfChunkData(structure, chunkName, chunkAttributes);
        }
        private bool TryAddAttributes(IGH_Goo goo, ISdDtfAttributes properties, out IHyperGoo hyperGoo)
        {
            var wrappedPropertiesGoo = WrapAttributesInGoo(properties);
            if (HyperGooUtils.TryCreateHyperGoo(goo, wrappedPropertiesGoo, out hyperGoo))
            {
                return true;
            }
            return false;
        }

        private bool ItemHasAttributes(ISdDtfDataItem item) => item.Attributes != null && item.Attributes.Count > 0;
        
        /// <summary>
        /// Both branches add the key, so an attribute that cannot be wrapped is still stored under
        /// its key with whatever goo holds.
        /// </summary>
        private SdObjectAttributesGoo WrapAttributesInGoo(ISdDtfAttributes sdtfAttributes)
        {
            IDictionary<string, object> objDict = new Dictionary<string, object>();
            foreach (var sdtfAttribute in sdtfAttributes)
            {
                var att = sdtfAttribute.Value.Value;
                if (RhCommon3dmConverter.IsR3dmObject(att))
                {
                    // Convert SD3DM object to it's external counterpart
                    att = RhCommon3dmConverter.ConvertObjectToRhinoCommon(att);
                }
                IGH_Goo goo = null;
                if (GhCasting.WrapObjectForGrasshopper(att, ref goo))
                {
                    objDict.Add(sdtfAttribute.Key, goo);
                }
                else
                {
                    objDict.Add(sdtfAttribute.Key, goo);
                }
            }
            return new SdObjectAttributesGoo(CommonComponentsFactory.CreateSdObjectAttributes(objDict));
        }
        
        /// <summary>
        /// Any parse failure, e.g. a name written as "{0;1}" instead of "[0,1]", returns null
        /// instead of throwing.
        /// </summary>
        private int[] DeserializePath(string pathJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<int[]>(pathJson);
            }
            catch
            {
                return null;
            }
        }

        public IGhSdDtfChunkData CreateChunkData(GH_Structure<IGH_Goo> chunkGhStructure, string chunkName, IDictionary<string, object> chunkAttributes)
        {
            return new GhSdDtfChunkData(chunkGhStructure, chunkName, chunkAttributes);
        }
        
        /// <summary>
        /// Walks paths by index and appends each item cast to IGH_Goo. Items that are not IGH_Goo
        /// are appended as null, and empty branches are not carried over because no item creates
        /// them.
        /// </summary>
        public GH_Structure<IGH_Goo> CastGhStructureGoo(IGH_Structure structure)
        {
            GH_Structure<IGH_Goo> newStructure = new GH_Structure<IGH_Goo>();
            for (int i = 0; i < structure.PathCount; i++)
            {
                var path = structure.Paths[i];
                foreach (var branch in structure.get_Branch(path)) {
                    var goo = branch as IGH_Goo;
                    newStructure.Append(goo, path);
                }
                
            }
            return newStructure;
        }

        /// <summary>
        /// Without a chunk name the parameter's instance GUID is used. The "Name" attribute takes
        /// the nickname, or the parameter's Name when the nickname is empty, and the loaders read
        /// this attribute back as the display name.
        /// </summary>
        public IGhSdDtfChunkData CreateChunkData(IGH_Param param, string chunkName = null)
        {
            if (String.IsNullOrEmpty(chunkName)) { 
                chunkName = param.InstanceGuid.ToString();
            }
            IDictionary<string, object> chunkAttributes = new Dictionary<string, object>();
            var nickName = String.IsNullOrEmpty(param.NickName) ? param.Name : param.NickName;
            chunkAttributes.Add("Name", nickName);
            return new GhSdDtfChunkData(CastGhStructureGoo(param.VolatileData), chunkName, chunkAttributes);
        }
    }
}
