using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.Forms
{
    public partial class AddUserForm
    {
        private KryptonPanel m_mainPanel;
        private TableLayoutPanel m_mainLayoutPanel;
        private FlowLayoutPanel m_accessRightsLayoutPanel;
        private KryptonButton m_okButton;
        private KryptonButton m_cancelButton;
        private KryptonGroup m_addUserGroup;
        private TableLayoutPanel m_addUserGroupLayoutPanel;
        private KryptonWrapLabel m_headerLabel;
        private KryptonLabel m_nameLabel;
        private KryptonTextBox m_nameTextBox;
        private KryptonLabel m_emailAddressLabel;
        private KryptonTextBox m_emailAddressTextBox;
        private KryptonLabel m_accessRightsLabel;
        private TableLayoutPanel m_accessRightsComboBoxLayoutPanel;
        private KryptonComboBox m_accessRightsComboBox;
        private PictureBox m_accessRightsHelpIconImage;
        private FlowLayoutPanel m_loadingLayoutPanel;
        private KryptonButton m_abortButton;
        private KryptonLabel m_loadingLabel;

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_mainPanel = new KryptonPanel();
            this.m_mainLayoutPanel = new TableLayoutPanel();
            this.m_addUserGroup = new KryptonGroup();
            this.m_addUserGroupLayoutPanel = new TableLayoutPanel();
            this.m_headerLabel = new KryptonWrapLabel();
            this.m_nameLabel = new KryptonLabel();
            this.m_nameTextBox = new KryptonTextBox();
            this.m_emailAddressLabel = new KryptonLabel();
            this.m_emailAddressTextBox = new KryptonTextBox();
            this.m_accessRightsLabel = new KryptonLabel();
            this.m_accessRightsComboBoxLayoutPanel = new TableLayoutPanel();
            this.m_accessRightsHelpIconImage = new PictureBox();
            this.m_accessRightsComboBox = new KryptonComboBox();
            this.m_accessRightsLayoutPanel = new FlowLayoutPanel();
            this.m_okButton = new KryptonButton();
            this.m_cancelButton = new KryptonButton();
            this.m_loadingLayoutPanel = new FlowLayoutPanel();
            this.m_abortButton = new KryptonButton();
            this.m_loadingLabel = new KryptonLabel();
            ((ISupportInitialize)(this.m_mainPanel)).BeginInit();
            this.m_mainPanel.SuspendLayout();
            this.m_mainLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.m_addUserGroup)).BeginInit();
            ((ISupportInitialize)(this.m_addUserGroup.Panel)).BeginInit();
            this.m_addUserGroup.Panel.SuspendLayout();
            this.m_addUserGroup.SuspendLayout();
            this.m_addUserGroupLayoutPanel.SuspendLayout();
            this.m_accessRightsComboBoxLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.m_accessRightsHelpIconImage)).BeginInit();
            ((ISupportInitialize)(this.m_accessRightsComboBox)).BeginInit();
            this.m_accessRightsLayoutPanel.SuspendLayout();
            this.m_loadingLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_mainPanel
            // 
            this.m_mainPanel.AutoSize = true;
            this.m_mainPanel.Controls.Add(this.m_mainLayoutPanel);
            this.m_mainPanel.Dock = DockStyle.Fill;
            this.m_mainPanel.Location = new Point(0, 0);
            this.m_mainPanel.Name = "m_mainPanel";
            this.m_mainPanel.Padding = new Padding(9);
            this.m_mainPanel.Size = new Size(384, 228);
            this.m_mainPanel.TabIndex = 0;
            // 
            // m_mainLayoutPanel
            // 
            this.m_mainLayoutPanel.AutoSize = true;
            this.m_mainLayoutPanel.BackColor = Color.Transparent;
            this.m_mainLayoutPanel.ColumnCount = 1;
            this.m_mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.m_mainLayoutPanel.Controls.Add(this.m_addUserGroup, 0, 0);
            this.m_mainLayoutPanel.Controls.Add(this.m_accessRightsLayoutPanel, 0, 1);
            this.m_mainLayoutPanel.Controls.Add(this.m_loadingLayoutPanel, 0, 2);
            this.m_mainLayoutPanel.Dock = DockStyle.Fill;
            this.m_mainLayoutPanel.Location = new Point(9, 9);
            this.m_mainLayoutPanel.Name = "m_mainLayoutPanel";
            this.m_mainLayoutPanel.RowCount = 3;
            this.m_mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_mainLayoutPanel.Size = new Size(366, 210);
            this.m_mainLayoutPanel.TabIndex = 1;
            // 
            // m_addUserGroup
            // 
            this.m_addUserGroup.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom)
                                         | (AnchorStyles.Left | AnchorStyles.Right);
            this.m_addUserGroup.AutoSize = true;
            this.m_addUserGroup.Location = new Point(3, 3);
            this.m_addUserGroup.Name = "m_addUserGroup";
            // 
            // m_addUserGroup.Panel
            // 
            this.m_addUserGroup.Panel.Controls.Add(this.m_addUserGroupLayoutPanel);
            this.m_addUserGroup.Size = new Size(360, 132);
            this.m_addUserGroup.TabIndex = 2;
            // 
            // m_addUserGroupLayoutPanel
            // 
            this.m_addUserGroupLayoutPanel.AutoSize = true;
            this.m_addUserGroupLayoutPanel.BackColor = Color.White;
            this.m_addUserGroupLayoutPanel.ColumnCount = 2;
            this.m_addUserGroupLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.m_addUserGroupLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.m_addUserGroupLayoutPanel.Controls.Add(this.m_headerLabel, 0, 0);
            this.m_addUserGroupLayoutPanel.Controls.Add(this.m_nameLabel, 0, 1);
            this.m_addUserGroupLayoutPanel.Controls.Add(this.m_nameTextBox, 1, 1);
            this.m_addUserGroupLayoutPanel.Controls.Add(this.m_emailAddressLabel, 0, 2);
            this.m_addUserGroupLayoutPanel.Controls.Add(this.m_emailAddressTextBox, 1, 2);
            this.m_addUserGroupLayoutPanel.Controls.Add(this.m_accessRightsLabel, 0, 3);
            this.m_addUserGroupLayoutPanel.Controls.Add(this.m_accessRightsComboBoxLayoutPanel, 1, 3);
            this.m_addUserGroupLayoutPanel.Dock = DockStyle.Fill;
            this.m_addUserGroupLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            this.m_addUserGroupLayoutPanel.Location = new Point(0, 0);
            this.m_addUserGroupLayoutPanel.Name = "m_addUserGroupLayoutPanel";
            this.m_addUserGroupLayoutPanel.Padding = new Padding(6, 6, 6, 9);
            this.m_addUserGroupLayoutPanel.RowCount = 4;
            this.m_addUserGroupLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_addUserGroupLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_addUserGroupLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_addUserGroupLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_addUserGroupLayoutPanel.Size = new Size(358, 130);
            this.m_addUserGroupLayoutPanel.TabIndex = 3;
            // 
            // m_headerLabel
            // 
            this.m_addUserGroupLayoutPanel.SetColumnSpan(this.m_headerLabel, 2);
            this.m_headerLabel.Dock = DockStyle.Top;
            this.m_headerLabel.Font = new Font("Segoe UI", 9F);
            this.m_headerLabel.ForeColor = Color.FromArgb(30, 57, 91);
            this.m_headerLabel.Location = new Point(9, 9);
            this.m_headerLabel.Margin = new Padding(3);
            this.m_headerLabel.Name = "m_headerLabel";
            this.m_headerLabel.Size = new Size(340, 30);
            this.m_headerLabel.Text = "Fill in the details of the user to add.";
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.Location = new Point(9, 45);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new Size(43, 20);
            this.m_nameLabel.StateCommon.Padding = new Padding(0, -1, -1, -1);
            this.m_nameLabel.TabIndex = 4;
            this.m_nameLabel.Values.Text = "Name:";
            // 
            // m_nameTextBox
            // 
            this.m_nameTextBox.Dock = DockStyle.Top;
            this.m_nameTextBox.Location = new Point(100, 45);
            this.m_nameTextBox.MaxLength = 100;
            this.m_nameTextBox.Name = "m_nameTextBox";
            this.m_nameTextBox.Size = new Size(249, 20);
            this.m_nameTextBox.TabIndex = 5;
            this.m_nameTextBox.TextChanged += OnTextBoxTextChanged;
            // 
            // m_emailAddressLabel
            // 
            this.m_emailAddressLabel.Location = new Point(9, 71);
            this.m_emailAddressLabel.Name = "m_emailAddressLabel";
            this.m_emailAddressLabel.Size = new Size(85, 20);
            this.m_emailAddressLabel.StateCommon.Padding = new Padding(0, -1, -1, -1);
            this.m_emailAddressLabel.TabIndex = 6;
            this.m_emailAddressLabel.Values.Text = "E-mail address:";
            // 
            // m_emailAddressTextBox
            // 
            this.m_emailAddressTextBox.Dock = DockStyle.Top;
            this.m_emailAddressTextBox.Location = new Point(100, 71);
            this.m_emailAddressTextBox.MaxLength = 256;
            this.m_emailAddressTextBox.Name = "m_emailAddressTextBox";
            this.m_emailAddressTextBox.Size = new Size(249, 20);
            this.m_emailAddressTextBox.TabIndex = 7;
            this.m_emailAddressTextBox.TextChanged += OnTextBoxTextChanged;
            // 
            // m_accessRightsLabel
            // 
            this.m_accessRightsLabel.Location = new Point(9, 97);
            this.m_accessRightsLabel.Name = "m_accessRightsLabel";
            this.m_accessRightsLabel.Size = new Size(81, 20);
            this.m_accessRightsLabel.StateCommon.Padding = new Padding(0, -1, -1, -1);
            this.m_accessRightsLabel.TabIndex = 8;
            this.m_accessRightsLabel.Values.Text = "Access rights:";
            // 
            // m_accessRightsComboBoxLayoutPanel
            // 
            this.m_accessRightsComboBoxLayoutPanel.AutoSize = true;
            this.m_accessRightsComboBoxLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_accessRightsComboBoxLayoutPanel.ColumnCount = 2;
            this.m_accessRightsComboBoxLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.m_accessRightsComboBoxLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.m_accessRightsComboBoxLayoutPanel.Controls.Add(this.m_accessRightsHelpIconImage, 0, 0);
            this.m_accessRightsComboBoxLayoutPanel.Controls.Add(this.m_accessRightsComboBox, 0, 0);
            this.m_accessRightsComboBoxLayoutPanel.Dock = DockStyle.Top;
            this.m_accessRightsComboBoxLayoutPanel.Location = new Point(97, 94);
            this.m_accessRightsComboBoxLayoutPanel.Margin = new Padding(0);
            this.m_accessRightsComboBoxLayoutPanel.Name = "m_accessRightsComboBoxLayoutPanel";
            this.m_accessRightsComboBoxLayoutPanel.RowCount = 1;
            this.m_accessRightsComboBoxLayoutPanel.RowStyles.Add(new RowStyle());
            this.m_accessRightsComboBoxLayoutPanel.Size = new Size(255, 27);
            this.m_accessRightsComboBoxLayoutPanel.TabIndex = 9;
            // 
            // m_accessRightsHelpIconImage
            // 
            this.m_accessRightsHelpIconImage.Cursor = Cursors.Default;
            this.m_accessRightsHelpIconImage.Location = new Point(236, 5);
            this.m_accessRightsHelpIconImage.Margin = new Padding(0, 5, 3, 3);
            this.m_accessRightsHelpIconImage.Name = "m_accessRightsHelpIconImage";
            this.m_accessRightsHelpIconImage.Size = new Size(16, 16);
            this.m_accessRightsHelpIconImage.SizeMode = PictureBoxSizeMode.AutoSize;
            this.m_accessRightsHelpIconImage.TabIndex = 14;
            this.m_accessRightsHelpIconImage.TabStop = false;
            // 
            // m_accessRightsComboBox
            // 
            this.m_accessRightsComboBox.Dock = DockStyle.Top;
            this.m_accessRightsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_accessRightsComboBox.DropDownWidth = 236;
            this.m_accessRightsComboBox.Location = new Point(3, 3);
            this.m_accessRightsComboBox.Name = "m_accessRightsComboBox";
            this.m_accessRightsComboBox.Size = new Size(230, 21);
            this.m_accessRightsComboBox.StateCommon.Item.Content.ShortText.Prefix = PaletteTextHotkeyPrefix.None;
            this.m_accessRightsComboBox.TabIndex = 10;
            // 
            // m_accessRightsLayoutPanel
            // 
            this.m_accessRightsLayoutPanel.AutoSize = true;
            this.m_accessRightsLayoutPanel.BackColor = Color.Transparent;
            this.m_accessRightsLayoutPanel.Controls.Add(this.m_cancelButton);
            this.m_accessRightsLayoutPanel.Controls.Add(this.m_okButton);
            this.m_accessRightsLayoutPanel.Dock = DockStyle.Top;
            this.m_accessRightsLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this.m_accessRightsLayoutPanel.Location = new Point(3, 141);
            this.m_accessRightsLayoutPanel.Name = "m_accessRightsLayoutPanel";
            this.m_accessRightsLayoutPanel.Size = new Size(360, 30);
            this.m_accessRightsLayoutPanel.TabIndex = 50;
            this.m_accessRightsLayoutPanel.WrapContents = false;
            // 
            // m_okButton
            // 
            this.m_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_okButton.AutoSize = true;
            this.m_okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_okButton.Enabled = false;
            this.m_okButton.Location = new Point(223, 3);
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.Size = new Size(71, 24);
            this.m_okButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this.m_okButton.TabIndex = 51;
            this.m_okButton.Values.Text = "Add User";
            this.m_okButton.Click += OnAddUser;
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_cancelButton.AutoSize = true;
            this.m_cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Location = new Point(300, 3);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new Size(57, 24);
            this.m_cancelButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this.m_cancelButton.TabIndex = 52;
            this.m_cancelButton.Values.Text = "Cancel";
            // 
            // m_loadingLayoutPanel
            // 
            this.m_loadingLayoutPanel.AutoSize = true;
            this.m_loadingLayoutPanel.BackColor = Color.Transparent;
            this.m_loadingLayoutPanel.Controls.Add(this.m_abortButton);
            this.m_loadingLayoutPanel.Controls.Add(this.m_loadingLabel);
            this.m_loadingLayoutPanel.Dock = DockStyle.Top;
            this.m_loadingLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this.m_loadingLayoutPanel.Location = new Point(3, 177);
            this.m_loadingLayoutPanel.Name = "m_loadingLayoutPanel";
            this.m_loadingLayoutPanel.Size = new Size(360, 30);
            this.m_loadingLayoutPanel.TabIndex = 60;
            this.m_loadingLayoutPanel.Visible = false;
            this.m_loadingLayoutPanel.WrapContents = false;
            // 
            // m_abortButton
            // 
            this.m_abortButton.AutoSize = true;
            this.m_abortButton.Location = new Point(316, 3);
            this.m_abortButton.Margin = new Padding(0, 3, 3, 3);
            this.m_abortButton.Name = "m_abortButton";
            this.m_abortButton.Size = new Size(41, 24);
            this.m_abortButton.TabIndex = 62;
            this.m_abortButton.Values.Text = "Abort";
            this.m_abortButton.Click += OnAbort;
            // 
            // m_loadingLabel
            // 
            this.m_loadingLabel.Dock = DockStyle.Right;
            this.m_loadingLabel.Location = new Point(220, 3);
            this.m_loadingLabel.Margin = new Padding(0, 3, 0, 3);
            this.m_loadingLabel.Name = "m_loadingLabel";
            this.m_loadingLabel.Size = new Size(96, 24);
            this.m_loadingLabel.TabIndex = 61;
            this.m_loadingLabel.Values.Text = "Adding user...";
            // 
            // AddUserForm
            // 
            this.AcceptButton = this.m_okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new Size(384, 253);
            this.Controls.Add(this.m_mainPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(390, 39);
            this.Name = "AddUserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add User";
            ((ISupportInitialize)(this.m_mainPanel)).EndInit();
            this.m_mainPanel.ResumeLayout(false);
            this.m_mainPanel.PerformLayout();
            this.m_mainLayoutPanel.ResumeLayout(false);
            this.m_mainLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.m_addUserGroup.Panel)).EndInit();
            this.m_addUserGroup.Panel.ResumeLayout(false);
            this.m_addUserGroup.Panel.PerformLayout();
            ((ISupportInitialize)(this.m_addUserGroup)).EndInit();
            this.m_addUserGroup.ResumeLayout(false);
            this.m_addUserGroupLayoutPanel.ResumeLayout(false);
            this.m_addUserGroupLayoutPanel.PerformLayout();
            this.m_accessRightsComboBoxLayoutPanel.ResumeLayout(false);
            this.m_accessRightsComboBoxLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.m_accessRightsHelpIconImage)).EndInit();
            ((ISupportInitialize)(this.m_accessRightsComboBox)).EndInit();
            this.m_accessRightsLayoutPanel.ResumeLayout(false);
            this.m_accessRightsLayoutPanel.PerformLayout();
            this.m_loadingLayoutPanel.ResumeLayout(false);
            this.m_loadingLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
