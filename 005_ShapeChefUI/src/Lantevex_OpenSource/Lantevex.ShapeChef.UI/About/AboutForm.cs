using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.ShapeChef.Common;
using Lantevex.ShapeChef.Common.Localization;
using Lantevex.ShapeChef.Common.Model.Licensing;
using Lantevex.ShapeChef.UI.Common.Utilities;

namespace Lantevex.ShapeChef.UI.About
{
	/// <summary>Window for displaying name, icon and authorship of this app.</summary>
	public class AboutForm : Form
	{
		// License
		private IAppLicenseManager licenseManager;
		// Events
		private EventHandler enterLicenseCodeClick;
		// UI
		private IContainer components;
		private KryptonPanel panelMain;
		private TableLayoutPanelEx tlpLayout;
		private FlowLayoutPanel pnlButtons;
		private KryptonButton bnOk;
		private KryptonGroup kryptonGroup1;
		private TableLayoutPanelEx tableLayoutPanel1;
		private TableLayoutPanelEx tableLayoutPanel2;
		private KryptonLabel lbVersion;
		private PictureBox pbIcon;
		private KryptonLabel lbName;
		private KryptonLabel lbCopyright;
		private TableLayoutPanelEx tableLayoutPanel3;
		private KryptonLabel lbWebsiteT;
		private KryptonLinkLabel lbWebsiteA;
		private KryptonLabel lbEmailT;
		private KryptonLinkLabel lbEmailA;
		private LabelEx buLegal;
		private KryptonGroup kryptonGroup2;
		private TableLayoutPanelEx tableLayoutPanel4;
		private KryptonLabel lbLicenseType;
		private KryptonLabel lbLicenseDetails;
		private ContextMenuStrip licenseContextMenu;
		private ToolStripMenuItem renewLicenseContextMenuItem;
		private ToolStripMenuItem deactivateLicenseContextMenuItem;

		/// <summary>Creates new instance of the About Dialog.</summary>
		public AboutForm(IAppLicenseManager licenseManager)
		{
			InitializeComponent();
			// Assigned only after InitializeComponent, since the setter refreshes labels that must
			// already exist.
			this.LicenseManager = licenseManager;

			PrepareUIElements();
		}

		/// <summary>Event raised when requested to enter license code.</summary>
		public event EventHandler EnterLicenseCodeClick
		{
			add => enterLicenseCodeClick += value;
			remove => enterLicenseCodeClick -= value;
		}

		/// <summary>Gets or sets value of the license manager.</summary>
		public IAppLicenseManager LicenseManager
		{
			get => licenseManager;
			set
			{
				// Reassigning the same manager returns early, so the handler is never subscribed
				// twice.
				if (value == licenseManager) return;
				// Unsubscribing first stops a replaced manager from still updating this form.
				if (licenseManager != null)
					licenseManager.LicenseStateChanged -= LicenseManager_LicenseStateChanged;

				licenseManager = value;

				if (licenseManager != null)
					licenseManager.LicenseStateChanged += LicenseManager_LicenseStateChanged;

				UpdateUIFromLicenseType();
			}
		}

		/// <summary>Raises the EnterLicenseCode event.</summary>
		protected void OnEnterLicenseCodeClick()
		{
			enterLicenseCodeClick?.Invoke(this, EventArgs.Empty);
		}

		private static string BuildLicenseText(IAppLicenseDetails license)
		{
			// Quantity 0 and 255 pick fixed texts; any other count, e.g. 5, is formatted into the
			// default text as "5".
			var quantity = license.Quantity switch
			{
				0 => Strings.LicenseDetailsQuantityEnterprise,
				255 => Strings.LicenseDetailsQuantityMultiUser,
				_ => string.Format(Strings.LicenseDetailsQuantityDefault, license.Quantity),
			};

			// License types other than Free and Review contribute an empty string to the details.
			var type = license.LicenseType switch
			{
				LicenseType.Free => Strings.LicenseDetailsTypeFree,
				LicenseType.Review => Strings.LicenseDetailsTypeReview,
				_ => string.Empty,
			};

			string validity;
			// Durations below 127 count as days, with exactly 1 using the singular text; 127 or
			// more shows version validity, naming either the latest-version text or the running
			// app version.
			if (license.Duration < 127)
				validity = license.Duration == 1
					? Strings.LicenseDetailsValidityOneDay
					: string.Format(Strings.LicenseDetailsValidityDays, license.Duration);
			else
				validity = string.Format(Strings.LicenseDetailsValidityVersion, license.Version == LicensedVersion.Latest
					? Strings.AppLatestVersionText
					: Consts.AppVersion);

			return string.Format(Strings.LicenseDetails, quantity, type, validity);
		}

		/// <summary>Prepares labels in the dialog.</summary>
		private void PrepareUIElements()
		{
			Text = Strings.AboutDialogTitle;

			lbVersion.Text = string.Format(Strings.AppVersion, Consts.AppVersion);
			lbCopyright.Text = string.Format(Strings.AppCopyright, Consts.AppCopyrightYearMiddle, Consts.AppCopyrightYearEnd);
			lbWebsiteT.Text = Strings.AboutWebsiteLabel;
			lbEmailT.Text = Strings.AboutEmailLabel;
			buLegal.Text = Strings.AboutLegalNotice;
			bnOk.Text = Strings.OkButton;
			UpdateUIFromLicenseType();
		}

		/// <summary>
		/// The state checks each return, so only an unrecognised state reaches the exception; with
		/// no manager at all, both labels show "-".
		/// </summary>
		private void UpdateUIFromLicenseType()
		{
			if (licenseManager != null)
			{
				if (licenseManager.LicenseState == AppLicenseState.TrialActive)
				{
					lbLicenseType.Text = Strings.LicenseTrial;
					lbLicenseDetails.Text = string.Format(Strings.LicenseTrialDaysLeft, licenseManager.TrialDaysLeft);
					return;
				}
				if (licenseManager.LicenseState == AppLicenseState.TrialExpired)
				{
					lbLicenseType.Text = Strings.LicenseTrial;
					lbLicenseDetails.Text = Strings.LicenseTrialExpired;
					return;
				}
				if (licenseManager.LicenseState == AppLicenseState.Licensed)
				{
					lbLicenseType.Text = licenseManager.LicenseDetails.LicenseName;
					lbLicenseDetails.Text = BuildLicenseText(licenseManager.LicenseDetails);
					return;
				}

				throw new NotSupportedException("License state is not supported.");
			}

			lbLicenseType.Text = "-";
			lbLicenseDetails.Text = "-";
		}

		private void LicenseManager_LicenseStateChanged(object sender, EventArgs e)
		{
			UpdateUIFromLicenseType();
		}

		private void renewLicenseContextMenuItem_Click(object sender, EventArgs e)
		{
			OnEnterLicenseCodeClick();
		}

		/// <summary>
		/// The labels are not refreshed here; they change only if LicenseStateChanged is raised.
		/// </summary>
		private void deactivateLicenseContextMenuItem_Click(object sender, EventArgs e)
		{
			licenseManager.Deactivate();
			Dialogs.ShowInfoMessageBox(Strings.LicenseDataRemoved);
		}

		/// <summary>
		/// The context menu was created with the components container, so disposing the container
		/// disposes it too.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// All controls are built with layout suspended and resumed at the end, so sizes settle in
		/// one pass; the icon spans both rows beside the name and version.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.panelMain = new KryptonPanel();
			this.tlpLayout = new TableLayoutPanelEx();
			this.kryptonGroup1 = new KryptonGroup();
			this.tableLayoutPanel1 = new TableLayoutPanelEx();
			this.tableLayoutPanel2 = new TableLayoutPanelEx();
			this.lbVersion = new KryptonLabel();
			this.pbIcon = new PictureBox();
			this.lbName = new KryptonLabel();
			this.lbCopyright = new KryptonLabel();
			this.tableLayoutPanel3 = new TableLayoutPanelEx();
			this.lbWebsiteT = new KryptonLabel();
			this.lbWebsiteA = new KryptonLinkLabel();
			this.lbEmailT = new KryptonLabel();
			this.lbEmailA = new KryptonLinkLabel();
			this.buLegal = new LabelEx();
			this.kryptonGroup2 = new KryptonGroup();
			this.tableLayoutPanel4 = new TableLayoutPanelEx();
			this.licenseContextMenu = new ContextMenuStrip(this.components);
			this.renewLicenseContextMenuItem = new ToolStripMenuItem();
			this.deactivateLicenseContextMenuItem = new ToolStripMenuItem();
			this.lbLicenseType = new KryptonLabel();
			this.lbLicenseDetails = new KryptonLabel();
			this.pnlButtons = new FlowLayoutPanel();
			this.bnOk = new KryptonButton();
			((ISupportInitialize)this.panelMain).BeginInit();
			this.panelMain.SuspendLayout();
			this.tlpLayout.SuspendLayout();
			((ISupportInitialize)this.kryptonGroup1).BeginInit();
			((ISupportInitialize)this.kryptonGroup1.Panel).BeginInit();
			this.kryptonGroup1.Panel.SuspendLayout();
			this.kryptonGroup1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			((ISupportInitialize)this.pbIcon).BeginInit();
			this.tableLayoutPanel3.SuspendLayout();
			((ISupportInitialize)this.kryptonGroup2).BeginInit();
			((ISupportInitialize)this.kryptonGroup2.Panel).BeginInit();
			this.kryptonGroup2.Panel.SuspendLayout();
			this.kryptonGroup2.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.licenseContextMenu.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.AutoSize = true;
			this.panelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelMain.Controls.Add(this.tlpLayout);
			this.panelMain.Dock = DockStyle.Top;
			this.panelMain.Location = new Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new Size(444, 328);
			this.panelMain.TabIndex = 0;
			// 
			// tlpLayout
			// 
			this.tlpLayout.AutoSize = true;
			this.tlpLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tlpLayout.BackColor = Color.Transparent;
			this.tlpLayout.ColumnCount = 1;
			this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tlpLayout.Controls.Add(this.kryptonGroup1, 0, 0);
			this.tlpLayout.Controls.Add(this.pnlButtons, 0, 1);
			this.tlpLayout.Dock = DockStyle.Top;
			this.tlpLayout.Location = new Point(0, 0);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.Padding = new Padding(9);
			this.tlpLayout.RowCount = 2;
			this.tlpLayout.RowStyles.Add(new RowStyle());
			this.tlpLayout.RowStyles.Add(new RowStyle());
			this.tlpLayout.Size = new Size(444, 328);
			this.tlpLayout.TabIndex = 1;
			// 
			// kryptonGroup1
			// 
			this.kryptonGroup1.AutoSize = true;
			this.kryptonGroup1.Dock = DockStyle.Top;
			this.kryptonGroup1.Location = new Point(12, 12);
			this.kryptonGroup1.Name = "kryptonGroup1";
			this.kryptonGroup1.Panel.Controls.Add(this.tableLayoutPanel1);
			this.kryptonGroup1.Size = new Size(420, 268);
			this.kryptonGroup1.TabIndex = 2;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.BackColor = Color.Transparent;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.lbCopyright, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.buLegal, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.kryptonGroup2, 0, 4);
			this.tableLayoutPanel1.Dock = DockStyle.Top;
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Padding = new Padding(9);
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.Size = new Size(418, 266);
			this.tableLayoutPanel1.TabIndex = 3;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.BackColor = Color.Transparent;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.lbVersion, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.pbIcon, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.lbName, 1, 0);
			this.tableLayoutPanel2.Dock = DockStyle.Top;
			this.tableLayoutPanel2.Location = new Point(12, 12);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel2.Size = new Size(394, 43);
			this.tableLayoutPanel2.TabIndex = 4;
			// 
			// lbVersion
			// 
			this.lbVersion.LabelStyle = LabelStyle.BoldPanel;
			this.lbVersion.Location = new Point(38, 25);
			this.lbVersion.Margin = new Padding(0);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.Size = new Size(80, 18);
			this.lbVersion.StateCommon.Padding = new Padding(0);
			this.lbVersion.TabIndex = 6;
			this.lbVersion.Values.Text = "Version";
			// 
			// pbIcon
			// 
			this.pbIcon.Image = (Image)AppResources.GetAppIcon();
			this.pbIcon.Location = new Point(0, 0);
			this.pbIcon.Margin = new Padding(0, 0, 6, 3);
			this.pbIcon.Name = "pbIcon";
			this.tableLayoutPanel2.SetRowSpan(this.pbIcon, 2);
			this.pbIcon.Size = new Size(32, 32);
			this.pbIcon.TabIndex = 0;
			this.pbIcon.TabStop = false;
			// 
			// lbName
			// 
			this.lbName.LabelStyle = LabelStyle.BoldControl;
			this.lbName.Location = new Point(38, 0);
			this.lbName.Margin = new Padding(0);
			this.lbName.Name = "lbName";
			this.lbName.Size = new Size(99, 25);
			this.lbName.StateCommon.Padding = new Padding(0, -2, 0, 0);
			this.lbName.TabIndex = 5;
			this.lbName.Values.Text = "ShapeChef";
			// 
			// lbCopyright
			// 
			this.lbCopyright.Dock = DockStyle.Top;
			this.lbCopyright.Location = new Point(9, 64);
			this.lbCopyright.Margin = new Padding(0, 6, 0, 9);
			this.lbCopyright.Name = "lbCopyright";
			this.lbCopyright.Size = new Size(400, 20);
			this.lbCopyright.TabIndex = 7;
			this.lbCopyright.Values.Text = "Copyright";
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.AutoSize = true;
			this.tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel3.ColumnCount = 2;
			this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel3.Controls.Add(this.lbWebsiteT, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.lbWebsiteA, 1, 0);
			this.tableLayoutPanel3.Controls.Add(this.lbEmailT, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.lbEmailA, 1, 1);
			this.tableLayoutPanel3.Dock = DockStyle.Top;
			this.tableLayoutPanel3.Location = new Point(9, 93);
			this.tableLayoutPanel3.Margin = new Padding(0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 2;
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel3.Size = new Size(400, 46);
			this.tableLayoutPanel3.TabIndex = 8;
			// 
			// lbWebsiteT
			// 
			this.lbWebsiteT.Location = new Point(0, 3);
			this.lbWebsiteT.Margin = new Padding(0, 3, 0, 0);
			this.lbWebsiteT.Name = "lbWebsiteT";
			this.lbWebsiteT.Size = new Size(119, 20);
			this.lbWebsiteT.TabIndex = 9;
			this.lbWebsiteT.Values.Text = "Website:";
			// 
			// lbWebsiteA
			// 
			this.lbWebsiteA.Location = new Point(119, 3);
			this.lbWebsiteA.Margin = new Padding(0, 3, 0, 0);
			this.lbWebsiteA.Name = "lbWebsiteA";
			this.lbWebsiteA.Size = new Size(161, 20);
			this.lbWebsiteA.TabIndex = 10;
			this.lbWebsiteA.Values.Text = "https://www.shapechef.example";
			// 
			// lbEmailT
			// 
			this.lbEmailT.Location = new Point(0, 23);
			this.lbEmailT.Margin = new Padding(0, 0, 0, 3);
			this.lbEmailT.Name = "lbEmailT";
			this.lbEmailT.Size = new Size(90, 20);
			this.lbEmailT.TabIndex = 11;
			this.lbEmailT.Values.Text = "E-mail:";
			// 
			// lbEmailA
			// 
			this.lbEmailA.Location = new Point(119, 23);
			this.lbEmailA.Margin = new Padding(0, 0, 0, 3);
			this.lbEmailA.Name = "lbEmailA";
			this.lbEmailA.Size = new Size(146, 20);
			this.lbEmailA.TabIndex = 12;
			this.lbEmailA.Values.Text = "info@shapechef.example";
			// 
			// buLegal
			// 
			this.buLegal.Dock = DockStyle.Top;
			this.buLegal.Font = new Font("Segoe UI", 9F);
			this.buLegal.ForeColor = Color.FromArgb(30, 57, 91);
			this.buLegal.Location = new Point(12, 148);
			this.buLegal.Margin = new Padding(3, 9, 3, 9);
			this.buLegal.Name = "buLegal";
			this.buLegal.Size = new Size(394, 45);
			this.buLegal.Text = "Legal notice";
			// 
			// kryptonGroup2
			// 
			this.kryptonGroup2.AutoSize = true;
			this.kryptonGroup2.Dock = DockStyle.Top;
			this.kryptonGroup2.Location = new Point(12, 205);
			this.kryptonGroup2.Name = "kryptonGroup2";
			this.kryptonGroup2.Panel.Controls.Add(this.tableLayoutPanel4);
			this.kryptonGroup2.Panel.Padding = new Padding(3, 2, 3, 2);
			this.kryptonGroup2.Size = new Size(394, 49);
			this.kryptonGroup2.TabIndex = 14;
			// 
			// tableLayoutPanel4
			// 
			this.tableLayoutPanel4.AutoSize = true;
			this.tableLayoutPanel4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel4.BackColor = Color.Transparent;
			this.tableLayoutPanel4.ColumnCount = 1;
			this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel4.ContextMenuStrip = this.licenseContextMenu;
			this.tableLayoutPanel4.Controls.Add(this.lbLicenseType, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.lbLicenseDetails, 0, 1);
			this.tableLayoutPanel4.Dock = DockStyle.Top;
			this.tableLayoutPanel4.Location = new Point(3, 2);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			this.tableLayoutPanel4.RowCount = 2;
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel4.Size = new Size(386, 43);
			this.tableLayoutPanel4.TabIndex = 15;
			// 
			// licenseContextMenu
			// 
			this.licenseContextMenu.Font = new Font("Segoe UI", 9F);
			this.licenseContextMenu.Items.AddRange(new ToolStripItem[] {
				this.renewLicenseContextMenuItem,
				this.deactivateLicenseContextMenuItem});
			this.licenseContextMenu.Name = "licenseContextMenu";
			this.licenseContextMenu.Size = new Size(183, 48);
			this.licenseContextMenu.Opening += (sender, e) =>
			{
				renewLicenseContextMenuItem.Visible = licenseManager.LicenseState != AppLicenseState.Licensed;
				deactivateLicenseContextMenuItem.Visible = licenseManager.LicenseState == AppLicenseState.Licensed;
			};
			// 
			// renewLicenseContextMenuItem
			// 
			this.renewLicenseContextMenuItem.Name = "renewLicenseContextMenuItem";
			this.renewLicenseContextMenuItem.Size = new Size(182, 22);
			this.renewLicenseContextMenuItem.Text = "Enter license code...";
			this.renewLicenseContextMenuItem.Click += new EventHandler(this.renewLicenseContextMenuItem_Click);
			// 
			// deactivateLicenseContextMenuItem
			// 
			this.deactivateLicenseContextMenuItem.Name = "deactivateLicenseContextMenuItem";
			this.deactivateLicenseContextMenuItem.Size = new Size(182, 22);
			this.deactivateLicenseContextMenuItem.Text = "Remove license";
			this.deactivateLicenseContextMenuItem.Click += new EventHandler(this.deactivateLicenseContextMenuItem_Click);
			// 
			// lbLicenseType
			// 
			this.lbLicenseType.ContextMenuStrip = this.licenseContextMenu;
			this.lbLicenseType.Dock = DockStyle.Top;
			this.lbLicenseType.LabelStyle = LabelStyle.ItalicPanel;
			this.lbLicenseType.Location = new Point(3, 3);
			this.lbLicenseType.Name = "lbLicenseType";
			this.lbLicenseType.Size = new Size(380, 16);
			this.lbLicenseType.StateCommon.Padding = new Padding(0, 0, 0, -2);
			this.lbLicenseType.TabIndex = 16;
			this.lbLicenseType.Values.Text = "License type";
			// 
			// lbLicenseDetails
			// 
			this.lbLicenseDetails.Dock = DockStyle.Top;
			this.lbLicenseDetails.Location = new Point(3, 25);
			this.lbLicenseDetails.Name = "lbLicenseDetails";
			this.lbLicenseDetails.Size = new Size(380, 15);
			this.lbLicenseDetails.StateCommon.Padding = new Padding(0, -3, 0, 0);
			this.lbLicenseDetails.TabIndex = 17;
			this.lbLicenseDetails.Values.Text = "License details";
			// 
			// pnlButtons
			// 
			this.pnlButtons.AutoSize = true;
			this.pnlButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.pnlButtons.Controls.Add(this.bnOk);
			this.pnlButtons.Dock = DockStyle.Top;
			this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
			this.pnlButtons.Location = new Point(12, 286);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new Size(420, 30);
			this.pnlButtons.TabIndex = 18;
			this.pnlButtons.WrapContents = false;
			// 
			// bnOk
			// 
			this.bnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.bnOk.AutoSize = true;
			this.bnOk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.bnOk.DialogResult = DialogResult.OK;
			this.bnOk.Location = new Point(352, 3);
			this.bnOk.Name = "bnOk";
			this.bnOk.Size = new Size(65, 24);
			this.bnOk.StateCommon.Content.Padding = new Padding(20, -1, 20, -1);
			this.bnOk.TabIndex = 0;
			this.bnOk.Values.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.bnOk;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.bnOk;
			this.ClientSize = new Size(444, 361);
			this.Controls.Add(this.panelMain);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(460, 39);
			this.Name = "AboutForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
			((ISupportInitialize)this.panelMain).EndInit();
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			this.tlpLayout.ResumeLayout(false);
			this.tlpLayout.PerformLayout();
			((ISupportInitialize)this.kryptonGroup1.Panel).EndInit();
			this.kryptonGroup1.Panel.ResumeLayout(false);
			this.kryptonGroup1.Panel.PerformLayout();
			((ISupportInitialize)this.kryptonGroup1).EndInit();
			this.kryptonGroup1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			((ISupportInitialize)this.pbIcon).EndInit();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			((ISupportInitialize)this.kryptonGroup2.Panel).EndInit();
			this.kryptonGroup2.Panel.ResumeLayout(false);
			this.kryptonGroup2.Panel.PerformLayout();
			((ISupportInitialize)this.kryptonGroup2).EndInit();
			this.kryptonGroup2.ResumeLayout(false);
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this.licenseContextMenu.ResumeLayout(false);
			this.pnlButtons.ResumeLayout(false);
			this.pnlButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
