#region

using System;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

#endregion

/// <summary>
/// Paints and measures a <see cref="HeaderedTextControl"/>: a status line with an optional image before its text.
/// </summary>
internal sealed class TextFontPainter : PaletteHostBase, IBorderRenderer, ITextPainter
{
  private const int Padding = 3;
  private const TextFormatFlags Flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
    TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;

  public void DrawContent(HeaderedTextControl control, Rectangle bounds, Rectangle textBounds, PaintEventArgs e,
    string text, bool showImage, Image image, float fontSizeScaleFactor)
  {
    if (Palette == null) {
      return;
    }
    using (var back = new SolidBrush(Palette.GetBackColor1(PaletteBackStyle.ControlToolTip, PaletteState.Normal))) {
      e.Graphics.FillRectangle(back, bounds);
    }
    using (var border = new Pen(Palette.GetBorderColor1(PaletteBorderStyle.ControlToolTip, PaletteState.Normal))) {
      e.Graphics.DrawRectangle(border, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
    }

    int left = textBounds.Left + Padding;
    if (showImage && image != null) {
      e.Graphics.DrawImage(image, left, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
      left += image.Width + Padding;
    }
    Font font = Palette.GetContentShortTextFont(PaletteContentStyle.LabelToolTip, PaletteState.Normal, fontSizeScaleFactor);
    Color color = Palette.GetContentShortTextColor1(PaletteContentStyle.LabelToolTip, PaletteState.Normal);
    var rect = new Rectangle(left, textBounds.Top, Math.Max(0, textBounds.Right - left - Padding), textBounds.Height);
    TextRenderer.DrawText(e.Graphics, text, font, rect, color, Flags);
  }

  public Size MeasureTextSize(string text, Image image, float fontSizeScaleFactor)
  {
    if (Palette == null) {
      return Size.Empty;
    }
    Font font = Palette.GetContentShortTextFont(PaletteContentStyle.LabelToolTip, PaletteState.Normal, fontSizeScaleFactor);
    Size textSize = TextRenderer.MeasureText(text ?? string.Empty, font, Size.Empty, Flags);
    int width = textSize.Width + 2 * Padding;
    int height = textSize.Height;
    if (image != null) {
      width += image.Width + Padding;
      height = Math.Max(height, image.Height);
    }
    return new Size(width, height + 2 * Padding);
  }
}
