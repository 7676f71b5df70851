/*
 * Turns application-wide mouse-move and mouse-leave messages into enter and leave notifications
 * for one form, judged by whether the screen cursor lies inside the form's bounds. One flag holds
 * the last known inside state, so a notification fires only when that state flips. Handler lists
 * are changed with a lock-free compare-and-swap loop.
 */
using System;
using System.Windows.Forms;

#nullable disable
internal sealed class FormHoverMonitor : IMessageFilter
{
  /// <summary>
  /// True while the cursor was last seen inside the form; only UpdateMouseLocation changes it.
  /// </summary>
  private bool isInBounds;
  private System.Windows.Forms.Form _form;
  private EventHandler mouseEntered;
  private EventHandler mouseLeft;

  public FormHoverMonitor(System.Windows.Forms.Form form)
  {
    if (form == null)
      throw new ArgumentNullException(nameof (form));
    _form = form;
  }

  public bool PreFilterMessage(ref Message m)
  {
    int msg = m.Msg;
    // 160 and 512 are the Win32 non-client and client mouse-move messages; 674 and 675 are the
    // non-client and client mouse-leave messages.
    switch (msg)
    {
      case 160:
      case 512:
        UpdateMouseLocation(true);
        break;
      default:
        if (msg != 674 && msg != 675)
          break;
        UpdateMouseLocation(false);
        break;
    }
    // Returning false lets every message go on to its target; the filter only observes.
    return false;
  }

  public void AddMouseEnteredHandler(EventHandler value)
  {
    EventHandler eventHandler = this.mouseEntered;
    EventHandler comparand;
    // Builds the new list from a snapshot and publishes it only if the field still holds that
    // snapshot, retrying otherwise so concurrent changes are not lost.
    do
    {
      comparand = eventHandler;
      EventHandler value1 = (EventHandler) Delegate.Combine((Delegate) comparand, (Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange(ref this.mouseEntered, value1, comparand);
    }
    while (eventHandler != comparand);
  }

  public void RemoveMouseEnteredHandler(EventHandler value)
  {
    EventHandler eventHandler = this.mouseEntered;
    EventHandler comparand;
    do
    {
      comparand = eventHandler;
      EventHandler value1 = (EventHandler) Delegate.Remove((Delegate) comparand, (Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange(ref this.mouseEntered, value1, comparand);
    }
    while (eventHandler != comparand);
  }

  public void AddMouseLeftHandler(EventHandler value)
  {
    EventHandler eventHandler = this.mouseLeft;
    EventHandler comparand;
    do
    {
      comparand = eventHandler;
      EventHandler value1 = (EventHandler) Delegate.Combine((Delegate) comparand, (Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange(ref this.mouseLeft, value1, comparand);
    }
    while (eventHandler != comparand);
  }

  public void RemoveMouseLeftHandler(EventHandler value)
  {
    EventHandler eventHandler = this.mouseLeft;
    EventHandler comparand;
    do
    {
      comparand = eventHandler;
      EventHandler value1 = (EventHandler) Delegate.Remove((Delegate) comparand, (Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange(ref this.mouseLeft, value1, comparand);
    }
    while (eventHandler != comparand);
  }

  protected void OnMouseEntered()
  {
    if (this.mouseEntered == null)
      return;
    this.mouseEntered((object) this, EventArgs.Empty);
  }

  protected void OnMouseLeft()
  {
    if (this.mouseLeft == null)
      return;
    this.mouseLeft((object) this, EventArgs.Empty);
  }

  private void UpdateMouseLocation(bool messageIsHandled)
  {
    // Move messages are ignored while already inside, so they can only report an entry; leave
    // messages re-test the cursor. Example: flag false, cursor moves onto the form, Contains is
    // true and differs, so the flag becomes true and MouseEntered fires.
    if (isInBounds && messageIsHandled || _form.Bounds.Contains(Cursor.Position) == isInBounds)
      return;
    isInBounds = !isInBounds;
    if (isInBounds)
      OnMouseEntered();
    else
      OnMouseLeft();
  }
}
