/// <summary>
/// Marks the palette-following painters of the custom-drawn controls.
/// </summary>
internal interface IBorderRenderer
{
}
