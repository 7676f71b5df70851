namespace Lantevex.QuataTor.AddIn.Ppt
{
    public enum ShapeCorners
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
