/*
 * Event data holding a single settable window handle, which stays IntPtr.Zero until a caller
 * assigns ParentWindowHandle.
 */
using System;
namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    public class ShapeDataDownloadStartEventArgs : EventArgs
    {
        private IntPtr _parentWindowHandle;

        public ShapeDataDownloadStartEventArgs()
        {
        }

        public IntPtr ParentWindowHandle
        {
            get { return _parentWindowHandle; }
            set { _parentWindowHandle = value; }
        }
    }
}
