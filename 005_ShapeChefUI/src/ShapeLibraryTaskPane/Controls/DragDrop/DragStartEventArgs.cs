namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.DragDrop
{
    using System;

    /// <summary>
    /// Raised when a shape starts being dragged; the handler sets the zoom of the drag image.
    /// </summary>
    public sealed class DragStartEventArgs : EventArgs
    {
        public DragStartEventArgs(float defaultZoom)
        {
            DefaultZoom = defaultZoom;
        }

        public float DefaultZoom { get; set; }
    }
}
