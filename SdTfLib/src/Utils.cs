using System;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf
{
    public static class Utils
    {
        /// <summary>
        /// Returns the zero-based index of the first element equal to value under the default
        /// comparer, or -1 if none matches or the sequence is empty.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, T value)
        {
            int index = 0;
            var comparer = EqualityComparer<T>.Default;
            foreach (T item in source)
            {
                if (comparer.Equals(item, value))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
