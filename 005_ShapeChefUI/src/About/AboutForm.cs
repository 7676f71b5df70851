/*
 * Shows an About dialog that fills in the product, version, contact and legal texts once, and
 * shows the license state in two labels. The manager assigned through LicenseManager is subscribed
 * to IsActivatedChanged, so the labels redraw when activation changes, and a replaced manager is
 * unsubscribed first. A context menu on the license area shows either an enter-code item, which
 * raises EnterLicenseCodeClick, or a deactivate item, chosen by the activation state each time the
 * menu opens.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Model.Licensing;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.Resources;

namespace Lantevex.QuataTor.UI.About
{
	/// <summary>
	/// Represents the "About" form.
	/// </summary>
	public class AboutForm : AutoScalableForm
	{
		// Fields

		private IAppLicenseManager licenseManager;
		/// <summary>
		/// Backing delegate for EnterLicenseCodeClick; it is null while nothing is subscribed.
		/// </summary>
		private EventHandler enterLicenseCode;

		// Members

		private IContainer components = null;
		private KryptonPanel _kryptonPanel1;
		private ScalingTableLayout _tableLayoutPanel1;
		private FlowLayoutPanel _flowLayoutPanel1;
		private KryptonButton btnOk;
		private KryptonGroup _kryptonGroup1;
		private ScalingTableLayout _tableLayoutPanel2;
		private ScalingTableLayout _tableLayoutPanel3;
		private KryptonLabel _lVersion;
		private PictureBox _pictureBox1;
		private KryptonLabel _lProductName;
		private KryptonLabel _lCopyright;
		private ScalingTableLayout _tableLayoutPanel4;
		private KryptonLabel _lWebsiteLabel;
		private KryptonLinkLabel _lWebsite;
		private KryptonLabel _lEmailLabel;
		private KryptonLinkLabel _lEmail;
		private AutoHeightLabel _lLicense;
		private KryptonGroup _kryptonGroup2;
		private ScalingTableLayout _tableLayoutPanel5;
		private KryptonLabel _lLicenseInfo;
		private KryptonLabel _lLicenseInfo1;
		private ContextMenuStrip _menuLicense;
		private ToolStripMenuItem _miEnterCode;
		private ToolStripMenuItem _miDeactivate;
		private Panel _pInfo;
		private Panel _pLicense;
		private Panel _pLicenseDetails;

		public AboutForm(IAppLicenseManager licenseManager)
		{
			InitializeComponent();

			// Must come after InitializeComponent, because the setter calls UpdateLicenseInfo,
			// which writes to the license labels.
			this.LicenseManager = licenseManager;

			Initialize();
		}

		// Events

		public event EventHandler EnterLicenseCodeClick
		{
			add { this.enterLicenseCode += value; }
			remove { this.enterLicenseCode -= value; }
		}

		// Properties

		public IAppLicenseManager LicenseManager
		{
			get
			{
				return this.licenseManager;
			}
			set
			{
				// Assigning the same instance returns at once, skipping re-subscription and the
				// label refresh.
				if (ReferenceEquals(value, this.licenseManager)) return;
				// Detaching from the old manager stops it from updating this form and from holding
				// a reference to it through the event.
				if (this.licenseManager != null)
					this.licenseManager.IsActivatedChanged -= OnIsActivatedChanged;

				this.licenseManager = value;

				if (this.licenseManager != null)
					this.licenseManager.IsActivatedChanged += OnIsActivatedChanged;

				UpdateLicenseInfo();
			}
		}

		// Inherited methods

		protected override void InitImageResources(
			float scaleFactor)
		{
			if (_pictureBox1 != null)
			{
				// The previous logo is disposed only after the new one is set, so the PictureBox
				// never shows a disposed image; on the first call it is null.
				Image oldImage = _pictureBox1.Image;
				_pictureBox1.Image = Resources.Resources.GetIconAppLogoLarge(scaleFactor);
				if (oldImage != null) oldImage.Dispose();
			}

			base.InitImageResources(scaleFactor);
		}

		// Methods

		protected void OnEnterLicenseCodeClick()
		{
			// The null check covers the case where no handler is attached.
			if (this.enterLicenseCode != null)
				this.enterLicenseCode(this, EventArgs.Empty);
		}

		/// <summary>
		/// Builds the license details line from quantity, type and validity parts, in that order of
		/// format arguments.
		/// </summary>
		private static string FormatLicenseLabel(
			IAppLicenseDetails license)
		{
			string quantityStr;
			string typeStr;
			string validityStr;

			switch (license.Quantity)
			{
				case 0:			// Enterprise license
					quantityStr = Strings.LicenseDetailsQuantityEnterprise;
					break;
				case 255:		// Multi-User license
					quantityStr = Strings.LicenseDetailsQuantityMultiUser;
					break;
				// Any other count is formatted into the default text, e.g. Quantity 5 gives that
				// text with 5.
				default:
					quantityStr = string.Format(
						Strings.LicenseDetailsQuantityDefault, license.Quantity);
					break;
			}

			switch (license.LicenseType)
			{
				case LicenseType.Review:
					typeStr = Strings.LicenseDetailsTypeReview;
					break;
				case LicenseType.Free:
					typeStr = Strings.LicenseDetailsTypeFree;
					break;
				// License types other than Review and Free add an empty type part.
				default:
					typeStr = string.Empty;
					break;
			}

			// Durations of 0x7F (127) or more use the version text, naming this version or all
			// future versions by license.Version; 1 uses the one-day text, and e.g. 30 uses the
			// days text with 30.
			if (license.Duration >= 0x7F)
				validityStr = string.Format(Strings.LicenseDetailsValidityVersion,
					license.Version == LicensedVersion.ThisVersion ? "this version" : "all future versions");
			else if (license.Duration == 1)
				validityStr = Strings.LicenseDetailsValidityOneDay;
			else
				validityStr = string.Format(Strings.LicenseDetailsValidityDays, license.Duration);

			return string.Format(Strings.LicenseDetails, quantityStr, typeStr, validityStr);
		}

		/// <summary>
		/// Replaces the designer placeholder texts, so it must run after InitializeComponent.
		/// </summary>
		private void Initialize()
		{
			this.Text = string.Format(Strings.AboutDialogTitle, Consts.AppName);

			_lVersion.Text = string.Format(Strings.AppVersion, Consts.AppVersion);
			_lProductName.Text = Consts.AppName;
			_lCopyright.Text = string.Format(Strings.AppCopyright,
				"Example Software", "2010-2015");

			_lWebsiteLabel.Text = string.Format(Strings.AboutWebsiteLabel, Consts.AppName);
			_lWebsite.Text = "www.product.example";
			_lEmailLabel.Text = Strings.AboutEmailLabel;
			_lEmail.Text = "contact@product.example";

			_lLicense.Text = Strings.AboutLegalNotice;

			btnOk.Text = Strings.OkButton;

			UpdateLicenseInfo();
		}

		private void UpdateLicenseInfo()
		{
			// With no manager both labels are cleared; when not activated they show trial text,
			// otherwise the license name and formatted details.
			if (licenseManager != null)
				if (!licenseManager.IsActivated)
				{
					_lLicenseInfo.Text = Strings.LicenseTrial;
					_lLicenseInfo1.Text = Strings.LicenseTrialCallToAction;
				}
				else
				{
					_lLicenseInfo.Text = licenseManager.LicenseDetails.LicenseName;
					_lLicenseInfo1.Text = FormatLicenseLabel(licenseManager.LicenseDetails);
				}
			else
			{
				_lLicenseInfo.Text = _lLicenseInfo1.Text = string.Empty;
			}
		}

		/// <summary>
		/// Attached by the LicenseManager setter.
		/// </summary>
		private void OnIsActivatedChanged(object sender, EventArgs args)
		{
			UpdateLicenseInfo();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this._tableLayoutPanel1 = new ScalingTableLayout();
			this._kryptonGroup1 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
			this._tableLayoutPanel2 = new ScalingTableLayout();
			this._tableLayoutPanel3 = new ScalingTableLayout();
			this._lVersion = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._pictureBox1 = new System.Windows.Forms.PictureBox();
			this._lProductName = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._lCopyright = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._tableLayoutPanel4 = new ScalingTableLayout();
			this._lWebsiteLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._lWebsite = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
			this._lEmailLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._lEmail = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
			this._pInfo = new System.Windows.Forms.Panel();
			this._lLicense = new AutoHeightLabel();
			this._kryptonGroup2 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
			this._tableLayoutPanel5 = new ScalingTableLayout();
			this._pLicense = new System.Windows.Forms.Panel();
			this._menuLicense = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._miEnterCode = new System.Windows.Forms.ToolStripMenuItem();
			this._miDeactivate = new System.Windows.Forms.ToolStripMenuItem();
			this._lLicenseInfo = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._pLicenseDetails = new System.Windows.Forms.Panel();
			this._lLicenseInfo1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnOk = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			((System.ComponentModel.ISupportInitialize)(this._kryptonPanel1)).BeginInit();
			this._kryptonPanel1.SuspendLayout();
			this._tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup1.Panel)).BeginInit();
			this._kryptonGroup1.Panel.SuspendLayout();
			this._kryptonGroup1.SuspendLayout();
			this._tableLayoutPanel2.SuspendLayout();
			this._tableLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox1)).BeginInit();
			this._tableLayoutPanel4.SuspendLayout();
			this._pInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup2.Panel)).BeginInit();
			this._kryptonGroup2.Panel.SuspendLayout();
			this._kryptonGroup2.SuspendLayout();
			this._tableLayoutPanel5.SuspendLayout();
			this._menuLicense.SuspendLayout();
			this._pLicense.SuspendLayout();
			this._pLicenseDetails.SuspendLayout();
			this._flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _kryptonPanel1
			// 
			this._kryptonPanel1.AutoSize = true;
			this._kryptonPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._kryptonPanel1.Controls.Add(this._tableLayoutPanel1);
			this._kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this._kryptonPanel1.FontSizeScaleFactor = 1F;
			this._kryptonPanel1.Location = new System.Drawing.Point(0, 0);
			this._kryptonPanel1.Name = "_kryptonPanel1";
			this._kryptonPanel1.Size = new System.Drawing.Size(444, 328);
			this._kryptonPanel1.TabIndex = 0;
			// 
			// _tableLayoutPanel1
			// 
			this._tableLayoutPanel1.AutoSize = true;
			this._tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel1.ColumnCount = 1;
			this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel1.Controls.Add(this._kryptonGroup1, 0, 0);
			this._tableLayoutPanel1.Controls.Add(this._flowLayoutPanel1, 0, 1);
			this._tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this._tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
			this._tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(9);
			this._tableLayoutPanel1.RowCount = 2;
			this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel1.Size = new System.Drawing.Size(444, 328);
			this._tableLayoutPanel1.TabIndex = 1;
			// 
			// _kryptonGroup1
			// 
			this._kryptonGroup1.AutoSize = true;
			this._kryptonGroup1.Dock = System.Windows.Forms.DockStyle.Top;
			this._kryptonGroup1.FontSizeScaleFactor = 1F;
			this._kryptonGroup1.Location = new System.Drawing.Point(12, 12);
			this._kryptonGroup1.Name = "_kryptonGroup1";
			// 
			// _kryptonGroup1.Panel
			// 
			this._kryptonGroup1.Panel.Controls.Add(this._tableLayoutPanel2);
			this._kryptonGroup1.Panel.FontSizeScaleFactor = 1F;
			this._kryptonGroup1.Size = new System.Drawing.Size(420, 268);
			this._kryptonGroup1.TabIndex = 2;
			// 
			// _tableLayoutPanel2
			// 
			this._tableLayoutPanel2.AutoSize = true;
			this._tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel2.ColumnCount = 1;
			this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel2.Controls.Add(this._tableLayoutPanel3, 0, 0);
			this._tableLayoutPanel2.Controls.Add(this._lCopyright, 0, 1);
			this._tableLayoutPanel2.Controls.Add(this._tableLayoutPanel4, 0, 2);
			this._tableLayoutPanel2.Controls.Add(this._pInfo, 0, 3);
			this._tableLayoutPanel2.Controls.Add(this._kryptonGroup2, 0, 4);
			this._tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
			this._tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel2.Name = "_tableLayoutPanel2";
			this._tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(9);
			this._tableLayoutPanel2.RowCount = 5;
			this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel2.Size = new System.Drawing.Size(418, 266);
			this._tableLayoutPanel2.TabIndex = 3;
			// 
			// _tableLayoutPanel3
			// 
			this._tableLayoutPanel3.AutoSize = true;
			this._tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel3.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel3.ColumnCount = 2;
			this._tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel3.Controls.Add(this._lVersion, 1, 1);
			this._tableLayoutPanel3.Controls.Add(this._pictureBox1, 0, 0);
			this._tableLayoutPanel3.Controls.Add(this._lProductName, 1, 0);
			this._tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
			this._tableLayoutPanel3.Location = new System.Drawing.Point(12, 12);
			this._tableLayoutPanel3.Name = "_tableLayoutPanel3";
			this._tableLayoutPanel3.RowCount = 2;
			this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel3.Size = new System.Drawing.Size(394, 43);
			this._tableLayoutPanel3.TabIndex = 4;
			// 
			// _lVersion
			// 
			this._lVersion.FontSizeScaleFactor = 1F;
			this._lVersion.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ToolTip;
			this._lVersion.Location = new System.Drawing.Point(38, 25);
			this._lVersion.Margin = new System.Windows.Forms.Padding(0);
			this._lVersion.Name = "_lVersion";
			this._lVersion.Size = new System.Drawing.Size(80, 18);
			this._lVersion.StateCommon.Padding = new System.Windows.Forms.Padding(0);
			this._lVersion.TabIndex = 6;
			this._lVersion.Values.Text = "Software version";
			// 
			// _pictureBox1
			// 
			this._pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this._pictureBox1.Location = new System.Drawing.Point(0, 0);
			this._pictureBox1.Margin = new System.Windows.Forms.Padding(0, 0, 6, 3);
			this._pictureBox1.Name = "_pictureBox1";
			this._tableLayoutPanel3.SetRowSpan(this._pictureBox1, 2);
			this._pictureBox1.Size = new System.Drawing.Size(32, 32);
			this._pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this._pictureBox1.TabIndex = 0;
			this._pictureBox1.TabStop = false;
			// 
			// _lProductName
			// 
			this._lProductName.FontSizeScaleFactor = 1F;
			this._lProductName.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitleControl;
			this._lProductName.Location = new System.Drawing.Point(38, 0);
			this._lProductName.Margin = new System.Windows.Forms.Padding(0);
			this._lProductName.Name = "_lProductName";
			this._lProductName.Size = new System.Drawing.Size(130, 25);
			this._lProductName.StateCommon.Padding = new System.Windows.Forms.Padding(-2, -2, 0, 0);
			this._lProductName.TabIndex = 5;
			this._lProductName.Values.Text = "ShapeChef";
			// 
			// _lCopyright
			// 
			this._lCopyright.Dock = System.Windows.Forms.DockStyle.Top;
			this._lCopyright.FontSizeScaleFactor = 1F;
			this._lCopyright.Location = new System.Drawing.Point(9, 64);
			this._lCopyright.Margin = new System.Windows.Forms.Padding(0, 6, 0, 9);
			this._lCopyright.Name = "_lCopyright";
			this._lCopyright.Size = new System.Drawing.Size(400, 20);
			this._lCopyright.TabIndex = 7;
			this._lCopyright.Values.Text = "(C) Copyright";
			// 
			// _tableLayoutPanel4
			// 
			this._tableLayoutPanel4.AutoSize = true;
			this._tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel4.ColumnCount = 2;
			this._tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel4.Controls.Add(this._lWebsiteLabel, 0, 0);
			this._tableLayoutPanel4.Controls.Add(this._lWebsite, 1, 0);
			this._tableLayoutPanel4.Controls.Add(this._lEmailLabel, 0, 1);
			this._tableLayoutPanel4.Controls.Add(this._lEmail, 1, 1);
			this._tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Top;
			this._tableLayoutPanel4.Location = new System.Drawing.Point(9, 93);
			this._tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
			this._tableLayoutPanel4.Name = "_tableLayoutPanel4";
			this._tableLayoutPanel4.RowCount = 2;
			this._tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel4.Size = new System.Drawing.Size(400, 46);
			this._tableLayoutPanel4.TabIndex = 8;
			// 
			// _lWebsiteLabel
			// 
			this._lWebsiteLabel.FontSizeScaleFactor = 1F;
			this._lWebsiteLabel.Location = new System.Drawing.Point(0, 3);
			this._lWebsiteLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this._lWebsiteLabel.Name = "_lWebsiteLabel";
			this._lWebsiteLabel.Size = new System.Drawing.Size(139, 20);
			this._lWebsiteLabel.TabIndex = 9;
			this._lWebsiteLabel.Values.Text = "Home website:";
			// 
			// _lWebsite
			// 
			this._lWebsite.FontSizeScaleFactor = 1F;
			this._lWebsite.Location = new System.Drawing.Point(139, 3);
			this._lWebsite.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this._lWebsite.Name = "_lWebsite";
			this._lWebsite.Size = new System.Drawing.Size(189, 20);
			this._lWebsite.TabIndex = 10;
			this._lWebsite.Values.Text = "http://www.product.example";
			// 
			// _lEmailLabel
			// 
			this._lEmailLabel.FontSizeScaleFactor = 1F;
			this._lEmailLabel.Location = new System.Drawing.Point(0, 23);
			this._lEmailLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this._lEmailLabel.Name = "_lEmailLabel";
			this._lEmailLabel.Size = new System.Drawing.Size(90, 20);
			this._lEmailLabel.TabIndex = 11;
			this._lEmailLabel.Values.Text = "Contact:";
			// 
			// _lEmail
			// 
			this._lEmail.FontSizeScaleFactor = 1F;
			this._lEmail.Location = new System.Drawing.Point(139, 23);
			this._lEmail.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this._lEmail.Name = "_lEmail";
			this._lEmail.Size = new System.Drawing.Size(169, 20);
			this._lEmail.TabIndex = 12;
			this._lEmail.Values.Text = "contact@product.example";
			// 
			// _pInfo
			// 
			this._pInfo.AutoSize = true;
			this._pInfo.Controls.Add(this._lLicense);
			this._pInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this._pInfo.Location = new System.Drawing.Point(12, 148);
			this._pInfo.Margin = new System.Windows.Forms.Padding(3, 9, 3, 9);
			this._pInfo.Name = "_pInfo";
			this._pInfo.Size = new System.Drawing.Size(394, 45);
			this._pInfo.TabIndex = 12;
			// 
			// _lLicense
			// 
			this._lLicense.Dock = System.Windows.Forms.DockStyle.Top;
			this._lLicense.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._lLicense.FontSizeScaleFactor = 1F;
			this._lLicense.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
			this._lLicense.Location = new System.Drawing.Point(0, 0);
			this._lLicense.Margin = new System.Windows.Forms.Padding(0);
			this._lLicense.Name = "_lLicense";
			this._lLicense.Size = new System.Drawing.Size(394, 45);
			this._lLicense.Text = @"This computer program represents the confidential asset of ShapeChef and is protected by copyright laws and international copyright laws and international treaties. Unauthorized reproduction or distribution of this program, or any portion of it, may result in severe civil and criminal penalties, and will be prosecuted to the maximum extent possible under law.";
			// 
			// _kryptonGroup2
			// 
			this._kryptonGroup2.AutoSize = true;
			this._kryptonGroup2.Dock = System.Windows.Forms.DockStyle.Top;
			this._kryptonGroup2.FontSizeScaleFactor = 1F;
			this._kryptonGroup2.Location = new System.Drawing.Point(12, 205);
			this._kryptonGroup2.Name = "_kryptonGroup2";
			// 
			// _kryptonGroup2.Panel
			// 
			this._kryptonGroup2.Panel.Controls.Add(this._tableLayoutPanel5);
			this._kryptonGroup2.Panel.FontSizeScaleFactor = 1F;
			this._kryptonGroup2.Size = new System.Drawing.Size(394, 49);
			this._kryptonGroup2.TabIndex = 14;
			// 
			// _tableLayoutPanel5
			// 
			this._tableLayoutPanel5.AutoSize = true;
			this._tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel5.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel5.ColumnCount = 1;
			this._tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel5.ContextMenuStrip = this._menuLicense;
			this._tableLayoutPanel5.Controls.Add(this._pLicense, 0, 0);
			this._tableLayoutPanel5.Controls.Add(this._pLicenseDetails, 0, 1);
			this._tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Top;
			this._tableLayoutPanel5.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel5.Name = "_tableLayoutPanel5";
			this._tableLayoutPanel5.RowCount = 2;
			this._tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel5.Size = new System.Drawing.Size(392, 47);
			this._tableLayoutPanel5.TabIndex = 15;
			// 
			// _pLicense
			// 
			this._pLicense.AutoSize = true;
			this._pLicense.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._pLicense.BackColor = System.Drawing.Color.Transparent;
			this._pLicense.Controls.Add(this._lLicenseInfo);
			this._pLicense.Dock = System.Windows.Forms.DockStyle.Top;
			this._pLicense.Location = new System.Drawing.Point(6, 5);
			this._pLicense.Margin = new System.Windows.Forms.Padding(6, 5, 6, 1);
			this._pLicense.Name = "_pLicense";
			this._pLicense.Size = new System.Drawing.Size(380, 18);
			this._pLicense.TabIndex = 15;
			// 
			// _menuLicense
			// 
			this._menuLicense.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._miEnterCode,
            this._miDeactivate});
			this._menuLicense.Name = "_menuLicense";
			this._menuLicense.Size = new System.Drawing.Size(183, 48);
			this._menuLicense.Opening += new System.ComponentModel.CancelEventHandler(this._menuLicense_Opening);
			// 
			// _miEnterCode
			// 
			this._miEnterCode.Name = "_miEnterCode";
			this._miEnterCode.Size = new System.Drawing.Size(182, 22);
			this._miEnterCode.Text = "I have activation code";
			this._miEnterCode.Click += delegate(object sender, EventArgs args)
			{
				OnEnterLicenseCodeClick();
			};
			// 
			// _miDeactivate
			// 
			this._miDeactivate.Name = "_miDeactivate";
			this._miDeactivate.Size = new System.Drawing.Size(182, 22);
			this._miDeactivate.Text = "Remove license data";
			this._miDeactivate.Click += delegate(object sender, EventArgs args)
			{
				licenseManager.Deactivate();
				Dialogs.ShowInfoMessageBox(Strings.LicenseDataRemoved);
			};
			// 
			// _lLicenseInfo
			// 
			this._lLicenseInfo.ContextMenuStrip = this._menuLicense;
			this._lLicenseInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this._lLicenseInfo.FontSizeScaleFactor = 1F;
			this._lLicenseInfo.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.SuperTip;
			this._lLicenseInfo.Location = new System.Drawing.Point(0, 0);
			this._lLicenseInfo.Margin = new System.Windows.Forms.Padding(0);
			this._lLicenseInfo.Name = "_lLicenseInfo";
			this._lLicenseInfo.Size = new System.Drawing.Size(380, 18);
			this._lLicenseInfo.StateCommon.Padding = new System.Windows.Forms.Padding(0);
			this._lLicenseInfo.TabIndex = 16;
			this._lLicenseInfo.Values.Text = "License status";
			// 
			// _pLicenseDetails
			// 
			this._pLicenseDetails.AutoSize = true;
			this._pLicenseDetails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._pLicenseDetails.BackColor = System.Drawing.Color.Transparent;
			this._pLicenseDetails.Controls.Add(this._lLicenseInfo1);
			this._pLicenseDetails.Dock = System.Windows.Forms.DockStyle.Top;
			this._pLicenseDetails.Location = new System.Drawing.Point(6, 24);
			this._pLicenseDetails.Margin = new System.Windows.Forms.Padding(6, 0, 6, 5);
			this._pLicenseDetails.Name = "_pLicenseDetails";
			this._pLicenseDetails.Size = new System.Drawing.Size(380, 18);
			this._pLicenseDetails.TabIndex = 15;
			// 
			// _lLicenseInfo1
			// 
			this._lLicenseInfo1.Dock = System.Windows.Forms.DockStyle.Top;
			this._lLicenseInfo1.FontSizeScaleFactor = 1F;
			this._lLicenseInfo1.Location = new System.Drawing.Point(0, 0);
			this._lLicenseInfo1.Margin = new System.Windows.Forms.Padding(0);
			this._lLicenseInfo1.Name = "_lLicenseInfo1";
			this._lLicenseInfo1.Size = new System.Drawing.Size(380, 18);
			this._lLicenseInfo1.StateCommon.Padding = new System.Windows.Forms.Padding(0);
			this._lLicenseInfo1.TabIndex = 17;
			this._lLicenseInfo1.Values.Text = "License description";
			// 
			// _flowLayoutPanel1
			// 
			this._flowLayoutPanel1.AutoSize = true;
			this._flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flowLayoutPanel1.Controls.Add(this.btnOk);
			this._flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this._flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._flowLayoutPanel1.Location = new System.Drawing.Point(12, 286);
			this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
			this._flowLayoutPanel1.Size = new System.Drawing.Size(420, 30);
			this._flowLayoutPanel1.TabIndex = 18;
			this._flowLayoutPanel1.WrapContents = false;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.AutoSize = true;
			this.btnOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FontSizeScaleFactor = 1F;
			this.btnOk.Location = new System.Drawing.Point(352, 3);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(65, 24);
			this.btnOk.StateCommon.Content.Padding = new System.Windows.Forms.Padding(20, -1, 20, -1);
			this.btnOk.TabIndex = 0;
			this.btnOk.Values.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btnOk;
			this.ClientSize = new System.Drawing.Size(444, 361);
			this.Controls.Add(this._kryptonPanel1);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(460, 39);
			this.Name = "AboutForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Правила";
			((System.ComponentModel.ISupportInitialize)(this._kryptonPanel1)).EndInit();
			this._kryptonPanel1.ResumeLayout(false);
			this._kryptonPanel1.PerformLayout();
			this._tableLayoutPanel1.ResumeLayout(false);
			this._tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup1.Panel)).EndInit();
			this._kryptonGroup1.Panel.ResumeLayout(false);
			this._kryptonGroup1.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup1)).EndInit();
			this._kryptonGroup1.ResumeLayout(false);
			this._tableLayoutPanel2.ResumeLayout(false);
			this._tableLayoutPanel2.PerformLayout();
			this._tableLayoutPanel3.ResumeLayout(false);
			this._tableLayoutPanel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox1)).EndInit();
			this._tableLayoutPanel4.ResumeLayout(false);
			this._tableLayoutPanel4.PerformLayout();
			this._pInfo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup2.Panel)).EndInit();
			this._kryptonGroup2.Panel.ResumeLayout(false);
			this._kryptonGroup2.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._kryptonGroup2)).EndInit();
			this._kryptonGroup2.ResumeLayout(false);
			this._tableLayoutPanel5.ResumeLayout(false);
			this._tableLayoutPanel5.PerformLayout();
			this._menuLicense.ResumeLayout(false);
			this._pLicense.ResumeLayout(false);
			this._pLicense.PerformLayout();
			this._pLicenseDetails.ResumeLayout(false);
			this._pLicenseDetails.PerformLayout();
			this._flowLayoutPanel1.ResumeLayout(false);
			this._flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// The components container also disposes the license context menu, which was created with
		/// it.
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

		private void _menuLicense_Opening(object sender, CancelEventArgs e)
		{
			// Cancelling here keeps the menu from opening without a manager, which the deactivate
			// item's click handler relies on.
			if (licenseManager == null)
			{
				e.Cancel = true;
				return;
			}

			// Exactly one item is visible: the enter-code item before activation, the deactivate
			// item after it.
			_miEnterCode.Visible = !licenseManager.IsActivated;
			_miDeactivate.Visible = licenseManager.IsActivated;
		}
	}
}
