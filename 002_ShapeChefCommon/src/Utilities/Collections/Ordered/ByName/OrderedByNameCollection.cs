using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lantevex.QuataTor.Common.Utilities.Collections.Ordered.ByName
{
    /// <summary>
    /// A collection of named items kept in the order of the comparer (by default by name), reordered when an item's name
    /// or sort key changes.
    /// </summary>
    public class OrderedByNameCollection<T> : IOrderedByNameCollection<T> where T : INamed
    {
        private readonly List<T> list = new List<T>();
        private readonly IComparer<T> comparer;

        public OrderedByNameCollection(object syncRoot)
            : this(syncRoot, new NamedComparer<T>())
        {
        }

        public OrderedByNameCollection(object syncRoot, IComparer<T> comparer)
        {
            SyncRoot = syncRoot ?? throw new ArgumentNullException("syncRoot");
            this.comparer = comparer;
        }

        public event EventHandler<ItemEventArgs<T>> Added;
        public event EventHandler<ItemEventArgs<T>> Removed;
        public event EventHandler OrderChanged;

        public object SyncRoot { get; private set; }

        public int Count { get { lock (SyncRoot) { return list.Count; } } }

        public bool IsReadOnly { get { return false; } }

        public bool IsSynchronized { get { return true; } }

        public T this[int index] { get { lock (SyncRoot) { return list[index]; } } }

        public void Add(T item)
        {
            lock (SyncRoot)
            {
                list.Insert(FindIndex(item), item);
                item.NameChanged += OnItemOrderChanged;
                item.SortKeyChanged += OnItemOrderChanged;
            }
            Added?.Invoke(this, new ItemEventArgs<T>(item));
        }

        public bool Remove(T item)
        {
            lock (SyncRoot)
            {
                if (!list.Remove(item))
                {
                    return false;
                }
                item.NameChanged -= OnItemOrderChanged;
                item.SortKeyChanged -= OnItemOrderChanged;
            }
            Removed?.Invoke(this, new ItemEventArgs<T>(item));
            return true;
        }

        public void Clear()
        {
            List<T> items;
            lock (SyncRoot)
            {
                items = new List<T>(list);
            }
            foreach (T item in items)
            {
                Remove(item);
            }
        }

        public bool Contains(T item) { lock (SyncRoot) { return list.Contains(item); } }

        public int IndexOf(T item) { lock (SyncRoot) { return list.IndexOf(item); } }

        public void CopyTo(T[] array, int arrayIndex) { lock (SyncRoot) { list.CopyTo(array, arrayIndex); } }

        public ReadOnlyCollection<T> AsReadOnly() { return list.AsReadOnly(); }

        public IEnumerator<T> GetEnumerator() { lock (SyncRoot) { return new List<T>(list).GetEnumerator(); } }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        private int FindIndex(T item)
        {
            int index = 0;
            while (index < list.Count && comparer.Compare(list[index], item) <= 0)
            {
                index++;
            }
            return index;
        }

        private void OnItemOrderChanged(object sender, EventArgs e)
        {
            T item = (T)sender;
            lock (SyncRoot)
            {
                if (!list.Remove(item))
                {
                    return;
                }
                list.Insert(FindIndex(item), item);
            }
            OrderChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
