/*
 * Shared state handed to every component reader while one asset is deserialized. The buffer and
 * factory are fixed at construction, and the component lists are set afterwards as they are read.
 */
using ElviDex.Public.SdDtf.Factory;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.SdDtf.Reader
{
	class SdDtfDeserializationContext : ISdDtfDeserializationContext
	{
		public SdDtfDeserializationContext(Stream binarySdDtfBuffer, ISdDtfComponentFactory componentFactory)
		{
			BinarySdDtfBuffer = binarySdDtfBuffer;
			ComponentFactory = componentFactory;
		}

		public IEnumerable<ISdDtfChunk> Chunks { get; set; }
		public IEnumerable<ISdDtfNode> Nodes { get; set; }
		public IEnumerable<ISdDtfDataItem> Items { get; set; }
		public IEnumerable<ISdDtfAccessor> Accessors { get; set; }
		public IEnumerable<ISdDtfBufferView> BufferViews { get; set; }
		public IEnumerable<ISdDtfBuffer> Buffers { get; set; }
		/// <summary>
		/// SystemPrimitiveSdDtfDataItemReaderSingleton indexes into TypeHints, so it must be set
		/// before data items are checked.
		/// </summary>
		public IEnumerable<ISdDtfTypeHint> TypeHints { get; set; }
		public IEnumerable<ISdDtfAttributes> Attributes { get; set; }
		public Stream BinarySdDtfBuffer { get; private set; }
		public ISdDtfComponentFactory ComponentFactory { get; private set; }
	}
}
