/*
 * Orders shapes for sorting. Shapes with a non-empty SortKey come first, ordered by that key.
 * Remaining ties fall back to natural order of Name, then of shape ID when both are Shape
 * instances with IDs, and finally to hash codes.
 */
using System.Collections.Generic;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities.Collections;
using Lantevex.QuataTor.Core.ShapeLibrary.Online;

internal sealed class ShapeSortComparer : IComparer<IShape>
{
    private IComparer<string> naturalComparer = new NaturalSortComparer();

    public int Compare(IShape x, IShape y)
    {
        if (x.Equals(y))
            return 0;

        var result = 0;
        var hasSortKeyX = !string.IsNullOrEmpty(x.SortKey);
        var hasSortKeyY = !string.IsNullOrEmpty(y.SortKey);
        // A keyed shape sorts before an unkeyed one, so a key of "A" against an empty key gives
        // -1.
        if (hasSortKeyX && !hasSortKeyY)
            return -1;
        if (!hasSortKeyX && hasSortKeyY)
            return 1;
        if (hasSortKeyX && hasSortKeyY)
        {
            result = x.SortKey.CompareTo(y.SortKey);
            if (result != 0)
                return result;
        }
        result = naturalComparer.Compare(x.Name, y.Name);
        if (result == 0)
        {
            if (x is Shape && y is Shape)
            {
                var shapeX = (Shape) x;
                var shapeY = (Shape) y;
                if (!string.IsNullOrEmpty(shapeX.GetShapeId()) && !string.IsNullOrEmpty(shapeY.GetShapeId()))
                {
                    result = naturalComparer.Compare(shapeX.GetShapeId(), shapeY.GetShapeId());
                    if (result != 0)
                        return result;
                }
            }
            // Hash codes break any remaining tie, so unequal shapes compare as zero only when
            // their hashes collide.
            return x.GetHashCode().CompareTo(y.GetHashCode());
        }
        return result;
    }
}
