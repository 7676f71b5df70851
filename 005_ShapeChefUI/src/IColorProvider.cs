using System.Drawing;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

/// <summary>
/// Paints and measures shape buttons (<see cref="ShapePainter"/>).
/// </summary>
internal interface IColorProvider
{
    void DrawShape(Control control, Rectangle bounds, PaintEventArgs e, IShape shape, Image oldImage, float shapeOpacity,
        bool available, bool pressed, bool hot, bool focused, bool highlighted, SizeF scale, float fontSizeScaleFactor);
    Size GetImageSize(bool showName, ShapeIconSize iconSize, SizeF scale);
    RectangleF CalculateTextRectangle(Rectangle bounds, IShape shape, SizeF scale);
    Size CalculateFrameSize(SizeF scale);
}
