using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Mouse event data built from a low-level mouse hook message.
/// </summary>
internal sealed class NativeMouseEventArgs : MouseEventArgs
{
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;
    private const int WM_LBUTTONDBLCLK = 0x0203;
    private const int WM_RBUTTONDOWN = 0x0204;
    private const int WM_RBUTTONUP = 0x0205;
    private const int WM_RBUTTONDBLCLK = 0x0206;
    private const int WM_MBUTTONDOWN = 0x0207;
    private const int WM_MBUTTONUP = 0x0208;
    private const int WM_MBUTTONDBLCLK = 0x0209;
    private const int WM_MOUSEWHEEL = 0x020A;
    private const int WM_XBUTTONDOWN = 0x020B;
    private const int WM_XBUTTONUP = 0x020C;
    private const int WM_XBUTTONDBLCLK = 0x020D;

    private bool handled;
    private bool isDown;
    private bool isUp;
    private int timestamp;

    internal NativeMouseEventArgs(MouseButtons button, int clicks, Point location, int delta, int timestamp, bool isDown, bool isUp)
        : base(button, clicks, location.X, location.Y, delta)
    {
        SetIsDown(isDown);
        SetIsUp(isUp);
        SetTimestamp(timestamp);
    }

    public bool GetHandled()
    {
        return handled;
    }

    public void SetHandled(bool value)
    {
        handled = value;
    }

    public bool HasWheelDelta()
    {
        return Delta != 0;
    }

    public bool HasClicks()
    {
        return Clicks > 0;
    }

    public bool GetIsDown()
    {
        return isDown;
    }

    private void SetIsDown(bool value)
    {
        isDown = value;
    }

    public bool GetIsUp()
    {
        return isUp;
    }

    private void SetIsUp(bool value)
    {
        isUp = value;
    }

    public int GetTimestamp()
    {
        return timestamp;
    }

    private void SetTimestamp(int value)
    {
        timestamp = value;
    }

    internal Point GetLocation()
    {
        return new Point(X, Y);
    }

    internal static NativeMouseEventArgs FromMessage(int message, IntPtr lParam)
    {
        MouseHookStruct hookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
        return Create(message, hookStruct);
    }

    internal NativeMouseEventArgs Clone()
    {
        return new NativeMouseEventArgs(Button, 2, GetLocation(), Delta, GetTimestamp(), GetIsDown(), GetIsUp());
    }

    private static NativeMouseEventArgs Create(int message, MouseHookStruct hookStruct)
    {
        MouseButtons button = MouseButtons.None;
        short delta = 0;
        int clicks = 0;
        bool down = false;
        bool up = false;

        switch (message)
        {
            case WM_LBUTTONDOWN:
                down = true;
                button = MouseButtons.Left;
                clicks = 1;
                break;
            case WM_LBUTTONUP:
                up = true;
                button = MouseButtons.Left;
                clicks = 1;
                break;
            case WM_LBUTTONDBLCLK:
                down = true;
                button = MouseButtons.Left;
                clicks = 2;
                break;
            case WM_RBUTTONDOWN:
                down = true;
                button = MouseButtons.Right;
                clicks = 1;
                break;
            case WM_RBUTTONUP:
                up = true;
                button = MouseButtons.Right;
                clicks = 1;
                break;
            case WM_RBUTTONDBLCLK:
                down = true;
                button = MouseButtons.Right;
                clicks = 2;
                break;
            case WM_MBUTTONDOWN:
                down = true;
                button = MouseButtons.Middle;
                clicks = 1;
                break;
            case WM_MBUTTONUP:
                up = true;
                button = MouseButtons.Middle;
                clicks = 1;
                break;
            case WM_MBUTTONDBLCLK:
                down = true;
                button = MouseButtons.Middle;
                clicks = 2;
                break;
            case WM_MOUSEWHEEL:
                delta = hookStruct.MouseData;
                break;
            case WM_XBUTTONDOWN:
                button = hookStruct.MouseData == 1 ? MouseButtons.XButton1 : MouseButtons.XButton2;
                down = true;
                clicks = 1;
                break;
            case WM_XBUTTONUP:
                button = hookStruct.MouseData == 1 ? MouseButtons.XButton1 : MouseButtons.XButton2;
                up = true;
                clicks = 1;
                break;
            case WM_XBUTTONDBLCLK:
                down = true;
                button = hookStruct.MouseData == 1 ? MouseButtons.XButton1 : MouseButtons.XButton2;
                clicks = 2;
                break;
        }

        return new NativeMouseEventArgs(button, clicks, hookStruct.Location, delta, hookStruct.Time, down, up);
    }
}
