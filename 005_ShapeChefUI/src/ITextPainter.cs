using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Paints and measures a <see cref="HeaderedTextControl"/> (<see cref="TextFontPainter"/>).
/// </summary>
internal interface ITextPainter : IDisposable
{
    event EventHandler RepaintRequested;

    void DrawContent(HeaderedTextControl control, Rectangle bounds, Rectangle textBounds, PaintEventArgs e, string text,
        bool showImage, Image image, float fontSizeScaleFactor);
    Size MeasureTextSize(string text, Image image, float fontSizeScaleFactor);
}
