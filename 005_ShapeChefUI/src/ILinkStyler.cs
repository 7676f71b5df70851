/// <summary>
/// Marks the painter that styles link labels (<see cref="LinkStyleApplier"/>).
/// </summary>
internal interface ILinkStyler
{
}
