/*
 * Builds a dialog that asks for one base name, with Create and Cancel buttons that close it with
 * DialogResult.OK or DialogResult.Cancel. Enter and Escape trigger those buttons through
 * AcceptButton and CancelButton. The constructor builds the controls, swaps their designer texts
 * for localized strings, lays out the form and focuses the text box. Callers read the trimmed name
 * from BaseName after the dialog closes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.UI.Common.Controls;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms
{
    /// <summary>
    /// Represents a dialog that asks for base name of shapes that are about to be created/pasted
    /// </summary>
    public class AddShapesForm : AutoScalableForm
    {
        private IContainer components;
        private KryptonPanel panelMain;
        private ScalingTableLayout tableLayoutMain;
        private FlowLayoutPanel flowButtons;
        private KryptonButton cmdCancel;
        private KryptonButton cmdCreate;
        private KryptonGroup groupBaseName;
        private ScalingTableLayout tableLayoutBaseName;
        private Panel panelBaseName;
        private KryptonTextBox txtBaseName;
        private KryptonLabel lblBaseName;

        /// <summary>
        /// Create new instance of dialog
        /// </summary>
        public AddShapesForm()
        {
            this.InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the texts that
            // InitializeComponent gave the title, label and buttons.
            LocalizeForm();
            PerformLayout();
            // Focuses the text box so the user can type at once.
            this.txtBaseName.Select();
        }

        #region Properties

        /// <summary>
        /// Gets the base name of the shapes.
        /// </summary>
        /// <value>The base name.</value>
        public string BaseName
        {
            // Trims surrounding whitespace, so input of only spaces yields an empty string.
            get { return this.txtBaseName.Text.Trim(); }
            // Stored untrimmed; setting " Box " later reads back as "Box".
            set { this.txtBaseName.Text = value; }
        }

        #endregion

        /// <summary>
        /// Localizes this instance.
        /// </summary>
        private void LocalizeForm()
        {
            this.Text = Strings.AddShapesDialogTitle;
            this.lblBaseName.Text = Strings.BaseNameLabel;
            this.cmdCreate.Text = Strings.AddShapesButton;
            this.cmdCancel.Text = Strings.CancelButton;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Nothing in this class assigns components, so it can be null here.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Stacks the name group above the button row in one column. The buttons flow right to
        /// left, so Cancel sits rightmost and Create sits to its left.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelMain = new KryptonPanel();
            this.tableLayoutMain = new ScalingTableLayout();
            this.flowButtons = new FlowLayoutPanel();
            this.cmdCancel = new KryptonButton();
            this.cmdCreate = new KryptonButton();
            this.groupBaseName = new KryptonGroup();
            this.tableLayoutBaseName = new PaletteBackgroundControl();
            this.panelBaseName = new Panel();
            this.txtBaseName = new KryptonTextBox();
            this.lblBaseName = new KryptonLabel();
            ((ISupportInitialize)(this.panelMain)).BeginInit();
            this.panelMain.SuspendLayout();
            this.tableLayoutMain.SuspendLayout();
            this.flowButtons.SuspendLayout();
            ((ISupportInitialize)(this.groupBaseName)).BeginInit();
            ((ISupportInitialize)(this.groupBaseName.Panel)).BeginInit();
            this.groupBaseName.Panel.SuspendLayout();
            this.groupBaseName.SuspendLayout();
            this.tableLayoutBaseName.SuspendLayout();
            this.panelBaseName.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.AutoSize = true;
            this.panelMain.Controls.Add(this.tableLayoutMain);
            this.panelMain.Dock = DockStyle.Top;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = ResourceStringLoader.ResolveString(1602819482);
            this.panelMain.Padding = new Padding(9);
            this.panelMain.Size = new Size(334, 94);
            this.panelMain.TabIndex = 1;
            // 
            // tableLayoutMain
            // 
            this.tableLayoutMain.AutoSize = true;
            this.tableLayoutMain.BackColor = Color.Transparent;
            this.tableLayoutMain.ColumnCount = 1;
            this.tableLayoutMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutMain.Controls.Add(this.flowButtons, 0, 1);
            this.tableLayoutMain.Controls.Add(this.groupBaseName, 0, 0);
            this.tableLayoutMain.Dock = DockStyle.Top;
            this.tableLayoutMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutMain.Location = new Point(9, 9);
            this.tableLayoutMain.Name = ResourceStringLoader.ResolveString(1602818371);
            this.tableLayoutMain.RowCount = 2;
            this.tableLayoutMain.RowStyles.Add(new RowStyle());
            this.tableLayoutMain.RowStyles.Add(new RowStyle());
            this.tableLayoutMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutMain.Size = new Size(316, 76);
            this.tableLayoutMain.TabIndex = 1;
            // 
            // flowButtons
            // 
            this.flowButtons.AutoSize = true;
            this.flowButtons.BackColor = Color.Transparent;
            this.flowButtons.Controls.Add(this.cmdCancel);
            this.flowButtons.Controls.Add(this.cmdCreate);
            this.flowButtons.Dock = DockStyle.Top;
            this.flowButtons.FlowDirection = FlowDirection.RightToLeft;
            this.flowButtons.Location = new Point(3, 43);
            this.flowButtons.Name = ResourceStringLoader.ResolveString(1602818474);
            this.flowButtons.Size = new Size(310, 30);
            this.flowButtons.TabIndex = 50;
            this.flowButtons.WrapContents = false;
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cmdCancel.AutoSize = true;
            this.cmdCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Location = new Point(250, 3);
            this.cmdCancel.Name = ResourceStringLoader.ResolveString(1602820726);
            this.cmdCancel.Size = new Size(57, 24);
            this.cmdCancel.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this.cmdCancel.TabIndex = 52;
            this.cmdCancel.Values.Text = ResourceStringLoader.ResolveString(1602820678);
            // 
            // cmdCreate
            // 
            this.cmdCreate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cmdCreate.AutoSize = true;
            this.cmdCreate.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cmdCreate.DialogResult = DialogResult.OK;
            this.cmdCreate.Location = new Point(159, 3);
            this.cmdCreate.Name = ResourceStringLoader.ResolveString(1602818491);
            this.cmdCreate.Size = new Size(85, 24);
            this.cmdCreate.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this.cmdCreate.TabIndex = 51;
            this.cmdCreate.Values.Text = ResourceStringLoader.ResolveString(1602837861);
            // 
            // groupBaseName
            // 
            this.groupBaseName.AutoSize = true;
            this.groupBaseName.Dock = DockStyle.Top;
            this.groupBaseName.Location = new Point(3, 3);
            this.groupBaseName.Name = ResourceStringLoader.ResolveString(1602818385);
            // 
            // groupBaseName.Panel
            // 
            this.groupBaseName.Panel.Controls.Add(this.tableLayoutBaseName);
            this.groupBaseName.Panel.Padding = new Padding(0, 3, 0, 3);
            this.groupBaseName.Size = new Size(310, 34);
            this.groupBaseName.TabIndex = 2;
            // 
            // tableLayoutBaseName
            // 
            this.tableLayoutBaseName.AutoSize = true;
            this.tableLayoutBaseName.ColumnCount = 2;
            this.tableLayoutBaseName.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutBaseName.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutBaseName.Controls.Add(this.panelBaseName, 1, 0);
            this.tableLayoutBaseName.Controls.Add(this.lblBaseName, 0, 0);
            this.tableLayoutBaseName.Dock = DockStyle.Top;
            this.tableLayoutBaseName.Location = new Point(0, 3);
            this.tableLayoutBaseName.Name = ResourceStringLoader.ResolveString(1602837878);
            this.tableLayoutBaseName.RowCount = 1;
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.RowStyles.Add(new RowStyle());
            this.tableLayoutBaseName.Size = new Size(308, 26);
            this.tableLayoutBaseName.TabIndex = 3;
            // 
            // panelBaseName
            // 
            this.panelBaseName.AutoSize = true;
            this.panelBaseName.Controls.Add(this.txtBaseName);
            this.panelBaseName.Dock = DockStyle.Top;
            this.panelBaseName.Location = new Point(90, 3);
            this.panelBaseName.Margin = new Padding(6, 3, 6, 3);
            this.panelBaseName.Name = ResourceStringLoader.ResolveString(1602837826);
            this.panelBaseName.Size = new Size(212, 20);
            this.panelBaseName.TabIndex = 5;
            // 
            // txtBaseName
            // 
            this.txtBaseName.Dock = DockStyle.Top;
            this.txtBaseName.Location = new Point(0, 0);
            this.txtBaseName.Margin = new Padding(0);
            this.txtBaseName.MaxLength = 128;
            this.txtBaseName.Name = ResourceStringLoader.ResolveString(1602837840);
            this.txtBaseName.Size = new Size(212, 20);
            this.txtBaseName.TabIndex = 6;
            // 
            // lblBaseName
            // 
            this.lblBaseName.Location = new Point(6, 3);
            this.lblBaseName.Margin = new Padding(6, 3, 6, 3);
            this.lblBaseName.Name = ResourceStringLoader.ResolveString(1602837798);
            this.lblBaseName.Size = new Size(72, 20);
            this.lblBaseName.TabIndex = 4;
            this.lblBaseName.Values.Text = ResourceStringLoader.ResolveString(1602837812);
            // 
            // AddShapesForm
            // 
            this.AcceptButton = this.cmdCreate;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new Size(334, 106);
            this.Controls.Add(this.panelMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(350, 39);
            this.Name = ResourceStringLoader.ResolveString(1602837765);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ResourceStringLoader.ResolveString(1602837861);
            ((ISupportInitialize)(this.panelMain)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.tableLayoutMain.ResumeLayout(false);
            this.tableLayoutMain.PerformLayout();
            this.flowButtons.ResumeLayout(false);
            this.flowButtons.PerformLayout();
            ((ISupportInitialize)(this.groupBaseName.Panel)).EndInit();
            this.groupBaseName.Panel.ResumeLayout(false);
            this.groupBaseName.Panel.PerformLayout();
            ((ISupportInitialize)(this.groupBaseName)).EndInit();
            this.groupBaseName.ResumeLayout(false);
            this.tableLayoutBaseName.ResumeLayout(false);
            this.tableLayoutBaseName.PerformLayout();
            this.panelBaseName.ResumeLayout(false);
            this.panelBaseName.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
