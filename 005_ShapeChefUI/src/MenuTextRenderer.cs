#region

using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

#endregion

/// <summary>
/// Measures and paints the word-wrapped message texts (empty category, empty library) in the label font of the palette.
/// </summary>
internal sealed class MenuTextRenderer : PaletteHostBase, IBorderRenderer, IFontCache
{
  private const TextFormatFlags Flags = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl;

  public int GetTextHeight(string text, int width, float fontSizeScaleFactor)
  {
    if (Palette == null || string.IsNullOrEmpty(text)) {
      return 0;
    }
    Font font = Palette.GetContentShortTextFont(PaletteContentStyle.LabelNormalControl, PaletteState.Normal, fontSizeScaleFactor);
    return TextRenderer.MeasureText(text, font, new Size(width, int.MaxValue), Flags).Height;
  }

  public void DrawText(Rectangle bounds, PaintEventArgs e, string text, float fontSizeScaleFactor)
  {
    if (Palette == null || string.IsNullOrEmpty(text)) {
      return;
    }
    Font font = Palette.GetContentShortTextFont(PaletteContentStyle.LabelNormalControl, PaletteState.Normal, fontSizeScaleFactor);
    // drawn on the list: the black palette's labels are light, so its messages take the colour of the shape names (ShapePainter)
    Color color = Palette.GetContentShortTextColor1(Palette is DarkKryptonPalette ? PaletteContentStyle.ButtonAlternate : PaletteContentStyle.LabelNormalControl, PaletteState.Normal);
    TextRenderer.DrawText(e.Graphics, text, font, bounds, color, Flags);
  }
}
