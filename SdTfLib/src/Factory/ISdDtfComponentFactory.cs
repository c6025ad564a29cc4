/*
 * Declares the single factory through which every part of an sdTF asset is built, along with the
 * serialization contexts, options, JSON converter and file info. Most parts come in pairs: one
 * overload builds a new part from .NET values for writing, and the other takes a JObject plus the
 * deserialization context, so a part being read can resolve the parts it refers to. Parts are
 * built bottom-up, since each creation method takes the already built parts it contains, from
 * buffers through views, accessors and items up to nodes, chunks and the asset.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf.Factory
{
    /// <summary>
    /// Creates the parts of an asset; each (JObject, context) overload is the form used on read.
    /// </summary>
    public interface ISdDtfComponentFactory
    {
        /// <summary>
        /// With an id, the accessor names one object inside the buffer view, which is the id that
        /// ISdDtfBufferView.GetObjectInBufferView takes; the next overload gives an accessor
        /// without an id.
        /// </summary>
        ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView, string id);
        ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView);
        ISdDtfAccessor CreateAccessor(JObject content, ISdDtfDeserializationContext context);
        ISdDtfAsset CreateAsset(IEnumerable<ISdDtfChunk> chunks);
        ISdDtfAsset CreateAsset(JObject content, ISdDtfDeserializationContext context);
        IBitmapSdDtfBufferView CreateBitmapBufferView(Bitmap bitmap);
        IBitmapSdDtfBufferView CreateBitmapBufferView(JObject content, ISdDtfDeserializationContext context);
        ISdDtfBuffer CreateBuffer(Stream stream);
        ISdDtfBuffer CreateBuffer(JObject content, ISdDtfDeserializationContext context);
        /// <summary>
        /// The view covers byteLength bytes of the buffer starting at byteOffset; for example,
        /// offset 16 and length 100 cover bytes 16 to 115. The content type, encoding and name are
        /// stored alongside that range.
        /// </summary>
        ISdDtfBufferView CreateBufferView(ISdDtfBuffer buffer, long byteOffset, long byteLength, string contentType, string contentEncoding, string name);
        ISdDtfBufferView CreateBufferView(JObject content, ISdDtfDeserializationContext context);
        /// <summary>
        /// A data item gets its value in one of two ways: through an accessor into a buffer view,
        /// or directly as an object. Both ways also carry a type hint and attributes.
        /// </summary>
        ISdDtfDataItem CreateDataItem(ISdDtfAccessor accessor, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
        ISdDtfDataItem CreateDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
        ISdDtfDataItem CreateDataItem(JObject content, ISdDtfDeserializationContext context);
        /// <summary>
        /// The context is built around the binary buffer of the file, and the other read overloads
        /// then receive it.
        /// </summary>
        ISdDtfDeserializationContext CreateDeserializationContext(Stream binarySdDtfBuffer);
        ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
        ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(JObject content, ISdDtfDeserializationContext context);
        IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(object o, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
        /// <summary>
        /// Unlike the other read overloads, this one takes no deserialization context; the type
        /// hint and attributes are passed in already built.
        /// </summary>
        IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(JObject content, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
        ISdDtfChunk CreateChunk(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
        ISdDtfChunk CreateChunk(JObject content, ISdDtfDeserializationContext context);
        ISdDtfNode CreateNode(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
        ISdDtfNode CreateNode(JObject content, ISdDtfDeserializationContext context);
        JsonConverter CreateJsonConverter(ISdDtfDeserializationContext deserializationContext, ISdDtfSerializationContext serializationContext);
        ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options);
        /// <summary>
        /// The second overload takes a file info for this serialization in addition to the file
        /// info the options may carry.
        /// </summary>
        ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options, ISdtfFileInfo fileInfo);
        ISdDtfSerializationOptionsReadWrite CreateSerializationOptions();
        ISdDtfSerializationOptionsReadWrite CreateSerializationOptions(string copywrite);
        ISdDtfTypeHint CreateTypeHint(string name);
        ISdDtfTypeHint CreateTypeHint(JObject content, ISdDtfDeserializationContext context);
        ISdDtfAttributes CreateAttributes(JObject jObj, ISdDtfDeserializationContext context);
        ISdDtfAttributes CreateAttributes(IDictionary<string, object> attributes);
        ISdDtfDataItem CreateNullDataItem();
        ISdDtfDataItem CreateNullDataItem(ISdDtfDataItem dataItem);
        ISdtfFileInfo CreateFileInfo(string generatorName, string copyright);
        ISdtfFileInfo CreateFileInfo(JObject jObj, ISdDtfDeserializationContext context);
    }
}
