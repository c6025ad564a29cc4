using ElviDex.Public.SdDtf;
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Common.Attributes;
using Newtonsoft.Json;
using System.IO;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf.Util
{
    public class SdtfUtilsSingleton : ISdtfUtils
    {
        public ElviDex.Common.ISdCommonComponentsFactory SdCommonComponentsFactory { private get; set; }
        public ISdDtfReader SdDtfReader { private get; set; }

        /// <summary>
        /// Tries to determine the common type hint in a set of given items
        /// </summary>
        /// <param name="dataItems">The items to scan</param>
        /// <param name="commonTypeHint">The found common type hint or null</param>
        /// <returns>True if exactly one type hint was found in the given items</returns>
        public bool TryGetCommonTypeHint(IEnumerable<IHasTypeHint> dataItems, out ISdDtfTypeHint commonTypeHint)
        {
            commonTypeHint = null;
            // Distinct uses the type hints' default equality; an empty input yields zero hints and
            // so returns false.
            var distinctTypeHints = dataItems.Select(di => di.TypeHint).Distinct();
            if (distinctTypeHints.Count() == 1)
            {
                commonTypeHint = distinctTypeHints.FirstOrDefault();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serializes an object, e.g. a path, list, vector, into a JSON array
        /// </summary>
        /// <param name="path">The path, list, etc that should be stringified</param>
        /// <returns>A JSON array string</returns>
        public string StringifyIntArray(int[] path)
        {
            return JsonConvert.SerializeObject(path);
        }

        /// <summary>
        /// Create a hyper object for a given data item.
        /// </summary>
        /// <param name="dataItem">The sdtf data item</param>
        /// <returns>The hyper object for the given sdtf data item</returns>
        public IHyperObject CreateHyperObject(ISdDtfDataItem dataItem)
        {
            var value = dataItem.Value;
            var attributes = dataItem.Attributes;
            Common.Attributes.ISdObjectAttributes hyperObjAttributes = null;
            // Items without attributes pass null attributes to the hyper object.
            if (attributes != null)
            {
                // convert the sdtf attributes into common object attributes
                hyperObjAttributes = this.CreateSdAttributesFromSdtfAttributes(attributes);
            }
            
            
            var hyperObject = this.SdCommonComponentsFactory.CreateHyperObject(value, hyperObjAttributes);

            return hyperObject;
        }

        private Common.Attributes.ISdObjectAttributes CreateSdAttributesFromSdtfAttributes(ISdDtfAttributes attributes)
        {
            return this.SdCommonComponentsFactory.CreateSdObjectAttributes(attributes.ToDictionary());
        }

        public IChunkWrapper CreateChunkWrapper(ISdDtfChunk chunk)
        {
            return new ChunkWrapper(chunk, this);
        }

        public IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<ISdDtfAsset> assets)
        {
            var wrappers = new List<IChunkWrapper>();

            foreach (var sdDtfAsset in assets)
            {
                foreach (var chunk in sdDtfAsset.Chunks)
                {
                    var wrapper = this.CreateChunkWrapper(chunk);
                    wrappers.Add(wrapper);
                }
            }

            return wrappers;
        }

        /// <summary>
        /// Every stream is read into an asset once, because the list is built eagerly; stream
        /// ownership stays with the caller.
        /// </summary>
        public IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<Stream> assetStreams)
        {
            var assets = assetStreams.Select(stream => this.SdDtfReader.ReadFromStream(stream));
            return this.CreateChunkWrappers(assets);
        }
    }
}
