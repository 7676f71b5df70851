using System.Drawing;

/// <summary>
/// Paints the background of a <see cref="CustomBackgroundControl"/>.
/// </summary>
internal interface BackgroundRenderer
{
    /// <summary>
    /// Returns false when the control should paint its own background.
    /// </summary>
    bool Render(Graphics graphics, Rectangle bounds);
}
