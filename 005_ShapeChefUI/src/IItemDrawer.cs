using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Paints the highlight over a shape or a category area (<see cref="HatchBackgroundPainter"/>).
/// </summary>
internal interface IItemDrawer : IDisposable
{
    void DrawHighlight(Rectangle bounds, PaintEventArgs e);
    void PaintButtonSpaceDebugGrid(Rectangle bounds, PaintEventArgs e);
}
