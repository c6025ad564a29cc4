/*
 * Declares helpers over read assets: finding one type hint shared by a set of items, turning an
 * integer path into text, and building hyper objects from data items. Chunks, either given
 * directly or read from asset streams, are wrapped into the view the app client uses, which offers
 * typed value lookups.
 */
using System.Collections.Generic;
using System.IO;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.SdDtf.Util
{
    public interface ISdtfUtils
    {
        bool TryGetCommonTypeHint(IEnumerable<IHasTypeHint> dataItems, out ISdDtfTypeHint commonTypeHint);
        string StringifyIntArray(int[] path);
        IHyperObject CreateHyperObject(ISdDtfDataItem dataItem);
        IChunkWrapper CreateChunkWrapper(ISdDtfChunk chunk);
        IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<ISdDtfAsset> assets);
        IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<Stream> assetStreams);
    }

    /// <summary>A chunk as the app client sees it: Id is the chunk name, Name its attribute "Name".</summary>
    public interface IChunkWrapper
    {
        ISdDtfChunk Chunk { get; }
        string Id { get; }
        string Name { get; }
        bool MatchesIdOrName(string id, string name);
        /// <summary>
        /// TryGetFirstValue returns one value as T, while TryGetValues returns all of them as hyper
        /// objects.
        /// </summary>
        bool TryGetFirstValue<T>(out T value);
        bool TryGetValues<T>(out IEnumerable<IHyperObject> hyperObjs);
    }
}
