/*
 * Office 2003 Krypton palette that changes only the short-text color of visited links in the
 * override state to a fixed RGB value, passing every other style and state to the base palette.
 */
using System.Runtime.InteropServices;
using ComponentFactory.Krypton.Toolkit;
using System.Drawing;

[ComVisible(false)]
internal sealed class OverridePaletteColors : Office2003ColorPalette
{
    public OverridePaletteColors() 
        : base() {}

    public override Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state)
    {
        if (CommonHelper.IsOverrideState(state))
        {
            if (state == PaletteState.LinkVisitedOverride)
                return Color.FromArgb(0x4D, 0x82, 0xB8);
        }
        return base.GetContentShortTextColor1(style, state);
    }
}
