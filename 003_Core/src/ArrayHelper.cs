/*
 * Returns an array's first element, or the type's default value when the array is empty.
 */
using System;

internal static class ArrayHelper 
{
    internal static T FirstOrDefault<T>(T[] items) 
    {
        // A null array throws, so null is never confused with an empty array's default.
        if (items == null) 
        {
            throw new ArgumentNullException();
        }
        
        return items.Length == 0 ? default(T) : items[0];
    }
}
