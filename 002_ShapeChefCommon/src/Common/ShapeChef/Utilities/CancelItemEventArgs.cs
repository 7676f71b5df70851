/*
 * Cancelable event data around one item; only subclasses can replace the item after construction.
 */
using System.ComponentModel;

namespace Lantevex.ShapeChef.Common.Utilities;

public class CancelItemEventArgs<T> : CancelEventArgs
{
  private T _item;

  public CancelItemEventArgs(T item)
  {
    Item = item;
  }

  public T Item
  {
    get { return _item; }
    protected set { _item = value; }
  }
}
