/*
 * A list in which every read and write takes SyncRoot and every item change raises Added or
 * Removed. Callers may supply SyncRoot so the list shares one lock with other code. Mutators
 * change the inner list inside the lock but raise events after leaving it, so handlers may see
 * later changes. Enumeration runs over a snapshot copied under the lock, and Sort reorders without
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.Collections.Observable;

public class SynchronizedObservableList<T> : IList<T>, IObservableCollection<T>, IObservableList<T>
{
  private List<T> _list = new List<T>();

  public SynchronizedObservableList(object syncRoot)
  {
    // A lock object is required; passing null throws before any state is set.
    if (syncRoot == null)
    {
      throw new ArgumentNullException("syncRoot");
    }
    SyncRoot = syncRoot;
  }

  public SynchronizedObservableList()
    : this(new object())
  {
  }

  public void Sort(Comparison<T> comparison)
  {
    lock (SyncRoot)
    {
      _list.Sort(comparison);
    }
  }

  public event EventHandler<ItemEventArgs<T>> Added;

  public event EventHandler<ItemEventArgs<T>> Removed;

  public int IndexOf(T item)
  {
    int result;
    lock (SyncRoot)
    {
      result = _list.IndexOf(item);
    }
    return result;
  }

  public void Insert(int index, T item)
  {
    lock (SyncRoot)
    {
      _list.Insert(index, item);
    }
    OnAdded(item);
  }

  public void RemoveAt(int index)
  {
    // The item and the outcome are captured under the lock, and the event or exception is raised
    // only after the lock is released; an out-of-range index leaves the list unchanged.
    T item = default(T);
    bool removed = false;
    lock (SyncRoot)
    {
      if (index >= 0 && index < _list.Count)
      {
        item = _list[index];
        _list.RemoveAt(index);
        removed = true;
      }
    }
    if (removed)
    {
      OnRemoved(item);
    }
    else
    {
      throw new ArgumentOutOfRangeException("index");
    }
  }

  public T this[int index]
  {
    get
    {
      T result;
      lock (SyncRoot)
      {
        result = _list[index];
      }
      return result;
    }
    set
    {
      T oldItem;
      lock (SyncRoot)
      {
        oldItem = _list[index];
        _list[index] = value;
      }
      // Replacing an element is reported as Removed for the old item, followed by Added for the
      // new one.
      OnRemoved(oldItem);
      OnAdded(value);
    }
  }

  public void Add(T item)
  {
    lock (SyncRoot)
    {
      _list.Add(item);
    }
    OnAdded(item);
  }

  public void Clear()
  {
    lock (SyncRoot)
    {
      // Monitor locks are reentrant, so RemoveAt can take SyncRoot again here; unlike the other
      // mutators, each Removed handler runs while the lock is held, and the list drains front to
      // back.
      while (_list.Count > 0)
      {
        RemoveAt(0);
      }
    }
  }

  public bool Contains(T item)
  {
    bool result;
    lock (SyncRoot)
    {
      result = _list.Contains(item);
    }
    return result;
  }

  public void CopyTo(T[] array, int arrayIndex)
  {
    lock (SyncRoot)
    {
      _list.CopyTo(array, arrayIndex);
    }
  }

  public int Count
  {
    get
    {
      int result;
      lock (SyncRoot)
      {
        result = _list.Count;
      }
      return result;
    }
  }

  public bool IsReadOnly
  {
    get { return false; }
  }

  public bool Remove(T item)
  {
    bool result;
    lock (SyncRoot)
    {
      result = _list.Remove(item);
    }
    if (result)
    {
      OnRemoved(item);
    }
    return result;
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
    get { return true; }
  }

  public object SyncRoot { get; private set; }

  public IEnumerator<T> GetEnumerator()
  {
    // Copying under the lock gives a stable enumeration that a later Add or Remove cannot
    // invalidate.
    List<T> copyList = new List<T>();
    lock (SyncRoot)
    {
      foreach (T item in _list)
      {
        copyList.Add(item);
      }
    }
    return copyList.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }

  protected void OnAdded(T item)
  {
    EventHandler<ItemEventArgs<T>> handler = Added;
    if (handler != null)
    {
      handler(this, new ItemEventArgs<T>(item));
    }
  }

  protected void OnRemoved(T item)
  {
    EventHandler<ItemEventArgs<T>> handler = Removed;
    if (handler != null)
    {
      handler(this, new ItemEventArgs<T>(item));
    }
  }
}
