/*
 * Maps the current global Krypton palette to a UiTheme value and raises ThemeChanged when the
 * global palette is replaced or the current one signals a repaint. The watcher holds a
 * subscription to the current palette's PalettePaint and to the global palette-changed event, and
 * moves the palette subscription whenever the global palette changes. CurrentTheme rereads the
 * global palette on each call. Dispose removes both subscriptions.
 */
using System;
using ComponentFactory.Krypton.Toolkit;

internal sealed class ThemeWatcher : IThemeProvider, IDisposable
{
    /// <summary>
    /// A null global palette is skipped here and hooked on the next global change.
    /// </summary>
    public ThemeWatcher()
    {
        currentPalette = KryptonManager.CurrentGlobalPalette;
        if (currentPalette != null)
        {
            currentPalette.PalettePaint += OnPalettePaint;
        }
        KryptonManager.GlobalPaletteChanged += OnGlobalPaletteChanged;
    }

    // Methods
    public void AddThemeChanged(EventHandler handler)
    {
        ThemeChanged += handler;
    }
    public void RemoveThemeChanged(EventHandler handler)
    {
        ThemeChanged -= handler;
    }
    public Lantevex.QuataTor.UI.Themes.UiTheme CurrentTheme()
    {
        return DetectTheme();
    }
    protected void RaiseThemeChanged()
    {
        // With no subscribers the event field is null, so raising it unchecked would throw.
        if (ThemeChanged != null)
        {
            ThemeChanged(this, EventArgs.Empty);
        }
    }
    /// <summary>
    /// Each palette paint notification counts as a possible theme change; its arguments are not
    /// inspected.
    /// </summary>
    protected void OnPalettePaint(object e, PaletteLayoutEventArgs m)
    {
        RaiseThemeChanged();
    }
    protected void OnGlobalPaletteChanged(object e, EventArgs m)
    {
        // The old palette is unhooked first so it stops raising ThemeChanged; then the new one is
        // hooked and subscribers are notified once.
        if (currentPalette != null)
        {
            currentPalette.PalettePaint -= OnPalettePaint;
        }
        currentPalette = KryptonManager.CurrentGlobalPalette;
        if (currentPalette != null)
        {
            currentPalette.PalettePaint += OnPalettePaint;
        }
        RaiseThemeChanged();
    }
    /// <summary>
    /// Checks run in order and the first match wins. HeaderColorOverride comes last because
    /// DarkGrayPalette derives from it, so testing it earlier would report DarkGrayPalette as
    /// Office2013LightGray. A null or unmatched palette yields Unknown.
    /// </summary>
    private Lantevex.QuataTor.UI.Themes.UiTheme DetectTheme()
    {
        IPalette local1 = KryptonManager.CurrentGlobalPalette;
        if (local1 is PaletteOffice2007Blue)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2007Blue;
        }
        if (local1 is PaletteOffice2007Silver)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2007Silver;
        }
        if (local1 is PaletteOffice2007Black)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2007Black;
        }
        if (local1 is PaletteOffice2010Blue)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2010Blue;
        }
        if (local1 is PaletteOffice2010Silver)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2010Silver;
        }
        if (local1 is PaletteOffice2010Black)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2010Black;
        }
        if (local1 is LightKryptonPalette)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2013White;
        }
        if (local1 is DarkGrayPalette)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2013DarkGray;
        }
        if (local1 is CustomButtonPalette)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2016Colorful;
        }
        if (local1 is ThemePalette)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2016DarkGray;
        }
        if (local1 is DarkKryptonPalette)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2016Black;
        }
        if (local1 is WhitePaletteColors)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2016White;
        }
        if (local1 is HeaderColorOverride)
        {
            return Lantevex.QuataTor.UI.Themes.UiTheme.Office2013LightGray;
        }
        return Lantevex.QuataTor.UI.Themes.UiTheme.Unknown;
    }
    /// <summary>
    /// Clearing the field means a second call finds no palette left to unhook.
    /// </summary>
    public void Dispose()
    {
        KryptonManager.GlobalPaletteChanged -= OnGlobalPaletteChanged;
        if (currentPalette != null)
        {
            currentPalette.PalettePaint -= OnPalettePaint;
            currentPalette = null;
        }
    }

    // Fields
    protected IPalette currentPalette = null;

    // Events
    private event EventHandler ThemeChanged;
}
