/*
 * Flattens a graph of chunks and their nested nodes into de-duplicated top-level lists (nodes,
 * items, attributes, type hints, accessors, buffer views, buffers), serializes them to JSON or to
 * a binary container, and loads an asset back from a JObject. The lists build on one another:
 * Nodes walks down from Chunks, Items and Attributes come from chunks and nodes, Accessors from
 * items and attribute items, BufferViews from Accessors, and Buffers from BufferViews. When
 * caching is on, each list is built once and stored by property name, and each element's
 * PropertyId.Serial is set to its index in that list. The binary writer prepares every buffer
 * view, merges all buffers into the first, clears the cache so the lists are rebuilt, then writes
 * a 12-byte header, an 8-byte JSON chunk header, the space-padded JSON and the merged buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
    /// <summary>
    /// Caching and serial numbering are on only for instances built by the two constructors that
    /// take arguments.
    /// </summary>
    internal class SdDtfAsset : ISdDtfAsset
    {
        #region Constructors

        /// <summary>
        /// No cache dictionary is created here, so every getter recomputes its list, and Chunks
        /// stays null until it is set or LoadFromJObject runs.
        /// </summary>
        public SdDtfAsset()
        {
        }

        /// <summary>
        /// The chunks are stored as given, not copied; lists derived from them are built on first
        /// read and then kept.
        /// </summary>
        public SdDtfAsset(IEnumerable<ISdDtfChunk> chunks)
        {
            Chunks = chunks;
            EnableCache();
        }

        /// <summary>
        /// Caching is enabled only after loading, so no list is cached while Chunks is still unset.
        /// </summary>
        public SdDtfAsset(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            EnableCache();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Written as a 4-byte unsigned value right after the magic, and also set on the file info
        /// in GetJson.
        /// </summary>
        private uint MajorVersion => 1;

        /// <summary>
        /// Keys come from nameof(...) of each property; values are the List&lt;T&gt; instances
        /// built by the getters.
        /// </summary>
        private Dictionary<string, object> ToplevelPropertyCache { get; set; }
        /// <summary>
        /// Becomes true only through EnableCache.
        /// </summary>
        public bool CacheToplevelProperties { get; private set; }
        public ISdDtfPropertyId PropertyId { get; private set; }
        public IEnumerable<ISdDtfChunk> Chunks { get; set; }

        /// <summary>
        /// Walks the node tree one level at a time: each pass gathers the child nodes of the
        /// previous pass and the loop stops when a pass finds none. Example: chunk C with nodes A
        /// and B, where A has child D, gives [A, B], then [D], then [], so the result is [A, B, D];
        /// chunks themselves are not included.
        /// </summary>
        public IEnumerable<ISdDtfNode> Nodes
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Nodes)))
                    return (IEnumerable<ISdDtfNode>) ToplevelPropertyCache[nameof(Nodes)];

                // Every chunk must also be an ISdDtfNode, or this cast throws
                // InvalidCastException.
                var chunkNodes = Chunks.Select(c => (ISdDtfNode) c).ToList();
                var additional = new List<ISdDtfNode>();
                var lastAdditional = chunkNodes;
                do
                {
                    // Distinct acts within one level only, so a node reachable at two depths is
                    // added twice.
                    var newAdditional = lastAdditional.Where(c => c.Nodes != null)
                        .SelectMany(c => c.Nodes)
                        .Distinct()
                        .ToList();
                    additional.AddRange(newAdditional);
                    lastAdditional = newAdditional;
                } while (lastAdditional.Count() > 0);

                // Removes the duplicates that arise across levels.
                additional   = additional.Distinct().ToList();
                if (CacheToplevelProperties)
                {
                    // Serials are assigned only when caching is on; without caching, the elements
                    // keep whatever serials they already had.
                    EnumerateProperties(additional);
                    ToplevelPropertyCache[nameof(Nodes)] = additional;
                }

                return additional;
            }
        }

        public IEnumerable<ISdDtfDataItem> Items
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Items)))
                    return (IEnumerable<ISdDtfDataItem>) ToplevelPropertyCache[nameof(Items)];

                // ChunksAndNodes reads Nodes, so with caching on, reading Items also caches the
                // node list.
                var infos   = ChunksAndNodes.Where(n => n.Items != null).SelectMany(n => n.Items).Distinct().ToList();
                if (CacheToplevelProperties)
                {
                    EnumerateProperties(infos);
                    ToplevelPropertyCache[nameof(Items)] = infos;
                }

                return infos;
            }
        }

        public IEnumerable<ISdDtfAccessor> Accessors
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Accessors)))
                    return (IEnumerable<ISdDtfAccessor>) ToplevelPropertyCache[nameof(Accessors)];

                // Items referenced from attributes count as well, so this depends on both Items
                // and Attributes, and Attributes itself reads Items.
                var accessors = Items.Where(i => i.Accessor != null).Select(item => item.Accessor).Distinct()
                    .Concat(Attributes.Where(a => a.Items != null).SelectMany(att => att.Items)
                        .Where(item => item.Accessor != null).Select(item => item.Accessor).Distinct()).Distinct()
                    .ToList();
                if (CacheToplevelProperties)
                {
                    EnumerateProperties(accessors);
                    ToplevelPropertyCache[nameof(Accessors)] = accessors;
                }

                return accessors;
            }
        }

        public IEnumerable<ISdDtfBufferView> BufferViews
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(BufferViews)))
                    return (IEnumerable<ISdDtfBufferView>) ToplevelPropertyCache[nameof(BufferViews)];

                // The order follows Accessors, so views are numbered in order of first use by an
                // accessor.
                var bws     = Accessors.Select(a => a.BufferView).Distinct().ToList();
                if (CacheToplevelProperties)
                {
                    EnumerateProperties(bws);
                    ToplevelPropertyCache[nameof(BufferViews)] = bws;
                }

                return bws;
            }
        }

        public IEnumerable<ISdDtfBuffer> Buffers
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Buffers)))
                    return (IEnumerable<ISdDtfBuffer>) ToplevelPropertyCache[nameof(Buffers)];

                // Buffers are ordered by the first view that uses them, which makes the first
                // accessor's buffer the target that MergeBuffers keeps.
                var buffers = BufferViews.Select(bw => bw.Buffer).Distinct().ToList();
                if (CacheToplevelProperties)
                {
                    EnumerateProperties(buffers);
                    ToplevelPropertyCache[nameof(Buffers)] = buffers;
                }

                return buffers;
            }
        }

        public IEnumerable<ISdDtfTypeHint> TypeHints
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(TypeHints)))
                    return (IEnumerable<ISdDtfTypeHint>) ToplevelPropertyCache[nameof(TypeHints)];

                // Hints of chunks and nodes come first, then those of items. Items inside
                // attributes are added without a null-hint filter, so a null hint can appear in
                // the list.
                var hints   = ChunksAndNodes.Where(c => c.TypeHint != null).Select(c => c.TypeHint)
                    .Distinct().Concat(Items.Where(c => c.TypeHint != null)
                        .Select(c => c.TypeHint).Distinct()).Concat(
                        Attributes.Where(a => a.Items != null).SelectMany(att => att.Items).Where(item => item != null)
                            .Select(item => item.TypeHint).Distinct()).ToList().Distinct().ToList();
                if (CacheToplevelProperties)
                {
                    EnumerateProperties(hints);
                    ToplevelPropertyCache[nameof(TypeHints)] = hints;
                }

                return hints;
            }
        }

        public IEnumerable<ISdDtfAttributes> Attributes
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Attributes)))
                    return (IEnumerable<ISdDtfAttributes>) ToplevelPropertyCache[nameof(Attributes)];

                // Attributes of items come first, then those of chunks and nodes, and this order
                // sets their serials.
                var attrItems = Items.Where(i => i.Attributes != null).Select(i => i.Attributes).Distinct()
                    .Concat(ChunksAndNodes.Where(node => node.Attributes != null).Select(node => node.Attributes)
                        .Distinct()).ToList();
                if (CacheToplevelProperties)
                {
                    EnumerateProperties(attrItems);
                    ToplevelPropertyCache[nameof(Attributes)] = attrItems;
                }

                return attrItems;
            }
        }

        public ISdtfFileInfo FileInfo { get; private set; }

        /// <summary>Chunks carry items, hints and attributes of their own, like nodes.</summary>
        private IEnumerable<ISdDtfNode> ChunksAndNodes => Chunks.Cast<ISdDtfNode>().Concat(Nodes);

        #endregion

        #region Public functions

        /// <summary>
        /// Appends every other buffer to the first one and points their views at it. Before each
        /// append, the main buffer is padded to a multiple of 4 bytes, so every appended buffer
        /// starts on a 4-byte boundary. Example: a 10-byte main buffer is padded to 12, and the
        /// views of the second buffer are moved to the main buffer at the offset that Append
        /// returns. With zero or one buffer, nothing changes and false is returned.
        /// </summary>
        public bool MergeBuffers()
        {
            if (Buffers.Count() < 2)
                return false;

            // The list is a snapshot, so redirecting views during the loop does not change which
            // buffers are visited.
            var buffers = Buffers.ToList();
            var main    = buffers.First();
            for (int i = 1, n = buffers.Count; i < n; i++)
            {
                var buffer = buffers[i];
                main.FillToMultipleBytes(4);
                var offset  = main.Append(buffer);
                // Reads BufferViews again on each pass; with caching this is the cached list,
                // otherwise it is rebuilt from the accessors.
                foreach (ISdDtfBufferView bufferView in BufferViews.Where(b => b.Buffer == buffer))
                    bufferView.ReplaceBuffer(main, offset);
            }

            // Only the Buffers entry is dropped here. Callers that also need fresh views,
            // accessors or serials must clear the whole cache, as CreateBinarySdDtf does.
            // ToplevelPropertyCache is null when the parameterless constructor was used.
            if (ToplevelPropertyCache?.ContainsKey(nameof(Buffers)) == true)
                ToplevelPropertyCache.Remove(nameof(Buffers));

            return true;
        }

        public Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory)
        {
            return CreateBinarySdDtf(options, componentFactory, null);
        }

        #region ISdDtfAssetWriter Members

        /// <summary>
        /// Preparation must come before merging, and the cache must be cleared after a merge so
        /// that the JSON reflects one buffer and the serials are renumbered. The JSON is produced
        /// before the header, because the header needs its byte length.
        /// </summary>
        public Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo)
        {
            foreach (var bufferView in BufferViews)
            {
                // Each view receives its own newly created serialization context.
                bufferView.PrepareBuffer(componentFactory.CreateSerializationContext(this, options, fileInfo));
            }

            if(MergeBuffers())
            {
                ClearToplevelPropertyCache();
            }

            var dtfPart = CreateJsonSdDtf(options, componentFactory, fileInfo);

            // The UTF-8 byte count is used rather than the string length, because non-ASCII
            // characters take several bytes.
            var jsonBytesLength = Encoding.UTF8.GetByteCount(dtfPart);

            // Add padding for the JSON chunk to starts at 4-bytes boundaries
            int jsonChunkPaddingIntBytes = 0;
            if (jsonBytesLength % 4 != 0)
            {
                // Example: 13 bytes gives 13 % 4 = 1, so 3 bytes of padding and a 16-byte chunk.
                jsonChunkPaddingIntBytes = 4 - jsonBytesLength % 4;
            }

            var jsonChunkLength = jsonBytesLength + jsonChunkPaddingIntBytes;


            Stream binaryContent = null;
            // With no buffers, an empty stream stands in, so the binary part adds 0 bytes to the
            // total length.
            if (Buffers.Count() < 1)
                binaryContent = new MemoryStream();
            else
            {
                ISdDtfBuffer mainBuffer = Buffers.First();
                // Padding the main buffer keeps the total file length a multiple of 4.
                mainBuffer.FillToMultipleBytes(4);
                binaryContent = mainBuffer.Stream;
            }

            var stream = new MemoryStream();

            // Magic for identifying SdDtf. 's' 'd' 't' 'f' in ASCII
            var magic = Encoding.ASCII.GetBytes("sdtf");
            stream.Write(magic, 0, 4);

            // version
            var versionBytes = BitConverter.GetBytes(MajorVersion);
            // BitConverter uses the machine's byte order, so these header fields are little-endian
            // on little-endian hosts.
            stream.Write(versionBytes, 0, 4);

            // length of SdDtf header = 12 bytes
            // plus length of SdDtf JSON chunk header = 8 bytes
            // plus length of SdDtf padded JSON chunk
            // plus length of binary content
            // 20 + x = full length
            var lengthBytes = BitConverter.GetBytes(20u + (uint)jsonChunkLength + (uint)binaryContent.Length);
            // Example: JSON padded to 16 bytes plus 40 bytes of binary gives 20 + 16 + 40 = 76,
            // which equals the full stream length.
            stream.Write(lengthBytes, 0, 4);

            // length of json chunk
            stream.Write(BitConverter.GetBytes(jsonChunkLength), 0, 4);

            // type = JSON
            var jsonIdentifier = (uint)0;
            stream.Write(BitConverter.GetBytes(jsonIdentifier), 0, 4);

            // Json chunk
            stream.Write(Encoding.UTF8.GetBytes(dtfPart), 0, jsonBytesLength);

            // Add padding to JSON chunk to multiple of 4 bytes
            if (jsonChunkPaddingIntBytes > 0)
            {
                // Spaces are used because trailing whitespace does not change how the JSON parses.
                for (int i = 0; i < jsonChunkPaddingIntBytes; i++)
                {
                    stream.Write(Encoding.ASCII.GetBytes(" "), 0, 1);
                }
                
            }

            // binary content has been padded before it was saved so there should be no need to pad now
            binaryContent.Seek(0, SeekOrigin.Begin);
            // CopyTo starts at the current position, so the rewind is needed; afterwards the main
            // buffer's stream is left at its end.
            binaryContent.CopyTo(stream);

            // Rewound so the caller can read the result from the start.
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }
        #endregion

        #region ISdDtfAssetJsonWriter Members

        public string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory)
        {
            return CreateJsonSdDtf(options, componentFactory, null);
        }

        public string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo)
        {
            // The converter gets no deserialization context, only a serialization context built
            // for this asset. Formatting.None produces compact JSON with no whitespace.
            var converter   = componentFactory.CreateJsonConverter(null, componentFactory.CreateSerializationContext(this, options, fileInfo));
            return JsonConvert.SerializeObject(this, Formatting.None, converter);
        }

        public JToken GetJson(ISdDtfSerializationContext context)
        {
            // A default file info is created when the context has none; the null-conditional calls
            // guard against the factory returning null.
            var fileInfo = context.FileInfo ?? context.ComponentFactory.CreateFileInfo("SdDtfAsset", null);
            fileInfo?.SetVersion(MajorVersion);

            // Each property getter runs while the anonymous object is built, so all lists exist
            // and, when caching is on, all serials are set before any element's GetJson runs. The
            // Select calls are lazy and are enumerated by FromObject. NullValueHandling.Ignore
            // drops "asset" when there is no file info.
            return JObject.FromObject(new
            {
                attributes = Attributes.Select(a => a.GetJson(context)),
                typeHints = TypeHints.Select(c => c.GetJson(context)),
                chunks = Chunks.Select(c => c.GetJson(context)),
                nodes = Nodes.Select(n => n.GetJson(context)),
                items = Items.Select(i => i.GetJson(context)),
                accessors = Accessors.Select(a => a.GetJson(context)),
                bufferViews = BufferViews.Select(bw => bw.GetJson(context)),
                buffers = Buffers.Select(b => b.GetJson(context)),
                asset = fileInfo?.GetJson(context)
            }, new JsonSerializer { NullValueHandling = NullValueHandling.Ignore });
        }

        /// <summary>
        /// The shared lists are read into the deserialization context before the chunks, so they
        /// are available when the chunks are read. Each of these eight keys must be present,
        /// because a missing key makes content[...] null and ToString then throws; only "asset" is
        /// optional.
        /// </summary>
        public ISdDtfAsset LoadFromJObject(JObject content, Stream binarySdDtfBuffer,
            ISdDtfComponentFactory componentFactory)
        {
            var context     = componentFactory.CreateDeserializationContext(binarySdDtfBuffer);
            var converter   = componentFactory.CreateJsonConverter(context, null);
            context.TypeHints     = JsonConvert.DeserializeObject<List<ISdDtfTypeHint>>(content["typeHints"].ToString(), converter);
            context.Buffers       = JsonConvert.DeserializeObject<List<ISdDtfBuffer>>(content["buffers"].ToString(), converter);
            context.BufferViews   = JsonConvert.DeserializeObject<List<ISdDtfBufferView>>(content["bufferViews"].ToString(), converter);
            context.Accessors     = JsonConvert.DeserializeObject<List<ISdDtfAccessor>>(content["accessors"].ToString(), converter);
            context.Attributes    = JsonConvert.DeserializeObject<List<ISdDtfAttributes>>(content["attributes"].ToString(), converter);
            context.Items         = JsonConvert.DeserializeObject<List<ISdDtfDataItem>>(content["items"].ToString(), converter);
            context.Nodes         = JsonConvert.DeserializeObject<List<ISdDtfNode>>(content["nodes"].ToString(), converter);

            Chunks  = JsonConvert.DeserializeObject<List<ISdDtfChunk>>(content["chunks"].ToString(), converter);

            if (content.TryGetValue("asset", out JToken fileInfoJson))
            {
                FileInfo = JsonConvert.DeserializeObject<ISdtfFileInfo>(content["asset"].ToString(), converter);
            }

            return this;
        }

        /// <summary>
        /// Reuses the stream and factory held by the given context; a new context is created from
        /// them inside the overload.
        /// </summary>
        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            return LoadFromJObject(content, context.BinarySdDtfBuffer, context.ComponentFactory);
        }

        #endregion

        /// <summary>
        /// Creates an empty cache, so stale lists from an earlier state are never returned.
        /// </summary>
        private void EnableCache()
        {
            ToplevelPropertyCache = new Dictionary<string, object>();
            CacheToplevelProperties = true;
        }
        #endregion

        public void Dispose()
        {
        }

        /// <summary>
        /// A null name returns false without searching. Chunk names are compared exactly, so the
        /// match is case-sensitive, and the first match wins.
        /// </summary>
        public bool TryGetChunkByName(string name, bool checkAttributes, out ISdDtfChunk foundChunk)
        {
            foundChunk = null;
            if (name == null)
                return false;

            foundChunk  = Chunks.Where(chunk => chunk.Name == name).FirstOrDefault();
            // When no chunk name matches and checkAttributes is set, chunks whose attribute "Name"
            // (compared without case) equals the value are searched.
            return foundChunk != null || (checkAttributes && TryGetChunkByAttribute("Name", name, out foundChunk));
        }

        public bool TryGetChunkByAttribute(string key, string value, out ISdDtfChunk foundChunk)
        {
            // Keys are lowered with ToLowerInvariant on both sides, but the value is compared
            // case-sensitively against the ToString() of the attribute value. Attributes are
            // turned into a dictionary once per chunk tested.
            foundChunk = Chunks.Where(chunk => chunk.Attributes != null && chunk.Attributes.ToDictionary().Where(kvp => kvp.Key.ToLowerInvariant() == key.ToLowerInvariant() && kvp.Value.ToString() == value).Count() > 0).FirstOrDefault();
            return foundChunk != null;
        }

        /// <summary>
        /// Returns how many cached lists were dropped; the next reads rebuild them and renumber
        /// their serials.
        /// </summary>
        public int ClearToplevelPropertyCache()
        {
            var count   = ToplevelPropertyCache.Count;
            ToplevelPropertyCache.Clear();

            return count;
        }

        /// <summary>
        /// Each element's serial becomes its index in the list, so [a, b, c] gets 0, 1 and 2; a
        /// null list is ignored.
        /// </summary>
        private void EnumerateProperties<T>(IEnumerable<T> props) where T : ISdDtfBase
        {
            if (props == null)
                return;

            int count   = 0;
            foreach(T prop in props)
                prop.PropertyId.Serial = count++;
        }
    }
}
