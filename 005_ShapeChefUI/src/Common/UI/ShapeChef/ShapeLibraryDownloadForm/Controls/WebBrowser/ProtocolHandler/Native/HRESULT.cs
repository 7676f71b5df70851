/*
 * Groups native HRESULT status codes as static read-only uint fields: two success values and two
 * INET_E error values, for comparing or returning.
 */
namespace Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm.Controls.WebBrowser.ProtocolHandler.Native
{
    public class HRESULT
    {
        // Success return values
        public static readonly uint S_OK = 0;
        public static readonly uint S_FALSE = 1;

        // Error messages
        public static readonly uint INET_E_DEFAULT_ACTION = 0x800C0011;
        public static readonly uint INET_E_OBJECT_NOT_FOUND = 0x800C0006;
    }
}
