using System;
using System.Collections;
using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.Collections.Observable
{
    /// <summary>
    /// Implements a list, with support for observation via events.
    /// </summary>
    /// <typeparam name="T">Type of items in the list.</typeparam>
    /// <remarks>
    /// The <see cref="ObservableList&lt;T&gt;"/> class implements an <see cref="ICollection&lt;T&gt;"/> that fires events when an item is added or removed from the list.
    /// </remarks>
    public class ObservableList<T> : IObservableCollection<T>
    {
        /// <summary>
        /// Holds the internal list of items.
        /// </summary>
        private List<T> _items = new List<T>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableList&lt;T&gt;"/> class.
        /// </summary>
        public ObservableList()
        {
        }

        /// <summary>
        /// Sorts the elements in the list using the specified comparison.
        /// </summary>
        /// <param name="comparison">The comparison.</param>
        public void Sort(Comparison<T> comparison)
        {
            // Reorders in place without raising Added or Removed, so observers are not told the
            // order changed.
            _items.Sort(comparison);
        }

        #region Events

        /// <summary>
        /// Fired when the item has been added.
        /// </summary>
        public event EventHandler<ItemEventArgs<T>> Added;

        /// <summary>
        /// Fires when the item has been removed.
        /// </summary>
        public event EventHandler<ItemEventArgs<T>> Removed;

        #endregion

        #region IList<T> Members

        /// <summary>
        /// Determines the index of a specific item in the list.
        /// </summary>
        /// <param name="item">The object to locate in the list.</param>
        /// <returns>
        /// The index of item if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(T item)
        {
            // IndexOf and Contains use the default equality for T.
            return _items.IndexOf(item);
        }

        /// <summary>
        /// Inserts an item to the list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert into the list.</param>
        public void Insert(int index, T item)
        {
            // The item is inserted before Added fires, so handlers already see it in the list. An
            // invalid index throws from List.Insert, and no event is raised.
            _items.Insert(index, item);
            OnAdded(item);
        }

        /// <summary>
        /// Removes the list item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            // Bounds are checked before the item is read, so the exception names the index
            // parameter.
            if (index >= 0 && index < _items.Count)
            {
                var item = _items[index];
                _items.RemoveAt(index);
                // The item was captured before removal, so the event can still report it after it
                // has left the list.
                OnRemoved(item);
            }
            else
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <value></value>
        public T this[int index]
        {
            // Read-only indexer. An item can only be replaced by removing and inserting, which
            // raises both events.
            get { return _items[index]; }
        }

        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
        public void Add(T item)
        {
            // Added fires after the item is appended. Duplicates and null are accepted.
            _items.Add(item);
            OnAdded(item);
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        public void Clear()
        {
            // Removing from the front one at a time raises Removed for every item in list order.
            // Each removal shifts the rest, so clearing n items costs O(n²).
            while (_items.Count > 0)
            {
                RemoveAt(0);
            }
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
        /// <returns>
        /// true if item is found in the <see cref="T:System.Collections.Generic.ICollection`1"></see>; otherwise, false.
        /// </returns>
        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            // Always false; every mutating member is available.
            get { return false; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
        /// <returns>
        /// true if item was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"></see>; otherwise, false. This method also returns false if item is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </returns>
        public bool Remove(T item)
        {
            // Only the first equal item is removed, and Removed fires only when something was
            // actually removed.
            var result = _items.Remove(item);
            if (result)
            {
                OnRemoved(item);
            }
            return result;
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the items to an <see cref="T:System.Array"></see>, starting at a particular <see cref="T:System.Array"></see> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="T:System.Array"></see> that is the destination of the elements. The <see cref="T:System.Array"></see> must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(Array array, int index)
        {
            // Only this member takes the lock on SyncRoot; the other members run without it.
            lock (SyncRoot)
            {
                ((ICollection)_items).CopyTo(array, index);
            }
        }

        /// <summary>
        /// Gets the is synchronized.
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the sync root.
        /// </summary>
        public object SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Hands out the inner list's enumerator. Adding or removing during a foreach,
            // including from an Added or Removed handler, makes the next MoveNext throw
            // InvalidOperationException.
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Raises the item add event.
        /// </summary>
        /// <param name="item">The item.</param>
        protected void OnAdded(T item)
        {
            // Handlers run synchronously on the calling thread, after the list has already
            // changed.
            if (Added != null)
            {
                Added(this, new ItemEventArgs<T>(item));
            }
        }

        /// <summary>
        /// Raises the item removed event.
        /// </summary>
        /// <param name="item">The item.</param>
        protected void OnRemoved(T item)
        {
            if (Removed != null)
            {
                Removed(this, new ItemEventArgs<T>(item));
            }
        }
    }
}
