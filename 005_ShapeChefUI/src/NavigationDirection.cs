/// <summary>
/// Directions for the keyboard navigation of an <see cref="ElementContainer"/>.
/// </summary>
internal enum NavigationDirection
{
    Up,
    Down,
    PageUp,
    PageDown
}
