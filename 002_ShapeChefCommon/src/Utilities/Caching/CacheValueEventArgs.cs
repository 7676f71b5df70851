using System;

namespace Lantevex.QuataTor.Common.Utilities.Caching
{
    /// <summary>
    /// Holds information about a key-value pair in the cache.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public class CacheValueEventArgs<TKey,TValue> : EventArgs
    {
        /// <summary>
        /// Holds the key.
        /// </summary>
        private TKey _key;

        /// <summary>
        /// Holds the value.
        /// </summary>
        private TValue _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheValueEventArgs&lt;TKey, TValue&gt;"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public CacheValueEventArgs(TKey key, TValue value)
        {
            // Key and value are fixed at construction. The setters are private, so handlers
            // receiving these args can read but not replace them.
            SetKey(key);
            SetValue(value);
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public TKey Key
        {
            // May hold null or the type's default; nothing here rejects such values.
            get { return _key; }
        }

        /// <summary>
        /// Sets the key.
        /// </summary>
        /// <param name="key">The key.</param>
        private void SetKey(TKey key)
        {
            _key = key;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public TValue Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        private void SetValue(TValue value)
        {
            // Only the reference is stored, so a mutable TValue can still be changed through it by
            // handlers.
            _value = value;
        }
    }
}
