using System.Drawing;

/// <summary>
/// A host control whose content scrolls.
/// </summary>
internal interface IScrollPositionSource
{
    Point AutoScrollPosition { get; }
    void ScrollIntoView(IElement element);
}
