/*
 * Observable list that can also be sorted with a Comparison delegate.
 */
using System;
using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.Collections.Observable {

    public interface IObservableList<T> : IList<T>, IObservableCollection<T>  {

        // Methods
        void Sort(Comparison<T> comparison);
    }
}
