/*
 * Converts between a PowerPoint shape's unrotated frame (Left, Top, Width, Height plus Rotation in
 * degrees) and the axis-aligned box its rotated outline covers. GetShapeBounds and
 * GetRotatedBounds find that box by turning the four frame corners about the frame centre with
 * RotatePoint and taking their extremes. ApplyBounds works the other way, adjusting the shape's
 * frame so that box moves toward a requested rectangle. No state is shared, and each call reads
 * the shape's current properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
// ReSharper disable LoopCanBeConvertedToQuery

namespace Lantevex.QuataTor.AddIn.Ppt
{
    internal static partial class ShapeRotationUtils
    {
        public static RectangleF GetShapeBounds(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // The shape's live frame and rotation are read on each call, so the result reflects
            // the shape at that moment.
            return GetRotatedBounds(new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height), shape.Rotation);
        }

        public static RectangleF GetRotatedBounds(RectangleF position, float rotation)
        {
            // Any multiple of 360, including zero and negative multiples, returns the input
            // unchanged. Angles of 90, 180 and 270 still go through the trigonometry, so their
            // results can carry small float error.
            if (rotation % 360 == 0)
                return position;

            // The frame turns about its middle, so that point is the pivot for every corner.
            PointF center = new PointF(position.Left + position.Width / 2, position.Top + position.Height / 2);

            var originalTopLeft = RotatePoint(new PointF(position.Left, position.Top), center, rotation);
            var originalTopRight = RotatePoint(new PointF(position.Right, position.Top), center, rotation);
            var originalBottomLeft = RotatePoint(new PointF(position.Left, position.Bottom), center, rotation);
            var originalBottomRight = RotatePoint(new PointF(position.Right, position.Bottom), center, rotation);

            // Example: a 100×50 frame at (0,0) turned 90° has centre (50,25). Its corners land at
            // x 25..75 and y -25..75, giving the box (25,-25,50,100), with width and height
            // swapped.
            var left = new[] { originalTopLeft.X, originalTopRight.X, originalBottomLeft.X, originalBottomRight.X }.Min();
            var top = new[] { originalTopLeft.Y, originalTopRight.Y, originalBottomLeft.Y, originalBottomRight.Y }.Min();
            var right = new[] { originalTopLeft.X, originalTopRight.X, originalBottomLeft.X, originalBottomRight.X }.Max();
            var bottom = new[] { originalTopLeft.Y, originalTopRight.Y, originalBottomLeft.Y, originalBottomRight.Y }.Max();

            return new RectangleF(left, top, right - left, bottom - top);
        }

        public static void ApplyBounds(Microsoft.Office.Interop.PowerPoint.Shape shape, RectangleF position)
        {
            float rotation = shape.Rotation;

            if (rotation % 360 == 0)
            {
                // With no rotation the frame equals the box. Each property is written only when it
                // differs, which avoids needless writes to the shape.
                if (shape.Left != position.Left) shape.Left = position.Left;
                if (shape.Top != position.Top) shape.Top = position.Top;
                if (shape.Width != position.Width) shape.Width = position.Width;
                if (shape.Height != position.Height) shape.Height = position.Height;
            }
            else
            {
                // The current box is measured the same way GetRotatedBounds does, but each point
                // keeps the frame corner that produced it, so the edge facing each side can be
                // chosen below.
                var original = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
                var center = new PointF(original.Left + original.Width / 2, original.Top + original.Height / 2);

                var originalTopLeft = RotatePoint(new PointF(original.Left, original.Top), center, rotation);
                var originalTopRight = RotatePoint(new PointF(original.Right, original.Top), center, rotation);
                var originalBottomLeft = RotatePoint(new PointF(original.Left, original.Bottom), center, rotation);
                var originalBottomRight = RotatePoint(new PointF(original.Right, original.Bottom), center, rotation);
                var dictionary = new Dictionary<ShapeCorners, PointF>();
                dictionary.Add(ShapeCorners.TopLeft, originalTopLeft);
                dictionary.Add(ShapeCorners.TopRight, originalTopRight);
                dictionary.Add(ShapeCorners.BottomLeft, originalBottomLeft);
                dictionary.Add(ShapeCorners.BottomRight, originalBottomRight);

                var left = dictionary.Select(sv => sv.Value.X).Min();

                var top = dictionary.Select(sv => sv.Value.Y).Min();
                var right = dictionary.Select(sx => sx.Value.X).Max();
                var bottom = dictionary.Select(sz => sz.Value.Y).Max();

                var width = right - left;
                var height = bottom - top;

                // Horizontal and vertical are handled separately, and each only when that pair of
                // box edges is off target.
                if (left != position.Left || right != position.Right)
                {
                    // HORIZONTAL
                    var corners = dictionary.OrderBy(tb => tb.Value.X).Take(2).Select(td => td.Key);
                    // The two corners with the smallest X show which frame edge faces left. If it
                    // is the top or bottom edge, the frame's Height spans the box width; if it is
                    // a side edge, Width does. At 90° the leftmost pair is BottomLeft and
                    // BottomRight, so the last branch shifts Left by the right-edge gap and grows
                    // Height by the width gap. Any other pair leaves the shape unchanged.
                    if (corners.Contains(ShapeCorners.TopLeft) && corners.Contains(ShapeCorners.TopRight))
                    {
                        shape.Left -= left - position.Left;
                        shape.Height += position.Width - width;
                    }
                    else if (corners.Contains(ShapeCorners.TopLeft) && corners.Contains(ShapeCorners.BottomLeft))
                    {
                        shape.Left -= left - position.Left;
                        shape.Width += position.Width - width;
                    }
                    else if (corners.Contains(ShapeCorners.TopRight) && corners.Contains(ShapeCorners.BottomRight))
                    {
                        shape.Left += position.Right - right;
                        shape.Width += position.Width - width;
                    }
                    else if (corners.Contains(ShapeCorners.BottomLeft) && corners.Contains(ShapeCorners.BottomRight))
                    {
                        shape.Left += position.Right - right;
                        shape.Height += position.Width - width;
                    }
                }
                // This step still uses the corners, top, bottom and height measured before the
                // horizontal step changed the shape.
                if (top != position.Top || bottom != position.Bottom)
                {
                    // VERTICAL
                    var corners = dictionary.OrderBy(td => td.Value.Y).Take(2).Select(td => td.Key);
                    // The same choice is made on Y. The two topmost corners decide whether the box
                    // height is carried by the frame's Height or its Width, and whether the box's
                    // top or bottom edge sets the Top shift.
                    if (corners.Contains(ShapeCorners.TopLeft) && corners.Contains(ShapeCorners.TopRight))
                    {
                        shape.Top -= top - position.Top;
                        shape.Height += position.Height - height;
                    }
                    else if (corners.Contains(ShapeCorners.TopLeft) && corners.Contains(ShapeCorners.BottomLeft))
                    {
                        shape.Top -= top - position.Top;
                        shape.Width += position.Height - height;
                    }
                    else if (corners.Contains(ShapeCorners.TopRight) && corners.Contains(ShapeCorners.BottomRight))
                    {
                        shape.Top += position.Bottom - bottom;
                        shape.Width += position.Height - height;
                    }
                    else if (corners.Contains(ShapeCorners.BottomLeft) && corners.Contains(ShapeCorners.BottomRight))
                    {
                        shape.Top += position.Bottom - bottom;
                        shape.Height += position.Height - height;
                    }
                }
            }
        }

        /// <summary>
        /// Turns p about center by angle degrees using the standard 2D rotation matrix. Because Y
        /// grows downward, positive angles turn clockwise on screen: at 90°, a point one unit right
        /// of centre moves to one unit below it.
        /// </summary>
        private static PointF RotatePoint(PointF p, PointF center, double angle)
        {
            var cosTheta = Math.Cos(angle * Math.PI / 180.0);
            var sinTheta = Math.Sin(angle * Math.PI / 180.0);
            return new PointF
                    (
                        (float)
                        ((p.X - center.X) * cosTheta -
                        (p.Y - center.Y) * sinTheta +
                        center.X),
                        (float)
                        ((p.Y - center.Y) * cosTheta +
                        (p.X - center.X) * sinTheta +
                        center.Y)
                    );
        }
    }
}
