/*
 * Bundles a button painter, a font cache and an item renderer. Each must be non-null at
 * construction and cannot be changed afterwards. They are exposed through getters, and the
 * explicit ControlFactory.GetLocalizer returns the same font cache as GetEmptyLabelStyle.
 */
#region

using System;

#endregion

/// <summary>
/// Holds the button painter, font cache and item renderer used for
/// drawing.
/// </summary>
internal sealed class StyleContext :
  IBorderRenderer,
  ControlFactory,
  IDisposable
{
  public StyleContext(
    IButtonPainter buttonPainter,
    IFontCache fontCache,
    IItemRenderer itemRenderer
    )
  {
    // All three arguments are checked before anything is stored, so a null argument throws without
    // a partly filled instance.
    if (buttonPainter == null) {
      throw new ArgumentNullException(
        ResourceStringLoader.ResolveString(1602828707));
    }
    if (fontCache == null) {
      throw new ArgumentNullException(
        ResourceStringLoader.ResolveString(1602828679));
    }
    if (itemRenderer == null) {
      throw new ArgumentNullException(
        ResourceStringLoader.ResolveString(1602828703));
    }

    SetButtonPainter(buttonPainter);
    SetFontCache(fontCache);
    SetItemRenderer(itemRenderer);
  }

  private IButtonPainter _buttonPainter;

  public IButtonPainter GetTitleStyle()
  {
    return _buttonPainter;
  }

  private void SetButtonPainter(IButtonPainter value)
  {
    _buttonPainter = value;
  }

  private IFontCache _fontCache;

  public IFontCache GetEmptyLabelStyle()
  {
    return _fontCache;
  }

  private void SetFontCache(IFontCache value)
  {
    _fontCache = value;
  }

  private IItemRenderer _itemRenderer;

  public IItemRenderer GetCategoryButtonStyle()
  {
    return _itemRenderer;
  }

  private void SetItemRenderer(IItemRenderer value)
  {
    _itemRenderer = value;
  }

  IFontCache ControlFactory.GetLocalizer()
  {
    return GetEmptyLabelStyle();
  }

  /// <summary>
  /// Empty, so the painter, cache and renderer passed in are not disposed here; whoever created
  /// them must release them.
  /// </summary>
  public void Dispose()
  {
  }
}
