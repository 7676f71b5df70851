using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// The MSLLHOOKSTRUCT of a low-level mouse hook; <see cref="MouseData"/> is the high word of its mouseData
/// (wheel delta or X button).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct MouseHookStruct
{
    public Point Location;
    private short reserved;
    public short MouseData;
    public int Flags;
    public int Time;
    public IntPtr ExtraInfo;
}
