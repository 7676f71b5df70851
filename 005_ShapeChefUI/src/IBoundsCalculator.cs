using System;
using System.Drawing;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

/// <summary>
/// Painters and text-edit bounds of the category tree of the task pane (<see cref="ShapeLabelLayout"/>).
/// </summary>
internal interface IBoundsCalculator
{
    event EventHandler RepaintRequested;

    IDividerPainter GetStyle();
    DiagramApplication GetPainter();
    DiagramApplication GetRenderer();
    Rectangle GetTextEditRectangle(Rectangle bounds);
    Rectangle GetTextEditRectangle(Rectangle bounds, IShape shape, SizeF scale);
}
