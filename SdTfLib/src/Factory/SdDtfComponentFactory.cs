/*
 * Builds every design-data component from one place, so writers and readers share the same
 * construction rules. When writing, callers go from a stream to a buffer, then to buffer views,
 * accessors, data items, nodes, chunks and an asset, and finally wrap the asset with options in a
 * serialization context. When reading, CreateDeserializationContext hands this factory to the
 * context, and the JObject overloads then rebuild each component from parsed JSON through that
 * context. The injected properties are the only state the factory holds, and they must be set
 * before calling the members that pass them on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Builder;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Writer;
using ElviDex.Common;
using System.Drawing;
using System.IO.Compression;

namespace ElviDex.Public.SdDtf.Factory
{
    /// <summary>
    /// Creates every component of a design-data file, in two forms: one from in-memory values for
    /// writing, and one from a parsed JObject plus a deserialization context for reading.
    /// </summary>
    public class SdDtfComponentFactory : ISdDtfComponentFactory
    {
        /// <summary>
        /// These dependencies are set by property injection; members that use them fail if they
        /// were never set.
        /// </summary>
        public ISdDtfDeserializer SdDtfDeserializer { private get; set; }
        /// <summary>
        /// Passed unchanged into every extended primitive data item. If it was never set, those
        /// items receive null.
        /// </summary>
        public IPrimitiveConverterHelper PrimitiveConverterHelper { private get; set; }
        public ISdCommonComponentsFactory SdCommonComponentsFactory { private get; set; }

        /// <summary>
        /// Both accessor overloads wrap an existing buffer view; this one also supplies an explicit
        /// id to the accessor.
        /// </summary>
        public ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView, string id) => new SdDtfAccessor(bufferView, id);

        public ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView) => new SdDtfAccessor(bufferView);

        public ISdDtfAsset CreateAsset(IEnumerable<ISdDtfChunk> chunks) => new SdDtfAsset(chunks);

        public ISdDtfAsset CreateAsset(JObject content, ISdDtfDeserializationContext context) => new SdDtfAsset(content, context);

        public IBitmapSdDtfBufferView CreateBitmapBufferView(Bitmap bitmap) => new BitmapSdDtfBufferView(bitmap);

        public ISdDtfBuffer CreateBuffer(Stream stream) => new SdDtfBuffer(stream);

        /// <summary>
        /// The view covers the byte range that starts at byteOffset and runs for byteLength bytes
        /// of the buffer, with its content type, encoding and name. The values are forwarded
        /// unchanged, and no range check happens here.
        /// </summary>
        public ISdDtfBufferView CreateBufferView(ISdDtfBuffer buffer, long byteOffset, long byteLength, string contentType, string contentEncoding, string name) => new SdDtfBufferView(buffer, byteOffset, byteLength, contentType, contentEncoding, name);

        public ISdDtfBufferView CreateBufferView(JObject content, ISdDtfDeserializationContext context) => new SdDtfBufferView(content, context);

        public ISdDtfDataItem CreateDataItem(ISdDtfAccessor accessor, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) => new SdDtfDataItem(accessor, typeHint, attributes);

        public ISdDtfDataItem CreateDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) => new SdDtfDataItem(value, typeHint, attributes);

        /// <summary>
        /// Passes this factory into the context so reading can create components through the same
        /// factory.
        /// </summary>
        public ISdDtfDeserializationContext CreateDeserializationContext(Stream binarySdDtfBuffer) => new SdDtfDeserializationContext(binarySdDtfBuffer, this);

        /// <summary>
        /// System primitive items get no converter helper, unlike the extended primitive items
        /// created below.
        /// </summary>
        public ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) => new SystemPrimitiveSdDtfDataItem(value, typeHint, attributes);

        public ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(JObject content, ISdDtfDeserializationContext context) => new SystemPrimitiveSdDtfDataItem(content, context);

        public IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(object o, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) => new ExtendedPrimitiveSdDtfDataItem(o, typeHint, attributes, PrimitiveConverterHelper);

        /// <summary>
        /// Unlike the other JObject overloads, this one takes no deserialization context and
        /// receives the type hint and attributes directly from the caller.
        /// </summary>
        public IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(JObject content, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) => new ExtendedPrimitiveSdDtfDataItem(content, typeHint, attributes, PrimitiveConverterHelper);

        public ISdDtfChunk CreateChunk(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) => new SdDtfChunk(name, nodes, items, typeHint, attributes);

        /// <summary>
        /// The converter combines the injected deserializer with both contexts, so the deserializer
        /// must be set before a converter is created.
        /// </summary>
        public JsonConverter CreateJsonConverter(ISdDtfDeserializationContext deserializationContext, ISdDtfSerializationContext serializationContext) => new SdDtfJsonConverter(SdDtfDeserializer, deserializationContext, serializationContext);

        public ISdDtfNode CreateNode(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) => new SdDtfNode(name, nodes, items, typeHint, attributes);

        /// <summary>
        /// Creates a serialization context with no file info.
        /// </summary>
        public ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options) => CreateSerializationContext(asset, options, null);

        /// <summary>
        /// Passes this factory into the serialization context, in the same way the deserialization
        /// context receives it, so writing also creates components through this factory.
        /// </summary>
        public ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options, ISdtfFileInfo fileInfo) => new SdDtfSerializationContext(asset, options, this, fileInfo);

        public ISdDtfSerializationOptionsReadWrite CreateSerializationOptions()
        {
            var copyrightstring = GetDefaultCopyrightString();
            return CreateSerializationOptions(copyrightstring);
        }

        private string GetDefaultCopyrightString()
        {
          // Reads DateTime.Now, which is local time, and puts its four-digit year in front of a
          // fixed suffix. For example, a year of 2024 gives "2024 (c) " followed by the suffix.
          return DateTime.Now.Year + " (c) ElviDex GmbH";
        }

        public ISdDtfSerializationOptionsReadWrite CreateSerializationOptions(string copywrite) => new SdDtfSerializationOptions(copywrite);

        public ISdDtfTypeHint CreateTypeHint(string name) => new SdDtfTypeHint(name);

        public ISdDtfBuffer CreateBuffer(JObject content, ISdDtfDeserializationContext context) => new SdDtfBuffer(content, context);

        public IBitmapSdDtfBufferView CreateBitmapBufferView(JObject content, ISdDtfDeserializationContext context) => new BitmapSdDtfBufferView(content, context);

        public ISdDtfAccessor CreateAccessor(JObject content, ISdDtfDeserializationContext context) => new SdDtfAccessor(content, context);

        /// <summary>
        /// The JObject overload rebuilds a type hint from parsed JSON, while the string overload
        /// above only needs a name.
        /// </summary>
        public ISdDtfTypeHint CreateTypeHint(JObject content, ISdDtfDeserializationContext context) => new SdDtfTypeHint(content, context);

        public ISdDtfDataItem CreateDataItem(JObject content, ISdDtfDeserializationContext context) => new SdDtfDataItem(content, context);

        public ISdDtfNode CreateNode(JObject content, ISdDtfDeserializationContext context) => new SdDtfNode(content, context);

        public ISdDtfChunk CreateChunk(JObject content, ISdDtfDeserializationContext context) => new SdDtfChunk(content, context);

        public ISdDtfAttributes CreateAttributes(JObject jObj, ISdDtfDeserializationContext context) => new SdDtfAttributes(jObj, context);

        /// <summary>
        /// Builds attributes from in-memory key and value pairs for writing, while the overload
        /// above reads them from JSON.
        /// </summary>
        public ISdDtfAttributes CreateAttributes(IDictionary<string, object> attributes) => new SdDtfAttributes(attributes);

        /// <summary>
        /// The null item carries a type hint named "null", matching the fallback hint used by the
        /// chunk builder.
        /// </summary>
        public ISdDtfDataItem CreateNullDataItem() => new NullSdDtfDataItem(CreateTypeHint("null"));

        /// <summary>
        /// Derives the null item from an existing data item instead of giving it the fresh "null"
        /// type hint.
        /// </summary>
        public ISdDtfDataItem CreateNullDataItem(ISdDtfDataItem dataItem) => new NullSdDtfDataItem(dataItem);

        public ISdtfFileInfo CreateFileInfo(string generatorName, string copyright) => new SdtfFileInfo(generatorName, copyright);

        public ISdtfFileInfo CreateFileInfo(JObject jObj, ISdDtfDeserializationContext context) => new SdtfFileInfo(jObj, context);

    }
}
