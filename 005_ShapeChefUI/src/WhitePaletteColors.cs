/*
 * Light Krypton palette whose base and alternate background colors are both plain white.
 */
using System.Drawing;

internal sealed class WhitePaletteColors : LightKryptonPalette
{
    public WhitePaletteColors()
    {
    }

    public override Color GetBaseBackColor()
    {
        return Color.White;
    }

    public override Color GetAltBackColor()
    {
        return Color.White;
    }
}
