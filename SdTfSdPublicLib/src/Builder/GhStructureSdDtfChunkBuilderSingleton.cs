using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Logging;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Builder;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Util;

namespace ElviDex.Public.Grasshopper.SdDtf.Builder
{
    /// <summary> A GhStructureSdtfChunkBuilder that gets the items to be built from a DataTree </summary>
    public class GhStructureSdDtfChunkBuilderSingleton : ISdDtfChunkBuilder
    {
        public Public.Grasshopper.Utilities.IGhCasting GhCasting
        {
            private get;
            set;
        }

        public ElviDex.Common.Container.IIocContainer Container
        {
            private get;
            set;
        }

        public ISdDtfComponentFactory ComponentFactory
        {
            private get;
            set;
        }

        public ILogMessageCreator LogMessageCreator
        {
            private get;
            set;
        }

        public SdRhCommon3dmLib.IRhCommon3dmConverter RhCommon3dmConverter
        {
            private get;
            set;
        }

        public ElviDex.Public.SdDtf.Util.ISdtfUtils SdtfUtils
        {
            private get;
            set;
        }

        public IReservedAttributeKeys ReservedAttributeKeys
        {
            private get;
            set;
        }

        public Material.IGhMaterialFactory MaterialFactory
        {
            private get;
            set;
        }

        public int Priority
        {
            get { return 10; }
        }

        ///<summary>
        /// Builds a ISdDtfAttributes
        ///</summary>
        ///<param name="keyValuePairs">Attributes as key-value pairs. The keys of RhCommon data will automatically be converted to the keys of their R3dm type counterpart</param>
        ///<param name="itemBuilders">IBuilders for SdDtfDataItems</param>
        ///<param name="attributeBuilders">IBuilders for SdTfAttributes</param>
        ///<returns>SdPublicInterfaces.Interfaces.ISdtfAttributes</returns>
        private ISdDtfAttributes BuildAttributes(IDictionary<string, object> keyValuePairs, IEnumerable<ISdDtfDataItemBuilder> itemBuilders, IEnumerable<ISdDtfAttributeBuilder> attributeBuilders)
        {
            // Only the first attribute builder that accepts the whole dictionary is used. When
            // none accepts it, null is returned and the item or chunk carries no attributes.
            ISdDtfAttributeBuilder attributeBuilder = attributeBuilders.Where(b => b.IsObjectSupported(keyValuePairs)).FirstOrDefault();
            if (attributeBuilder != null)
                return attributeBuilder.CreateAttributes(keyValuePairs, itemBuilders);
            return null;
        }

        /// <summary>
        /// Builds a branch from a data tree
        /// </summary>
        private ISdDtfNode CreateNodeFromBranch(string branchName, System.Collections.IList branch, IEnumerable<ISdDtfDataItemBuilder> itemBuilders,
            IEnumerable<ISdDtfAttributeBuilder> attributeBuilders)
        {
            // There is one data item per branch entry, in branch order. Entries that cannot be
            // unwrapped or built become null items, so the positions still line up with the
            // branch.
            IList<ISdDtfDataItem> dataItems = new List<ISdDtfDataItem>();
            // Entries are cast to IGH_Goo, so a branch holding anything else throws here.
            foreach (IGH_Goo data in branch)
            {
                
                ISdDtfAttributes attributes = null;
                ISdObjectAttributes hyperAttributes = null;
                // Hyper attributes
                if (GhCasting.TryExtractHyperAttribute(data, out hyperAttributes))
                {
                    Dictionary<string, object> kvp = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, object> pair in hyperAttributes.UserDictionary)
                    {
                        object attr = null;

                        // Handle material attributes
                        if (pair.Key == ReservedAttributeKeys.Material)
                        {
                            var material = MaterialFactory.TryCreateFromGrasshopperGoo(pair.Value as IGH_Goo);
                            if (material != null)
                            {
                                kvp.Add(pair.Key, material);
                            }
                            continue;
                        }

                        if (GhCasting.UnwrapObjectFromGrasshopper(
                            pair.Value,
                            ref attr))
                        {
                            // attributes must be converted from RhCommon to R3dm
                            if (RhCommon3dmConverter.IsRCommonObject(attr))
                                attr = RhCommon3dmConverter.ConvertObjectToR3dm(attr);
                            kvp.Add(pair.Key, attr);
                        }
                        else
                        {
                            // An attribute value that cannot be unwrapped keeps its key with a
                            // null value instead of being dropped.
                            kvp.Add(pair.Key, null);
                        }
                    }
                    // The attributes are built before the item itself. They are attached only when
                    // a data item builder accepts the item, and are lost for null items.
                    attributes = BuildAttributes(kvp, itemBuilders, attributeBuilders);
                }

                // Try to extract the data from the Grasshopper container
                object unwrappedData = null;

                if (!GhCasting.UnwrapObjectFromGrasshopper(data, ref unwrappedData))
                {

                    // the data could not be unwrapped, create a null data item
                    ISdDtfDataItem nullItem = ComponentFactory.CreateNullDataItem();
                    dataItems.Add(nullItem);
                }
                else
                {
                    // RhCommon objects byte arrays that we want to convert to r3dm objects
                    if (RhCommon3dmConverter.IsRCommonObject(unwrappedData))
                        unwrappedData = RhCommon3dmConverter.ConvertObjectToR3dm(unwrappedData);

                    // use the first item builder that supports this item
                    ISdDtfDataItemBuilder dataItemBuilder = itemBuilders.Where(b => b.IsObjectSupported(unwrappedData)).FirstOrDefault();
                    if (dataItemBuilder == null)
                    {
                        // when there is no item builder supporting this data, create a null item
                        ISdDtfDataItem nullItem = ComponentFactory.CreateNullDataItem();
                        dataItems.Add(nullItem);
                    }
                    else
                    {
                        // the unwrapped data can be used by the ISdDtfDataItemBuilder
                        ISdDtfDataItem dataItem = dataItemBuilder.CreateDataItem(unwrappedData, attributes);
                        dataItems.Add(dataItem);
                    }
                }
            }

            // currently we require each node to have exactly one type hint. Find a common one and ignore the rest for now
            ISdDtfTypeHint commonHint;
            // The node's hint is the one common to its items, and the result of this call is
            // ignored as well.
            SdtfUtils.TryGetCommonTypeHint(dataItems.Cast<IHasTypeHint>(), out commonHint);

            return ComponentFactory.CreateNode(
                branchName,
                null,           // child nodes
                dataItems,      // data items
                commonHint,     // type hint
                null            // attributes
                );
        }

        public bool IsObjectSupported(object obj)
        {
            // Only the exact generic type GH_Structure<IGH_Goo> is accepted; trees of other goo
            // types are not.
            return obj is GH_Structure<IGH_Goo>;
        }

        public bool IsObjectSupported<T>(IEnumerable<T> obj)
        {
            // Typed enumerables are never handled by this builder, so the generic CreateChunk
            // below is not reached through support checks.
            return false;
        }

        public ISdDtfChunk CreateChunk<T>(IEnumerable<T> dataEnumerable, string name, IDictionary<string, object> chunkAttributeDictionary = null)
        {
            return null;  // implementing Structures through ISdDtf Chunk building will be future work
        }
        /// <summary>
        /// Creates a ISdDtfChunk from an object.
        /// </summary>
        /// <param name="obj">Must be a GH_Structure&lt;IGH_Goo&gt;, otherwise throws an ArgumentException </param>
        /// <param name="name">The name / guid of the output parameter</param>
        public ISdDtfChunk CreateChunk(object obj, string name, IDictionary<string, object> chunkAttributeDictionary = null)
        {
            // Anything other than a GH_Structure<IGH_Goo> is rejected here, before any builders
            // are resolved or logging starts.
            GH_Structure<IGH_Goo> derivedObj = obj as GH_Structure<IGH_Goo>;
            if (derivedObj == null)
            {
                throw new ArgumentException("Not a GH_Structure");
            }

            using (ILogMessage logMessage = LogMessageCreator.Create("GhStructureSdDtfChunkBuilderSingleton.CreateChunk"))
            using (var dataItemBuilderDisposable = Container.ResolveAllDisposable<ISdDtfDataItemBuilder>())
            using (var attributeBuilderDisposable = Container.ResolveAllDisposable<ISdDtfAttributeBuilder>())
            {
                // Builders are tried in descending Priority, and the first one that accepts a
                // value wins. These sequences are lazy, so they are re-sorted on every lookup and
                // must not be enumerated after the disposables are released.
                var itemBuilders = dataItemBuilderDisposable.Components.OrderByDescending(b => b.Priority);
                var attributeBuilders = attributeBuilderDisposable.Components.OrderByDescending(b => b.Priority);

                try
                {
                    IList<ISdDtfNode> nodes = new List<ISdDtfNode>();
                    for (var g = 0; g < derivedObj.PathCount; g++)
                    {
                        GH_Path path = derivedObj.Paths[g];
                        int[] id = path.Indices;

                        // The node name is made from the path indices, so each branch keeps its
                        // tree address.
                        string nodeName = SdtfUtils.StringifyIntArray(id);
                        System.Collections.IList branch = derivedObj.get_Branch(path);

                        ISdDtfNode node = CreateNodeFromBranch(nodeName, branch, itemBuilders, attributeBuilders);
                        nodes.Add(node);
                    }
                    // currently we require each node to have exactly one type hint.
                    ISdDtfTypeHint commonHint;
                    // The chunk's type hint is taken from the nodes' common hint, and the result
                    // of the call is ignored. When the nodes share no hint, whatever value the out
                    // parameter holds is passed on.
                    SdtfUtils.TryGetCommonTypeHint(nodes.Cast<IHasTypeHint>(), out commonHint);

                    ISdDtfAttributes attributes = null;
                    // currently we require to create data items in order to create chunk attribute dictionary items
                    if (chunkAttributeDictionary != null)
                    {
                        // Chunk attributes go through the same attribute builders as item
                        // attributes. They stay null when no builder accepts the dictionary.
                        attributes = BuildAttributes(chunkAttributeDictionary, itemBuilders, attributeBuilders);
                    }

                    return ComponentFactory.CreateChunk(
                        name,
                        nodes,
                        null,
                        commonHint,
                        attributes
                        );
                }
                catch (Exception e)
                {
                    logMessage.Error("Exception when creating chunk", e);
                    return null;
                }
            }
        }
    }
}
