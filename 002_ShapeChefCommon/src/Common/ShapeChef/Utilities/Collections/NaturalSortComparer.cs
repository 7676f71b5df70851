/*
 * Orders strings so that embedded numbers compare by value. Spaces are dropped, each string is
 * split into digit and non-digit runs, and the first pair of runs that differ decides the order.
 * Split results are cached per input string and never evicted.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Lantevex.ShapeChef.Common.Utilities.Collections;

public class NaturalSortComparer : IComparer<string>
{
  private Regex _regex = new Regex(@"(\d+|\D+)", RegexOptions.Compiled);
  private Dictionary<string, string[]> _splitCache = new Dictionary<string, string[]>();

  private static int CompareNatural(string str1, string str2)
  {
    // The order is numeric only when both runs parse as int; otherwise, including for numbers too
    // large for int, it falls back to a culture-aware string comparison.
    int num1;
    if (!int.TryParse(str1, out num1))
    {
      return str1.CompareTo(str2);
    }
    int num2;
    if (!int.TryParse(str2, out num2))
    {
      return str1.CompareTo(str2);
    }
    return num1.CompareTo(num2);
  }

  public int Compare(string x, string y)
  {
    if (x == y)
    {
      return 0;
    }
    string[] xs;
    if (!_splitCache.TryGetValue(x, out xs))
    {
      xs = _regex.Split(x.Replace(" ", String.Empty));
      _splitCache.Add(x, xs);
    }
    string[] ys;
    if (!_splitCache.TryGetValue(y, out ys))
    {
      ys = _regex.Split(y.Replace(" ", String.Empty));
      _splitCache.Add(y, ys);
    }

    // Example: "a10" against "a9" first differs at runs 10 and 9; both parse, so a9 sorts first.
    for (int pos = 0; pos < xs.Length && pos < ys.Length; pos++)
    {
      if (xs[pos] != ys[pos])
      {
        return CompareNatural(xs[pos], ys[pos]);
      }
    }

    // When all shared runs match, the string with fewer runs sorts first; "a 1" and "a1" split the
    // same way and return 0.
    if (xs.Length < ys.Length)
      return -1;
    else if (xs.Length > ys.Length)
      return 1;

    return 0;
  }
}
