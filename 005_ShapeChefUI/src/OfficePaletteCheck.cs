using System;
using ComponentFactory.Krypton.Toolkit;

/// <summary>
/// Tells whether the current palette is an Office style palette.
/// </summary>
internal sealed class OfficePaletteCheck : PaletteHostBase, IPaletteListener, IDisposable
{
    public OfficePaletteCheck()
    {
    }

    /// <summary>
    /// Determines whether the palette is an Office 2007 or Office 2010 palette.
    /// </summary>
    /// <returns><c>true</c> for an Office palette; otherwise <c>false</c>.</returns>
    public bool IsOfficePalette()
    {
        // Both the Office 2007 and Office 2010 palette families count as Office; any other
        // palette, or no palette at all, gives false.
        if (Palette is PaletteOffice2007Base || Palette is PaletteOffice2010Base)
        {
            return true;
        }
        return false;
    }
}
