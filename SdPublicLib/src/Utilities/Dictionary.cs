using System.Collections.Generic;

namespace ElviDex.Public.Utilities
{
    /// <summary>
    /// Equality and hash code of dictionaries by their content, with the default comparers.
    /// </summary>
    public static class Dictionary
    {
        /// <summary>
        /// Equal when both hold the same keys with equal values.
        /// </summary>
        public static bool DictionariesEqualDefault<TKey, TValue>(IDictionary<TKey, TValue> a, IDictionary<TKey, TValue> b)
        {
            if (a.Count != b.Count)
                return false;
            var valueComparer = EqualityComparer<TValue>.Default;
            foreach (var item in a)
            {
                if (!b.TryGetValue(item.Key, out var other) || !valueComparer.Equals(item.Value, other))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Independent of the order of the entries, so equal dictionaries give equal hash codes.
        /// </summary>
        public static int DictionaryHashCodeDefault<TKey, TValue>(IDictionary<TKey, TValue> d)
        {
            int hash = 0;
            foreach (var item in d)
                hash += EqualityComparer<TKey>.Default.GetHashCode(item.Key) ^ EqualityComparer<TValue>.Default.GetHashCode(item.Value);
            return hash;
        }
    }
}
