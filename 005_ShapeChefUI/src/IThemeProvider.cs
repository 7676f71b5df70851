using System;

/// <summary>
/// Tells the current theme and when it changes (<see cref="ThemeWatcher"/>).
/// </summary>
internal interface IThemeProvider : IDisposable
{
    void AddThemeChanged(EventHandler handler);
    Lantevex.QuataTor.UI.Themes.UiTheme CurrentTheme();
}
