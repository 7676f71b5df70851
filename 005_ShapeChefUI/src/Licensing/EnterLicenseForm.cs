/*
 * A modal dialog collects a license name and activation code and, on Activate, passes them to
 * subscribers of LicenseDataValidating inside a new event-args object. Subscribers write the
 * verdict back into that object as IsValid, IsExpired and LicenseDetails. The form reads the
 * verdict to show one message, then either closes with OK or stays open. When the details report
 * an old license that can be upgraded, the hidden upgrade button appears, and clicking it raises
 * UpgradeButtonClicked with the current text.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Model.Licensing;
using Lantevex.QuataTor.UI.Common.Utilities;

namespace Lantevex.QuataTor.UI.Licensing
{
    public class EnterLicenseForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private KryptonPanel pnlBase;
        private ScalingTableLayout lblMain;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private ScalingTableLayout dataPanel;
        private KryptonButton btnActivate;
        private KryptonButton btnCancel;
        private KryptonButton btnUpgrade;
        private KryptonLabel lblCode;
        private KryptonLabel lblName;
        private KryptonTextBox txtName;
        private KryptonTextBox txtCode;
        private AutoHeightLabel header;
        private ComponentFactory.Krypton.Toolkit.KryptonGroup headerGroup1;

        /// <summary>
        /// InitializeLabels must follow InitializeComponent because it writes to controls that
        /// InitializeComponent creates; in the other order those fields are still null.
        /// </summary>
        public EnterLicenseForm()
        {
            InitializeComponent();
            InitializeLabels();
        }

        /// <summary>
        /// With no handler attached, IsValid stays false and the details stay null, so every
        /// activation attempt ends in the invalid-code message.
        /// </summary>
        public event EventHandler<LicenseDataValidatingEventArgs> LicenseDataValidating;

        /// <summary>
        /// Raised only by the upgrade button, which stays hidden until validation reports an old,
        /// upgradable license; nothing is read back from the args.
        /// </summary>
        public event EventHandler<LicenseDataValidatingEventArgs> UpgradeButtonClicked;

        protected void OnLicenseDataValidating(LicenseDataValidatingEventArgs e)
        {
            if (LicenseDataValidating != null)
            {
                LicenseDataValidating(this, e);
            }
        }

        private void InitializeLabels()
        {
            Text = QuataTor.Common.Localization.Strings.EnterLicenseDialogTitle;
            header.Text = QuataTor.Common.Localization.Strings.EnterLicenseLabel;
            lblName.Text = QuataTor.Common.Localization.Strings.EnterLicenseNameLabel;
            lblCode.Text = QuataTor.Common.Localization.Strings.EnterLicenseCodeLabel;
            btnActivate.Text = QuataTor.Common.Localization.Strings.EnterLicenseActivateButton;
            btnCancel.Text = QuataTor.Common.Localization.Strings.CancelButton;
            btnUpgrade.Text = QuataTor.Common.Localization.Strings.BuyUpgradeButton;
        }

        /// <summary>
        /// Returns true only when a handler set IsValid; otherwise it shows exactly one message,
        /// chosen in the order upgrade offer, old, blacklisted, expired, invalid.
        /// </summary>
        private bool PerformLicenseValidation(string licenseName, string licenseCode)
        {
            var eventArgs
                = new LicenseDataValidatingEventArgs(licenseName, licenseCode);

            Cursor = Cursors.WaitCursor;
            System.Threading.Thread.Sleep(250);

            // The finally restores the cursor even if a handler throws; the exception still
            // reaches btnActivate_Click.
            try
            {
                OnLicenseDataValidating(eventArgs);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            if (eventArgs.IsValid)
            {
                Dialogs.ShowInfoMessageBox(QuataTor.Common.Localization.Strings.FullVersionActivated);
                return true;
            }
            IAppLicenseDetails details = eventArgs.LicenseDetails;
            // Upgrade takes precedence, so details that are old, upgradable and also blacklisted
            // show only the upgrade offer, and the button then remains visible.
            if (details != null && details.IsOld && details.CanUpgrade)
            {
                btnUpgrade.Visible = true;
                Dialogs.ShowInfoMessageBox(this, QuataTor.Common.Localization.Strings.LicenseCodeUpgradeOffer);
            }
            else if (details != null && details.IsOld)
            {
                Dialogs.ShowErrorMessageBox(QuataTor.Common.Localization.Strings.LicenseCodeOld, string.Empty);
            }
            else if (details != null && details.IsBlacklisted)
            {
                Dialogs.ShowErrorMessageBox(QuataTor.Common.Localization.Strings.LicenseCodeBlacklisted, string.Empty);
            }
            else if (eventArgs.IsExpired || (details != null && details.IsExpired))
            {
                Dialogs.ShowErrorMessageBox(QuataTor.Common.Localization.Strings.LicenseCodeExpired, string.Empty);
            }
            else
            {
                Dialogs.ShowErrorMessageBox(QuataTor.Common.Localization.Strings.LicenseCodeInvalid, string.Empty);
            }
            return false;
        }

        /// <summary>
        /// Activate is the AcceptButton, so Enter also lands here; setting DialogResult closes the
        /// modal dialog, while a failure keeps it open and returns focus to the name box for a
        /// retry.
        /// </summary>
        private void btnActivate_Click(object sender, EventArgs e)
        {
            if (PerformLicenseValidation(txtName.Text, txtCode.Text))
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                txtName.Focus();
            }
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            if (UpgradeButtonClicked != null)
            {
                UpgradeButtonClicked(this, new LicenseDataValidatingEventArgs(txtName.Text, txtCode.Text));
            }
        }

        // At least MinimumSize: Mono's AutoSize layout skips that clamp.
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height), specified);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The flow panel runs right to left, so Cancel, added first, sits rightmost and Upgrade
        /// leftmost. Cancel is the CancelButton with DialogResult.Cancel, so Escape closes the
        /// dialog without validation.
        /// </summary>
        private void InitializeComponent()
        {
            pnlBase = new KryptonPanel();
            lblMain = new ScalingTableLayout();
            headerGroup1 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
            dataPanel = new ScalingTableLayout();
            txtCode = new KryptonTextBox();
            lblCode = new KryptonLabel();
            txtName = new KryptonTextBox();
            lblName = new KryptonLabel();
            header = new AutoHeightLabel();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            btnCancel = new KryptonButton();
            btnActivate = new KryptonButton();
            btnUpgrade = new KryptonButton();
            ((System.ComponentModel.ISupportInitialize)(pnlBase)).BeginInit();
            pnlBase.SuspendLayout();
            lblMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(headerGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(headerGroup1.Panel)).BeginInit();
            headerGroup1.Panel.SuspendLayout();
            headerGroup1.SuspendLayout();
            dataPanel.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // pnlBase
            // 
            pnlBase.AutoSize = true;
            pnlBase.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlBase.Controls.Add(lblMain);
            pnlBase.Dock = DockStyle.Top;
            pnlBase.Location = new System.Drawing.Point(0, 0);
            pnlBase.Name = "pnlBase";
            pnlBase.Size = new System.Drawing.Size(424, 162);
            pnlBase.TabIndex = 0;
            // 
            // lblMain
            // 
            lblMain.AutoSize = true;
            lblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            lblMain.BackColor = System.Drawing.Color.Transparent;
            lblMain.ColumnCount = 1;
            lblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            lblMain.Controls.Add(headerGroup1, 0, 0);
            lblMain.Controls.Add(flowLayoutPanel1, 0, 1);
            lblMain.Dock = DockStyle.Top;
            lblMain.Location = new System.Drawing.Point(0, 0);
            lblMain.Name = "lblMain";
            lblMain.Padding = new System.Windows.Forms.Padding(9);
            lblMain.RowCount = 2;
            lblMain.RowStyles.Add(new RowStyle());
            lblMain.RowStyles.Add(new RowStyle());
            lblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            lblMain.Size = new System.Drawing.Size(424, 162);
            lblMain.TabIndex = 1;
            // 
            // headerGroup1
            // 
            headerGroup1.AutoSize = true;
            headerGroup1.Dock = DockStyle.Top;
            headerGroup1.Location = new System.Drawing.Point(12, 12);
            headerGroup1.Name = "headerGroup1";
            // 
            // headerGroup1.Panel
            // 
            headerGroup1.Panel.Controls.Add(dataPanel);
            headerGroup1.Size = new System.Drawing.Size(400, 102);
            headerGroup1.TabIndex = 2;
            // 
            // dataPanel
            // 
            dataPanel.AutoSize = true;
            dataPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            dataPanel.BackColor = System.Drawing.Color.Transparent;
            dataPanel.ColumnCount = 2;
            dataPanel.ColumnStyles.Add(new ColumnStyle());
            dataPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            dataPanel.Controls.Add(txtCode, 1, 2);
            dataPanel.Controls.Add(lblCode, 0, 2);
            dataPanel.Controls.Add(txtName, 1, 1);
            dataPanel.Controls.Add(lblName, 0, 1);
            dataPanel.Controls.Add(header, 0, 0);
            dataPanel.Dock = DockStyle.Top;
            dataPanel.Location = new System.Drawing.Point(0, 0);
            dataPanel.Name = "dataPanel";
            dataPanel.Padding = new System.Windows.Forms.Padding(6);
            dataPanel.RowCount = 3;
            dataPanel.RowStyles.Add(new RowStyle());
            dataPanel.RowStyles.Add(new RowStyle());
            dataPanel.RowStyles.Add(new RowStyle());
            dataPanel.Size = new System.Drawing.Size(398, 100);
            dataPanel.TabIndex = 3;
            // 
            // txtCode
            // 
            txtCode.Location = new System.Drawing.Point(98, 71);
            txtCode.Name = "txtCode";
            txtCode.Size = new System.Drawing.Size(220, 20);
            txtCode.TabIndex = 8;
            // 
            // lblCode
            // 
            lblCode.Location = new System.Drawing.Point(9, 71);
            lblCode.Name = "lblCode";
            lblCode.Size = new System.Drawing.Size(83, 20);
            lblCode.TabIndex = 7;
            lblCode.Values.Text = "&Activation code:";
            // 
            // txtName
            // 
            txtName.Dock = DockStyle.Top;
            txtName.Location = new System.Drawing.Point(98, 45);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(291, 20);
            txtName.TabIndex = 6;
            // 
            // lblName
            // 
            lblName.Location = new System.Drawing.Point(9, 45);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(46, 20);
            lblName.TabIndex = 5;
            lblName.Values.Text = "Name:";
            // 
            // header
            // 
            dataPanel.SetColumnSpan(header, 2);
            header.Dock = DockStyle.Top;
            header.Font = new System.Drawing.Font("Arial", 9F);
            header.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
            header.Location = new System.Drawing.Point(9, 6);
            header.Name = "header";
            header.Padding = new System.Windows.Forms.Padding(3);
            header.Size = new System.Drawing.Size(380, 36);
            header.Text = "Please enter a password ...";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(btnCancel);
            flowLayoutPanel1.Controls.Add(btnActivate);
            flowLayoutPanel1.Controls.Add(btnUpgrade);
            flowLayoutPanel1.Dock = DockStyle.Top;
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(12, 120);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(400, 30);
            flowLayoutPanel1.TabIndex = 9;
            flowLayoutPanel1.WrapContents = false;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.AutoSize = true;
            btnCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(340, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(57, 24);
            btnCancel.StateCommon.Content.Padding = new System.Windows.Forms.Padding(6, -1, 6, -1);
            btnCancel.TabIndex = 11;
            btnCancel.Values.Text = "Cancel";
            // 
            // btnActivate
            // 
            btnActivate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnActivate.AutoSize = true;
            btnActivate.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnActivate.Location = new System.Drawing.Point(270, 3);
            btnActivate.Name = "btnActivate";
            btnActivate.Size = new System.Drawing.Size(64, 24);
            btnActivate.StateCommon.Content.Padding = new System.Windows.Forms.Padding(6, -1, 6, -1);
            btnActivate.TabIndex = 10;
            btnActivate.Values.Text = "Activate";
            btnActivate.Click += btnActivate_Click;
            // 
            // btnUpgrade
            // 
            btnUpgrade.AutoSize = true;
            btnUpgrade.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnUpgrade.Name = "btnUpgrade";
            btnUpgrade.StateCommon.Content.Padding = new System.Windows.Forms.Padding(6, -1, 6, -1);
            btnUpgrade.TabIndex = 12;
            btnUpgrade.Values.Text = "Buy Upgrade";
            btnUpgrade.Visible = false;
            btnUpgrade.Click += btnUpgrade_Click;
            // 
            // EnterLicenseForm
            // 
            base.AcceptButton = btnActivate;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(424, 180);
            Controls.Add(pnlBase);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(440, 39);
            base.Name = "EnterLicenseForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "License Activation";
            ((System.ComponentModel.ISupportInitialize)(pnlBase)).EndInit();
            pnlBase.ResumeLayout(false);
            pnlBase.PerformLayout();
            lblMain.ResumeLayout(false);
            lblMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(headerGroup1.Panel)).EndInit();
            headerGroup1.Panel.ResumeLayout(false);
            headerGroup1.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(headerGroup1)).EndInit();
            headerGroup1.ResumeLayout(false);
            dataPanel.ResumeLayout(false);
            dataPanel.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
