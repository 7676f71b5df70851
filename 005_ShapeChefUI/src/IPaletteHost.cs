using System;

/// <summary>
/// The painters of the task pane (<see cref="ThemeComposition"/>).
/// </summary>
internal interface IPaletteHost : IDisposable
{
    event EventHandler RepaintRequested;

    IBoundsCalculator GetPalette();
    ITextPainter GetHeaderPalette();
}
