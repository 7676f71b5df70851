/*
 * Lets the mouse wheel scroll the window under the cursor instead of the focused one, but only
 * when that window is the target control or inside it. Any other wheel message, and any non-wheel
 * message, passes through untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Lantevex.QuataTor.UI.Common.Utilities;

/// <summary>
/// Forwards mouse wheel messages to the window under the cursor when it belongs to the given control.
/// </summary>
internal sealed class ChildMouseRouter : IMessageFilter
{
    private const int WM_MOUSEWHEEL = 0x020A;
    private const int WM_MOUSEHWHEEL = 0x020E;

    private Control target;

    public ChildMouseRouter(Control target)
    {
        this.target = target;
    }

    public bool PreFilterMessage(ref Message m)
    {
        if (m.Msg != WM_MOUSEWHEEL && m.Msg != WM_MOUSEHWHEEL)
        {
            return false;
        }

        // Wheel messages carry the cursor's screen position packed into LParam, and Point(int)
        // splits it into low-word X and high-word Y.
        IntPtr handle = WinApi.WindowFromPoint(new WinApi.POINT(new Point(unchecked((int)m.LParam.ToInt64()))));
        if (handle == IntPtr.Zero || handle == m.HWnd)
        {
            return false;
        }

        if (Control.FromHandle(handle) == target || Control.FromChildHandle(handle) == target)
        {
            WinApi.SendMessage(handle, m.Msg, m.WParam, m.LParam);
            // Returning true stops normal dispatch, so the message is handled only once.
            return true;
        }

        return false;
    }
}
