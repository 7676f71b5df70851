using System;

/// <summary>
/// Provides helper methods for arrays.
/// </summary>
internal static class ArrayHelper
{
    internal static T FirstElementOrDefault<T>(T[] values)
    {
        // Checks for a null array, throwing if null.
        if (values == null)
        {
            throw new ArgumentNullException();
        }


        // An empty array gives default(T), such as null for reference types or 0 for int.
        if (values.Length > 0)
        {
            return values[0];
        }

        return default(T);
    }
}
