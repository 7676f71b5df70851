using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Measures and paints the word-wrapped message texts of <see cref="LabelItem"/> (<see cref="MenuTextRenderer"/>).
/// </summary>
internal interface IFontCache : IDisposable
{
    int GetTextHeight(string text, int width, float fontSizeScaleFactor);
    void DrawText(Rectangle bounds, PaintEventArgs e, string text, float fontSizeScaleFactor);
}
