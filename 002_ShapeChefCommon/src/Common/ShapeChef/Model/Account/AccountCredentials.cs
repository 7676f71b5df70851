/*
 * Holds a username and password that several threads can read and change, and raises Changed after
 * each real change. Field reads and writes go through _guard, while the handler list is swapped
 * without a lock. Changed fires only after _guard is released, so handlers never run while it is
 * held. Assigning a value equal to the current one raises nothing.
 */
using System;
using System.Text;
using System.Threading;

namespace Lantevex.ShapeChef.Common.Model.Account;

public class AccountCredentials
{
  private readonly object _guard = new object();
  private string _username;
  private string _password;
  private EventHandler _changedHandler;

  public AccountCredentials(string username, string password)
  {
    _username = username;
    _password = password;
  }

  public AccountCredentials()
    : this(string.Empty, string.Empty)
  {
  }

  public event EventHandler Changed
  {
    add
    {
      // Lock-free subscribe: combine with the snapshot and publish only if the field still holds
      // that snapshot; otherwise retry with the newer value so a concurrent subscription is not
      // lost.
      EventHandler current = _changedHandler;
      EventHandler original;
      do
      {
        original = current;
        current = Interlocked.CompareExchange(
          ref _changedHandler,
          (EventHandler)Delegate.Combine(original, value),
          original);
      } while (current != original);
    }
    remove
    {
      // Same compare-and-swap retry as add, but with Delegate.Remove.
      EventHandler current = _changedHandler;
      EventHandler original;
      do
      {
        original = current;
        current = Interlocked.CompareExchange(
          ref _changedHandler,
          (EventHandler)Delegate.Remove(original, value),
          original);
      } while (current != original);
    }
  }

  /// <summary>
  /// Gets or sets the username.
  /// </summary>
  /// <value>The username.</value>
  public string Username
  {
    get
    {
      lock (_guard)
      {
        return _username;
      }
    }
    set
    {
      lock (_guard)
      {
        if (value == _username)
        {
          return;
        }
        _username = value;
      }
      OnChanged();
    }
  }

  /// <summary>
  /// Specifies the password of the user
  /// </summary>
  /// <value>The password.</value>
  public string Password
  {
    get
    {
      lock (_guard)
      {
        return _password;
      }
    }
    set
    {
      lock (_guard)
      {
        if (value == _password)
        {
          return;
        }
        _password = value;
      }
      OnChanged();
    }
  }

  public override string ToString()
  {
    StringBuilder sb = new StringBuilder();
    sb.AppendFormat("Username: [{0}]", Username);
    sb.AppendLine();
    sb.Append("Password: [********]");
    return sb.ToString();
  }

  /// <summary>
  /// Replaces both values under one lock so readers never see a mixed pair, and raises a single
  /// Changed; nothing is raised when both already match.
  /// </summary>
  public void Set(string username, string password)
  {
    lock (_guard)
    {
      if (username == _username && password == _password)
      {
        return;
      }
      _username = username;
      _password = password;
    }
    OnChanged();
  }

  protected void OnChanged()
  {
    // The local copy stops a concurrent unsubscribe from nulling the field between the check and
    // the call.
    EventHandler handler = _changedHandler;
    if (handler != null)
    {
      handler(this, EventArgs.Empty);
    }
  }
}
