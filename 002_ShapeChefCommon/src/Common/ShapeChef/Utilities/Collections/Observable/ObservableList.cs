/*
 * Wraps a List<T> and raises Added or Removed for each item passed to Add, Insert, Remove,
 * RemoveAt and Clear, while Sort reorders without any event. Events fire synchronously after the
 * list has changed. Only CopyTo(Array) locks, and it uses the inner list's SyncRoot;
 * IsSynchronized reports false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lantevex.ShapeChef.Common.Utilities.Collections.Observable;

public class ObservableList<T> : ICollection<T>, IObservableCollection<T>
{
  private List<T> _list = new List<T>();

  public ObservableList()
  {
  }

  public void Sort(Comparison<T> comparison)
  {
    _list.Sort(comparison);
  }

  public event EventHandler<ItemEventArgs<T>> Added;

  public event EventHandler<ItemEventArgs<T>> Removed;

  public int IndexOf(T item)
  {
    return _list.IndexOf(item);
  }

  public void Insert(int index, T item)
  {
    // List.Insert throws on a bad index before OnAdded runs, so a failed insert raises no event.
    _list.Insert(index, item);
    OnAdded(item);
  }

  public void RemoveAt(int index)
  {
    // The index is checked explicitly so the item can be read for the Removed event; an
    // out-of-range index throws before anything changes.
    if (index >= 0 && index < _list.Count)
    {
      T item = _list[index];
      _list.RemoveAt(index);
      OnRemoved(item);
    }
    else
    {
      throw new ArgumentOutOfRangeException("index");
    }
  }

  public T this[int index]
  {
    get { return _list[index]; }
  }

  public void Add(T item)
  {
    _list.Add(item);
    OnAdded(item);
  }

  public void Clear()
  {
    // Removes from the front one item at a time, so every item gets its own Removed event, in list
    // order.
    while (_list.Count > 0)
    {
      RemoveAt(0);
    }
  }

  public bool Contains(T item)
  {
    return _list.Contains(item);
  }

  public void CopyTo(T[] array, int arrayIndex)
  {
    _list.CopyTo(array, arrayIndex);
  }

  public int Count
  {
    get { return _list.Count; }
  }

  public bool IsReadOnly
  {
    get { return false; }
  }

  public bool Remove(T item)
  {
    bool removed = _list.Remove(item);
    if (removed)
    {
      // The event carries the argument, which under default equality may be a different but equal
      // instance from the one that was stored.
      OnRemoved(item);
    }
    return removed;
  }

  public void CopyTo(Array array, int index)
  {
    lock (SyncRoot)
    {
      ((ICollection)_list).CopyTo(array, index);
    }
  }

  public bool IsSynchronized
  {
    get { return false; }
  }

  public object SyncRoot
  {
    get { return ((ICollection)this._list).SyncRoot; }
  }

  public IEnumerator<T> GetEnumerator()
  {
    return _list.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }

  protected void OnAdded(T item)
  {
    if (Added != null)
    {
      Added(this, new ItemEventArgs<T>(item));
    }
  }

  protected void OnRemoved(T item)
  {
    if (Removed != null)
    {
      Removed(this, new ItemEventArgs<T>(item));
    }
  }
}
