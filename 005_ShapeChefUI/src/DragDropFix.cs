using System.Windows.Forms;

/// <summary>
/// Starts a drag-and-drop operation from a control.
/// </summary>
internal static class DragDropFix
{
    public static DragDropEffects DoDragDrop(Control control, DataObject data, DragDropEffects allowedEffects)
    {
        return control.DoDragDrop(data, allowedEffects);
    }
}
