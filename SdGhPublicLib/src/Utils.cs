/*
 * Provides a linear-search IndexOf extension for any sequence, using the element type's default
 * equality.
 */
namespace ElviDex.Public
{
    public static class Utils
    {
        /// <summary>
        /// Returns the zero-based position of the first match, or -1 when absent; e.g. 7 in {4,7,7}
        /// gives 1.
        /// </summary>
        public static int IndexOf<T>(this System.Collections.Generic.IEnumerable<T> source, T value)
        {
            var idx = 0;
            var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
            foreach (T item in source)
            {
                if (comparer.Equals(item, value))
                {
                    return idx;
                }

                idx++;
            }

            return -1;
        }
    }
}
