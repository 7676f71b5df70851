/*
 * Dictionary-like cache with a shared lock object and an event for removed values.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities.Caching {

    public interface ICache<TKey, TValue> {

        // Events
        event EventHandler<CacheValueEventArgs<TKey, TValue>> ValueRemoved;

        // Properties
        Object SyncRoot { get; }

        // Methods
        void Add(TKey key, TValue value);
        Boolean ContainsKey(TKey key);
        Boolean Remove(TKey key);
        /// <summary>
        /// Presence comes back as the Boolean result and the value through the out parameter.
        /// </summary>
        Boolean TryGetValue(TKey key, out TValue value);

        /// <summary>
        /// The indexer has a setter as well as Add, so a value can be written by key without
        /// calling Add.
        /// </summary>
        TValue this[TKey key] { get; set; }

        void Clear();
        Int32 Count { get; }
    }
}
