using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Public.SdDtf;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
    /// <summary>One chunk as a Grasshopper data tree, with the chunk name and its attributes as plain objects.</summary>
    public interface IGhSdDtfChunkData
    {
        string Name { get; }
        GH_Structure<IGH_Goo> GH_Structure { get; }
        IDictionary<string, object> Attributes { get; }
    }

    /// <summary>Grasshopper data trees to sdTF chunks (one node per branch) and back.</summary>
    public interface IGhStructureToSdDtfAssetConverter
    {
        ISdDtfAsset CreateAsset(IEnumerable<IGhSdDtfChunkData> chunkInputArgs);
        IEnumerable<IGhSdDtfChunkData> ExtractChunkData(ISdDtfAsset content);
        IGhSdDtfChunkData ExtractChunkData(ISdDtfChunk chunk);
        IGhSdDtfChunkData CreateChunkData(GH_Structure<IGH_Goo> chunkGhStructure, string chunkName, IDictionary<string, object> chunkAttributes);
        IGhSdDtfChunkData CreateChunkData(IGH_Param param, string chunkName = null);
        GH_Structure<IGH_Goo> CastGhStructureGoo(IGH_Structure structure);
    }

    /// <summary>Places the chunks of an sdTF file on the canvas as floating parameters in a group.</summary>
    public interface IGhSdtfLoader
    {
        bool LoadSdtf(GH_Document doc, PointF canvasCenter, out string errorMsg);
        bool LoadSdtf(ISdDtfAsset asset, GH_Document doc, PointF canvasCenter, string groupName, out string errorMsg);
    }

    /// <summary>Loads an sdTF file into a component as one input per named chunk.</summary>
    public interface IGhSdtfComponentLoader
    {
        bool LoadSdtf(GH_Component component, out string errorMsg);
        void DisconnectAndRemoveInputs(GH_Component component);
    }
}
