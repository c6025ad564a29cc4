/*
 * A tree node with a name, child nodes, data items, an optional type hint and optional attributes.
 * In memory it holds references to its children and items, but in JSON it holds indices into the
 * asset's flat lists. GetJson turns references into indices using the object's Serial or its list
 * position. LoadFromJObject turns indices back into objects from the deserialization context.
 * Items are resolved at once, while child nodes are resolved lazily, because nodes may point at
 * entries later in the same array. SdDtfChunk reuses all of this with a different property id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfNode : ISdDtfNode
    {
        public SdDtfNode()
        {
            InitializePropertyId();
        }

        public SdDtfNode(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }

        /// <summary>
        /// Null collections are replaced with empty lists, so GetJson can enumerate them without
        /// checks.
        /// </summary>
        public SdDtfNode(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
        {
            Name = name;
            Nodes = nodes ?? new List<ISdDtfNode>();
            Items = items ?? new List<ISdDtfDataItem>();
            TypeHint = typeHint;
            Attributes = attributes;
            InitializePropertyId();
        }

        /// <summary>
        /// Called from every constructor, so an override in a derived class runs before that
        /// class's constructor body.
        /// </summary>
        protected virtual void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("node");
        }
        
        public string Name { get; protected set; }
        public ISdDtfPropertyId PropertyId { get; protected set; }
        public IEnumerable<ISdDtfNode> Nodes { get; protected set; }
        public IEnumerable<ISdDtfDataItem> Items { get; protected set; }

        public ISdDtfTypeHint TypeHint { get; protected set; }

        public ISdDtfAttributes Attributes { get; protected set; }

        /// <summary>
        /// Each index is the referenced object's Serial when that is non-negative, and otherwise
        /// its position in the asset list. Empty index lists become null and so are omitted; for
        /// example, a leaf node writes no "nodes" key.
        /// </summary>
        public JToken GetJson(ISdDtfSerializationContext context)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // This way we omit any null-value properties in json
            settings.NullValueHandling = NullValueHandling.Ignore;

            List<int> itemIndices = new List<int>();
            foreach (ISdDtfDataItem item in Items)
            {
                int itemIndex = item.PropertyId != null && item.PropertyId.Serial >= 0 ? item.PropertyId.Serial : context.Asset.Items.IndexOf(item);
                itemIndices.Add(itemIndex);
            }
            List<int> nodesIndices = new List<int>();
            foreach (ISdDtfNode node in this.Nodes)
            {                
                // As with items, negative serials fall back to the index in the asset's node
                // list.
                int nodeIndex = node.PropertyId != null && node.PropertyId.Serial >= 0 ? node.PropertyId.Serial : context.Asset.Nodes.IndexOf(node);
                nodesIndices.Add(nodeIndex);
            }
            // A missing type hint or attributes object becomes -1, which is turned into null below
            // and left out of the JSON.
            int? typeHintIndex = (TypeHint == null) ? -1 : ((TypeHint.PropertyId != null) && (TypeHint.PropertyId.Serial >= 0)) ? TypeHint.PropertyId.Serial : context.Asset.TypeHints.IndexOf(TypeHint);
            int? attributesIndex = (Attributes == null) ? -1 : ((Attributes.PropertyId != null) && (Attributes.PropertyId.Serial >= 0)) ? Attributes.PropertyId.Serial : context.Asset.Attributes.IndexOf(Attributes);
            return JObject.FromObject(new
            {
                name = this.Name,
                items = itemIndices.Count > 0 ? itemIndices : null,
                nodes = nodesIndices.Count > 0 ? nodesIndices : null,
                typeHint = (typeHintIndex >= 0) ? typeHintIndex : null,
                attributes = (attributesIndex >= 0) ? attributesIndex : null,
            }, JsonSerializer.Create(settings));
        }

        /// <summary>
        /// Items, type hints and attributes are looked up at once with ElementAt, so the context
        /// must already hold those lists, and an index out of range throws.
        /// </summary>
        public virtual ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            // The writer leaves empty lists out, so absent keys mean empty lists, as in the value
            // constructor.
            Items = new List<ISdDtfDataItem>();
            Nodes = new List<ISdDtfNode>();
            if (content.TryGetValue("items", out JToken itemsToken) && itemsToken.Type == JTokenType.Array)
            {
                IEnumerable<int> items = itemsToken.Values<int>();
                List<ISdDtfDataItem> properties = new List<ISdDtfDataItem>();
                foreach (int i in items)
                {
                    ISdDtfDataItem item = context.Items.ElementAt(i);
                    properties.Add(item);
                }
                this.Items = properties;
            }
            if (content.TryGetValue("nodes", out JToken nodesToken) && nodesToken.Type == JTokenType.Array)
            {
                // The indices are copied into a list now; only the lookup of the nodes is
                // deferred.
                List<int> nodeIndices = nodesToken.Values<int>().ToList();
                // A child node may stand anywhere in the nodes array, and the context's node list
                // is set only once the whole array is read, so the children are looked up when the
                // list is enumerated.
                this.Nodes = nodeIndices.Select(i => context.Nodes.ElementAt(i));
            }
            if (content.TryGetValue("typeHint", out JToken typeHintToken) && typeHintToken.Type == JTokenType.Integer)
            {
                int typeHintIndex = (int)typeHintToken;
                TypeHint = context.TypeHints.ElementAt(typeHintIndex);
            }
            // An absent name stays null and is then left out by GetJson.
            Name = content.Value<string>("name");
            if(content.TryGetValue("attributes", out JToken attributesToken) && attributesToken.Type == JTokenType.Integer)
            {
                int attributesIndex = (int)attributesToken;
                Attributes = context.Attributes.ElementAt(attributesIndex);
            }
            return this;
        }
    }
}
