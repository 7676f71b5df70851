#region

using System;

#endregion

/// <summary>
/// Creates and owns the painters of the task pane: the category tree and the header text.
/// </summary>
internal sealed class ThemeComposition : PaletteHostBase, IPaletteHost
{
  private DiagramApplication borderPainter;
  private IItemDrawer backgroundPainter;
  private IButtonPainter buttonPainter;
  private IFontCache messagePainter;
  private ShapePainter shapePainter;
  private DividerRenderer dividerRenderer;
  private ShapeLabelLayout labelLayout;
  private ITextPainter textPainter;

  public ThemeComposition()
  {
    borderPainter = new BorderPainter();
    backgroundPainter = new HatchBackgroundPainter();
    buttonPainter = new ButtonImagePainter(backgroundPainter);
    messagePainter = new MenuTextRenderer();
    shapePainter = new ShapePainter(backgroundPainter);
    dividerRenderer = new DividerRenderer(buttonPainter, messagePainter, shapePainter, backgroundPainter);
    labelLayout = new ShapeLabelLayout(borderPainter, dividerRenderer);
    textPainter = new TextFontPainter();
  }

  public IBoundsCalculator GetPalette()
  {
    return labelLayout;
  }

  public ITextPainter GetHeaderPalette()
  {
    return textPainter;
  }

  public override void Dispose()
  {
    base.Dispose();
    foreach (IDisposable part in new IDisposable[] {
      labelLayout, dividerRenderer, shapePainter, textPainter, messagePainter, buttonPainter, backgroundPainter, borderPainter
    }) {
      if (part != null) {
        part.Dispose();
      }
    }
    labelLayout = null;
    dividerRenderer = null;
    shapePainter = null;
    textPainter = null;
    messagePainter = null;
    buttonPainter = null;
    backgroundPainter = null;
    borderPainter = null;
  }
}
