using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.UI.Common.Controls;

namespace Lantevex.QuataTor.UI.Licensing
{
    /// <summary>
    /// Tells the user that the trial version limits an action and offers to enter a license code.
    /// </summary>
    public class TrialNoteForm : AutoScalableForm
    {
        private IContainer components;
        private KryptonPanel panelMain;
        private ScalingTableLayout tableLayoutMain;
        private KryptonLabel lblTitle;
        private AutoHeightLabel lblBody;
        private FlowLayoutPanel flowButtons;
        private KryptonButton cmdClose;
        private KryptonButton cmdEnterLicenseCode;

        /// <summary>
        /// Create new instance of dialog
        /// </summary>
        public TrialNoteForm()
        {
            this.InitializeComponent();
            this.cmdEnterLicenseCode.Text = Strings.EnterLicenseCodeButton;
            this.cmdClose.Text = Strings.CloseButton;
        }

        /// <summary>
        /// Occurs when the Enter license code button is clicked; the sender is this form.
        /// </summary>
        public event EventHandler EnterLicenseCodeClick;

        /// <summary>
        /// Gets or sets the title shown above the note.
        /// </summary>
        public string TitleText
        {
            get { return this.lblTitle.Text; }
            set { this.lblTitle.Text = value; }
        }

        /// <summary>
        /// Gets or sets the text of the note.
        /// </summary>
        public string BodyText
        {
            get { return this.lblBody.Text; }
            set { this.lblBody.Text = value; }
        }

        private void cmdEnterLicenseCode_Click(object sender, EventArgs e)
        {
            if (this.EnterLicenseCodeClick != null)
            {
                this.EnterLicenseCodeClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panelMain = new KryptonPanel();
            this.tableLayoutMain = new ScalingTableLayout();
            this.lblTitle = new KryptonLabel();
            this.lblBody = new AutoHeightLabel();
            this.flowButtons = new FlowLayoutPanel();
            this.cmdClose = new KryptonButton();
            this.cmdEnterLicenseCode = new KryptonButton();
            ((ISupportInitialize)(this.panelMain)).BeginInit();
            this.panelMain.SuspendLayout();
            this.tableLayoutMain.SuspendLayout();
            this.flowButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.AutoSize = true;
            this.panelMain.Controls.Add(this.tableLayoutMain);
            this.panelMain.Dock = DockStyle.Top;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Padding = new Padding(9);
            this.panelMain.Size = new Size(384, 120);
            this.panelMain.TabIndex = 0;
            // 
            // tableLayoutMain
            // 
            this.tableLayoutMain.AutoSize = true;
            this.tableLayoutMain.BackColor = Color.Transparent;
            this.tableLayoutMain.ColumnCount = 1;
            this.tableLayoutMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutMain.Controls.Add(this.lblTitle, 0, 0);
            this.tableLayoutMain.Controls.Add(this.lblBody, 0, 1);
            this.tableLayoutMain.Controls.Add(this.flowButtons, 0, 2);
            this.tableLayoutMain.Dock = DockStyle.Top;
            this.tableLayoutMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutMain.Location = new Point(9, 9);
            this.tableLayoutMain.Name = "tableLayoutMain";
            this.tableLayoutMain.RowCount = 3;
            this.tableLayoutMain.RowStyles.Add(new RowStyle());
            this.tableLayoutMain.RowStyles.Add(new RowStyle());
            this.tableLayoutMain.RowStyles.Add(new RowStyle());
            this.tableLayoutMain.Size = new Size(366, 102);
            this.tableLayoutMain.TabIndex = 1;
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.LabelStyle = LabelStyle.TitleControl;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(360, 28);
            this.lblTitle.TabIndex = 2;
            // 
            // lblBody
            // 
            this.lblBody.Dock = DockStyle.Top;
            this.lblBody.Margin = new Padding(3, 6, 3, 6);
            this.lblBody.Name = "lblBody";
            this.lblBody.Size = new Size(360, 36);
            // 
            // flowButtons
            // 
            this.flowButtons.AutoSize = true;
            this.flowButtons.BackColor = Color.Transparent;
            this.flowButtons.Controls.Add(this.cmdClose);
            this.flowButtons.Controls.Add(this.cmdEnterLicenseCode);
            this.flowButtons.Dock = DockStyle.Top;
            this.flowButtons.FlowDirection = FlowDirection.RightToLeft;
            this.flowButtons.Name = "flowButtons";
            this.flowButtons.Size = new Size(360, 30);
            this.flowButtons.TabIndex = 50;
            this.flowButtons.WrapContents = false;
            // 
            // cmdClose
            // 
            this.cmdClose.AutoSize = true;
            this.cmdClose.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cmdClose.DialogResult = DialogResult.Cancel;
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this.cmdClose.TabIndex = 52;
            this.cmdClose.Values.Text = "Close";
            // 
            // cmdEnterLicenseCode
            // 
            this.cmdEnterLicenseCode.AutoSize = true;
            this.cmdEnterLicenseCode.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cmdEnterLicenseCode.Name = "cmdEnterLicenseCode";
            this.cmdEnterLicenseCode.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this.cmdEnterLicenseCode.TabIndex = 51;
            this.cmdEnterLicenseCode.Values.Text = "Enter license code...";
            this.cmdEnterLicenseCode.Click += new EventHandler(this.cmdEnterLicenseCode_Click);
            // 
            // TrialNoteForm
            // 
            this.AcceptButton = this.cmdEnterLicenseCode;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cmdClose;
            this.ClientSize = new Size(384, 132);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 39);
            this.Name = "TrialNoteForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            ((ISupportInitialize)(this.panelMain)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.tableLayoutMain.ResumeLayout(false);
            this.tableLayoutMain.PerformLayout();
            this.flowButtons.ResumeLayout(false);
            this.flowButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
