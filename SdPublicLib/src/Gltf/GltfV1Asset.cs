/*
 * Gathers every glTF object reachable from the given scenes into flat top-level lists and writes
 * them as a JSON object or as a binary glTF container of version 1 or 2. Each list getter builds
 * on the previous one (nodes, meshes, primitives, then materials, textures and images on one side
 * and accessors, buffer views and buffers on the other), so the first read of a later list fills
 * the earlier caches too. Every computed list is cached by property name and numbered by position
 * through the items' Ids. The binary writers first merge all buffers into one, then write the
 * header, the space-padded JSON and the buffer bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1Asset : GltfV1Base, IGltfV1Asset
    {
        /// <summary>
        /// The first scene becomes the default; an empty sequence leaves DefaultScene null.
        /// </summary>
        public GltfV1Asset(IEnumerable<IGltfV1Scene> scenes)
        {
            this.Id = new GltfV1PropertyId("asset");

            this.Scenes = scenes;
            if (this.Scenes.Count() > 0)
            {
                this.DefaultScene = this.Scenes.First();
            }

            // Caching is switched on here and nothing in the class turns it off; the dictionary is
            // keyed by the nameof of each list property.
            this.CacheToplevelProperties = true;
            this.ToplevelPropertyCache = new Dictionary<string, object>();
        }

        public IGltfV1Scene DefaultScene { get; private set; }
        public IEnumerable<IGltfV1Scene> Scenes { get; private set; }

        public bool CacheToplevelProperties { get; private set; }
        private Dictionary<string, object> ToplevelPropertyCache { get; set; }

        /// <summary>
        /// Writes a 0-based serial into each item's Id in enumeration order, so an item's position
        /// in the list is its serial; for example, the third node gets 2. A null sequence is
        /// ignored.
        /// </summary>
        private void EnumerateProperties<T>(IEnumerable<T> props) where T : IGltfV1Base
        {
            if (props == null) return;

            int i = 0;
            foreach (T prop in props)
            {
                prop.Id.Serial = i++;
            }
        }

        public IEnumerable<IGltfV1Node> Nodes
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Nodes)))
                {
                    return (IEnumerable<IGltfV1Node>)ToplevelPropertyCache[nameof(Nodes)];
                }

                // Nodes reached twice, through two scenes or two parents, are kept once at their
                // first position; ToList fixes the order so the serials and the cached list agree.
                var output = Scenes.SelectMany(s => GetNodesRecursive(s.Nodes)).Distinct().ToList();

                EnumerateProperties(output);

                ToplevelPropertyCache[nameof(Nodes)] = output;
                return output;
            }
        }

        /// <summary>
        /// Depth-first pre-order: each node is followed by its whole subtree before its next
        /// sibling, so roots A (children B, C) and D give A, B, C, D.
        /// </summary>
        private static IEnumerable<IGltfV1Node> GetNodesRecursive(IEnumerable<IGltfV1Node> nodes)
        {
            var list = new List<IGltfV1Node>();
            foreach (var node in nodes)
            {
                list.Add(node);
                if (node.Children != null && node.Children.Count() > 0)
                {
                    var childNodes = GetNodesRecursive(node.Children);
                    list.AddRange(childNodes);
                }
            }
            return list;
        }

        public IEnumerable<IGltfV1Mesh> Meshes
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Meshes)))
                {
                    return (IEnumerable<IGltfV1Mesh>)ToplevelPropertyCache[nameof(Meshes)];
                }

                // Reading Meshes also fills the Nodes cache, because it is derived from Nodes.
                var output = Nodes.SelectMany(n => n.Meshes).Distinct().ToList();

                EnumerateProperties(output);

                ToplevelPropertyCache[nameof(Meshes)] = output;
                return output;
            }
        }

        private IEnumerable<IGltfV1MeshPrimitive> MeshPrimitives
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(MeshPrimitives)))
                {
                    return (IEnumerable<IGltfV1MeshPrimitive>)ToplevelPropertyCache[nameof(MeshPrimitives)];
                }

                // Primitives are not deduplicated; this list is private and feeds only Materials
                // and Accessors.
                var output = Meshes.SelectMany(m => m.Primitives).ToList();

                EnumerateProperties(output);

                ToplevelPropertyCache[nameof(MeshPrimitives)] = output;
                return output;
            }
        }

        public IEnumerable<IGltfV1Material> Materials
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Materials)))
                {
                    return (IEnumerable<IGltfV1Material>)ToplevelPropertyCache[nameof(Materials)];
                }

                // Primitives without a material add nothing, and a material shared by several
                // primitives is listed once.
                var list = MeshPrimitives.Where(p => p.Material != null).Select(p => p.Material).Distinct().ToList();

                EnumerateProperties(list);

                ToplevelPropertyCache[nameof(Materials)] = list;
                return list;
            }
        }

        public IEnumerable<IGltfV1Texture> Textures
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Textures)))
                {
                    return (IEnumerable<IGltfV1Texture>)ToplevelPropertyCache[nameof(Textures)];
                }

                var list = Materials.SelectMany(p => p.Textures).Distinct().ToList();

                EnumerateProperties(list);

                ToplevelPropertyCache[nameof(Textures)] = list;
                return list;
            }
        }

        public IEnumerable<IGltfV1Image> Images
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Images)))
                {
                    return (IEnumerable<IGltfV1Image>)ToplevelPropertyCache[nameof(Images)];
                }

                // Two textures using the same image give one image entry.
                var output = Textures.Select(p => p.Image).Distinct().ToList();

                EnumerateProperties(output);

                ToplevelPropertyCache[nameof(Images)] = output;
                return output;
            }
        }

        public IEnumerable<IGltfV1Accessor> Accessors
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Accessors)))
                {
                    return (IEnumerable<IGltfV1Accessor>)ToplevelPropertyCache[nameof(Accessors)];
                }

                // The index accessor comes first, then the attributes, for each primitive. A
                // primitive without indices adds no entry.
                var output = MeshPrimitives.SelectMany(p => (new List<IGltfV1Accessor>(1) { p.Indices }).Concat(p.Attributes)).Where(a => a != null).Distinct().ToList();

                // An accessor shared by several primitives keeps the serial of its first use.
                EnumerateProperties(output);

                ToplevelPropertyCache[nameof(Accessors)] = output;
                return output;
            }
        }

        public IEnumerable<IGltfV1BufferView> BufferViews
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(BufferViews)))
                {
                    return (IEnumerable<IGltfV1BufferView>)ToplevelPropertyCache[nameof(BufferViews)];
                }

                // A view shared by several accessors is listed once. Image views are deduplicated
                // among themselves.
                var output = Accessors.Select(a => a.BufferView).Distinct().Concat(Images.Where(i => i.BufferView != null).Select(i => i.BufferView).Distinct().ToList());

                // Accessor views come first and image views after them, so image view serials
                // continue where accessor view serials stop.
                EnumerateProperties(output);

                ToplevelPropertyCache[nameof(BufferViews)] = output;
                return output;
            }
        }

        public IEnumerable<IGltfV1Buffer> Buffers
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey(nameof(Buffers)))
                {
                    return (IEnumerable<IGltfV1Buffer>)ToplevelPropertyCache[nameof(Buffers)];
                }

                // Only buffers referenced by some buffer view are listed.
                var list = BufferViews.Select(b => b.Buffer).Distinct().ToList();

                EnumerateProperties(list);

                ToplevelPropertyCache[nameof(Buffers)] = list;
                return list;
            }
        }

        public IGltfPropertyId Id { get; private set; }

        /// <summary>
        /// Folds every buffer into the first one. For example, with buffers of 10 and 8 bytes, the
        /// first is padded to 12, the second is appended at offset 12, and each view that pointed
        /// at the second buffer is re-pointed to the first with that offset added. Padding before
        /// the append keeps each appended blob on a 4-byte boundary.
        /// </summary>
        private void MergeBuffers()
        {
            //only merge if more than one buffer exists
            if (Buffers.Count() < 2) return;

            // Takes a snapshot because the loop re-points views, which changes what a fresh
            // Buffers query would return.
            var buffers = Buffers.ToList();
            var target = buffers.First();

            for (int i = 1, n = buffers.Count; i < n; i++)
            {
                var cur = buffers[i];

                //fill the target buffer so that the next blob is aligned along a multiple of 4 bytes
                target.FillToMultipleBytes(4);

                //append the blob and record the offset at which we appended the new content
                var addedOffset = target.Append(cur);

                //update the buffer views for the new buffer and also the offset
                foreach (var bufferView in BufferViews.Where(b => b.Buffer == cur))
                {
                    // The BufferViews query runs again on each pass, picking out the views that
                    // still reference the buffer being merged.
                    bufferView.ReplaceBuffer(target, addedOffset);
                }
            }

            if (ToplevelPropertyCache.ContainsKey(nameof(Buffers)))
            {
                // Dropping the cached list makes the next Buffers read rebuild it from the
                // re-pointed views, which now yields only the merged buffer.
                ToplevelPropertyCache.Remove(nameof(Buffers));
            }
        }

        /// <summary>
        /// Writes a 20-byte header (magic, version 1, total length, content length, content format
        /// 0), then the JSON padded with spaces to a multiple of 4, then the merged buffer bytes as
        /// the body.
        /// </summary>
        public Stream CreateBinaryGltfV1()
        {
            MergeBuffers();

            Stream bufferStream = null;
            // With no buffers an empty stream stands in, so the body is zero bytes long.
            if (Buffers.Count() < 1)
            {
                bufferStream = new MemoryStream();
            }
            else
            {
                var buffer = Buffers.First();
                // The id is overridden before ToJObject runs, so the serialized JSON refers to the
                // buffer by this id.
                buffer.Id.Override("binary_glTF");
                buffer.FillToMultipleBytes(4);
                bufferStream = buffer.Stream;
            }

            var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(this.ToJObject(), Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            var jsonByteCount = System.Text.Encoding.UTF8.GetByteCount(jsonString);
            var missing = 0;
            if (jsonByteCount % 4 != 0)
            {
                // For example, 101 JSON bytes give missing 3 and an aligned length of 104.
                missing = 4 - (jsonByteCount % 4);
            }
            var jsonByteCountAligned = jsonByteCount + missing;

            // With 104 JSON bytes and a 48-byte buffer, the total is 20 + 104 + 48 = 172.
            var length = 20 + jsonByteCountAligned + bufferStream.Length;

            Stream stream = new MemoryStream((int)(length));
            stream.Write(Encoding.ASCII.GetBytes("glTF"), 0, 4);
            uint ver = 1;
            stream.Write(BitConverter.GetBytes(ver), 0, 4);
            stream.Write(BitConverter.GetBytes((uint)length), 0, 4);
            // The header records the padded JSON length, not the raw one.
            stream.Write(BitConverter.GetBytes(jsonByteCountAligned), 0, 4);
            uint contentType = 0; //0=JSON
            stream.Write(BitConverter.GetBytes(contentType), 0, 4);
            stream.Write(Encoding.UTF8.GetBytes(jsonString), 0, jsonByteCount);
            if (missing > 0)
            {
                for (int i = 0; i < missing; i++)
                {
                    // The padding is ASCII spaces, which JSON allows as trailing whitespace.
                    stream.Write(Encoding.ASCII.GetBytes(" "), 0, 1);
                }
            }


            // The buffer stream is rewound before copying because its position may be past the
            // data after earlier writes.
            bufferStream.Seek(0, SeekOrigin.Begin);
            bufferStream.CopyTo(stream);

            // The returned stream's position is left at its end, after the written data.
            return stream;
        }

        /// <summary>
        /// Writes a 12-byte header (magic, version 2, total length), a JSON chunk and a BIN chunk,
        /// each chunk starting with an 8-byte length and type. Unlike version 1, the buffer id is
        /// not overridden.
        /// </summary>
        public Stream CreateBinaryGltfV2()
        {
            MergeBuffers();

            Stream bufferStream = null;
            if (Buffers.Count() < 1)
            {
                bufferStream = new MemoryStream();
            }
            else
            {
                var buffer = Buffers.First();
                buffer.FillToMultipleBytes(4);
                bufferStream = buffer.Stream;
            }

            var glTFv1 = false;
            var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(this.ToJObject(glTFv1), Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            var jsonByteCount = System.Text.Encoding.UTF8.GetByteCount(jsonString);
            var missing = 0;
            if (jsonByteCount % 4 != 0)
            {
                missing = 4 - (jsonByteCount % 4);
            }
            var jsonByteCountAligned = jsonByteCount + missing;

            // With 104 JSON bytes and a 48-byte buffer, the total is 12 + 8 + 104 + 8 + 48 = 180.
            var length = 12 + (
                //json header
                8 +
                //json content
                jsonByteCountAligned +
                //bin header
                8 +
                //bin content
                (int)bufferStream.Length);

            Stream stream = new MemoryStream(length);
            stream.Write(Encoding.ASCII.GetBytes("glTF"), 0, 4);
            uint ver = 2;
            stream.Write(BitConverter.GetBytes(ver), 0, 4);
            stream.Write(BitConverter.GetBytes((uint)length), 0, 4);

            //json start
            //chunk length
            stream.Write(BitConverter.GetBytes(jsonByteCountAligned), 0, 4);
            uint contentTypeJson = 0x4E4F534A; //0x4E4F534A==textual==JSON
            stream.Write(BitConverter.GetBytes(contentTypeJson), 0, 4);
            //chunk content
            stream.Write(Encoding.UTF8.GetBytes(jsonString), 0, jsonByteCount);
            if (missing > 0)
            {
                for (int i = 0; i < missing; i++)
                {
                    stream.Write(Encoding.ASCII.GetBytes(" "), 0, 1);
                }
            }
            //json end

            //bin start
            //chunk length
            stream.Write(BitConverter.GetBytes((int)bufferStream.Length), 0, 4);
            uint contentTypeBin = 0x004E4942; //0x004E4942==binary==BIN
            stream.Write(BitConverter.GetBytes(contentTypeBin), 0, 4);
            //chunk content
            bufferStream.Seek(0, SeekOrigin.Begin);
            bufferStream.CopyTo(stream);
            //bin end

            return stream;
        }

        /// <summary>
        /// Collects material extensions by name; when several materials carry an extension with the
        /// same name, the first one found is kept.
        /// </summary>
        private IDictionary<string, IGltfV1Extension> GetExtensions()
        {
            IDictionary<string, IGltfV1Extension> extensions = new Dictionary<string, IGltfV1Extension>();

            foreach (var mat in this.Materials)
            {
                foreach (var ext in mat.Extensions)
                {
                    if (!extensions.ContainsKey(ext.Name))
                    {
                        extensions.Add(new KeyValuePair<string, IGltfV1Extension>(ext.Name, ext));
                    }
                }
            }

            return extensions;
        }

        /// <summary>
        /// Version 1 emits each list as an object keyed by Id.Value, and version 2 emits arrays in
        /// list order. Scenes get their serials here because no list getter numbers them.
        /// </summary>
        public JObject ToJObject(bool glTFv1 = true)
        {
            //make sure all scene and material ids are set
            EnumerateProperties(Scenes);

            EnumerateProperties(Materials);

            var extensions = GetExtensions();
            // The required extensions are used only in the version 2 output.
            var requiredExtensions = extensions.Where(kvp => kvp.Value.Required).ToList();

            JObject json = null;

            if (glTFv1)
            {
                // Textures and images are not part of the version 1 object. ToDictionary throws if
                // two items in one list share an Id.Value.
                json = JObject.FromObject(new
                {
                    scene = DefaultScene.Id.VersionSpecificRepresentation(glTFv1),
                    scenes = Scenes.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(glTFv1)),
                    nodes = Nodes.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(glTFv1)),
                    meshes = Meshes.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(glTFv1)),
                    materials = Materials.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(glTFv1)),
                    accessors = Accessors.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(glTFv1)),
                    bufferViews = BufferViews.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(glTFv1)),
                    buffers = Buffers.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(glTFv1)),

                    asset = new
                    {
                        generator = "ElviDexGltfV1Writer",
                        premultipliedAlpha = true,
                        profile = new
                        {
                            api = "WebGL",
                            version = "1.0.2"
                        },
                        version = 1

                    },
                    extensionsUsed = extensions.Count > 0 ? extensions.Select(kvp => kvp.Key) : null
                }, new JsonSerializer { NullValueHandling = NullValueHandling.Ignore });
            }
            else
            {
                // Empty material, texture and image lists, and absent extensions, become null and
                // are then left out entirely by NullValueHandling.Ignore.
                json = JObject.FromObject(new
                {
                    scene = DefaultScene.Id.VersionSpecificRepresentation(glTFv1),
                    scenes = Scenes.Select(o => o.ToJObject(glTFv1)),
                    nodes = Nodes.Select(o => o.ToJObject(glTFv1)),
                    meshes = Meshes.Select(o => o.ToJObject(glTFv1)),
                    materials = Materials.Count() == 0 ? null : Materials.Select(o => o.ToJObject(glTFv1)),
                    textures = Textures.Count() == 0 ? null : Textures.Select(o => o.ToJObject(glTFv1)),
                    images = Images.Count() == 0 ? null : Images.Select(o => o.ToJObject(glTFv1)),
                    accessors = Accessors.Select(o => o.ToJObject(glTFv1)),
                    bufferViews = BufferViews.Select(o => o.ToJObject(glTFv1)),
                    buffers = Buffers.Select(o => o.ToJObject(glTFv1)),

                    asset = new
                    {
                        generator = "ElviDexGltfV2Writer",
                        copyright = "2021 (c) ElviDex GmbH",
                        version = "2.0"

                    },
                    extensionsUsed = extensions.Count > 0 ? extensions.Select(kvp => kvp.Key) : null,
                    extensionsRequired = requiredExtensions.Count > 0 ? requiredExtensions.Select(kvp => kvp.Key) : null
                }, new JsonSerializer { NullValueHandling = NullValueHandling.Ignore });
            }


            return json;
        }
    }
}
