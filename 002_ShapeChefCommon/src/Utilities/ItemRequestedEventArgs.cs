using System;

namespace Lantevex.QuataTor.Common.Utilities
{
    /// <summary>
    /// Event args through which a handler provides a requested item.
    /// </summary>
    public class ItemRequestedEventArgs<T> : EventArgs
    {
        public T RequestedItem { get; set; }
    }
}
