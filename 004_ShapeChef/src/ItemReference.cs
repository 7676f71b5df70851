/// <summary>
/// Reference to an item by its id
/// </summary>
internal sealed class ItemReference
{
    /// <summary>
    /// Settable and unvalidated, so it may be null or empty.
    /// </summary>
    public string Id { get; set; }
}
