namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.DragDrop
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Raised while a shape is dragged; the handler tells whether it can be dropped and at which zoom.
    /// </summary>
    public sealed class DraggingEventArgs : EventArgs
    {
        public DraggingEventArgs(DragDropEffects dragDropEffect)
        {
            DragDropEffect = dragDropEffect;
            Zoom = 1f;
        }

        public DragDropEffects DragDropEffect { get; private set; }

        public bool CanDrop { get; set; }

        public float Zoom { get; set; }
    }
}
