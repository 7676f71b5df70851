/*
 * Table layout whose background follows the panel-client back color of the current global Krypton
 * palette, applied on construction and again on each global palette change.
 */
using System;
using ComponentFactory.Krypton.Toolkit;

internal sealed class PaletteBackgroundControl : ScalingTableLayout
{

    public PaletteBackgroundControl()
    {
        KryptonManager.GlobalPaletteChanged += OnGlobalPaletteChanged;
        UpdateBackColor();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The static event holds this control, so unsubscribing on dispose releases it and stops
        // updates to a disposed control.
        if (disposing)
            KryptonManager.GlobalPaletteChanged -= OnGlobalPaletteChanged;
    }

    protected void OnGlobalPaletteChanged(object sender, EventArgs e)
    {
        UpdateBackColor();
    }

    protected void UpdateBackColor()
    {
        BackColor = KryptonManager.CurrentGlobalPalette.GetBackColor1(PaletteBackStyle.PanelClient, PaletteState.Normal);
    }        
}
