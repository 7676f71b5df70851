using System;
using System.Windows.Forms;
using Lantevex.QuataTor.Common;

namespace Lantevex.QuataTor.UI.Common.Utilities
{
    /// <summary>
    /// Message boxes of the application, captioned with its name.
    /// </summary>
    internal static class Dialogs
    {
        internal static void ShowInfoMessageBox(string text)
        {
            ShowInfoMessageBox(null, text);
        }

        internal static void ShowInfoMessageBox(IWin32Window owner, string text)
        {
            MessageBox.Show(owner, text, Consts.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows an error message; <paramref name="details"/> is appended below it when not empty.
        /// </summary>
        internal static void ShowErrorMessageBox(string text, string details)
        {
            ShowErrorMessageBox(null, text, details);
        }

        internal static void ShowErrorMessageBox(IWin32Window owner, string text, string details)
        {
            string message = string.IsNullOrEmpty(details) ? text : text + Environment.NewLine + Environment.NewLine + details;
            MessageBox.Show(owner, message, Consts.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal static void ShowErrorMessageBox(Exception exception, string text)
        {
            ShowErrorMessageBox(null, exception, text);
        }

        internal static void ShowErrorMessageBox(IWin32Window owner, Exception exception, string text)
        {
            ShowErrorMessageBox(owner, text, exception != null ? exception.Message : string.Empty);
        }

        internal static DialogResult ShowQuestionMessageBox(IWin32Window owner, string text, MessageBoxButtons buttons)
        {
            return MessageBox.Show(owner, text, Consts.AppName, buttons, MessageBoxIcon.Question);
        }
    }
}
