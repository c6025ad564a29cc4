using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElviDex.Public.SdDtf.Builder
{
    /// <summary>Turns one .NET value into a data item; the highest priority that supports it wins.</summary>
    public interface ISdDtfDataItemBuilder
    {
        int Priority { get; }
        bool IsObjectSupported(object obj);
        ISdDtfDataItem CreateDataItem(object obj);
        ISdDtfDataItem CreateDataItem(object obj, ISdDtfAttributes attributes);
    }

    public interface ISdDtfAttributeBuilder
    {
        int Priority { get; }
        bool IsObjectSupported(object obj);
        ISdDtfAttributes CreateAttributes(object props, IEnumerable<ISdDtfDataItemBuilder> itemBuilders);
    }

    public interface ISdDtfChunkBuilder
    {
        int Priority { get; }
        bool IsObjectSupported(object obj);
        bool IsObjectSupported<T>(IEnumerable<T> objects);
        ISdDtfChunk CreateChunk(object data, string name, IDictionary<string, object> chunkAttributeDictionary = null);
        ISdDtfChunk CreateChunk<T>(IEnumerable<T> dataEnumerable, string name, IDictionary<string, object> chunkAttributeDictionary = null);
    }

    /// <summary>
    /// Collects chunks into an asset. The container calls BeginInit, which gathers the chunk builders.
    /// </summary>
    public interface ISdDtfAssetBuilder : ISupportInitialize, IDisposable
    {
        int Priority { get; }
        bool IsEmpty { get; }
        bool IsObjectSupported(object obj);
        bool AddChunk(object o, string name);
        bool AddChunk(object obj, string name, IDictionary<string, object> attributes);
        bool AddChunk(ISdDtfChunk chunk);
        ISdDtfAsset CreateAsset();
    }
}
