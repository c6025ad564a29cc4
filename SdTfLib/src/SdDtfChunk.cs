/*
 * A node whose only difference from SdDtfNode is that it gets the "chunk" property id; loading,
 * serialization and child handling all come from the base class.
 */
using System.Collections.Generic;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfChunk : SdDtfNode, ISdDtfChunk
    {
        public SdDtfChunk()
        {
        }

        public SdDtfChunk(Newtonsoft.Json.Linq.JObject content, ISdDtfDeserializationContext context) : base(content, context)
        {
        }

        public SdDtfChunk(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) : base(name, nodes, items, typeHint, attributes)
        {
        }

        /// <summary>
        /// The base constructors call this virtual method, so a chunk gets this id in place of the
        /// node id.
        /// </summary>
        protected override void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("chunk");
        }
    }
}
