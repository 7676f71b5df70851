/// <summary>
/// Marks a class that follows the global palette (<see cref="OfficePaletteCheck"/>).
/// </summary>
internal interface IPaletteListener
{
}
