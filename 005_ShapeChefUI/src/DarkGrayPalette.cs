/*
 * Supplies a palette variant of HeaderColorOverride whose base and alternate back colors are fixed
 * values rather than inherited ones.
 */
using ComponentFactory.Krypton.Toolkit;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;

internal sealed class DarkGrayPalette : HeaderColorOverride
{
    public DarkGrayPalette()
    {
    }

    // Methods
    public override Color GetBaseBackColor()
    {
        return Color.FromArgb(0xe5, 0xe5, 0xe5);
    }

    public override Color GetAltBackColor()
    {
        return Color.FromArgb(0xbf, 0xbf, 0xbf);
    }
}
