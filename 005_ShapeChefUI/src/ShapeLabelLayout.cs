/*
 * Works out the text-edit rectangle of a shape from its on-screen bounds, using the calculator
 * returned by the IDividerPainter's GetTextCalcGraphicsAlgorithm. The DiagramApplication and the
 * IDividerPainter are both required at construction and are not replaced afterwards. Palette
 * tracking is inherited from PaletteHostBase.
 */
#region

using System;
using System.Drawing;

using Lantevex.QuataTor.Common.Model.ShapeLibrary;

#endregion

/// <summary>
/// Calculates the rectangle of a shape's label inside the shape's bounds.
/// </summary>
internal sealed class ShapeLabelLayout : PaletteHostBase,
  IBorderRenderer,
  IBoundsCalculator,
  IDisposable
{
  public ShapeLabelLayout(DiagramApplication app,
    IDividerPainter layoutSettings)
  {
    // A null argument throws before either field is assigned.
    if (app == null) {
      throw new ArgumentNullException(
        ResourceStringLoader.ResolveString(1602828777));
    }
    if (layoutSettings == null) {
      throw new ArgumentNullException(
        ResourceStringLoader.ResolveString(1602830686));
    }

    SetApp(app);
    SetLayoutSettings(layoutSettings);
  }

  private DiagramApplication _app;

  public DiagramApplication GetPainter()
  {
    return _app;
  }

  private void SetApp(DiagramApplication value)
  {
    _app = value;
  }

  private IDividerPainter _layoutSettings;

  public IDividerPainter GetStyle()
  {
    return _layoutSettings;
  }

  private void SetLayoutSettings(IDividerPainter value)
  {
    _layoutSettings = value;
  }

  /// <summary>
  /// This overload returns the bounds unchanged and does not consult the layout settings.
  /// </summary>
  public Rectangle GetTextEditRectangle(Rectangle normalShapeRect)
  {
    return normalShapeRect;
  }

  public Rectangle GetTextEditRectangle(Rectangle normalShapeRect,
    IShape shape, SizeF sizeWithoutZoom)
  {
    // For named shapes, the calculated float rectangle is truncated to int and grown by one pixel
    // on each side. For example, (10.7, 20.2) with size 50.9×12.5 becomes (9, 19) with size 52×14.
    if (shape.ShowName) {
      var rectf = GetStyle().
        GetTextCalcGraphicsAlgorithm().
        CalculateTextRectangle(normalShapeRect, shape, sizeWithoutZoom);

      return new Rectangle(
        (int) rectf.Left - 1,
        (int) rectf.Top - 1,
        (int) rectf.Width + 2,
        (int) rectf.Height + 2
        );
    }

    // For unnamed shapes, the bounds are inset by the frame size; for example, bounds (0, 0, 100,
    // 60) with a 5×3 frame give (5, 3, 90, 54).
    var sizeOfFrame = GetStyle().
      GetTextCalcGraphicsAlgorithm().
      CalculateFrameSize(sizeWithoutZoom);

    // Note that width and height are both multiplied with 2 because the
    // frame is there on the left and the right and on the top and bottom.
    return new Rectangle(
      normalShapeRect.Left + sizeOfFrame.Width,
      normalShapeRect.Top + sizeOfFrame.Height,
      normalShapeRect.Width - 2 * sizeOfFrame.Width,
      normalShapeRect.Height - 2 * sizeOfFrame.Height
      );
  }

  /// <summary>
  /// The explicit IBoundsCalculator member returns the same application object as GetPainter.
  /// </summary>
  DiagramApplication IBoundsCalculator.GetRenderer()
  {
    return GetPainter();
  }
}
