/*
 * Shows a fixed dialog with a progress bar, a status line and an abort button, which the caller
 * updates through Progress and Status while work runs. Each setter repaints its control at once,
 * and only when the value actually changes. Clicking abort disables the button, shows a canceling
 * message and then raises AbortClick. The form itself stops nothing; stopping the work is left to
 * whoever handles the event.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.UI.Resources;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms
{
	public class ProgressForm : Form
	{
		/// <summary>
		/// Initializes a new instance of this form.
		/// </summary>
		public ProgressForm()
		{
			InitializeComponent();
			// This must come after InitializeComponent, because that is where _cmdAbort is
			// created.
			_cmdAbort.Values.Image = Resources.Resources.abort_24;
			LocalizeForm();
		}

		#region Events

		public event EventHandler AbortClick;

		#endregion

		#region Properties
		public int Progress
		{
			get { return _prog.Value; }
			set
			{
				// The range is inclusive and nothing is clamped: 100 is accepted, while 101 or -1
				// throws.
				if ((value >= 0) && (value <= 100))
				{
					if (value != _prog.Value)
					{
						_prog.Value = value;
						// Refresh repaints at once instead of queuing a paint, so the bar moves
						// even while the message loop is busy.
						_prog.Refresh();
					}
				}
				else
				{
					throw new System.ArgumentOutOfRangeException("value", "Progress value must be between 0.0 and 100.0.");
				}
			}
		}

		public string Status
		{
			get { return _lblStatus.Text; }
			set
			{
				if (value != _lblStatus.Text)
				{
					_lblStatus.Text = value;
					// This is the same immediate repaint as Progress, so the new status text shows
					// straight away.
					_lblStatus.Refresh();
				}
			}
		}
		#endregion

		#region Message Methods
		protected void OnAbortClick()
		{
			// With no subscribers, a click still disables the button and shows the canceling text,
			// but nothing else happens.
			if (AbortClick != null)
			{
				AbortClick(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// Set user visible strings as localized strings that were loaded from
		/// a resource.
		/// </summary>
		private void LocalizeForm()
		{
			_cmdAbort.Text = Strings.AbortButton;
		}
		#endregion

		#region Form Creation
		private System.ComponentModel.IContainer components = null;
		private KryptonPanel _pnlMain;
		private KryptonGroup _grpMain;
		private ScalingTableLayout _tlpMain;
		private System.Windows.Forms.ProgressBar _prog;
		private AutoHeightLabel _lblStatus;
		private KryptonButton _cmdAbort;

		/// <summary>
		/// Sets the bounds of the form, at least its MinimumSize (Mono's AutoSize layout skips that clamp).
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// A request below MinimumSize is raised to it; for example, a width of 300 becomes
			// 360.
			base.SetBoundsCore(x, y, Math.Max(width, this.MinimumSize.Width), Math.Max(height, this.MinimumSize.Height), specified);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._pnlMain = new KryptonPanel();
			this._grpMain = new KryptonGroup();
			this._tlpMain = new ScalingTableLayout();
			this._cmdAbort = new KryptonButton();
			this._prog = new System.Windows.Forms.ProgressBar();
			this._lblStatus = new AutoHeightLabel();
			((System.ComponentModel.ISupportInitialize)(_pnlMain)).BeginInit();
			this._pnlMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_grpMain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_grpMain.Panel)).BeginInit();
			_grpMain.Panel.SuspendLayout();
			_grpMain.SuspendLayout();
			_tlpMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// _pnlMain
			//
			this._pnlMain.AutoSize = true;
			this._pnlMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._pnlMain.Controls.Add(this._grpMain);
			this._pnlMain.Dock = System.Windows.Forms.DockStyle.Top;
			this._pnlMain.Location = new System.Drawing.Point(0, 0);
			this._pnlMain.Name = "_pnlMain";
			this._pnlMain.Padding = new System.Windows.Forms.Padding(9);
			this._pnlMain.Size = new System.Drawing.Size(354, 130);
			this._pnlMain.TabIndex = 0;
			// 
			// _grpMain
			//
			this._grpMain.AutoSize = true;
			this._grpMain.Dock = System.Windows.Forms.DockStyle.Top;
			this._grpMain.Location = new System.Drawing.Point(9, 9);
			this._grpMain.Name = "_grpMain";
			this._grpMain.Panel.Controls.Add(_tlpMain);
			this._grpMain.Size = new System.Drawing.Size(336, 112);
			this._grpMain.TabIndex = 0;
			// 
			// _tlpMain
			//
			this._tlpMain.AutoSize = true;
			this._tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tlpMain.BackColor = System.Drawing.Color.Transparent;
			this._tlpMain.ColumnCount = 1;
			this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tlpMain.Controls.Add(this._cmdAbort, 0, 2);
			this._tlpMain.Controls.Add(this._prog, 0, 0);
			this._tlpMain.Controls.Add(this._lblStatus, 0, 1);
			this._tlpMain.Dock = System.Windows.Forms.DockStyle.Top;
			this._tlpMain.Location = new System.Drawing.Point(0, 0);
			this._tlpMain.Name = "_tlpMain";
			this._tlpMain.Padding = new System.Windows.Forms.Padding(9);
			this._tlpMain.RowCount = 3;
			this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpMain.Size = new System.Drawing.Size(334, 110);
			this._tlpMain.TabIndex = 0;
			// 
			// _cmdAbort
			//
			this._cmdAbort.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this._cmdAbort.AutoSize = true;
			this._cmdAbort.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cmdAbort.Location = new System.Drawing.Point(281, 74);
			this._cmdAbort.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
			this._cmdAbort.Name = "_cmdAbort";
			this._cmdAbort.Size = new System.Drawing.Size(41, 24);
			this._cmdAbort.TabIndex = 17;
			this._cmdAbort.Values.Text = "Abort";
			this._cmdAbort.Click += (object sender, System.EventArgs e) =>
			{
				_cmdAbort.Enabled = false;
				Status = Strings.Canceling;
				OnAbortClick();
			};
			// 
			// _prog
			//
			this._prog.Dock = System.Windows.Forms.DockStyle.Top;
			this._prog.Location = new System.Drawing.Point(12, 12);
			this._prog.Name = "_prog";
			this._prog.Size = new System.Drawing.Size(310, 23);
			this._prog.TabIndex = 0;
			// 
			// _lblStatus
			//
			this._lblStatus.Dock = System.Windows.Forms.DockStyle.Top;
			this._lblStatus.Font = new System.Drawing.Font("Segoe UI", 9);
			this._lblStatus.ForeColor = System.Drawing.Color.FromArgb(30, 57, 91);
			this._lblStatus.Location = new System.Drawing.Point(12, 47);
			this._lblStatus.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
			this._lblStatus.Name = "_lblStatus";
			this._lblStatus.Size = new System.Drawing.Size(310, 15);
			this._lblStatus.Text = "Processing...";
			// 
			// ProgressForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(354, 138);
			this.ControlBox = false;
			this.Controls.Add(this._pnlMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(360, 39);
			this.Name = "ProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Processing...";
			((System.ComponentModel.ISupportInitialize)(_pnlMain)).EndInit();
			this._pnlMain.ResumeLayout(false);
			this._pnlMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_grpMain.Panel)).EndInit();
			_grpMain.Panel.ResumeLayout(false);
			_grpMain.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_grpMain)).EndInit();
			_grpMain.ResumeLayout(false);
			_tlpMain.ResumeLayout(false);
			_tlpMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
