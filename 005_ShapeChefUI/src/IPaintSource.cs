using System;

/// <summary>
/// The painters of the shape library list view (<see cref="PresenterHost"/>).
/// </summary>
internal interface IPaintSource : IDisposable
{
    event EventHandler RepaintRequested;

    ITextPainter GetStatusBarPalette();
    IDataBound Overlay();
}
