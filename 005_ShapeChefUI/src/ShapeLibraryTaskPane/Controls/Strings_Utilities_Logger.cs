namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    /// <summary>
    /// Log messages of the category tree painting.
    /// </summary>
    internal static class Strings_Utilities_Logger
    {
        internal const string CustomRenderingDrawBackgroundFailure = "Failed to draw the background of the category tree.";
        internal const string DefaultTreeViewDrawHintFailure = "Failed to draw the hint of the category tree.";
        internal const string DefaultTreeViewDrawTreeFailure = "Failed to draw the category tree.";
    }
}
