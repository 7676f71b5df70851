using System.Collections.Generic;
using System.Linq;

namespace Lantevex.ShapeChef.Common.Utilities.Caching;

/// <summary>
/// Bounded cache that evicts in insertion order. Re-adding a key moves it to the back; ContainsKey
/// does not reorder.
/// </summary>
public class Cache<TKey, TValue> : ICache<TKey, TValue>
{
  private int _maxCacheSize = 100;
  private Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();
  private List<TKey> _priority = new List<TKey>();

  public Cache(int maxCacheSize)
  {
    SyncRoot = new object();
    _maxCacheSize = maxCacheSize;
  }

  public event System.EventHandler<CacheValueEventArgs<TKey, TValue>> ValueRemoved;

  public object SyncRoot { get; private set; }

  public void Add(TKey key, TValue value)
  {
    lock (SyncRoot)
    {
      // If it exists, remove it...
      Remove(key);

      // Add the new value...
      _cache.Add(key, value);
      // _priority holds the keys oldest first; the earlier Remove keeps each key there only once
      // and raises ValueRemoved for the replaced value.
      _priority.Add(key);

      // Check to see if we have to remove any cache items due to the cache size...
      if (_priority.Count > _maxCacheSize)
      {
        // Only one entry is evicted per Add. With maxCacheSize 2, adding a third key drops the
        // first one; with 0, the new entry is dropped at once.
        TKey removalKey = _priority[0];
        TValue removalValue = _cache[removalKey];
        _cache.Remove(removalKey);
        _priority.RemoveAt(0); // Remove the oldest entry
        OnValueRemoved(removalKey, removalValue);
      }
    }
  }

  public bool ContainsKey(TKey key)
  {
    bool result;
    lock (SyncRoot)
    {
      result = _cache.ContainsKey(key);
    }
    return result;
  }

  public bool Remove(TKey key)
  {
    lock (SyncRoot)
    {
      TValue obj;
      if (_cache.TryGetValue(key, out obj))
      {
        _cache.Remove(key);
        _priority.Remove(key);
        OnValueRemoved(key, obj);
        return true;
      }
      return false;
    }
  }

  public void Clear()
  {
    lock (SyncRoot)
    {
      _priority.Clear();

      // Create a list of all our keys first so that we don't modify the dictionary while iterating over it...
      List<TKey> keys = _cache.Keys.ToList();

      foreach (TKey key in keys)
      {
        TValue value = _cache[key];
        _cache.Remove(key);
        OnValueRemoved(key, value);
      }
    }
  }

  public int Count
  {
    get
    {
      int result;
      lock (SyncRoot)
      {
        result = _cache.Count;
      }
      return result;
    }
  }

  /// <summary>
  /// ValueRemoved fires while SyncRoot is held, including from Add, Remove and Clear.
  /// </summary>
  protected void OnValueRemoved(TKey key, TValue value)
  {
    if (ValueRemoved != null)
    {
      ValueRemoved(this, new CacheValueEventArgs<TKey, TValue>(key, value));
    }
  }
}
