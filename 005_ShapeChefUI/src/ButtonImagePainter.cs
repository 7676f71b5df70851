#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

#endregion

/// <summary>
/// Paints the header buttons of categories and shape libraries: background, expand glyph and caption.
/// </summary>
internal sealed class ButtonImagePainter : PaletteHostBase, IBorderRenderer, IButtonPainter
{
  private const int PreferredHeight = 22;

  private readonly IItemDrawer highlightDrawer;

  public ButtonImagePainter(IItemDrawer highlightDrawer)
  {
    if (highlightDrawer == null) {
      throw new ArgumentNullException("highlightDrawer");
    }
    this.highlightDrawer = highlightDrawer;
  }

  public int GetPreferredHeight()
  {
    return PreferredHeight;
  }

  public void PaintButton(Control control, Rectangle bounds, PaintEventArgs e, string caption, bool isChecked,
    bool pressed, bool hot, bool focused, bool canToggle, bool highlighted, int indent, SizeF scale,
    float fontSizeScaleFactor)
  {
    if (Palette == null) {
      return;
    }

    PaletteState state = canToggle ? GetPaletteState(true, hot, pressed) : PaletteState.Normal;
    using (var back = new SolidBrush(Palette.GetBackColor1(PaletteBackStyle.HeaderSecondary, state))) {
      e.Graphics.FillRectangle(back, bounds);
    }
    using (var border = new Pen(Palette.GetBorderColor1(PaletteBorderStyle.HeaderSecondary, state))) {
      e.Graphics.DrawLine(border, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
    }

    Color textColor = Palette.GetContentShortTextColor1(PaletteContentStyle.HeaderSecondary, state);
    int textLeft = bounds.Left + indent + Convert.ToInt32(4f * scale.Width);
    if (canToggle) {
      // expanded: triangle pointing down, collapsed: pointing right
      int glyph = Convert.ToInt32(8f * Math.Min(scale.Width, scale.Height));
      int x = textLeft;
      int y = bounds.Top + (bounds.Height - glyph) / 2;
      PointF[] points = isChecked
        ? new[] { new PointF(x, y + glyph / 4f), new PointF(x + glyph, y + glyph / 4f), new PointF(x + glyph / 2f, y + glyph * 3 / 4f) }
        : new[] { new PointF(x + glyph / 4f, y), new PointF(x + glyph * 3 / 4f, y + glyph / 2f), new PointF(x + glyph / 4f, y + glyph) };
      SmoothingMode oldMode = e.Graphics.SmoothingMode;
      e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
      using (var brush = new SolidBrush(textColor)) {
        e.Graphics.FillPolygon(brush, points);
      }
      e.Graphics.SmoothingMode = oldMode;
      textLeft += glyph + Convert.ToInt32(4f * scale.Width);
    }

    Font font = Palette.GetContentShortTextFont(PaletteContentStyle.HeaderSecondary, state, fontSizeScaleFactor);
    var textBounds = new Rectangle(textLeft, bounds.Top, Math.Max(0, bounds.Right - textLeft - 2), bounds.Height);
    TextRenderer.DrawText(e.Graphics, caption, font, textBounds, textColor,
      TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);

    if (focused) {
      ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(bounds, -2, -2));
    }
    if (highlighted) {
      highlightDrawer.DrawHighlight(bounds, e);
    }
  }
}
