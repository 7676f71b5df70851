/*
 * Holds an identifier and a name, each guarded by _guard, with a separate change event for each so
 * subscribers can react to one without the other. Setters compare and store inside the lock. They
 * raise IdChanged or NameChanged only after releasing it, and only when the value differs. Both
 * properties start as null, and subscriptions skip the lock and use a compare-and-swap retry loop.
 */
using System;
using System.Threading;

namespace Lantevex.ShapeChef.Common.Model.Account;

public class ShapeLibraryItem
{
  private readonly object _guard = new object();
  private string _id;
  private string _name;
  private EventHandler _idChangedHandler;
  private EventHandler _nameChangedHandler;

  public ShapeLibraryItem()
  {
  }

  public event EventHandler IdChanged
  {
    add
    {
      // Retry until the combined delegate is swapped in over an unchanged snapshot; a racing
      // subscriber forces another pass that includes its handler.
      EventHandler current = _idChangedHandler;
      EventHandler original;
      do
      {
        original = current;
        current = Interlocked.CompareExchange(
          ref _idChangedHandler,
          (EventHandler)Delegate.Combine(original, value),
          original);
      } while (current != original);
    }
    remove
    {
      EventHandler current = _idChangedHandler;
      EventHandler original;
      do
      {
        original = current;
        current = Interlocked.CompareExchange(
          ref _idChangedHandler,
          (EventHandler)Delegate.Remove(original, value),
          original);
      } while (current != original);
    }
  }

  public event EventHandler NameChanged
  {
    add
    {
      // Same loop as IdChanged, but on the separate name handler field.
      EventHandler current = _nameChangedHandler;
      EventHandler original;
      do
      {
        original = current;
        current = Interlocked.CompareExchange(
          ref _nameChangedHandler,
          (EventHandler)Delegate.Combine(original, value),
          original);
      } while (current != original);
    }
    remove
    {
      EventHandler current = _nameChangedHandler;
      EventHandler original;
      do
      {
        original = current;
        current = Interlocked.CompareExchange(
          ref _nameChangedHandler,
          (EventHandler)Delegate.Remove(original, value),
          original);
      } while (current != original);
    }
  }

  /// <summary>
  /// Gets or sets the id.
  /// </summary>
  /// <value>The id.</value>
  public string Id
  {
    get
    {
      lock (_guard)
      {
        return _id;
      }
    }
    set
    {
      lock (_guard)
      {
        // String == is ordinal, so changing "A" to "a" counts as a change and raises IdChanged.
        if (value == _id)
        {
          return;
        }
        _id = value;
      }
      OnIdChanged();
    }
  }

  /// <summary>
  /// Gets or sets the name.
  /// </summary>
  /// <value>The name.</value>
  public string Name
  {
    get
    {
      lock (_guard)
      {
        return _name;
      }
    }
    set
    {
      lock (_guard)
      {
        if (value == _name)
        {
          return;
        }
        _name = value;
      }
      // Called outside the lock, so a handler that reads Name takes _guard again and sees this
      // value or a later one.
      OnNameChanged();
    }
  }

  protected void OnIdChanged()
  {
    // The snapshot stops a concurrent removal from nulling the field between the test and the
    // call.
    EventHandler handler = _idChangedHandler;
    if (handler != null)
    {
      handler(this, EventArgs.Empty);
    }
  }

  protected void OnNameChanged()
  {
    EventHandler handler = _nameChangedHandler;
    if (handler != null)
    {
      handler(this, EventArgs.Empty);
    }
  }
}
