/*
 * Orders INamed items by Name using natural sorting. Items that are equal return 0, and different
 * items with the same name fall back to comparing hash codes.
 */
using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.Collections.Ordered.ByName;

public class NamedComparer<T> : IComparer<T> where T : INamed
{
  private IComparer<string> _nameComparer = new NaturalSortComparer();

  public NamedComparer()
  {
  }

  public virtual int Compare(T x, T y)
  {
    if (x.Equals(y))
    {
      return 0;
    }

    int nameComparison = _nameComparer.Compare(x.Name, y.Name);
    if (nameComparison == 0)
    {
      return x.GetHashCode().CompareTo(y.GetHashCode());
    }
    return nameComparison;
  }
}
