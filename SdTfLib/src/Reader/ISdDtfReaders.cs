/*
 * Declares the read side of sdTF. A reader turns a file or a stream into an asset, and each kind
 * of part has its own reader family, chosen by priority. A deserialization context goes into every
 * Create and IsSupported call; its settable collections hold the parts loaded so far, and it also
 * carries the binary buffer stream and the component factory. Attribute readers receive the data
 * item readers through a separate call, since attributes hold their data items inline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    /// <summary>
    /// What one read has loaded so far; later parts find earlier ones here by index.
    /// </summary>
    public interface ISdDtfDeserializationContext
    {
        IEnumerable<ISdDtfChunk> Chunks { get; set; }
        IEnumerable<ISdDtfNode> Nodes { get; set; }
        IEnumerable<ISdDtfDataItem> Items { get; set; }
        IEnumerable<ISdDtfAccessor> Accessors { get; set; }
        IEnumerable<ISdDtfBufferView> BufferViews { get; set; }
        IEnumerable<ISdDtfBuffer> Buffers { get; set; }
        IEnumerable<ISdDtfTypeHint> TypeHints { get; set; }
        IEnumerable<ISdDtfAttributes> Attributes { get; set; }
        /// <summary>
        /// Unlike the part collections, the binary buffer and the factory are get-only, so they are
        /// fixed when the context is created.
        /// </summary>
        Stream BinarySdDtfBuffer { get; }
        ISdDtfComponentFactory ComponentFactory { get; }
    }

    public interface ISdDtfDeserializer
    {
        /// <summary>
        /// Builds a part of the requested .NET type from its JSON object within the given context.
        /// </summary>
        ISdDtfBase CreateComponent(Type type, JObject jObject, ISdDtfDeserializationContext context);
    }

    /// <summary>The reader with the highest priority whose IsSupported is true creates the part.</summary>
    public interface ISdDtfComponentReaderBase<T> where T : ISdDtfBase
    {
        int Priority { get; }
        T Create(JToken jToken, ISdDtfDeserializationContext context);
        bool IsSupported(JToken jToken, ISdDtfDeserializationContext context);
    }

    public interface ISdDtfAccessorReader : ISdDtfComponentReaderBase<ISdDtfAccessor> { }
    public interface ISdDtfAssetReader : ISdDtfComponentReaderBase<ISdDtfAsset> { }
    public interface ISdDtfBufferReader : ISdDtfComponentReaderBase<ISdDtfBuffer> { }
    public interface ISdDtfBufferViewReader : ISdDtfComponentReaderBase<ISdDtfBufferView> { }
    public interface ISdDtfChunkReader : ISdDtfComponentReaderBase<ISdDtfChunk> { }
    public interface ISdDtfDataItemReader : ISdDtfComponentReaderBase<ISdDtfDataItem> { }
    public interface ISdDtfNodeReader : ISdDtfComponentReaderBase<ISdDtfNode> { }
    public interface ISdDtfTypeHintReader : ISdDtfComponentReaderBase<ISdDtfTypeHint> { }

    public interface ISdDtfAttributeReader : ISdDtfComponentReaderBase<ISdDtfAttributes>
    {
        /// <summary>
        /// Supplies the data item readers that attribute readers use for their inline values,
        /// outside of Create.
        /// </summary>
        void SetDataItemReaders(IEnumerable<ISdDtfDataItemReader> dataItemReaders);
    }

    public interface ISdDtfReader
    {
        ISdDtfAsset ReadFromFile(string filePath);
        ISdDtfAsset ReadFromStream(Stream stream);
    }
}
