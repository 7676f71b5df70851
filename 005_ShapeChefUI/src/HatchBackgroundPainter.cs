#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

/// <summary>
/// Provides the canvas area background appearance.
/// </summary>
/// <remarks>
/// This painter fills the area with a semi-transparent diagonal hatch.
/// </remarks>
internal sealed class HatchBackgroundPainter
  : IBorderRenderer, IItemDrawer, IDisposable
{
  public HatchBackgroundPainter()
  {
  }

  public void Dispose()
  {
  }

  public void DrawHighlight(Rectangle clientSize, PaintEventArgs e)
  {
    using (var background = new HatchBrush(
      HatchStyle.BackwardDiagonal,
      Color.FromArgb(153, 255, 255, 255),
      Color.FromArgb(153, 224, 224, 224)
      )) {
      e.Graphics.FillRectangle(background, clientSize);
    }
  }

  void IItemDrawer.PaintButtonSpaceDebugGrid(Rectangle bounds, PaintEventArgs e)
  {
    DrawHighlight(bounds, e);
  }
}
