/*
 * Computes an ordered edit script between two lists. FindDifference first fills a table of longest
 * common subsequence lengths. DiffList then walks that table back from both list ends and emits
 * each element as unchanged, inserted or deleted, in front-to-back order. Equality comes from the
 * supplied comparer or from the type's default.
 */
using System;
using System.Collections.Generic;

namespace Lantevex.ShapeChef.Common.Utilities.Collections;

public static class CollectionDiffer
{
  public static IList<ComparisonResult<T>> FindDifference<T>(
    IList<T> baseline, IList<T> revision)
  {
    return FindDifference(baseline, revision, EqualityComparer<T>.Default);
  }

  public static IList<ComparisonResult<T>> FindDifference<T>(
    IList<T> baseline, IList<T> revision, IEqualityComparer<T> equalityComparer)
  {
    // Entry [i, j] holds the longest common subsequence length of the first i baseline items and
    // the first j revision items; row 0 and column 0 stay zero.
    int[,] values = LongestCommonSubstringLengthMatrix(baseline, revision, equalityComparer);
    IList<ComparisonResult<T>> resultsList = DiffList(values, baseline, revision, baseline.Count, revision.Count, equalityComparer);
    return resultsList;
  }

  private static IList<ComparisonResult<T>> DiffList<T>(
    int[,] values, IList<T> baseline, IList<T> revision, int baselineLength, int revisionLength, IEqualityComparer<T> equalityComparer)
  {
    List<ComparisonResult<T>> resultsList = new List<ComparisonResult<T>>();

    // A matching tail item is kept as None and both lengths shrink by one; recursion depth can
    // reach the sum of both lengths.
    if (baselineLength > 0 && revisionLength > 0 && equalityComparer.Equals(baseline[baselineLength - 1], revision[revisionLength - 1]))
    {
      resultsList.AddRange(DiffList(values, baseline, revision, baselineLength - 1, revisionLength - 1, equalityComparer));
      resultsList.Add(new ComparisonResult<T>() { BaselineItem = baseline[baselineLength - 1], RevisionItem = revision[revisionLength - 1], ModificationType = ModificationType.None });
    }
    else if (revisionLength > 0 && (baselineLength == 0 || values[baselineLength, revisionLength - 1] >= values[baselineLength - 1, revisionLength]))
    {
      // On a tie the left cell wins, so an insertion is chosen before a deletion. Example:
      // baseline [A, B] and revision [A, C] give None A, Deleted B, Inserted C.
      resultsList.AddRange(DiffList(values, baseline, revision, baselineLength, revisionLength - 1, equalityComparer));
      resultsList.Add(new ComparisonResult<T>() { RevisionItem = revision[revisionLength - 1], ModificationType = ModificationType.Inserted });
    }
    else if (baselineLength > 0 && (revisionLength == 0 || values[baselineLength, revisionLength - 1] < values[baselineLength - 1, revisionLength]))
    {
      // Reached when the revision is used up or when dropping the baseline item keeps a longer
      // common run. With both lengths at zero no branch runs and the list comes back empty.
      resultsList.AddRange(DiffList(values, baseline, revision, baselineLength - 1, revisionLength, equalityComparer));
      resultsList.Add(new ComparisonResult<T>() { BaselineItem = baseline[baselineLength - 1], ModificationType = ModificationType.Deleted });
    }

    return resultsList;
  }

  private static int[,] LongestCommonSubstringLengthMatrix<T>(
    IList<T> baseline, IList<T> revision, IEqualityComparer<T> equalityComparer)
  {
    int[,] values = new int[baseline.Count + 1, revision.Count + 1];

    for (int i = 0; i < baseline.Count; i++)
    {
      for (int j = 0; j < revision.Count; j++)
      {
        if (equalityComparer.Equals(baseline[i], revision[j]))
        {
          values[i + 1, j + 1] = values[i, j] + 1;
        }
        else
        {
          int lengthC = values[i + 1, j];
          int lengthD = values[i, j + 1];
          values[i + 1, j + 1] = Math.Max(lengthC, lengthD);
        }
      }
    }

    return values;
  }
}
