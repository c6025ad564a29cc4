/*
 * Declares the parts of an sdTF asset and how they nest. An asset holds chunks, which are nodes
 * made of named child nodes and data items. A data item reaches its value either directly or
 * through an accessor into a buffer view, and a buffer view is a byte range of a buffer. Every
 * part can write itself to JSON for a serialization context and read itself from a JObject within
 * a deserialization context. The asset lists each kind of part in a flat collection and produces
 * the binary or JSON form of the whole.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Newtonsoft.Json.Linq;
using ElviDex.Common.Assets;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
    /// <summary>
    /// Every part of an asset writes its own JSON, refers to other parts by their serial, and
    /// reads itself back from a JSON object.
    /// </summary>
    public interface ISdDtfBase
    {
        ISdDtfPropertyId PropertyId { get; }
        JToken GetJson(ISdDtfSerializationContext context);
        ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context);
    }

    public interface ISdDtfPropertyId
    {
        /// <summary>
        /// The serial is settable, so it can be assigned after the part has been created.
        /// </summary>
        int Serial { get; set; }
    }

    public interface IHasTypeHint
    {
        ISdDtfTypeHint TypeHint { get; }
    }

    public interface ISdDtfTypeHint : ISdDtfBase, IEquatable<ISdDtfTypeHint>
    {
        string Name { get; }
    }

    public interface ISdDtfNode : ISdDtfBase, IHasTypeHint
    {
        string Name { get; }
        IEnumerable<ISdDtfNode> Nodes { get; }
        IEnumerable<ISdDtfDataItem> Items { get; }
        ISdDtfAttributes Attributes { get; }
    }

    /// <summary>
    /// A chunk adds no members to a node; the asset keeps chunks apart from nodes and looks them up
    /// by name or attribute.
    /// </summary>
    public interface ISdDtfChunk : ISdDtfNode
    {
    }

    public interface ISdDtfDataItem : ISdDtfBase, IHasTypeHint, IEquatable<ISdDtfDataItem>
    {
        /// <summary>
        /// Accessor and Value match the two ways the component factory builds a data item: through
        /// an accessor, or from a direct value.
        /// </summary>
        ISdDtfAccessor Accessor { get; }
        object Value { get; }
        ISdDtfAttributes Attributes { get; }
    }

    public interface ISystemPrimitiveSdDtfDataItem : ISdDtfDataItem
    {
        /// <summary>
        /// The system and extended primitive item interfaces declare the same two members, so code
        /// that needs the stored value's .NET type has to check for each interface.
        /// </summary>
        Type Type { get; }
        T GetValue<T>();
    }

    public interface IExtendedPrimitiveSdDtfDataItem : ISdDtfDataItem
    {
        Type Type { get; }
        T GetValue<T>();
    }

    /// <summary>
    /// This is a marker interface that adds no members of its own.
    /// </summary>
    public interface INullSdtfDataItem : ISdDtfDataItem
    {
    }

    public interface ISdDtfAccessor : ISdDtfBase, IEquatable<ISdDtfAccessor>
    {
        ISdDtfBufferView BufferView { get; }
        string Id { get; }
        object Value { get; }
    }

    public interface ISdDtfBuffer : ISdDtfBase, IEquatable<ISdDtfBuffer>
    {
        Stream Stream { get; }
        long ByteLength { get; }
        string Uri { get; }
        long Append(ISdDtfBuffer buf);
        /// <summary>
        /// Takes a divisor and returns the number as a uint; ByteLength reports the buffer's size.
        /// </summary>
        uint FillToMultipleBytes(uint divisor);
    }

    public interface ISdDtfBufferView : ISdDtfBase, IEquatable<ISdDtfBufferView>
    {
        ISdDtfBuffer Buffer { get; }
        long ByteOffset { get; }
        long ByteLength { get; }
        string ContentType { get; }
        string ContentEncoding { get; }
        string Name { get; }
        object GetObjectInBufferView(string id);
        ISdDtfBufferView GetObjectInBufferViewDelegate { get; set; }
        IAssetUtilities AssetUtilities { get; set; }
        bool PrepareBuffer(ISdDtfSerializationContext serializationContext);
        /// <summary>
        /// Takes the replacement buffer together with an extra byte offset for the view on that
        /// buffer.
        /// </summary>
        void ReplaceBuffer(ISdDtfBuffer newBuffer, long additionalByteOffset);
        Stream GetBufferViewSubStream();
    }

    public interface IBitmapSdDtfBufferView : ISdDtfBufferView
    {
        /// <summary>
        /// A buffer view whose content is an image, exposed as a Bitmap alongside its byte range.
        /// </summary>
        Bitmap Bitmap { get; }
    }

    /// <summary>Named data items; the values are written inline, not as indices.</summary>
    public interface ISdDtfAttributes : ISdDtfBase, IEnumerable<KeyValuePair<string, ISdDtfDataItem>>, IEquatable<ISdDtfAttributes>
    {
        int Count { get; }
        IEnumerable<ISdDtfDataItem> Items { get; }
        IDictionary<string, object> ToDictionary();
        bool TryGetValue(string key, out ISdDtfDataItem value);
    }

    public interface ISdtfFileInfo : ISdDtfBase
    {
        string Generator { get; }
        string Copyright { get; }
        string Version { get; }
        /// <summary>
        /// The version can be set either as a full version string or as a major version number
        /// alone.
        /// </summary>
        void SetVersion(string version);
        void SetVersion(uint majorVersion);
    }

    public interface ISdDtfAsset : ISdDtfBase, IDisposable
    {
        IEnumerable<ISdDtfChunk> Chunks { get; }
        IEnumerable<ISdDtfNode> Nodes { get; }
        IEnumerable<ISdDtfDataItem> Items { get; }
        IEnumerable<ISdDtfAccessor> Accessors { get; }
        IEnumerable<ISdDtfBufferView> BufferViews { get; }
        IEnumerable<ISdDtfBuffer> Buffers { get; }
        IEnumerable<ISdDtfTypeHint> TypeHints { get; }
        IEnumerable<ISdDtfAttributes> Attributes { get; }
        ISdtfFileInfo FileInfo { get; }
        bool CacheToplevelProperties { get; }
        bool MergeBuffers();
        /// <summary>
        /// Both output forms come in pairs, with and without an explicit file info; the binary form
        /// is returned as a Stream and the JSON form as a string.
        /// </summary>
        Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory);
        Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo);
        string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory);
        string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo);
        /// <summary>
        /// Unlike the base LoadFromJObject, the asset's overload takes the binary buffer and the
        /// factory instead of a context, and the factory's CreateDeserializationContext builds a
        /// context from exactly that stream.
        /// </summary>
        ISdDtfAsset LoadFromJObject(JObject content, Stream binarySdDtfBuffer, ISdDtfComponentFactory componentFactory);
        /// <summary>
        /// checkAttributes lets the lookup consult the chunk's attributes as well as its name.
        /// </summary>
        bool TryGetChunkByName(string name, bool checkAttributes, out ISdDtfChunk foundChunk);
        bool TryGetChunkByAttribute(string key, string value, out ISdDtfChunk foundChunk);
        int ClearToplevelPropertyCache();
    }
}
