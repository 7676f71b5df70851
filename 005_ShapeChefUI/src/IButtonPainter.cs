using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Paints the header button of a category or a shape library (<see cref="ToggleButton"/>).
/// </summary>
internal interface IButtonPainter : IDisposable
{
    /// <summary>
    /// Unscaled height of the button.
    /// </summary>
    int GetPreferredHeight();

    void PaintButton(Control control, Rectangle bounds, PaintEventArgs e, string caption, bool isChecked, bool pressed,
        bool hot, bool focused, bool canToggle, bool highlighted, int indent, SizeF scale, float fontSizeScaleFactor);
}
