/*
 * A keyed set of data items attached to other items. Writing turns each entry into its item's own
 * JSON under the same key. Reading from JSON is not supported, so the JObject constructor throws
 * NotSupportedException. Equality compares contents by key regardless of order, the hash sums
 * per-pair terms so it agrees with that, and ToDictionary unwraps each item to its raw Value.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

#endregion

namespace ElviDex.Public.SdDtf
{
    /// <summary>
    ///     Implementation of ISdDtfAttributes.
    /// </summary>
    public class SdDtfAttributes : ISdDtfAttributes
    {
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public ISdDtfPropertyId PropertyId { get; private set; }

        public SdDtfAttributes(JObject o, ISdDtfDeserializationContext context) : this()
        {
            LoadFromJObject(o, context);
        }

        public SdDtfAttributes()
        {
            _innerDictionary = new Dictionary<string, ISdDtfDataItem>();

            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("attribute");
        }

        public SdDtfAttributes(IDictionary<string, object> dict) : this()
        {
            // Entries whose value is not an ISdDtfDataItem, null values included, are dropped
            // without error, so Count can be smaller than the source dictionary's count.
            foreach (var pair in dict)
            {
                if (pair.Value is ISdDtfDataItem dataItem)
                    _innerDictionary.Add(pair.Key, dataItem);
            }
        }

        public JToken GetJson(ISdDtfSerializationContext serializationContext)
        {
            var dict = new Dictionary<string, JToken>();

            // Keys are written in the inner dictionary's enumeration order, and each value is
            // serialized by its own item with the same context.
            foreach (var pair in _innerDictionary)
            {
                var key = pair.Key;
                var value = pair.Value.GetJson(serializationContext);

                dict.Add(key, value);
            }


            return JObject.FromObject(dict, new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext deserializationContext)
        {
            throw new System.NotSupportedException("Loading attributes from JSON is not supported.");
        }

        private IDictionary<string, ISdDtfDataItem> _innerDictionary = null;


        public IEnumerator<KeyValuePair<string, ISdDtfDataItem>> GetEnumerator()
        {
            return _innerDictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerDictionary.GetEnumerator();
        }

        public bool Equals(ISdDtfAttributes other)
        {
            // A size mismatch returns false before any lookup. With equal sizes, finding every key
            // of other here with an equal item is enough.
            if (Count != other.Count)
                return false;

            // Compares by key, so two sets with equal pairs in a different enumeration order
            // are equal.
            foreach (var pairOther in other)
            {
                if (!_innerDictionary.TryGetValue(pairOther.Key, out var valueThis))
                    return false;

                if (!valueThis.Equals(pairOther.Value))
                    return false;
            }

            return true;
        }

        public override bool Equals(object other)
        {
            return other is ISdDtfAttributes o && Equals(o);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // For one pair the result is 13 + 7 * key hash + item hash; a second pair adds its
                // own term the same way.
                var hash = 13;

                // Each pair adds its own hash, so the order of the pairs does not change the
                // result, as in Equals.
                foreach (var item in _innerDictionary)
                    hash += 7 * item.Key.GetHashCode() + (item.Value?.GetHashCode() ?? 0);

                return hash;
            }
        }

        public int Count => _innerDictionary?.Count ?? 0;

        /// <summary>
        /// Returns a copied list, so later changes to the set are not reflected in it.
        /// </summary>
        public IEnumerable<ISdDtfDataItem> Items => _innerDictionary?.Values?.ToList() ?? new List<ISdDtfDataItem>();

        public IDictionary<string, object> ToDictionary()
        {
            // Builds a new dictionary of each item's underlying Value, so edits to it do not reach
            // this set.
            return _innerDictionary.ToDictionary(p => p.Key, p => p.Value.Value);
        }

        public bool TryGetValue(string key, out ISdDtfDataItem value)
        {
            // A missing key yields false with value set to null.
            if (_innerDictionary.ContainsKey(key))
            {
                value = _innerDictionary[key];
                return true;
            }

            value = null;
            return false;
        }
    }
}
