using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Core;

namespace Lantevex.QuataTor.UI.Common.Utilities
{
    /// <summary>
    /// Provides miscellaneous user interface utility methods and properties.
    /// </summary>
    public static class ControlUtils
    {
        /// <summary>
        /// Directly calls the specified method on a specified control using cross-thread calling conventions.
        /// </summary>
        /// <param name="control">Control to call the method from, which may or may not actually be on a different thread.</param>
        /// <param name="method">The method to invoke.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="control"/> or <paramref name="method"/> are null.</exception>
        public static void ExecuteThreadSafe(Control control, Action method)
        {
            ControlUtils.InvokeOnControl(control, method, false);
        }

        /// <summary>
        /// Calls the specified method asynchronously on a specified control using cross-thread calling conventions.
        /// </summary>
        /// <param name="control">Control to call the method from, which may or may not actually be on a different thread.</param>
        /// <param name="method">The method to post.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="control"/> or <paramref name="method"/> are null.</exception>
        /// <remarks>Only use this method when you need to break out of a deadlock within a security protocol stack.</remarks>
        public static void ExecuteThreadSafeAsync(Control control, Action method)
        {
            ControlUtils.InvokeOnControl(control, method, true);
        }

        // Splits a string up by word. Adds a new line when a word would cause the string's length
        // to be greater than maxWidth. Returns the updated string with newlines added.
        internal static string WrapText(string input, int maxWidth, Font font)
        {
            var sb = new StringBuilder();

            // Split based on existing new lines.
            string[] lines = input.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            foreach (string line in lines)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }

                // Compress words to take up as much space on a line as possible.
                string[] words = line.Split(' ');
                var currentLine = new StringBuilder();
                foreach (string word in words)
                {
                    if (TextRenderer.MeasureText(currentLine + (currentLine.Length > 0 ? " " : string.Empty) + word, font).Width > maxWidth)
                    {
                        if (currentLine.Length > 0)
                        {
                            sb.AppendLine(currentLine.ToString());
                            currentLine = new StringBuilder();
                        }
                        else
                        {
                            // If just the word itself is too long, append it and then finish the line.
                            sb.AppendLine(word);
                            currentLine = new StringBuilder();
                            continue;
                        }
                    }

                    if (currentLine.Length > 0)
                    {
                        currentLine.Append(' ');
                    }

                    currentLine.Append(word);
                }

                if (currentLine.Length > 0)
                {
                    sb.Append(currentLine.ToString());
                }
            }

            return sb.ToString();
        }

        internal static Rectangle GetWindowBounds(int handle)
        {
            Rectangle bounds = default(Rectangle);
            WinApi.RECT windowRect;
            if (WinApi.GetWindowRect(new IntPtr(handle), out windowRect))
            {
                bounds.X = windowRect.Left;
                bounds.Y = windowRect.Top;
                bounds.Width = (windowRect.Right - windowRect.Left) + 1;
                bounds.Height = (windowRect.Bottom - windowRect.Top) + 1;
            }

            return bounds;
        }

        internal static void SetCursorRecursive(Control control, Cursor cursor, bool setControlChindren)
        {
            if (control is WebBrowser)
            {
                return;
            }

            control.Cursor = cursor;

            if (setControlChindren)
            {
                for (int i = 0; i < control.Controls.Count; i++)
                {
                    SetCursorRecursive(control.Controls[i], cursor, setControlChindren);
                }
            }
        }

        internal static void WaitMilliseconds(int milliseconds)
        {
            DateTime stopWaitTime = DateTime.Now;
            while ((DateTime.Now - stopWaitTime).TotalMilliseconds < milliseconds)
            {
                Thread.Sleep(1);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Returns true if the given control is visible on screen.
        /// </summary>
        /// <param name="control">The control to check for visibility.</param>
        /// <returns>True if visible, false otherwise.</returns>
        internal static bool IsControlVisible(Control control)
        {
            if (control.Parent != null)
            {
                Point[] points = new Point[]
                    {
                        control.Location,
                        new Point(control.Location.X + control.Width - 1, control.Location.Y),
                        new Point(control.Location.X, control.Location.Y + control.Height - 1),
                        new Point(control.Location.X + control.Width - 1, control.Location.Y + control.Height - 1),
                        new Point(control.Location.X + control.Width / 2, control.Location.Y + control.Height / 2)
                    };
                foreach (Point p in points)
                {
                    if (control.Parent.GetChildAtPoint(p, GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Transparent) == control)
                    {
                        return true;
                    }
                }
            }
            else
            {
                Point p = control.Location;
                WinApi.POINT[] points = new WinApi.POINT[]
                    {
                        new WinApi.POINT(p),
                        new WinApi.POINT(p.X + control.Width - 1, p.Y),
                        new WinApi.POINT(p.X, p.Y + control.Height - 1),
                        new WinApi.POINT(p.X + control.Width - 1, p.Y + control.Height - 1),
                        new WinApi.POINT(p.X + control.Width / 2, p.Y + control.Height / 2)
                    };
                foreach (WinApi.POINT point in points)
                {
                    Control c = Control.FromChildHandle(WinApi.WindowFromPoint(point));
                    if (c != null)
                    {
                        if (control == c)
                        {
                            return true;
                        }

                        if (control.Contains(c))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        internal static void ApplyFontSizeScale(object ctrl, float scaleFactor)
        {
            if (ctrl is ComponentFactory.Krypton.Toolkit.IControlWithFontSizeScaleFactor)
            {
                ((ComponentFactory.Krypton.Toolkit.IControlWithFontSizeScaleFactor)ctrl).FontSizeScaleFactor = scaleFactor;
            }
            else if (ctrl is Control)
            {
                foreach (var child in ((Control)ctrl).Controls)
                {
                    ApplyFontSizeScale(child, scaleFactor);
                }
            }
        }

        /// <summary>
        /// Internal invoke control method that logs any Invoke call failures.
        /// </summary>
        /// <param name="control">Control instance doing the invoke.</param>
        /// <param name="method">Method to call.</param>
        /// <param name="async">True to call BeginInvoke, false otherwise.</param>
        private static void InvokeOnControl(Control control, Action method, bool async)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            if (!control.IsHandleCreated)
            {
                if (Logger.LogLevel >= LogLevel.Verbose)
                {
                    Logger.Verbose(
                        "Failed to invoke method '{0}': Control {1} Handle is not created.",
                        Environment.NewLine,
                        new StackTrace().ToString().TrimEnd());
                }

                return;
            }

            if (control.Disposing || control.IsDisposed)
            {
                if (Logger.LogLevel >= LogLevel.Verbose)
                {
                    Logger.Verbose(
                        "Failed to invoke method '{0}': Control is being or was Disposed.",
                        Environment.NewLine,
                        new StackTrace().ToString().TrimEnd());
                }

                return;
            }

            try
            {
                if (async)
                {
                    control.BeginInvoke(method);
                }
                else
                {
                    control.Invoke(method);
                }
            }
            catch (ObjectDisposedException)
            {
                // This is very difficult to reproduce:
                // Condition 1: Async is false.
                // Condition 2: Control has been disposed.
                // Answer: ObjectDisposedException.
                Logger.Verbose("Failed to invoke method '{0}'", Environment.NewLine, new StackTrace());
            }
        }
    }
}
