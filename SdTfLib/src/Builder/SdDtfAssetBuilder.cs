/*
 * Collects chunks in a list and builds an asset from them. BeginInit must run first, because it
 * resolves the chunk builders used by IsObjectSupported and AddChunk(object, ...). Dispose hands
 * those builders back to Container. EndInit does nothing.
 */
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf.Factory;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ElviDex.Public.SdDtf.Builder
{
  public class SdDtfAssetBuilder : ISdDtfAssetBuilder
  {
    public SdDtfAssetBuilder()
    {
      Chunks = new List<ISdDtfChunk>();
    }

    public ISdDtfComponentFactory ComponentFactory { private get; set; }

    public IIocContainer Container { private get; set; }

    private IEnumerable<ISdDtfChunkBuilder> ChunkBuilders { get; set; }

    public bool AddChunk(object obj, string name, IDictionary<string, object> attributes)
    {
      ISdDtfChunk chunk = CreateChunk(obj, name, attributes);
      return AddChunk(chunk);
    }

    private List<ISdDtfChunk> Chunks { get; set; }

    public ISdDtfAsset CreateAsset()
    {
      // The factory is given the builder's own list, not a copy.
      ISdDtfAsset asset = ComponentFactory.CreateAsset(Chunks);
      return asset;
    }

    /// <summary>
    /// Stays true until the first AddChunk call.
    /// </summary>
    public bool IsEmpty => Chunks.Count == 0;

    public int Priority => 0;

    public void Dispose()
    {
      Container.DisposeAndReleaseAll(ChunkBuilders);
    }

    public bool IsObjectSupported(object obj)
    {
      var foundBuilders = ChunkBuilders
        .Where(b => b.IsObjectSupported(obj));
      return foundBuilders.Count() > 0;
    }

    public void BeginInit()
    {
      // This is a lazy ordered query, so each later use enumerates the resolved builders and sorts
      // them again.
      ChunkBuilders = Container
      .ResolveAll<ISdDtfChunkBuilder>()
      .OrderByDescending(b => b.Priority);
    }

    public void EndInit()
    {
    }

    public bool AddChunk(object o, string name)
    {
      return AddChunk(o, name, null);
    }

    /// <summary>
    /// Picks the highest-priority chunk builder that accepts the object. If none does, it throws
    /// ArgumentException, and nothing is added to Chunks.
    /// </summary>
    private ISdDtfChunk CreateChunk(object o, string name, IDictionary<string, object> attributes)
    {
      ISdDtfChunkBuilder builder = ChunkBuilders
        .Where(b => b.IsObjectSupported(o))
        .OrderByDescending(b => b.Priority)
        .FirstOrDefault();

      if (builder == null)
      {
        throw new ArgumentException("No implementation of ISdDtfChunkBuilder supports the given object");
      }
      return builder.CreateChunk(o, name, attributes);
    }

    /// <summary>
    /// Appends without any check for null or duplicate names, and always returns true.
    /// </summary>
    public bool AddChunk(ISdDtfChunk chunk)
    {
      Chunks.Add(chunk);
      return true;
    }
  }
}
