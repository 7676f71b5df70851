using System.Windows.Forms;

// Global namespace like its derived panels (PaletteBackgroundControl, CustomBackgroundControl), which import nothing.
/// <summary>
/// Double-buffered table layout panel; base of the panels of the forms.
/// </summary>
internal class ScalingTableLayout : TableLayoutPanel
{
    public ScalingTableLayout()
    {
        DoubleBuffered = true;
    }
}
