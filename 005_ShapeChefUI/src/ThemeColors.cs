/*
 * Chooses status colours by palette. The alert colour switches to a lighter value when the global
 * Krypton palette is a DarkKryptonPalette, while the OK colour is the same for every palette.
 */
using System.Drawing;

using ComponentFactory.Krypton.Toolkit;

/// <summary>
/// Provides status colours that fit the current palette.
/// </summary>
internal static class ThemeColors
{
    private static readonly Color AlertColor = Color.FromArgb(182, 50, 9);
    private static readonly Color OkColor = Color.FromArgb(65, 134, 92);
    private static readonly Color DarkAlertColor = Color.FromArgb(255, 110, 110);

    public static Color GetAlertColor()
    {
        if (KryptonManager.CurrentGlobalPalette is DarkKryptonPalette)
        {
            return DarkAlertColor;
        }

        return AlertColor;
    }

    public static Color GetOkColor()
    {
        return OkColor;
    }
}
