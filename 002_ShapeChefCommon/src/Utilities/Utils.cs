using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Lantevex.QuataTor.Common.Utilities
{
    /// <summary>
    /// Helpers for paths, files, streams, images, strings and the user's environment.
    /// </summary>
    public static class Utils
    {
        public const char PATH_SLASH = '/';
        public const char PATH_BACKSLASH = '\\';

        private static readonly Regex EmailAddressRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        #region Paths and files

        public static string CombinePaths(string path1, string path2, char separator)
        {
            if (string.IsNullOrEmpty(path1)) return path2;
            if (string.IsNullOrEmpty(path2)) return path1;
            return path1.TrimEnd(separator) + separator + path2.TrimStart(separator);
        }

        /// <summary>
        /// Returns the path itself, or when it exists the first free path with " (2)", " (3)", ... before its extension.
        /// </summary>
        public static string GenerateUniqueFileName(string path)
        {
            string directory = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string result = path;
            for (int counter = 2; File.Exists(result) || Directory.Exists(result); counter++)
            {
                result = Path.Combine(directory, string.Format("{0} ({1}){2}", name, counter, extension));
            }
            return result;
        }

        /// <summary>
        /// Returns a path in the directory for the name made valid as a file name, numbered when another file or
        /// directory than the current one has it.
        /// </summary>
        public static string GenerateUniqueFileName(string name, string extension, string directory, string currentPath)
        {
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith("."))
            {
                extension = "." + extension;
            }
            string baseName = Truncate(GenerateFileName(name, string.Empty), 60);
            string result = Path.Combine(directory, baseName + extension);
            for (int counter = 2; !string.Equals(result, currentPath, StringComparison.OrdinalIgnoreCase)
                && (File.Exists(result) || Directory.Exists(result)); counter++)
            {
                result = Path.Combine(directory, string.Format("{0} ({1}){2}", baseName, counter, extension));
            }
            return result;
        }

        public static string GenerateRandomFileName(string directory, string extension)
        {
            string result;
            do
            {
                result = Path.Combine(directory, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + extension);
            }
            while (File.Exists(result));
            return result;
        }

        public static string GenerateRandomDirectoryName(string directory)
        {
            string result;
            do
            {
                result = Path.Combine(directory, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
            }
            while (Directory.Exists(result));
            return result;
        }

        /// <summary>
        /// Makes a valid file name of the name, with the extension.
        /// </summary>
        public static string GenerateFileName(string name, string extension)
        {
            string fileName = Path.GetInvalidFileNameChars().Aggregate(name ?? string.Empty, (current, c) => current.Replace(c, '_')).Trim();
            return (fileName.Length == 0 ? "_" : fileName) + extension;
        }

        public static bool IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }

        #endregion

        #region Streams and images

        public static void CopyStream(Stream input, Stream output, int bufferSize, Action<int> bytesProcessed = null)
        {
            byte[] buffer = new byte[bufferSize];
            int total = 0;
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
                total += read;
                bytesProcessed?.Invoke(total);
            }
        }

        /// <summary>
        /// Returns the SHA-256 hash of the whole stream as lower-case hex digits.
        /// </summary>
        public static string ComputeSha256Hash(Stream stream)
        {
            if (stream == null) return string.Empty;
            long position = stream.CanSeek ? stream.Position : 0;
            if (stream.CanSeek) stream.Position = 0;
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(stream);
                if (stream.CanSeek) stream.Position = position;
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Reads an image that does not keep the stream open.
        /// </summary>
        public static Image CreateImageFromStream(Stream stream)
        {
            if (stream == null) return null;
            if (stream.CanSeek) stream.Position = 0;
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        public static Image CopyImage(Image image)
        {
            return image == null ? null : new Bitmap(image);
        }

        /// <summary>
        /// Returns the image scaled down, keeping its proportions, to fit the size; a smaller image is copied as it is.
        /// </summary>
        public static Image ScaleDownImage(Image image, Size size)
        {
            if (image == null) return null;
            double scale = Math.Min(1.0, Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height));
            var result = new Bitmap(Math.Max(1, (int)Math.Round(image.Width * scale)), Math.Max(1, (int)Math.Round(image.Height * scale)));
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, result.Width, result.Height);
            }
            return result;
        }

        public static Stream GetPngFileStream(Image image)
        {
            if (image == null) return null;
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        #endregion

        #region Strings

        public static string Truncate(string text, int maxLength)
        {
            return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }

        public static bool IsValidEmailAddress(string emailAddress)
        {
            return !string.IsNullOrEmpty(emailAddress) && EmailAddressRegex.IsMatch(emailAddress);
        }

        public static string XorEncrypt(string text, int key)
        {
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                result.Append((char)(c ^ key));
            }
            return result.ToString();
        }

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Base64Decode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        #endregion

        #region Windows and user

        /// <summary>
        /// Opens a URL or document with its default program; on Linux through the desktop's opener (xdg-open), which
        /// Mono's shell execute finds but does not start.
        /// </summary>
        public static void Execute(string command)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + command + "\"") { UseShellExecute = false }).Dispose();
                return;
            }
            Process.Start(command);
        }

        public static int LoWord(int value)
        {
            return value & 0xFFFF;
        }

        public static int HiWord(int value)
        {
            return (value >> 16) & 0xFFFF;
        }

        public static Point GetCursorPosition()
        {
            return Cursor.Position;
        }

        public static SizeF GetWindowDpi(IntPtr handle)
        {
            using (Graphics graphics = Graphics.FromHwnd(handle))
            {
                return new SizeF(graphics.DpiX, graphics.DpiY);
            }
        }

        /// <summary>
        /// Sets the DPI awareness of the thread and returns the previous one; 0 where Windows has no such setting
        /// (before Windows 10 1607).
        /// </summary>
        public static int SetThreadDpiAwarenessContext(int dpiContext)
        {
            try
            {
                return SetThreadDpiAwarenessContextNative(new IntPtr(dpiContext)).ToInt32();
            }
            catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
            {
                return 0;
            }
        }

        [DllImport("user32.dll", EntryPoint = "SetThreadDpiAwarenessContext")]
        private static extern IntPtr SetThreadDpiAwarenessContextNative(IntPtr dpiContext);

        public static bool IsAdminUser()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        public static bool IsActiveDirectoryUser()
        {
            return Environment.UserDomainName != Environment.MachineName;
        }

        #endregion
    }
}
