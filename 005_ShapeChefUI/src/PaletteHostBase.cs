/*
 * Tracks the Krypton global palette for derived classes. The constructor subscribes to the current
 * palette's PalettePaint event and to the manager's GlobalPaletteChanged event, and builds three
 * inherit redirects over one PaletteRedirect. When the global palette is replaced, the handler
 * moves the PalettePaint subscription to the new palette and retargets the base redirect. It then
 * calls the OnPaletteChanged hook and raises RepaintRequested. Dispose removes both subscriptions
 * and disposes OwnedDisposable.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;

using ComponentFactory.Krypton.Toolkit;

#endregion

/// <summary>
/// Base class that follows the global Krypton palette and raises
/// RepaintRequested whenever the palette paints or is replaced.
/// </summary>
internal abstract class PaletteHostBase : IBorderRenderer, IDisposable
{
  protected IPalette Palette;
  protected PaletteRedirect BaseRedirect;
  protected PaletteBackInheritRedirect BackRedirect;
  protected PaletteBorderInheritRedirect BorderRedirect;
  protected PaletteContentInheritRedirect ContentRedirect;
  /// <summary>
  /// Disposed and set to null by Dispose; derived classes can assign a resource here so it is
  /// released together with the host.
  /// </summary>
  protected IDisposable OwnedDisposable;

  public event EventHandler RepaintRequested;

  public PaletteHostBase()
  {
    // Palette can be null. The null checks then skip the PalettePaint subscription, but the
    // redirect chain is still built over the null palette.
    Palette = KryptonManager.CurrentGlobalPalette;
    if (Palette != null) {
      Palette.PalettePaint += new EventHandler<PaletteLayoutEventArgs>(
        OnPalettePaint);
    }
    KryptonManager.GlobalPaletteChanged +=
      new EventHandler(OnGlobalPaletteChanged);

    // All three inherit redirects wrap this single object, so changing its Target in
    // OnGlobalPaletteChanged redirects all of them at once.
    BaseRedirect = new PaletteRedirect(Palette);
    BackRedirect = new PaletteBackInheritRedirect(BaseRedirect);
    BorderRedirect =
      new PaletteBorderInheritRedirect(BaseRedirect);
    ContentRedirect =
      new PaletteContentInheritRedirect(BaseRedirect);

    // Runs the hook once from the base constructor so derived state matches the starting palette;
    // an override runs here before the derived constructor body.
    OnPaletteChanged();
  }

  public virtual void Dispose()
  {
    // Removing a newly created delegate works because delegates compare equal by target and
    // method. Without this, the static event would keep this instance reachable and keep calling
    // it.
    KryptonManager.GlobalPaletteChanged -=
      new EventHandler(OnGlobalPaletteChanged);
    if (Palette != null) {
      Palette.PalettePaint -=
        new EventHandler<PaletteLayoutEventArgs>(OnPalettePaint);
      Palette = null;
    }
    if (OwnedDisposable != null) {
      OwnedDisposable.Dispose();
      OwnedDisposable = null;
    }
  }

  /// <summary>
  /// Disposes every non-null font and then empties the dictionary, so the cache can be refilled
  /// afterwards.
  /// </summary>
  protected static void DisposeFontCache(
    Dictionary<float, Font> dictionary)
  {
    foreach (var fontItem in dictionary) {
      if (fontItem.Value != null) {
        fontItem.Value.Dispose();
      }
    }
    dictionary.Clear();
  }

  /// <summary>
  /// Get correct palette state using provided values.
  /// </summary>
  /// <param name="allowEnable">Is the state enabled?</param>
  /// <param name="allowTracking">Is mouse over?</param>
  /// <param name="allowPressing">Is mouse pressed?</param>
  /// <returns>PaletteState value</returns>
  protected static PaletteState GetPaletteState(bool allowEnable,
    bool allowTracking, bool allowPressing)
  {
    // Checks run in order disabled, tracking, pressed: (true, true, true) yields Tracking rather
    // than Pressed, and (false, true, true) yields Disabled.
    if (!allowEnable) {
      return PaletteState.Disabled;
    }
    else {
      if (allowTracking) {
        return PaletteState.Tracking;
      }
      else {
        if (allowPressing) {
          return PaletteState.Pressed;
        }
        else {
          return PaletteState.Normal;
        }
      }
    }
  }

  protected virtual void OnPaletteChanged()
  {
  }

  protected void RaiseRepaintRequested()
  {
    // Copying the handler to a local means a handler removed between the null check and the call
    // cannot cause a null invocation.
    var handler = RepaintRequested;
    if (handler != null) {
      handler(this, EventArgs.Empty);
    }
  }

  protected void OnPalettePaint(object sender,
    PaletteLayoutEventArgs e)
  {
    RaiseRepaintRequested();
  }

  protected void OnGlobalPaletteChanged(
    object sender, EventArgs e)
  {
    // The old palette is unhooked first; otherwise its paint events would keep raising
    // RepaintRequested after the switch.
    if (Palette != null) {
      Palette.PalettePaint -= new EventHandler<PaletteLayoutEventArgs>(
        OnPalettePaint);
    }
    Palette = KryptonManager.CurrentGlobalPalette;
    BaseRedirect.Target = Palette;
    if (Palette != null) {
      Palette.PalettePaint += new EventHandler<PaletteLayoutEventArgs>(
        OnPalettePaint);
    }
    // The hook runs before the repaint request, so listeners redraw with state already updated for
    // the new palette.
    OnPaletteChanged();
    RaiseRepaintRequested();
  }
}
