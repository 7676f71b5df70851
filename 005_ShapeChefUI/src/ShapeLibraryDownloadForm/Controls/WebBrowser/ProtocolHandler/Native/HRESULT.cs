/*
 * Holds named 32-bit result codes as static read-only unsigned fields, so callers compare against
 * names instead of literal numbers.
 */
namespace Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser.ProtocolHandler.Native
{
    public class HRESULT
	{
        public HRESULT()
        {
        }
		public static readonly uint S_OK = 0x00000000;
		public static readonly uint S_FALSE = 0x00000001;

		public static readonly uint INET_E_DEFAULT_ACTION = 0x800C0011;
		public static readonly uint INET_E_OBJECT_NOT_FOUND = 0x800C0006;
    }
}
