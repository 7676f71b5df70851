/*
 * Carries the handle of a parent window, which is set after construction and starts as
 * IntPtr.Zero.
 */
using System;

namespace Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls
{
	public class ShapeDataDownloadStartEventArgs : EventArgs
	{
		private IntPtr m_ParentWindowHandle;

		public ShapeDataDownloadStartEventArgs() : base()
		{
		}

		public IntPtr ParentWindowHandle
		{
			get { return m_ParentWindowHandle; }
			set { m_ParentWindowHandle = value; }
		}
	}
}
