/*
 * Declares the Oleacc AccessibleObjectFromWindow import that returns a PowerPoint DocumentWindow
 * for a window handle, together with the object ID and IDispatch interface ID constants such calls
 * take.
 */
using System;
using System.Runtime.InteropServices;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Lantevex.QuataTor.AddIn.Utilities
{
    public static class PptNativeMethods
    {
        public const uint OBJID_NATIVEOM = 0xFFFFFFF0;

        [DllImport("Oleacc.dll")]
        public static extern int AccessibleObjectFromWindow(
            IntPtr hwnd,
            uint dwObjectID,
            byte[] riid,
            ref PPT.DocumentWindow ptr);

        public static readonly Guid IID_IDispatch = new Guid("{00020400-0000-0000-C000-000000000046}");
    }
}
