using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane
{
	/// <summary>
	/// Small borderless window that shows the progress of a shape download at the drop position, with a Cancel link.
	/// </summary>
	public class ToolTipControlForm : Form
	{
		private KryptonPanel _panel;
		private KryptonLabel _messageLabel;
		private KryptonLinkLabel _cancelLink;

		/// <summary>
		/// Initializes the form.
		/// </summary>
		public ToolTipControlForm()
		{
			_panel = new KryptonPanel();
			_messageLabel = new KryptonLabel();
			_cancelLink = new KryptonLinkLabel();

			_messageLabel.Dock = DockStyle.Fill;
			_messageLabel.Values.Text = string.Format(Strings.DownloadShapeDataStatus, 0);

			_cancelLink.Dock = DockStyle.Right;
			_cancelLink.Values.Text = Strings.CancelButton;
			_cancelLink.LinkClicked += delegate
				{
					_cancelLink.Enabled = false;
					OnCancel();
				};

			_panel.Dock = DockStyle.Fill;
			_panel.Padding = new Padding(6, 3, 6, 3);
			_panel.Controls.Add(_messageLabel);
			_panel.Controls.Add(_cancelLink);

			Controls.Add(_panel);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			Text = string.Empty;
			ClientSize = new Size(240, 28);
		}

		/// <summary>
		/// Occurs when the Cancel link is clicked.
		/// </summary>
		public event EventHandler Cancel;

		/// <summary>
		/// Sets the message shown in the tool tip.
		/// </summary>
		public string Message
		{
			get { return _messageLabel.Values.Text; }
			set { _messageLabel.Values.Text = value; }
		}

		/// <summary>
		/// The tool tip does not take the focus from the window where the shape was dropped.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>
		/// Raises the <see cref="Cancel"/> event.
		/// </summary>
		protected void OnCancel()
		{
			if (Cancel != null)
				Cancel(this, EventArgs.Empty);
		}
	}
}
