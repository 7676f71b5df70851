using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Metrics and painters of the category tree of the task pane (<see cref="DividerRenderer"/>).
/// </summary>
internal interface IDividerPainter
{
    /// <summary>
    /// Indent of the content of a category below its header.
    /// </summary>
    int GetImageIndent(SizeF scale);
    /// <summary>
    /// Height of the divider below the content of a category.
    /// </summary>
    int GetDividerHeight(SizeF scale);
    void PaintButtonSpace(Rectangle bounds, SizeF scale, PaintEventArgs e);
    IButtonPainter GetFont();
    IFontCache GetMessageFont();
    IFontCache GetHintFormat();
    IColorProvider GetShapeButtonMetrics();
    IColorProvider GetTextCalcGraphicsAlgorithm();
    IItemDrawer GetButtonPainter();
}
