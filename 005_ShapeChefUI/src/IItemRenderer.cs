using System;
using System.Drawing;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

/// <summary>
/// Paints and measures the category buttons of the download list (<see cref="DownloadItemRenderer"/>).
/// </summary>
internal interface IItemRenderer : IDisposable
{
    Size GetPreferredSize(Control control);
    void DrawItem(Control control, Rectangle bounds, PaintEventArgs e, ICategory category, Image iconDisabled,
        float actualOpacity, bool isSelected, bool hovered, bool enabled, bool focused, float fontScaleFactor);
}
