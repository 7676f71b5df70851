/*
 * Event data for a double-clicked shape: the constructor stores the shape and an availability flag
 * without checks, and the protected setters keep both read-only outside this class and its
 * subclasses.
 */
using System;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    public class ShapeDoubleClickEventArgs : EventArgs
    {
        private IShape m_shape;
        private bool m_isAvailable;

        public ShapeDoubleClickEventArgs(IShape shape, bool isAvailable)
        {
            Shape = shape;
            IsAvailable = isAvailable;
        }

        public IShape Shape
        {
            get { return m_shape; }
            protected set { m_shape = value; }
        }
        public bool IsAvailable
        {
            get { return m_isAvailable; }
            protected set { m_isAvailable = value; }
        }
    }
}
