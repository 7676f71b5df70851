using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Paints the background and the frame of the lists (<see cref="BorderPainter"/>).
/// </summary>
internal interface DiagramApplication : IDisposable
{
    void DrawBackground(Rectangle bounds, PaintEventArgs e);
    void FillWithBackground(Rectangle bounds, PaintEventArgs e);
    void DrawBorder(Control control, Rectangle bounds, PaintEventArgs e);
}
