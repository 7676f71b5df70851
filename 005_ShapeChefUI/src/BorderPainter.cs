#region

using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

#endregion

/// <summary>
/// Paints the background and the frame of the lists with the colours of the global palette.
/// </summary>
internal sealed class BorderPainter : PaletteHostBase, IBorderRenderer, DiagramApplication
{
  public void DrawBackground(Rectangle bounds, PaintEventArgs e)
  {
    if (Palette == null) {
      return;
    }
    // The own palettes draw the shape names dark (ShapePainter) and fill the category margins with their list background
    // (DividerRenderer): the list takes that colour, not GetBaseBackColor, the pane around it (dark in the dark palettes).
    // The Office palettes use the client colour.
    Color backColor = Palette is LightKryptonPalette
      ? Palette.GetBackColor1(PaletteBackStyle.GridBackgroundList, PaletteState.Normal)
      : Palette.GetBackColor1(PaletteBackStyle.ControlClient, PaletteState.Normal);
    using (var brush = new SolidBrush(backColor)) {
      e.Graphics.FillRectangle(brush, bounds);
    }
  }

  public void FillWithBackground(Rectangle bounds, PaintEventArgs e)
  {
    DrawBackground(bounds, e);
  }

  public void DrawBorder(Control control, Rectangle bounds, PaintEventArgs e)
  {
    if (Palette == null) {
      return;
    }
    using (var pen = new Pen(Palette.GetBorderColor1(PaletteBorderStyle.ControlClient, PaletteState.Normal))) {
      e.Graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
    }
  }
}
