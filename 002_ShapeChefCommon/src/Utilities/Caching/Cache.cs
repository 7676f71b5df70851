using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantevex.QuataTor.Common.Utilities.Caching
{
    /// <summary>
    /// A simple FIFO (first-in first-out) cache for holding a limited amount
    /// of key-value pairs.
    /// </summary>
    /// <typeparam name="TKey">The key type.</typeparam>
    /// <typeparam name="TValue">The value type.</typeparam>
    public class Cache<TKey, TValue> : ICache<TKey, TValue>
    {
        /// <summary>
        /// Holds the key-value pairs.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();

        /// <summary>
        /// Holds the list of keys to be able to determine the remove index.
        /// </summary>
        private readonly List<TKey> _cacheKeys = new List<TKey>();

        /// <summary>
        /// Holds the maximum cache size.
        /// </summary>
        private int _maxCacheSize = 100;

        /// <summary>
        /// Fires when value is removed from cache.
        /// </summary>
        private EventHandler<CacheValueEventArgs<TKey, TValue>> _valueRemoved;

        /// <summary>
        /// Holds the object used for synchronization.
        /// </summary>
        private object _syncRoot;

        /// <summary>
        /// Initializes a new instance of the <see cref="Cache&lt;TKey, TValue&gt;"/> class.
        /// </summary>
        /// <param name="maxCacheSize">Maximum size of cache.</param>
        public Cache(int maxCacheSize)
        {
            SetSyncRoot(new object());
            _maxCacheSize = maxCacheSize;
        }

        #region Events

        /// <summary>
        /// Fires when value is removed from cache.
        /// </summary>
        public event EventHandler<CacheValueEventArgs<TKey, TValue>> ValueRemoved
        {
            add
            {
                EventHandler<CacheValueEventArgs<TKey, TValue>> eh2;
                EventHandler<CacheValueEventArgs<TKey, TValue>> eh1 = _valueRemoved;
                do
                {
                    eh2 = eh1;
                    EventHandler<CacheValueEventArgs<TKey, TValue>> eh3 = (EventHandler<CacheValueEventArgs<TKey, TValue>>)System.Delegate.Combine(eh2, value);
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _valueRemoved, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
            remove
            {
                EventHandler<CacheValueEventArgs<TKey, TValue>> eh2;
                EventHandler<CacheValueEventArgs<TKey, TValue>> eh1 = _valueRemoved;
                do
                {
                    eh2 = eh1;
                    EventHandler<CacheValueEventArgs<TKey, TValue>> eh3 = (EventHandler<CacheValueEventArgs<TKey, TValue>>)System.Delegate.Remove(eh2, value);
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _valueRemoved, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
        }

        #endregion

        /// <summary>
        /// Gets the synchronization object.
        /// </summary>
        /// <value>
        /// The synchronization object.
        /// </value>
        public object SyncRoot
        {
            get { return _syncRoot; }
        }

        /// <summary>
        /// Sets the synchronization object.
        /// </summary>
        /// <param name="syncRoot">The item.</param>
        private void SetSyncRoot(object syncRoot)
        {
            _syncRoot = syncRoot;
        }

        #region ICache<TKey,TValue> Members

        /// <summary>
        /// Adds a key-value pair to the cache.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Add(TKey key, TValue value)
        {
            lock (SyncRoot)
            {
                Remove(key);
                _cache.Add(key, value);
                _cacheKeys.Add(key);

                if (_cacheKeys.Count > _maxCacheSize)
                {
                    var removeKey = _cacheKeys[0];
                    var removeValue = _cache[removeKey];

                    _cache.Remove(removeKey);
                    _cacheKeys.RemoveAt(0);
                    OnValueRemoved(removeKey, removeValue);
                }
            }
        }

        /// <summary>
        /// Removes the specified key from the cache.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>True if value was removed; false otherwise</returns>
        public bool Remove(TKey key)
        {
            lock (SyncRoot)
            {
                TValue removedValue;
                if (_cache.TryGetValue(key, out removedValue))
                {
                    _cache.Remove(key);
                    _cacheKeys.Remove(key);
                    OnValueRemoved(key, removedValue);

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Determines whether the cache contains the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// <c>true</c> if the cache contains the specified key; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsKey(TKey key)
        {
            lock (SyncRoot)
            {
                return _cache.ContainsKey(key);
            }
        }

        /// <summary>
        /// Gets the value of the specified key, if the cache holds it.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (SyncRoot)
            {
                return _cache.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Gets or sets (adds) the value of the specified key.
        /// </summary>
        public TValue this[TKey key]
        {
            get { lock (SyncRoot) { return _cache[key]; } }
            set { Add(key, value); }
        }

        /// <summary>
        /// Removes all keys from the cache.
        /// </summary>
        public void Clear()
        {
            lock (SyncRoot)
            {
                _cacheKeys.Clear();
                foreach (var key in _cache.Keys.ToList())
                {
                    var value = _cache[key];
                    _cache.Remove(key);
                    OnValueRemoved(key, value);
                }
            }
        }

        /// <summary>
        /// Gets the number of items contained in the cache.
        /// </summary>
        public int Count
        {
            get
            {
                lock (SyncRoot)
                {
                    return _cache.Count;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raises the <see cref="E:ValueRemoved" /> event.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        protected void OnValueRemoved(TKey key, TValue value)
        {
            if (_valueRemoved != null)
            {
                _valueRemoved(this, new CacheValueEventArgs<TKey, TValue>(key, value));
            }
        }
    }
}
