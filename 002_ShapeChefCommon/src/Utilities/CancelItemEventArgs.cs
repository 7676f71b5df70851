using System.ComponentModel;

namespace Lantevex.QuataTor.Common.Utilities
{
    /// <summary>
    /// Event args that provide an item and allow for cancelation of the event.
    /// </summary>
    /// <typeparam name="T">The type of item.</typeparam>
    public class CancelItemEventArgs<T> : CancelEventArgs
    {
        /// <summary>
        /// Holds the item.
        /// </summary>
        private T _item;

        /// <summary>
        /// Initializes a new instance of the <see cref="CancelItemEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public CancelItemEventArgs(T item)
        {
            // Cancel starts false, so the event proceeds unless a handler sets it to true.
            Item = item;
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <value>
        /// The item.
        /// </value>
        public T Item
        {
            get { return _item; }
            // Only derived classes may replace the item; handlers see it as read-only.
            protected set { _item = value; }
        }
    }
}
