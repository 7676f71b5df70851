using System;

namespace Lantevex.QuataTor.Common.Model.Account
{
    /// <summary>
    /// Holds information about a single item in the user's
    /// shape library.
    /// </summary>
    public class ShapeLibraryItem
    {
        /// <summary>
        /// Holds the ID of the shape library item.
        /// </summary>
        private string _id;

        /// <summary>
        /// Holds the name of the shape library item.
        /// </summary>
        private string _name;

        /// <summary>
        /// Fired when the ID has changed.
        /// </summary>
        private EventHandler _idChanged;

        /// <summary>
        /// Fired when the name has changed.
        /// </summary>
        private EventHandler _nameChanged;

        /// <summary>
        /// Synchronization object.
        /// </summary>
        private readonly object _syncObj = new object();

        /// <summary>
        /// Default constructor for <see cref="ShapeLibraryItem"/> class.
        /// </summary>
        public ShapeLibraryItem()
        {
        }

        #region Events

        /// <summary>
        /// Fired when the ID has changed.
        /// </summary>
        public event EventHandler IdChanged
        {
            // Subscribing is lock-free. Delegates are immutable, so a new combined delegate is
            // built and swapped in only if the field still holds the snapshot taken; otherwise the
            // loop retries with the newer value.
            add
            {
                EventHandler eh2;
                EventHandler eh1 = _idChanged;
                do
                {
                    eh2 = eh1;
                    EventHandler eh3 = (EventHandler)System.Delegate.Combine(eh2, value);
                    // CompareExchange returns the value it found. When that differs from eh2,
                    // another thread changed the list in between and this attempt is discarded.
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _idChanged, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
            // Same retry loop as add. Removing a handler that was never added leaves the list
            // unchanged.
            remove
            {
                EventHandler eh2;
                EventHandler eh1 = _idChanged;
                do
                {
                    eh2 = eh1;
                    EventHandler eh3 = (EventHandler)System.Delegate.Remove(eh2, value);
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _idChanged, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
        }

        /// <summary>
        /// Fired when the name has changed.
        /// </summary>
        public event EventHandler NameChanged
        {
            // Same compare-and-swap pattern as IdChanged, on its own field.
            add
            {
                EventHandler eh2;
                EventHandler eh1 = _nameChanged;
                do
                {
                    eh2 = eh1;
                    EventHandler eh3 = (EventHandler)System.Delegate.Combine(eh2, value);
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _nameChanged, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
            remove
            {
                EventHandler eh2;
                EventHandler eh1 = _nameChanged;
                do
                {
                    eh2 = eh1;
                    EventHandler eh3 = (EventHandler)System.Delegate.Remove(eh2, value);
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _nameChanged, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the ID of the shape library item.
        /// </summary>
        public string Id
        {
            get
            {
                lock (_syncObj)
                {
                    return _id;
                }
            }
            set
            {
                lock (_syncObj)
                {
                    // Assigning the current value returns early, so no event is raised for a
                    // no-op. String equality is by value, and two nulls count as equal.
                    if (value == _id)
                    {
                        return;
                    }
                    _id = value;
                }
                // Raised after the lock is released, so handlers never run while _syncObj is held.
                OnIdChanged();
            }
        }

        /// <summary>
        /// Gets or sets the name of the shape library item.
        /// </summary>
        public string Name
        {
            get
            {
                lock (_syncObj)
                {
                    return _name;
                }
            }
            set
            {
                lock (_syncObj)
                {
                    if (value == _name)
                    {
                        return;
                    }
                    _name = value;
                }
                OnNameChanged();
            }
        }

        #region Fire Events Methods

        /// <summary>
        /// Fires the <see cref="IdChanged"/> event.
        /// </summary>
        protected void OnIdChanged()
        {
            // Copying the field to a local means a handler removed by another thread between the
            // null check and the call cannot cause a null invocation.
            var handler = _idChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires the <see cref="NameChanged"/> event.
        /// </summary>
        protected void OnNameChanged()
        {
            var handler = _nameChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
