using System;
using System.Windows.Forms;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane
{
	/// <summary>
	/// Wraps a native window handle so that it can own a form.
	/// </summary>
	public class WindowWrapper : IWin32Window
	{
		private IntPtr _handle;

		/// <summary>
		/// Initializes a new instance with the handle of the owner window.
		/// </summary>
		public WindowWrapper(IntPtr handle)
		{
			_handle = handle;
		}

		/// <summary>
		/// Gets the handle of the wrapped window.
		/// </summary>
		public IntPtr Handle
		{
			get { return _handle; }
		}
	}
}
