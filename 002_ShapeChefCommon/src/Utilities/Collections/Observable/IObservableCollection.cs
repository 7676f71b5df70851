/*
 * Collection that raises Added and Removed per item and exposes IsSynchronized and a SyncRoot for
 * locking.
 */
using System;
using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.Collections.Observable {

    public interface IObservableCollection<T> : ICollection<T> {

        // Events
        event EventHandler<ItemEventArgs<T>> Added;
        event EventHandler<ItemEventArgs<T>> Removed;

        // Properties
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }
    }
}
