using System;
using System.Collections.Generic;

using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities.Collections;

/// <summary>
/// Compares one ICategory to another.
/// </summary>
internal sealed class CategoryComparer : IComparer<ICategory>
{
  #region Fields (1)

  IComparer<String> _defPhysicalStringSorter = new NaturalSortComparer();

  #endregion

  #region Public Methods (1) 

  /// <summary>
  /// Compares the specified x.
  /// </summary>
  /// <param name="x">The x.</param>
  /// <param name="y">The y.</param>
  public int Compare(ICategory x, ICategory y)
  {
    // An item compared with itself must give 0, so this check comes before any key or name tests.
    if (x.Equals(y)) return 0;

    Int32 result = 0;

    Boolean xHasSortKey = !String.IsNullOrEmpty(x.SortKey),
            yHasSortKey = !String.IsNullOrEmpty(y.SortKey);
    // Items with a SortKey sort before items without one. Those without one fall through to name
    // order.
    if (xHasSortKey && !yHasSortKey) return -1;
    if (!xHasSortKey && yHasSortKey) return 1;
    if (xHasSortKey && yHasSortKey)
    {
      result = x.SortKey.CompareTo(y.SortKey);
      if (result != 0) return result;
    }

    // Uses natural sort.
    result = _defPhysicalStringSorter.Compare(x.Name, y.Name);

    // To compare by ID.
    if (result == 0)
    {
      // Online categories with equal names are compared by their IDs.
      if (x is Lantevex.QuataTor.Core.ShapeLibrary.Online.Category &&
          y is Lantevex.QuataTor.Core.ShapeLibrary.Online.Category)
      {
        // Only when both are online categories with non-empty IDs do IDs decide. Otherwise equal
        // names fall through to hash codes.
        Lantevex.QuataTor.Core.ShapeLibrary.Online.Category a = (Lantevex.QuataTor.Core.ShapeLibrary.Online.Category)x,
                 b = (Lantevex.QuataTor.Core.ShapeLibrary.Online.Category)y;

        if (!String.IsNullOrEmpty(a.Id) && !String.IsNullOrEmpty(b.Id))
        {
          result = _defPhysicalStringSorter.Compare(a.Id, b.Id);
          if (result != 0) return result;
        }
      }

      // They have nothing that differentiates themselves, so
      // use the hash codes.
      return x.GetHashCode().CompareTo(y.GetHashCode());
    }

    // Equal hash codes still return 0, so distinct categories can tie.
    return result;
  }

  #endregion
}
