/*
 * Carries a window handle and its new horizontal and vertical DPI as an event payload; all three
 * values are set once by the constructor and read-only afterwards.
 */
using System;

namespace Lantevex.QuataTor.AddIn.Utilities
{
    public class DpiChangedEventArgs : EventArgs
    {
        private IntPtr _windowHandle;
        private int _dpiX;
        private int _dpiY;

        public DpiChangedEventArgs(IntPtr windowHandle, int dpiX, int dpiY)
        {
            WindowHandle = windowHandle;
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public IntPtr WindowHandle
        {
            get { return _windowHandle; }
            private set { _windowHandle = value; }
        }

        public int DpiX
        {
            get { return _dpiX; }
            private set { _dpiX = value; }
        }

        public int DpiY
        {
            get { return _dpiY; }
            private set { _dpiY = value; }
        }
    }
}
