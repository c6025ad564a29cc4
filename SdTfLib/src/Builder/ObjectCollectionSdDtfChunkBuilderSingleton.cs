/*
 * Turns one object or a sequence of objects into a chunk with a single node that holds one data
 * item per element. Non-string enumerables are expanded into their elements, and hyper objects are
 * unwrapped, with their user dictionary turned into item attributes. Item and attribute builders
 * are resolved from Container on each call, sorted by descending Priority, and released when the
 * call returns. For each value, the first builder that accepts it is used. Container,
 * ComponentFactory and SdtfUtils must be set before any call.
 */
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.Builder
{
	public class ObjectCollectionSdDtfChunkBuilderSingleton : ISdDtfChunkBuilder
	{
		public IIocContainer Container { private get; set; }

		public ISdDtfComponentFactory ComponentFactory { private get; set; }

		public ISdtfUtils SdtfUtils { private get; set; }

		public int Priority => 0;

		/// <summary>
		/// Returns the first builder in the given order whose IsObjectSupported accepts the object,
		/// or null if none does; callers pass a sequence sorted by descending priority, so the
		/// highest priority wins.
		/// </summary>
		private ISdDtfDataItemBuilder FindSupportedItemBuilder(object o, IEnumerable<ISdDtfDataItemBuilder> itemBuilders)
		{
			var supportedItemBuilder = itemBuilders
				.Where(b => b.IsObjectSupported(o))
				.FirstOrDefault();

			return supportedItemBuilder;
		}

		/// <summary>
		/// A string is kept whole even though it is IEnumerable, so "abc" gives one item rather
		/// than three chars; a list [1, 2] gives two items, and a scalar or null gives a
		/// one-element list.
		/// </summary>
		private IEnumerable<object> ToEnumerable(object obj)
		{
			IList<object> objList = new List<object>();

			if ((obj is IEnumerable objEnum) && !(obj is string))
			{
				foreach (var item in objEnum)
				{
					objList.Add(item);
				}
			}
			else
			{
				objList.Add(obj);
			}

			return objList;
		}

		/// <summary>
		/// Both outputs are null when obj is not a hyper object; Attributes may itself be null,
		/// which CreateChunk checks before using it.
		/// </summary>
		private bool TryExtractHyperAttribute(object obj, out object innerObject, out ISdObjectAttributes att)
		{
			att = null;
			innerObject = null;
			if (obj is IHyperObject hyperObject)
			{
				att = hyperObject.Attributes;
				innerObject = hyperObject.Object;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Wrapping a single value first means a lone object becomes a chunk with one data item.
		/// </summary>
		public ISdDtfChunk CreateChunk(object data, string name, IDictionary<string, object> chunkAttributeDictionary = null)
		{
			IEnumerable<object> dataEnumerable = ToEnumerable(data);
			return CreateChunk(dataEnumerable, name, chunkAttributeDictionary);
		}

		public ISdDtfChunk CreateChunk<T>(IEnumerable<T> dataEnumerable, string name, IDictionary<string, object> chunkAttributeDictionary = null)
		{
			// The builders live only inside these using blocks, so the lazily sorted sequences
			// must be fully used before the method returns.
			using (var itemBuilderDisposer = Container.ResolveAllDisposable<ISdDtfDataItemBuilder>())
			using (var attributeBuilderDisposer = Container.ResolveAllDisposable<ISdDtfAttributeBuilder>())
			{
				IOrderedEnumerable<ISdDtfDataItemBuilder> itemBuilders = itemBuilderDisposer.Components
					.OrderByDescending(b => b.Priority);

				IOrderedEnumerable<ISdDtfAttributeBuilder> attributeBuilders = attributeBuilderDisposer.Components
					.OrderByDescending(b => b.Priority);

				// Every item goes into one node, named by stringifying the index path [0].
				string nodeName = SdtfUtils.StringifyIntArray(new int[] { 0 });
				IList<ISdDtfDataItem> dataItems = new List<ISdDtfDataItem>();
				foreach (T item in dataEnumerable)
				{
					object unwrapped = null;
					ISdDtfAttributes attributes = null;
					if (TryExtractHyperAttribute(item, out var innerObj, out var att))
					{
						if (att != null)
						{
							// Stays null when no attribute builder accepts the user dictionary;
							// the item is still built, just without attributes.
							attributes = BuildAttributes(att.UserDictionary, itemBuilders, attributeBuilders);
						}

						unwrapped = innerObj;
					}
					else
					{
						unwrapped = item;
					}
					// The builder is chosen from the unwrapped value, so the wrapper type plays no
					// part in the choice.
					ISdDtfDataItemBuilder itemBuilder = FindSupportedItemBuilder(unwrapped, itemBuilders);

					if (itemBuilder != null)
					{
						ISdDtfDataItem dataItem = itemBuilder.CreateDataItem(unwrapped, attributes);
						dataItems.Add(dataItem);
					}
					else
					{
						// if we can not find a builder, we return a generic null object instead
						ISdDtfTypeHint hint = ComponentFactory.CreateTypeHint("null");
						dataItems.Add(ComponentFactory.CreateDataItem(null, hint, null));
					}
				}

				// The boolean result is ignored; whatever the out value holds is used as the type
				// hint for both the node and the chunk.
				SdtfUtils.TryGetCommonTypeHint(dataItems, out var commonTypeHint);

				ISdDtfNode node = ComponentFactory.CreateNode(nodeName, null, dataItems, commonTypeHint, null);

				var nodes = new List<ISdDtfNode>()
				{
					node
				};

				ISdDtfAttributes chunkAttributes = null;
				// Chunk-level attributes are built only when a dictionary is passed; otherwise the
				// chunk gets null attributes.
				if (chunkAttributeDictionary != null)
				{
					chunkAttributes = BuildAttributes(chunkAttributeDictionary, itemBuilders, attributeBuilders);
				}

				ISdDtfChunk chunk = ComponentFactory.CreateChunk(name, nodes, null, commonTypeHint, chunkAttributes);

				return chunk;
			}
		}

		private ISdDtfAttributes BuildAttributes(IDictionary<string, object> keyValuePairs, IEnumerable<ISdDtfDataItemBuilder> itemBuilders, IEnumerable<ISdDtfAttributeBuilder> attributeBuilders)
		{
			ISdDtfAttributeBuilder attributeBuilder = attributeBuilders
				.Where(b => b.IsObjectSupported(keyValuePairs))
				.FirstOrDefault();

			if (attributeBuilder != null)
			{
				return attributeBuilder.CreateAttributes(keyValuePairs, itemBuilders);
			}

			return null;
		}

		/// <summary>
		/// Unwraps elements the same way CreateChunk does and returns true only if every element
		/// has an item builder, so an empty sequence is supported; a value CreateChunk would turn
		/// into a null item makes this false.
		/// </summary>
		public bool IsObjectSupported(object obj)
		{
			IEnumerable<object> objects = ToEnumerable(obj);
			using (var builderDisposer = Container.ResolveAllDisposable<ISdDtfDataItemBuilder>())
			{
				var itemBuilders = builderDisposer.Components
				.OrderByDescending(b => b.Priority);

				var foundNotSupporting = objects
				.Select(item =>
				{
					if (TryExtractHyperAttribute(item, out var innerObj, out var att))
					{
						item = innerObj;
					}
					return FindSupportedItemBuilder(item, itemBuilders) == null;
				})
				.Where(found => found);

				// Count() forces the lazy query to run here, while the resolved builders are still
				// held.
				return foundNotSupporting.Count() == 0;
			}
		}

		/// <summary>
		/// Unlike the object overload, the sequence is not passed through ToEnumerable, so each
		/// string in a string sequence is checked as one element.
		/// </summary>
		public bool IsObjectSupported<T>(IEnumerable<T> objects)
		{
			using (var builderDisposer = Container.ResolveAllDisposable<ISdDtfDataItemBuilder>())
			{
				var itemBuilders = builderDisposer.Components
				.OrderByDescending(b => b.Priority);

				var foundNotSupporting = objects
				.Select(item =>
				{
					if (TryExtractHyperAttribute(item, out var obj, out var att))
					{
						item = (T)obj;
					}
					return FindSupportedItemBuilder(item, itemBuilders) == null;
				})
				.Where(found => found);

				return foundNotSupporting.Count() == 0;
			}
		}
	}
}
