using System;

namespace Lantevex.QuataTor.Common.Utilities
{
    /// <summary>
    /// Event args that provide an item.
    /// </summary>
    public class ItemEventArgs<T> : EventArgs
    {
        public ItemEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
