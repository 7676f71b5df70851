using System;

/// <summary>
/// Carries the element that was added, moved or removed.
/// </summary>
internal sealed class PaletteEventArgs : EventArgs
{
    private readonly IElement element;

    public PaletteEventArgs(IElement element)
    {
        this.element = element;
    }

    public IElement GetPalette()
    {
        return element;
    }
}
