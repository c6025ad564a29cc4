/*
 * Turns a JSON object into an SdDtf component by choosing a reader for the requested component
 * interface. ResolveLateDependencies must run first: it fills one reader list per component kind
 * from the container, each ordered by descending Priority, and gives the attribute readers the
 * data item list. CreateComponent then maps the requested type to its list.
 * SelectPrioritizedReader takes the first reader in that order that accepts the JSON, and that
 * reader's Create builds the component with the shared deserialization context.
 */
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfDeserializerSingleton : ISdDtfDeserializer, INeedsLateDependencyResolving
    {
        /// <summary>
        /// Each list is a lazy OrderByDescending query over the container result, so the sort runs
        /// again on every enumeration; the lists are null until ResolveLateDependencies runs.
        /// </summary>
        private IEnumerable<ISdDtfAttributeReader> AttributeReaders { get; set; }
        private IEnumerable<ISdDtfAccessorReader> AccessorReaders { get; set; }
        private IEnumerable<ISdDtfAssetReader> AssetReaders { get; set; }
        private IEnumerable<ISdDtfBufferReader> BufferReaders { get; set; }
        private IEnumerable<ISdDtfBufferViewReader> BufferViewReaders { get; set; }
        private IEnumerable<ISdDtfChunkReader> ChunkReaders { get; set; }
        private IEnumerable<ISdDtfDataItemReader> DataItemReaders { get; set; }
        private IEnumerable<ISdDtfNodeReader> NodeReaders { get; set; }
        private IEnumerable<ISdDtfTypeHintReader> TypeHintReaders { get; set; }

        /// <summary>
        /// Since each list is already sorted, the first reader whose IsSupported returns true is
        /// the highest-priority match. Ties keep container order because OrderByDescending is
        /// stable. The result is null when no reader accepts the object.
        /// </summary>
        ISdDtfComponentReaderBase<T2> SelectPrioritizedReader<T1, T2>(IEnumerable<T1> readerCollection, Newtonsoft.Json.Linq.JObject jObject, ISdDtfDeserializationContext context)
            where T1 : ISdDtfComponentReaderBase<T2>
            where T2 : ISdDtfBase
        {
            var filteredReaders = readerCollection.Where(bwr => bwr.IsSupported(jObject, context));
            return (ISdDtfComponentReaderBase<T2>)filteredReaders.FirstOrDefault();
        }

        /// <summary>
        /// The checks run in a fixed order and the first interface that type is assignable to wins.
        /// A type that implements several component interfaces is therefore built as the earliest
        /// one listed. Passing an interface itself, e.g. typeof(ISdDtfNode), matches its own
        /// branch.
        /// </summary>
        public ISdDtfBase CreateComponent(Type type, Newtonsoft.Json.Linq.JObject jObject, ISdDtfDeserializationContext context)
        {
            if (typeof(ISdDtfAttributes).IsAssignableFrom(type))
            {
                var attributeReader = SelectPrioritizedReader<ISdDtfAttributeReader, ISdDtfAttributes>(AttributeReaders, jObject, context);
                return attributeReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfAccessor).IsAssignableFrom(type))
            {
                var accessorReader = SelectPrioritizedReader<ISdDtfAccessorReader, ISdDtfAccessor>(AccessorReaders, jObject, context);
                return accessorReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfAsset).IsAssignableFrom(type))
            {
                var assetReader = SelectPrioritizedReader<ISdDtfAssetReader, ISdDtfAsset>(AssetReaders, jObject, context);
                return assetReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfBuffer).IsAssignableFrom(type))
            {
                var bufferReader = SelectPrioritizedReader<ISdDtfBufferReader, ISdDtfBuffer>(BufferReaders, jObject, context);
                return bufferReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfBufferView).IsAssignableFrom(type))
            {
                var bufferViewReader = SelectPrioritizedReader<ISdDtfBufferViewReader, ISdDtfBufferView>(BufferViewReaders, jObject, context);
                return bufferViewReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfChunk).IsAssignableFrom(type))
            {
                var chunkReader = SelectPrioritizedReader<ISdDtfChunkReader, ISdDtfChunk>(ChunkReaders, jObject, context);
                return chunkReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfDataItem).IsAssignableFrom(type))
            {
                var dataItemReader = SelectPrioritizedReader<ISdDtfDataItemReader, ISdDtfDataItem>(DataItemReaders, jObject, context);
                return dataItemReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfNode).IsAssignableFrom(type))
            {
                var nodeReader = SelectPrioritizedReader<ISdDtfNodeReader, ISdDtfNode>(NodeReaders, jObject, context);
                return nodeReader.Create(jObject, context);
            }
            else if (typeof(ISdDtfTypeHint).IsAssignableFrom(type))
            {
                var typeHintReader = SelectPrioritizedReader<ISdDtfTypeHintReader, ISdDtfTypeHint>(TypeHintReaders, jObject, context);
                return typeHintReader.Create(jObject, context);
            }
            else if (typeof(ISdtfFileInfo).IsAssignableFrom(type))
            {
                return context.ComponentFactory.CreateFileInfo(jObject, context);
            }

            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Reader lists are sorted highest Priority first, so
        /// SystemPrimitiveSdDtfDataItemReaderSingleton, with 10, is tried before a data item reader
        /// with 0.
        /// </summary>
        public void ResolveLateDependencies(IIocContainer container)
        {
            AccessorReaders = container.ResolveAll<ISdDtfAccessorReader>().OrderByDescending(r => r.Priority);
            AssetReaders = container.ResolveAll<ISdDtfAssetReader>().OrderByDescending(r => r.Priority);
            BufferReaders = container.ResolveAll<ISdDtfBufferReader>().OrderByDescending(r => r.Priority);
            BufferViewReaders = container.ResolveAll<ISdDtfBufferViewReader>().OrderByDescending(r => r.Priority);
            ChunkReaders = container.ResolveAll<ISdDtfChunkReader>().OrderByDescending(r => r.Priority);
            DataItemReaders = container.ResolveAll<ISdDtfDataItemReader>().OrderByDescending(r => r.Priority);
            NodeReaders = container.ResolveAll<ISdDtfNodeReader>().OrderByDescending(r => r.Priority);
            TypeHintReaders = container.ResolveAll<ISdDtfTypeHintReader>().OrderByDescending(r => r.Priority);
            AttributeReaders = container.ResolveAll<ISdDtfAttributeReader>().OrderByDescending(r => r.Priority);

            // Each attribute reader receives the same priority-ordered data item list the
            // deserializer uses, so that list must be filled before this loop.
            foreach (var reader in AttributeReaders)
            {
                reader.SetDataItemReaders(DataItemReaders);
            }
        }        
    }
}
