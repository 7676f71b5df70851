/*
 * Collection of named items, readable by position through IndexOf and an index getter. It also
 * offers a read-only view and an OrderChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lantevex.QuataTor.Common.Utilities.Collections.Observable;

namespace Lantevex.QuataTor.Common.Utilities.Collections.Ordered.ByName {

    /// <summary>
    /// The indexer has only a getter, so callers cannot put an item at a chosen position.
    /// </summary>
    public interface IOrderedByNameCollection<T> : ICollection<T>, IObservableCollection<T> where T : INamed {
        
        // Events
        event EventHandler OrderChanged;

        // Methods
        int IndexOf(T item);
        ReadOnlyCollection<T> AsReadOnly();

        // Properties
        T this[Int32 index] { get; }
    }

}
