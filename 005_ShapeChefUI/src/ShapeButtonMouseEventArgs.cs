using System;
using System.Drawing;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;

/// <summary>
/// Carries a shape button and a screen position (where its shape was dropped).
/// </summary>
internal sealed class ShapeButtonMouseEventArgs : EventArgs
{
    public ShapeButtonMouseEventArgs(ShapeButton button, Point location)
    {
        Button = button;
        Location = location;
    }

    public ShapeButton Button { get; private set; }

    public Point Location { get; private set; }
}
