/*
 * Orders strings so that runs of digits compare by numeric value, putting "file2" before "file10".
 * Compare strips spaces, splits each string into digit and non-digit parts, and caches the split
 * per instance under the original string. It then walks both part arrays together and passes the
 * first unequal pair to ComparePart.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Lantevex.QuataTor.Common.Utilities.Collections
{
    /// <summary>
    /// Compares strings using natural sort.
    /// </summary>
    public class NaturalSortComparer : IComparer<string>
    {
        /// <summary>
        /// Regex.
        /// </summary>
        private Regex Regex = new Regex(@"([0-9]+)|([^0-9]+)", RegexOptions.Compiled);

        /// <summary>
        /// Split cache.
        /// </summary>
        private Dictionary<string, string[]> SplitCache = new Dictionary<string, string[]>();

        /// <summary>
        /// Compares the parts.
        /// </summary>
        /// <param name="a">The first part.</param>
        /// <param name="b">The second part.</param>
        /// <returns></returns>
        private static int ComparePart(string a, string b)
        {
            int aNumber;
            // A part that is not a whole int, including a digit run too long for int, falls back
            // to ordinary string comparison.
            if (!int.TryParse(a, out aNumber))
            {
                return a.CompareTo(b);
            }

            int bNumber;
            if (!int.TryParse(b, out bNumber))
            {
                return a.CompareTo(b);
            }

            // When both parts are numeric, "2" against "10" gives 2.CompareTo(10), which is
            // negative, where string order would put "10" first.
            return aNumber.CompareTo(bNumber);
        }

        /// <summary>
        /// Compares the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public int Compare(string x, string y)
        {
            // Exact same.
            if (x == y)
            {
                return 0;
            }

            string[] a;
            if (!SplitCache.TryGetValue(x, out a))
            {
                // Because spaces are removed first, "a 1" and "a1" split alike, while the cache
                // key keeps the spaces.
                a = Regex.Split(x.Replace(" ", string.Empty));
                SplitCache.Add(x, a);
            }

            string[] b;
            if (!SplitCache.TryGetValue(y, out b))
            {
                b = Regex.Split(y.Replace(" ", string.Empty));
                SplitCache.Add(y, b);
            }

            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return ComparePart(a[i], b[i]);
                }
            }

            // All shared parts matched, so the string with fewer parts, such as a prefix, sorts
            // first.
            if (a.Length < b.Length)
            {
                return -1;
            }

            if (a.Length > b.Length)
            {
                return 1;
            }

            return 0;
        }
    }
}
