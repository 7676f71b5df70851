namespace Lantevex.QuataTor.UI.Properties
{
    /// <summary>
    /// Texts of the UI's controls.
    /// </summary>
    internal static class Resources
    {
        internal const string OverlayedControlArgumentException = "The overlayed control must have the same parent as the overlay panel.";
    }
}
