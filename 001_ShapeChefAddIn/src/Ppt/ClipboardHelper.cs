using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Lantevex.QuataTor.AddIn.Ppt
{
    /// <summary>
    /// Reads the shape data and the picture that PowerPoint puts on the clipboard when shapes are copied, and puts
    /// stored shape data back on it for pasting.
    /// </summary>
    internal static class ClipboardHelper
    {
        /// <summary>The clipboard format of PowerPoint's shape data (the PowerPoint stand-in's format).</summary>
        public const string ShapeDataFormat = "PowerPointStandIn.Shapes";

        private const string PictureFormat = "PNG";

        public static Stream GetShapeData(out string format)
        {
            format = ShapeDataFormat;
            return CopyClipboardStream(ShapeDataFormat);
        }

        public static Stream GetClipboardData(out string format)
        {
            return GetShapeData(out format);
        }

        public static Stream GetDataObject(out string format)
        {
            return GetShapeData(out format);
        }

        public static Image GetScreenshot()
        {
            using (Stream picture = CopyClipboardStream(PictureFormat))
            {
                return picture == null ? null : new Bitmap(Image.FromStream(picture));
            }
        }

        public static Image GetClipboardPreview()
        {
            return GetScreenshot();
        }

        /// <summary>
        /// Puts shape data of the given format on the clipboard.
        /// </summary>
        public static bool PasteMockup(Stream stream, string format)
        {
            if (stream == null || string.IsNullOrEmpty(format))
            {
                return false;
            }
            var data = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(data);
            data.Position = 0;
            var dataObject = new DataObject();
            dataObject.SetData(format, data);
            Clipboard.SetDataObject(dataObject, true);
            return true;
        }

        /// <summary>
        /// Waits until the clipboard holds data, trying the given number of times with the given delay in ms.
        /// </summary>
        public static bool WaitForWindowToExecute(int retries, int delay)
        {
            for (int i = 0; i < retries; i++)
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null && data.GetFormats().Length > 0)
                {
                    return true;
                }
                Application.DoEvents();
                Thread.Sleep(delay);
            }
            return false;
        }

        private static Stream CopyClipboardStream(string format)
        {
            if (!(Clipboard.GetData(format) is Stream source))
            {
                return null;
            }
            var copy = new MemoryStream();
            source.Position = 0;
            source.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }
    }
}
