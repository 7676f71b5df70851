namespace Lantevex.QuataTor.AddIn.Ppt
{
    /// <summary>
    /// The point of the pasted shapes that is placed at the paste position.
    /// </summary>
    public enum PasteMode
    {
        TopLeft,
        MouseMiddle,
        Center
    }
}
