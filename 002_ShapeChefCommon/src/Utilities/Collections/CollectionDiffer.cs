using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantevex.QuataTor.Common.Utilities.Collections
{
    /// <summary>
    /// Utility class that finds the differences (deleted, inserted, unchanged) between
    /// the elements of two collections.
    /// </summary>
    public static class CollectionDiffer
    {
        /// <summary>
        /// Finds the difference.
        /// </summary>
        /// <typeparam name="T">The type of item in the collections.</typeparam>
        /// <param name="baseline">The baseline collection.</param>
        /// <param name="revision">The revision collection.</param>
        /// <returns></returns>
        public static IList<ComparisonResult<T>> FindDifference<T>(IList<T> baseline, IList<T> revision)
        {
            // Uses the default equality for T: an Equals override if present, otherwise reference
            // equality for classes.
            return FindDifference(baseline, revision, EqualityComparer<T>.Default);
        }

        /// <summary>
        /// Finds the difference.
        /// </summary>
        /// <typeparam name="T">The type of item in the collections.</typeparam>
        /// <param name="baseline">The baseline collection.</param>
        /// <param name="revision">The revision collection.</param>
        /// <param name="equalityComparer">The equality comparer.</param>
        /// <returns></returns>
        public static IList<ComparisonResult<T>> FindDifference<T>(IList<T> baseline, IList<T> revision, IEqualityComparer<T> equalityComparer)
        {
            // Walks back from the full lengths of both lists. Both must be non-null, as Count is
            // read directly.
            return RecursiveDiffer(CalculateLengths(baseline, revision, equalityComparer), baseline, revision, baseline.Count, revision.Count, equalityComparer);
        }

        /// <summary>
        /// Performs a recursive difference
        /// </summary>
        /// <typeparam name="T">Type parameter</typeparam>
        /// <param name="lengths">The lengths values from the Longest Common Subsequence algorithm.</param>
        /// <param name="x">The x parameter.</param>
        /// <param name="y">The y parameter.</param>
        /// <param name="i">The i parameter.</param>
        /// <param name="j">The j parameter.</param>
        /// <param name="equalityComparer">The equality-comparer for performing difference computation.</param>
        /// <returns>The results of the comparison</returns>
        private static IList<ComparisonResult<T>> RecursiveDiffer<T>(int[,] lengths, IList<T> x, IList<T> y, int i, int j, IEqualityComparer<T> equalityComparer)
        {
            // Results come out in forward order because each step appends its own entry after the
            // entries for its shorter prefix. When i and j are both 0, this yields an empty list.
            // Recursion depth can reach baseline.Count + revision.Count.
            var results = new List<ComparisonResult<T>>();

            if (i > 0 && j > 0 && equalityComparer.Equals(x[i - 1], y[j - 1]))
            {
                results.AddRange(RecursiveDiffer(lengths, x, y, i - 1, j - 1, equalityComparer));
                results.Add(new ComparisonResult<T>
                {
                    BaselineItem = x[i - 1], 
                    RevisionItem = y[j - 1],
                    ModificationType = ModificationType.None
                });
            }
            else
            {
                // On a tie, an insertion is taken first while walking back, which puts the
                // matching deletion earlier in the output. Example: x = [a], y = [b] yields
                // Deleted a, then Inserted b.
                if (j > 0 && (i == 0 || lengths[i, j - 1] >= lengths[i - 1, j]))
                {
                    results.AddRange(RecursiveDiffer(lengths, x, y, i, j - 1, equalityComparer));
                    results.Add(new ComparisonResult<T>
                    {
                        RevisionItem = y[j - 1],
                        ModificationType = ModificationType.Inserted
                    });
                }
                else if (i > 0 && (j == 0 || lengths[i, j - 1] < lengths[i - 1, j]))
                {
                    results.AddRange(RecursiveDiffer(lengths, x, y, i - 1, j, equalityComparer));
                    results.Add(new ComparisonResult<T>
                    {
                        BaselineItem = x[i - 1],
                        ModificationType = ModificationType.Deleted
                    });
                }
            }

            return results;
        }

        /// <summary>
        /// Calculates the table of Longest Common Subsequence lengths for two collections.
        /// </summary>
        /// <typeparam name="T">Type parameter</typeparam>
        /// <param name="x">The first collection.</param>
        /// <param name="y">The second collection.</param>
        /// <param name="equalityComparer">The equality-comparer for comparing the items.</param>
        /// <returns>The lengths table.</returns>
        private static int[,] CalculateLengths<T>(IList<T> x, IList<T> y, IEqualityComparer<T> equalityComparer)
        {
            // lengths[i, j] is the longest common subsequence length of the first i items of x and
            // the first j items of y. Row 0 and column 0 stay zero. Example: x = [a, b, c], y =
            // [a, c] gives lengths[3, 2] = 2. Takes O(x.Count * y.Count) time and memory.
            var lengths = new int[x.Count + 1, y.Count + 1];

            for (int i = 0; i < x.Count; i++)
            {
                for (int j = 0; j < y.Count; j++)
                {
                    if (equalityComparer.Equals(x[i], y[j]))
                    {
                        lengths[i + 1, j + 1] = lengths[i, j] + 1;
                    }
                    else
                    {
                        lengths[i + 1, j + 1] = Math.Max(lengths[i + 1, j], lengths[i, j + 1]);
                    }
                }
            }

            return lengths;
        }
    }
}
