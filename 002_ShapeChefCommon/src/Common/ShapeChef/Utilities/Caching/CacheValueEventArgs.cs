/*
 * Event data carrying the key and value of one cache entry, both fixed at construction.
 */
using System;

namespace Lantevex.ShapeChef.Common.Utilities.Caching;

public class CacheValueEventArgs<TKey, TValue> : EventArgs
{
  public CacheValueEventArgs(TKey key, TValue value)
  {
    Key = key;
    Value = value;
  }

  public TKey Key { get; private set; }

  public TValue Value { get; private set; }
}
