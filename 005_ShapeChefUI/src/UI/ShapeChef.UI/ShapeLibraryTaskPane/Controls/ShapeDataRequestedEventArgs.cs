/*
 * Event data that a handler fills in with a screenshot, a data stream and a format name. Whatever
 * the handler leaves untouched stays at its starting value.
 */
using System;
using System.Drawing;
using System.IO;

namespace Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls
{
	public class ShapeDataRequestedEventArgs : EventArgs
	{
		private Image m_Image;
		private Stream m_Data;
		private string m_DataFormat;

		public ShapeDataRequestedEventArgs() : base()
		{
			// A handler that sets nothing leaves Screenshot and Data as null and DataFormat empty,
			// so readers should check for those values.
			Screenshot = null;
			Data = null;
			DataFormat = string.Empty;
		}

		public Image Screenshot
		{
			get { return m_Image; }
			set { m_Image = value; }
		}

		public Stream Data
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

		public string DataFormat
		{
			get { return m_DataFormat; }
			set { m_DataFormat = value; }
		}
	}
}
