namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.DragDrop
{
    using System;
    using System.Drawing;
    using System.IO;
    using Lantevex.QuataTor.Common.Model.ShapeLibrary;

    /// <summary>
    /// Raised when a dragged shape is dropped at a screen position.
    /// </summary>
    public sealed class ShapeDropEventArgs : EventArgs
    {
        public ShapeDropEventArgs(Stream shapeData, string shapeDataFormat, Point dropPosition)
        {
            ShapeData = shapeData;
            ShapeDataFormat = shapeDataFormat;
            DropPosition = dropPosition;
            IsAvailable = true;
        }

        public ShapeDropEventArgs(IShape shape, bool isAvailable, Point dropPosition)
        {
            Shape = shape;
            IsAvailable = isAvailable;
            DropPosition = dropPosition;
        }

        public Stream ShapeData { get; private set; }

        public string ShapeDataFormat { get; private set; }

        public Point DropPosition { get; private set; }

        /// <summary>
        /// False when the shape is not available in the trial.
        /// </summary>
        public bool IsAvailable { get; private set; }

        public IShape Shape { get; private set; }
    }
}
