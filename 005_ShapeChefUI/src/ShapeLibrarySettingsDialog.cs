/*
 * Shows a shape library's name, ID and access rights in a modal dialog that the caller fills
 * through the setters before showing it and reads back after it closes. The name box is editable
 * only when the read-only flag is off and the rights are Admin, and the library manager link is
 * visible exactly when the name is editable. The OK button stays enabled only while the trimmed
 * name is non-empty. Call SetIsReadOnly before SetAccessRights so that the link visibility, which
 * only SetAccessRights recomputes, matches the final state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Resources;

/// <summary>
/// Represents a shape library settings dialog.
/// </summary>
internal sealed class ShapeLibrarySettingsDialog : AutoScalableForm
{
    private bool _isWeb;
    private IContainer components = null;
    private KryptonPanel _mainPanel;
    private FlowLayoutPanel _buttonPanel;
    private KryptonButton _cancelButton;
    private KryptonButton _okButton;
    private KryptonGroup _group;
    private KryptonLabel _idLabel;
    private Panel _namePanel;
    private KryptonTextBox _nameTextBox;
    private KryptonLabel _nameLabel;
    private KryptonLinkLabel _shapeLibraryManagerLink;
    private Panel _idPanel;
    private KryptonTextBox _idTextBox;
    private KryptonLabel _accessRightsTextBox;
    private KryptonLabel _accessRightsLabel;
    private ScalingTableLayout _mainLayout;
    private ScalingTableLayout _groupLayout;
    /// <summary>
    /// Until SetAccessRights runs, this default does not affect the name box, which is editable as
    /// the designer leaves it.
    /// </summary>
    private ShapeLibraryAccessRights _rights = ShapeLibraryAccessRights.ReadWrite;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeLibrarySettingsDialog"/> class.
    /// </summary>
    public ShapeLibrarySettingsDialog()
    {
        InitializeComponent();
        // Must follow InitializeComponent, which creates the controls; it replaces the designer
        // texts with localized strings.
        UpdateStaticText();
        // Gives the name box the initial focus.
        _nameTextBox.Select();
    }

    /// <summary>
    /// Gets the access rights of the current shape library.
    /// </summary>
    /// <returns>An <see cref="ShapeLibraryAccessRights"/> value.</returns>
    public ShapeLibraryAccessRights GetAccessRights()
    {
        return _rights;
    }

    /// <summary>
    /// Sets the access rights of the current shape library.
    /// </summary>
    /// <param name="value">An <see cref="ShapeLibraryAccessRights"/> value.</param>
    public void SetAccessRights(ShapeLibraryAccessRights value)
    {
        // Admin with the flag off gives an editable name and a visible link; ReadWrite or ReadOnly
        // makes the name read-only and hides the link.
        _rights = value;
        _accessRightsTextBox.Text = AccessRightsFormatter.GetAccessRightsText(_rights);
        // Hiding the link changes the table layout, so ResumeLayout(true) applies the pending
        // layout at once.
        SuspendLayout();
        _nameTextBox.ReadOnly = _isWeb || _rights != ShapeLibraryAccessRights.Admin;
        _shapeLibraryManagerLink.Visible = !_nameTextBox.ReadOnly;
        ResumeLayout(true);
    }

    /// <summary>
    /// Gets the name of the current shape library.
    /// </summary>
    /// <returns>The name of the current shape library.</returns>
    public string GetName()
    {
        // Surrounding whitespace is dropped, so "  Icons " comes back as "Icons".
        return _nameTextBox.Text.Trim();
    }

    /// <summary>
    /// Sets the name of the current shape library.
    /// </summary>
    /// <param name="value">The name of the current shape library.</param>
    public void SetName(string value)
    {
        // Raises TextChanged, which re-evaluates whether OK is enabled.
        _nameTextBox.Text = value;
    }

    /// <summary>
    /// Gets the ID of the current shape library.
    /// </summary>
    /// <returns>The ID of the current shape library.</returns>
    public string GetId()
    {
        return _idTextBox.Text;
    }

    /// <summary>
    /// Sets the ID of the current shape library.
    /// </summary>
    /// <param name="value">The ID of the current shape library.</param>
    public void SetId(string value)
    {
        _idTextBox.Text = value;
    }

    /// <summary>
    /// Gets a value indicating whether the name of the current shape library is read-only.
    /// </summary>
    /// <returns>
    /// <b>true</b> if the name can't be edited; otherwise, <b>false</b>.
    /// </returns>
    public bool GetIsReadOnly()
    {
        return _isWeb;
    }

    /// <summary>
    /// Sets a value indicating whether the name of the current shape library is read-only.
    /// </summary>
    /// <param name="value">
    /// <b>true</b> if the name can't be edited; otherwise, <b>false</b>.
    /// </param>
    public void SetIsReadOnly(bool value)
    {
        // Skips the work when the flag is unchanged.
        if (value == _isWeb)
        {
            return;
        }

        _isWeb = value;
        // Uses the same rule as SetAccessRights, but leaves the link visibility alone.
        _nameTextBox.ReadOnly = _isWeb || _rights != ShapeLibraryAccessRights.Admin;
    }

    #region Overrides

    /// <summary>
    /// Initializes controls image resources using a specified image scale.
    /// </summary>
    /// <param name="imageScale">The image scale.</param>
    protected override void InitImageResources(float imageScale)
    {
        // The link is null until InitializeComponent has created it.
        if (_shapeLibraryManagerLink != null)
        {
            Image image = _shapeLibraryManagerLink.Values.Image;
            // The new icon is installed before the old one is disposed, so the control never holds
            // a disposed image.
            _shapeLibraryManagerLink.Values.Image = Resources.GetIconSettings(imageScale);

            if (image != null)
            {
                image.Dispose();
            }
        }

        base.InitImageResources(imageScale);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"><b>true</b> if managed resources should be disposed; otherwise, <b>false</b>.</param>
    protected override void Dispose(bool disposing)
    {
        // components is never assigned in this class, so this usually only delegates to the base
        // form.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion

    #region Private implementation

    private void UpdateStaticText()
    {
        Text = Strings.ShapeLibrarySettingsDialogTitle;
        _nameLabel.Text = Strings.NameLabel;
        _idLabel.Text = Strings.ShapeLibrarySettingsIdLabel;
        _accessRightsLabel.Text = Strings.AccessRightsLabel;
        _shapeLibraryManagerLink.Text = Strings.ShapeLibrarySettingsManageLink;

        _okButton.Text = Strings.OkButton;
        _cancelButton.Text = Strings.CancelButton;
    }

    private void OnOkButtonClick(object sender, EventArgs e)
    {
        // Setting DialogResult closes the modal dialog; Cancel relies on the button's
        // designer-assigned DialogResult instead.
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Handles a <see cref="Control.TextChanged"/> event raised by the library name text edit field.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    private void OnNameTextChanged(object sender, EventArgs e)
    {
        // A name of "   " trims to length 0 and disables OK.
        _okButton.Enabled = _nameTextBox.Text.Trim().Length > 0;
    }

    private void OnShapeLibraryManagerLinkClicked(object sender, EventArgs e)
    {
        // The library ID is inserted into a resource-loaded format string, and the result is
        // passed to Utils.Execute.
        Utils.Execute(string.Format(ResourceStringLoader.ResolveString(1602832117), GetId()));
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Builds the control tree: an OK and Cancel flow panel under a group holding name, ID, rights
    /// and link rows; its placeholder texts are overwritten by UpdateStaticText.
    /// </summary>
    private void InitializeComponent()
    {
        this._mainPanel = new KryptonPanel();
        this._mainLayout = new ScalingTableLayout();
        this._buttonPanel = new FlowLayoutPanel();
        this._cancelButton = new KryptonButton();
        this._okButton = new KryptonButton();
        this._group = new KryptonGroup();
        this._groupLayout = new PaletteBackgroundControl();
        this._shapeLibraryManagerLink = new KryptonLinkLabel();
        this._accessRightsTextBox = new KryptonLabel();
        this._accessRightsLabel = new KryptonLabel();
        this._idPanel = new Panel();
        this._idTextBox = new KryptonTextBox();
        this._idLabel = new KryptonLabel();
        this._namePanel = new Panel();
        this._nameTextBox = new KryptonTextBox();
        this._nameLabel = new KryptonLabel();
        ((ISupportInitialize)(this._mainPanel)).BeginInit();
        this._mainPanel.SuspendLayout();
        this._mainLayout.SuspendLayout();
        this._buttonPanel.SuspendLayout();
        ((ISupportInitialize)(this._group)).BeginInit();
        ((ISupportInitialize)(this._group.Panel)).BeginInit();
        this._group.Panel.SuspendLayout();
        this._group.SuspendLayout();
        this._groupLayout.SuspendLayout();
        this._idPanel.SuspendLayout();
        this._namePanel.SuspendLayout();
        this.SuspendLayout();
        //
        // _mainPanel
        //
        this._mainPanel.AutoSize = true;
        this._mainPanel.Controls.Add(this._mainLayout);
        this._mainPanel.Dock = DockStyle.Top;
        this._mainPanel.Location = new Point(0, 0);
        this._mainPanel.Name = ResourceStringLoader.ResolveString(1602819482);
        this._mainPanel.Padding = new Padding(9);
        this._mainPanel.Size = new Size(449, 178);
        this._mainPanel.TabIndex = 0;
        //
        // _mainLayout
        //
        this._mainLayout.AutoSize = true;
        this._mainLayout.BackColor = Color.Transparent;
        this._mainLayout.ColumnCount = 1;
        this._mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._mainLayout.Controls.Add(this._buttonPanel, 0, 1);
        this._mainLayout.Controls.Add(this._group, 0, 0);
        this._mainLayout.Dock = DockStyle.Top;
        this._mainLayout.Location = new Point(9, 9);
        this._mainLayout.Name = ResourceStringLoader.ResolveString(1602818371);
        this._mainLayout.RowCount = 2;
        this._mainLayout.RowStyles.Add(new RowStyle());
        this._mainLayout.RowStyles.Add(new RowStyle());
        this._mainLayout.Size = new Size(431, 160);
        this._mainLayout.TabIndex = 0;
        //
        // _buttonPanel
        //
        this._buttonPanel.AutoSize = true;
        this._buttonPanel.BackColor = Color.Transparent;
        this._buttonPanel.Controls.Add(this._cancelButton);
        this._buttonPanel.Controls.Add(this._okButton);
        this._buttonPanel.Dock = DockStyle.Top;
        this._buttonPanel.FlowDirection = FlowDirection.RightToLeft;
        this._buttonPanel.Location = new Point(3, 127);
        this._buttonPanel.Name = ResourceStringLoader.ResolveString(1602818474);
        this._buttonPanel.Size = new Size(425, 30);
        this._buttonPanel.TabIndex = 50;
        this._buttonPanel.WrapContents = false;
        //
        // _cancelButton
        //
        this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this._cancelButton.AutoSize = true;
        this._cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._cancelButton.DialogResult = DialogResult.Cancel;
        this._cancelButton.Location = new Point(365, 3);
        this._cancelButton.Name = ResourceStringLoader.ResolveString(1602820726);
        this._cancelButton.Size = new Size(57, 24);
        this._cancelButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
        this._cancelButton.TabIndex = 52;
        this._cancelButton.Values.Text = ResourceStringLoader.ResolveString(1602820678);
        //
        // _okButton
        //
        this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this._okButton.AutoSize = true;
        this._okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._okButton.Location = new Point(322, 3);
        this._okButton.Name = ResourceStringLoader.ResolveString(1602818491);
        this._okButton.Size = new Size(37, 24);
        this._okButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
        this._okButton.TabIndex = 51;
        this._okButton.Values.Text = ResourceStringLoader.ResolveString(1602818447);
        this._okButton.Click += new EventHandler(this.OnOkButtonClick);
        //
        // _group
        //
        this._group.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this._group.AutoSize = true;
        this._group.Location = new Point(3, 3);
        this._group.Name = ResourceStringLoader.ResolveString(1602818385);
        //
        // _group.Panel
        //
        this._group.Panel.Controls.Add(this._groupLayout);
        this._group.Size = new Size(425, 118);
        this._group.TabIndex = 0;
        //
        // _groupLayout
        //
        this._groupLayout.AutoSize = true;
        this._groupLayout.ColumnCount = 2;
        this._groupLayout.ColumnStyles.Add(new ColumnStyle());
        this._groupLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._groupLayout.Controls.Add(this._shapeLibraryManagerLink, 0, 3);
        this._groupLayout.Controls.Add(this._accessRightsTextBox, 1, 2);
        this._groupLayout.Controls.Add(this._accessRightsLabel, 0, 2);
        this._groupLayout.Controls.Add(this._idPanel, 1, 1);
        this._groupLayout.Controls.Add(this._idLabel, 0, 1);
        this._groupLayout.Controls.Add(this._namePanel, 1, 0);
        this._groupLayout.Controls.Add(this._nameLabel, 0, 0);
        this._groupLayout.Dock = DockStyle.Fill;
        this._groupLayout.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        this._groupLayout.Location = new Point(0, 0);
        this._groupLayout.Name = ResourceStringLoader.ResolveString(1602837878);
        this._groupLayout.Padding = new Padding(0, 3, 0, 3);
        this._groupLayout.RowCount = 4;
        this._groupLayout.RowStyles.Add(new RowStyle());
        this._groupLayout.RowStyles.Add(new RowStyle());
        this._groupLayout.RowStyles.Add(new RowStyle());
        this._groupLayout.RowStyles.Add(new RowStyle());
        this._groupLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this._groupLayout.Size = new Size(423, 116);
        this._groupLayout.TabIndex = 1;
        //
        // _shapeLibraryManagerLink
        //
        this._groupLayout.SetColumnSpan(this._shapeLibraryManagerLink, 2);
        this._shapeLibraryManagerLink.Location = new Point(6, 90);
        this._shapeLibraryManagerLink.Margin = new Padding(6, 9, 6, 3);
        this._shapeLibraryManagerLink.Name = ResourceStringLoader.ResolveString(1602832038);
        this._shapeLibraryManagerLink.Size = new Size(149, 20);
        this._shapeLibraryManagerLink.TabIndex = 12;
        this._shapeLibraryManagerLink.Values.Text = ResourceStringLoader.ResolveString(1602832004);
        this._shapeLibraryManagerLink.LinkClicked += new EventHandler(this.OnShapeLibraryManagerLinkClicked);
        //
        // _accessRightsTextBox
        //
        this._accessRightsTextBox.Location = new Point(99, 58);
        this._accessRightsTextBox.Name = ResourceStringLoader.ResolveString(1602832025);
        this._accessRightsTextBox.Size = new Size(72, 20);
        this._accessRightsTextBox.TabIndex = 11;
        this._accessRightsTextBox.Values.Text = ResourceStringLoader.ResolveString(1602831996);
        //
        // _accessRightsLabel
        //
        this._accessRightsLabel.Location = new Point(6, 58);
        this._accessRightsLabel.Margin = new Padding(6, 3, 6, 3);
        this._accessRightsLabel.Name = ResourceStringLoader.ResolveString(1602837519);
        this._accessRightsLabel.Size = new Size(84, 20);
        this._accessRightsLabel.TabIndex = 10;
        this._accessRightsLabel.Values.Text = ResourceStringLoader.ResolveString(1602838501);
        //
        // _idPanel
        //
        this._idPanel.AutoSize = true;
        this._idPanel.Controls.Add(this._idTextBox);
        this._idPanel.Dock = DockStyle.Top;
        this._idPanel.Location = new Point(102, 32);
        this._idPanel.Margin = new Padding(6, 3, 6, 3);
        this._idPanel.Name = ResourceStringLoader.ResolveString(1602831949);
        this._idPanel.Size = new Size(315, 20);
        this._idPanel.TabIndex = 6;
        //
        // _idTextBox
        //
        this._idTextBox.Dock = DockStyle.Top;
        this._idTextBox.Location = new Point(0, 0);
        this._idTextBox.Margin = new Padding(0);
        this._idTextBox.Name = ResourceStringLoader.ResolveString(1602831953);
        this._idTextBox.ReadOnly = true;
        this._idTextBox.Size = new Size(315, 20);
        this._idTextBox.StateCommon.Border.Draw = InheritBool.False;
        this._idTextBox.StateCommon.Border.DrawBorders = PaletteDrawBorders.Top | PaletteDrawBorders.Bottom
            | PaletteDrawBorders.Left | PaletteDrawBorders.Right;
        this._idTextBox.TabIndex = 7;
        //
        // _idLabel
        //
        this._idLabel.Location = new Point(6, 32);
        this._idLabel.Margin = new Padding(6, 3, 6, 3);
        this._idLabel.Name = ResourceStringLoader.ResolveString(1602831909);
        this._idLabel.Size = new Size(24, 20);
        this._idLabel.TabIndex = 5;
        this._idLabel.Values.Text = ResourceStringLoader.ResolveString(1602831913);
        //
        // _namePanel
        //
        this._namePanel.AutoSize = true;
        this._namePanel.Controls.Add(this._nameTextBox);
        this._namePanel.Dock = DockStyle.Top;
        this._namePanel.Location = new Point(102, 6);
        this._namePanel.Margin = new Padding(6, 3, 6, 3);
        this._namePanel.Name = ResourceStringLoader.ResolveString(1602837826);
        this._namePanel.Size = new Size(315, 20);
        this._namePanel.TabIndex = 3;
        //
        // _nameTextBox
        //
        this._nameTextBox.Dock = DockStyle.Top;
        this._nameTextBox.Location = new Point(0, 0);
        this._nameTextBox.Margin = new Padding(0);
        this._nameTextBox.MaxLength = 50;
        this._nameTextBox.Name = ResourceStringLoader.ResolveString(1602837840);
        this._nameTextBox.Size = new Size(315, 20);
        this._nameTextBox.TabIndex = 4;
        this._nameTextBox.TextChanged += new EventHandler(this.OnNameTextChanged);
        //
        // _nameLabel
        //
        this._nameLabel.Location = new Point(6, 6);
        this._nameLabel.Margin = new Padding(6, 3, 6, 3);
        this._nameLabel.Name = ResourceStringLoader.ResolveString(1602837798);
        this._nameLabel.Size = new Size(46, 20);
        this._nameLabel.TabIndex = 2;
        this._nameLabel.Values.Text = ResourceStringLoader.ResolveString(1602820959);
        //
        // ShapeLibrarySettingsDialog
        //
        this.AcceptButton = this._okButton;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.CancelButton = this._cancelButton;
        this.ClientSize = new Size(449, 204);
        this.Controls.Add(this._mainPanel);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new Size(465, 39);
        this.Name = ResourceStringLoader.ResolveString(1602831923);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = ResourceStringLoader.ResolveString(1602831890);
        ((ISupportInitialize)(this._mainPanel)).EndInit();
        this._mainPanel.ResumeLayout(false);
        this._mainPanel.PerformLayout();
        this._mainLayout.ResumeLayout(false);
        this._mainLayout.PerformLayout();
        this._buttonPanel.ResumeLayout(false);
        this._buttonPanel.PerformLayout();
        ((ISupportInitialize)(this._group.Panel)).EndInit();
        this._group.Panel.ResumeLayout(false);
        this._group.Panel.PerformLayout();
        ((ISupportInitialize)(this._group)).EndInit();
        this._group.ResumeLayout(false);
        this._groupLayout.ResumeLayout(false);
        this._groupLayout.PerformLayout();
        this._idPanel.ResumeLayout(false);
        this._idPanel.PerformLayout();
        this._namePanel.ResumeLayout(false);
        this._namePanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
