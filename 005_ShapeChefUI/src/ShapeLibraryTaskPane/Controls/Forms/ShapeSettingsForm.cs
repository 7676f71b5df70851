/*
 * Dialog for editing a shape's name, icon, comma-separated tags and an optional extra "dimensions"
 * value. A caller fills it through the Set methods, shows it, then reads the results back through
 * the Get methods. Read-only mode locks editing and hides Cancel. An icon the user picks from disk
 * is owned by this form and disposed with it; an icon passed to SetIcon is not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Common.Utilities;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms
{
    internal sealed class ShapeSettingsForm : AutoScalableForm
    {
        /// <summary>
        /// When true, the name and tag boxes are read-only, clicking the icon does nothing and
        /// Cancel is hidden.
        /// </summary>
        private bool _readOnlyMode;
        /// <summary>
        /// Controls whether the dimensions row is shown. The constructor overwrites this value and
        /// then syncs the hidden-by-default row to it.
        /// </summary>
        private bool _links = true;
        /// <summary>
        /// Full-size icon that GetIcon returns; the picture box shows only a scaled copy of it.
        /// </summary>
        private Image _iconImage;
        /// <summary>
        /// True only after LoadIcon has run, meaning this form owns _iconImage and must dispose it.
        /// </summary>
        private bool _modifiedIcon;

        private IContainer _components;
        private OpenFileDialog openFileDialog;
        private KryptonPanel kryptonPanelMain;
        private KryptonGroup kryptonGroupMain;
        private KryptonLabel kryptonLabelName;
        private KryptonGroup kryptonGroupIcon;
        private PictureBox kryptonPictureBoxIcon;
        private KryptonLabel kryptonLabelIcon;
        private KryptonLabel kryptonLabelTags;
        private Panel panelName;
        private KryptonTextBox kryptonTextBoxName;
        private Panel panelTags;
        private KryptonTextBox kryptonTextBoxTags;
        private FlowLayoutPanel flowLayoutPanelButtons;
        private KryptonButton kryptonButtonCancel;
        private KryptonButton kryptonButtonOk;
        private ScalingTableLayout tableLayoutContent;
        private ScalingTableLayout tableLayoutMain;
        private Panel kryptonPanelDimensions;
        private KryptonTextBox kryptonTextBoxDimensions;
        private KryptonLabel kryptonLabelDimensions;

        public ShapeSettingsForm(bool links)
        {
            InitializeComponent();
            InitControlText();

            _links = links;
            UpdateControlVisibility();

            // Starts keyboard focus in the name box.
            kryptonTextBoxName.Select();
        }

        public bool IsReadOnly() =>
            _readOnlyMode;

        public void SetReadOnly(bool readOnlyMode)
        {
            // A repeated call with the same value changes nothing.
            if (_readOnlyMode == readOnlyMode)
            {
                return;
            }

            _readOnlyMode = readOnlyMode;

            kryptonTextBoxName.ReadOnly = _readOnlyMode;
            kryptonTextBoxTags.ReadOnly = _readOnlyMode;
            kryptonPictureBoxIcon.Cursor = !_readOnlyMode ? Cursors.Hand : Cursors.Default;

            kryptonButtonCancel.Visible = !_readOnlyMode;
            // With Cancel hidden, Escape triggers OK instead, so the dialog can still be closed
            // from the keyboard.
            CancelButton = kryptonButtonCancel.Visible ? kryptonButtonCancel : kryptonButtonOk;
        }

        public bool IsAdvancedVisible() =>
            _links;

        public void SetAdvancedVisible(bool links)
        {
            if (_links == links)
            {
                return;
            }

            _links = links;

            UpdateControlVisibility();
        }

        public string GetName() =>
            kryptonTextBoxName.Text.Trim();

        public void SetName(string name)
        {
            kryptonTextBoxName.Text = name;
        }

        public Image GetIcon() =>
            _iconImage;

        /// <summary>
        /// The shown image is always disposed; the previous _iconImage is disposed only if this
        /// form loaded it. Resetting _modifiedIcon marks the new image as the caller's, so this
        /// form will not dispose it.
        /// </summary>
        public void SetIcon(Image icon)
        {
            if (kryptonPictureBoxIcon.Image != null)
            {
                kryptonPictureBoxIcon.Image.Dispose();
            }

            if (_modifiedIcon && _iconImage != null)
            {
                _iconImage.Dispose();
            }

            _iconImage = icon;
            _modifiedIcon = false;

            kryptonPictureBoxIcon.Image = _iconImage != null
                ? Utils.ScaleDownImage(_iconImage, kryptonPictureBoxIcon.Size)
                : null;
        }

        public bool IsIconOwned() =>
            _modifiedIcon;

        /// <summary>
        /// Returns the height only; SetIconSize keeps width and height equal.
        /// </summary>
        public ShapeIconSize GetIconSize() =>
            (ShapeIconSize)kryptonPictureBoxIcon.Height;

        public void SetIconSize(ShapeIconSize size)
        {
            kryptonPictureBoxIcon.Width = (int)size;
            kryptonPictureBoxIcon.Height = (int)size;
        }

        /// <summary>
        /// Reads comma-separated input and returns semicolon-separated tags, trimmed, with empty
        /// entries dropped and case-insensitive duplicates removed (the first spelling is kept).
        /// For example " a, B ,,b ,c" gives "a;B;c".
        /// </summary>
        public string GetTags() =>
            string.Join(";",
                kryptonTextBoxTags.Text.Split(',')
                    .Select(e => e.Trim())
                    .Where(e =>
                        !string.IsNullOrEmpty(e))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToArray());

        public void SetTags(string tags)
        {
            kryptonTextBoxTags.Text = tags;
        }

        public string GetExtraValue() =>
            kryptonTextBoxDimensions.Text.Trim();

        public void SetExtraValue(string dimensions)
        {
            kryptonTextBoxDimensions.Text = dimensions;
        }

        private void UpdateControlVisibility()
        {
            // Suspending layout lets the auto-sized form recompute its size once, after both
            // controls change.
            SuspendLayout();

            kryptonLabelDimensions.Visible = _links;
            kryptonPanelDimensions.Visible = _links;

            ResumeLayout(true);
        }

        private void InitControlText()
        {
            Text = Strings.ShapeSettingsDialogTitle;
            kryptonLabelName.Text = Strings.NameLabel;
            kryptonLabelIcon.Text = Strings.IconLabel;
            kryptonLabelTags.Text = Strings.TagsLabel;
            kryptonButtonOk.Text = Strings.OkButton;
            kryptonButtonCancel.Text = Strings.CancelButton;
        }

        private void ChangeIcon()
        {
            if (_readOnlyMode)
            {
                return;
            }

            // The thread's DPI awareness is changed only while the file dialog is open. The
            // finally block restores the returned previous context even if ShowDialog throws, but
            // only when that context is nonzero.
            var dpiAwarenessContext = Utils.SetThreadDpiAwarenessContext(-4);

            DialogResult result;

            try
            {
                result = openFileDialog.ShowDialog(this);
            }
            finally
            {
                if (dpiAwarenessContext != 0)
                {
                    Utils.SetThreadDpiAwarenessContext(dpiAwarenessContext);
                }
            }

            if (result != DialogResult.OK)
            {
                return;
            }

            // If loading fails, the error is logged and shown, and the current icon stays as it
            // was.
            try
            {
                LoadIcon(openFileDialog.FileName);
            }
            catch (Exception exception)
            {
                Logger.Error("Unable to load image from disk. Icon", exception);

                Dialogs.ShowErrorMessageBox(
                    Strings.LoadImageFailure, string.Empty);
            }
        }

        private void LoadIcon(string path)
        {
            // The loaded file image is disposed after a scaled copy bounded by 96x96 is made,
            // which releases the file.
            using (var image = Image.FromFile(path))
            {
                SetIcon(Utils.ScaleDownImage(image, new Size(96, 96)));
            }

            // This must come after SetIcon, because SetIcon resets the flag to false.
            _modifiedIcon = true;
        }

        private void OnKryptonPictureBoxIconClick(object sender, EventArgs e)
        {
            ChangeIcon();
        }

        private void OnKryptonTextBoxNameTextChanged(object sender, EventArgs e)
        {
            // OK is disabled while the trimmed name is empty; for example, "   " disables it.
            kryptonButtonOk.Enabled = kryptonTextBoxName.Text.Trim().Length > 0;
        }

        private void OnKryptonTaxBoxTagsKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects all text in the multiline tags box and marks the key as handled.
            if (e.Control && e.KeyCode == Keys.A)
            {
                kryptonTextBoxTags.SelectAll();
                e.Handled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                }

                // Only an icon this form loaded is disposed; a caller-supplied icon is left to its
                // owner.
                if (_modifiedIcon && _iconImage != null)
                {
                    _iconImage.Dispose();
                    _iconImage = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The dimensions row starts hidden, the name and dimensions boxes
        /// accept at most 128 characters, and clicking OK sets DialogResult to OK. InitControlText
        /// later replaces the title, label and button texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            openFileDialog = new OpenFileDialog();
            kryptonPanelMain = new KryptonPanel();
            tableLayoutMain = new ScalingTableLayout();
            flowLayoutPanelButtons = new FlowLayoutPanel();
            kryptonButtonCancel = new KryptonButton();
            kryptonButtonOk = new KryptonButton();
            kryptonGroupMain = new KryptonGroup();
            tableLayoutContent = new PaletteBackgroundControl();
            panelTags = new Panel();
            kryptonTextBoxTags = new KryptonTextBox();
            kryptonLabelTags = new KryptonLabel();
            kryptonGroupIcon = new KryptonGroup();
            kryptonPictureBoxIcon = new PictureBox();
            kryptonLabelIcon = new KryptonLabel();
            panelName = new Panel();
            kryptonTextBoxName = new KryptonTextBox();
            kryptonLabelName = new KryptonLabel();
            kryptonLabelDimensions = new KryptonLabel();
            kryptonPanelDimensions = new Panel();
            kryptonTextBoxDimensions = new KryptonTextBox();
            ((ISupportInitialize)kryptonPanelMain).BeginInit();
            kryptonPanelMain.SuspendLayout();
            tableLayoutMain.SuspendLayout();
            flowLayoutPanelButtons.SuspendLayout();
            ((ISupportInitialize)kryptonGroupMain).BeginInit();
            ((ISupportInitialize)kryptonGroupMain.Panel).BeginInit();
            kryptonGroupMain.Panel.SuspendLayout();
            kryptonGroupMain.SuspendLayout();
            tableLayoutContent.SuspendLayout();
            panelTags.SuspendLayout();
            ((ISupportInitialize)kryptonGroupIcon).BeginInit();
            ((ISupportInitialize)kryptonGroupIcon.Panel).BeginInit();
            kryptonGroupIcon.Panel.SuspendLayout();
            kryptonGroupIcon.SuspendLayout();
            ((ISupportInitialize)kryptonPictureBoxIcon).BeginInit();
            panelName.SuspendLayout();
            kryptonPanelDimensions.SuspendLayout();
            SuspendLayout();

            openFileDialog.Filter = ResourceStringLoader.ResolveString(1602831720);
            openFileDialog.SupportMultiDottedExtensions = true;

            kryptonPanelMain.AutoSize = true;
            kryptonPanelMain.Controls.Add(tableLayoutMain);
            kryptonPanelMain.Dock = DockStyle.Top;
            kryptonPanelMain.Location = new Point(0, 0);
            kryptonPanelMain.Name = ResourceStringLoader.ResolveString(1602819482);
            kryptonPanelMain.Padding = new Padding(9);
            kryptonPanelMain.Size = new Size(449, 214);
            kryptonPanelMain.TabIndex = 0;

            tableLayoutMain.AutoSize = true;
            tableLayoutMain.BackColor = Color.Transparent;
            tableLayoutMain.ColumnCount = 1;
            tableLayoutMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutMain.Controls.Add(flowLayoutPanelButtons, 0, 1);
            tableLayoutMain.Controls.Add(kryptonGroupMain, 0, 0);
            tableLayoutMain.Dock = DockStyle.Top;
            tableLayoutMain.Location = new Point(9, 9);
            tableLayoutMain.Name = ResourceStringLoader.ResolveString(1602818371);
            tableLayoutMain.RowCount = 2;
            tableLayoutMain.RowStyles.Add(new RowStyle());
            tableLayoutMain.RowStyles.Add(new RowStyle());
            tableLayoutMain.Size = new Size(431, 196);
            tableLayoutMain.TabIndex = 1;

            flowLayoutPanelButtons.AutoSize = true;
            flowLayoutPanelButtons.BackColor = Color.Transparent;
            flowLayoutPanelButtons.Controls.Add(kryptonButtonCancel);
            flowLayoutPanelButtons.Controls.Add(kryptonButtonOk);
            flowLayoutPanelButtons.Dock = DockStyle.Top;
            flowLayoutPanelButtons.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanelButtons.Location = new Point(3, 163);
            flowLayoutPanelButtons.Name = ResourceStringLoader.ResolveString(1602818474);
            flowLayoutPanelButtons.Size = new Size(425, 30);
            flowLayoutPanelButtons.TabIndex = 51;
            flowLayoutPanelButtons.WrapContents = false;

            kryptonButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            kryptonButtonCancel.AutoSize = true;
            kryptonButtonCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            kryptonButtonCancel.DialogResult = DialogResult.Cancel;
            kryptonButtonCancel.Location = new Point(365, 3);
            kryptonButtonCancel.Name = ResourceStringLoader.ResolveString(1602820726);
            kryptonButtonCancel.Size = new Size(57, 24);
            kryptonButtonCancel.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            kryptonButtonCancel.TabIndex = 52;
            kryptonButtonCancel.Values.Text = ResourceStringLoader.ResolveString(1602820678);

            kryptonButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            kryptonButtonOk.AutoSize = true;
            kryptonButtonOk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            kryptonButtonOk.Location = new Point(322, 3);
            kryptonButtonOk.Name = ResourceStringLoader.ResolveString(1602818491);
            kryptonButtonOk.Size = new Size(37, 24);
            kryptonButtonOk.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            kryptonButtonOk.TabIndex = 51;
            kryptonButtonOk.Values.Text = ResourceStringLoader.ResolveString(1602818447);
            kryptonButtonOk.Click += (sender, e) => DialogResult = DialogResult.OK;

            kryptonGroupMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            kryptonGroupMain.AutoSize = true;
            kryptonGroupMain.Location = new Point(3, 3);
            kryptonGroupMain.Name = ResourceStringLoader.ResolveString(1602818385);
            kryptonGroupMain.Panel.Controls.Add(tableLayoutContent);
            kryptonGroupMain.Size = new Size(425, 154);
            kryptonGroupMain.TabIndex = 2;

            tableLayoutContent.AutoSize = true;
            tableLayoutContent.ColumnCount = 2;
            tableLayoutContent.ColumnStyles.Add(new ColumnStyle());
            tableLayoutContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutContent.Controls.Add(kryptonPanelDimensions, 1, 3);
            tableLayoutContent.Controls.Add(kryptonLabelDimensions, 0, 3);
            tableLayoutContent.Controls.Add(panelTags, 1, 2);
            tableLayoutContent.Controls.Add(kryptonLabelTags, 0, 2);
            tableLayoutContent.Controls.Add(kryptonGroupIcon, 1, 1);
            tableLayoutContent.Controls.Add(kryptonLabelIcon, 0, 1);
            tableLayoutContent.Controls.Add(panelName, 1, 0);
            tableLayoutContent.Controls.Add(kryptonLabelName, 0, 0);
            tableLayoutContent.Dock = DockStyle.Fill;
            tableLayoutContent.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutContent.Location = new Point(0, 0);
            tableLayoutContent.Name = ResourceStringLoader.ResolveString(1602837878);
            tableLayoutContent.Padding = new Padding(0, 3, 0, 3);
            tableLayoutContent.RowCount = 4;
            tableLayoutContent.RowStyles.Add(new RowStyle());
            tableLayoutContent.RowStyles.Add(new RowStyle());
            tableLayoutContent.RowStyles.Add(new RowStyle());
            tableLayoutContent.RowStyles.Add(new RowStyle());
            tableLayoutContent.Size = new Size(423, 152);
            tableLayoutContent.TabIndex = 3;

            panelTags.Controls.Add(kryptonTextBoxTags);
            panelTags.Dock = DockStyle.Fill;
            panelTags.Location = new Point(89, 72);
            panelTags.Margin = new Padding(6, 3, 6, 3);
            panelTags.Name = ResourceStringLoader.ResolveString(1602836582);
            panelTags.Size = new Size(328, 48);
            panelTags.TabIndex = 10;

            kryptonTextBoxTags.Dock = DockStyle.Fill;
            kryptonTextBoxTags.Location = new Point(0, 0);
            kryptonTextBoxTags.Margin = new Padding(0);
            kryptonTextBoxTags.MaxLength = 32000;
            kryptonTextBoxTags.Multiline = true;
            kryptonTextBoxTags.Name = ResourceStringLoader.ResolveString(1602836596);
            kryptonTextBoxTags.ScrollBars = ScrollBars.Vertical;
            kryptonTextBoxTags.Size = new Size(328, 48);
            kryptonTextBoxTags.TabIndex = 11;
            kryptonTextBoxTags.KeyDown += OnKryptonTaxBoxTagsKeyDown;

            kryptonLabelTags.Location = new Point(6, 72);
            kryptonLabelTags.Margin = new Padding(6, 3, 6, 3);
            kryptonLabelTags.Name = ResourceStringLoader.ResolveString(1602836602);
            kryptonLabelTags.Size = new Size(38, 20);
            kryptonLabelTags.TabIndex = 9;
            kryptonLabelTags.Values.Text = ResourceStringLoader.ResolveString(1602836552);

            kryptonGroupIcon.AutoSize = true;
            kryptonGroupIcon.Location = new Point(89, 32);
            kryptonGroupIcon.Margin = new Padding(6, 3, 6, 3);
            kryptonGroupIcon.Name = ResourceStringLoader.ResolveString(1602838027);
            kryptonGroupIcon.Panel.Controls.Add(kryptonPictureBoxIcon);
            kryptonGroupIcon.Size = new Size(34, 34);
            kryptonGroupIcon.TabIndex = 8;

            kryptonPictureBoxIcon.BackColor = Color.Transparent;
            kryptonPictureBoxIcon.Cursor = Cursors.Hand;
            kryptonPictureBoxIcon.Location = new Point(0, 0);
            kryptonPictureBoxIcon.Margin = new Padding(0);
            kryptonPictureBoxIcon.Name = ResourceStringLoader.ResolveString(1602819344);
            kryptonPictureBoxIcon.Size = new Size(32, 32);
            kryptonPictureBoxIcon.SizeMode = PictureBoxSizeMode.Zoom;
            kryptonPictureBoxIcon.TabIndex = 0;
            kryptonPictureBoxIcon.TabStop = false;
            kryptonPictureBoxIcon.Click += OnKryptonPictureBoxIconClick;

            kryptonLabelIcon.Location = new Point(6, 32);
            kryptonLabelIcon.Margin = new Padding(6, 3, 6, 3);
            kryptonLabelIcon.Name = ResourceStringLoader.ResolveString(1602838041);
            kryptonLabelIcon.Size = new Size(36, 20);
            kryptonLabelIcon.TabIndex = 7;
            kryptonLabelIcon.Values.Text = ResourceStringLoader.ResolveString(1602836975);

            panelName.AutoSize = true;
            panelName.Controls.Add(kryptonTextBoxName);
            panelName.Dock = DockStyle.Top;
            panelName.Location = new Point(89, 6);
            panelName.Margin = new Padding(6, 3, 6, 3);
            panelName.Name = ResourceStringLoader.ResolveString(1602837826);
            panelName.Size = new Size(328, 20);
            panelName.TabIndex = 5;

            kryptonTextBoxName.Dock = DockStyle.Top;
            kryptonTextBoxName.Location = new Point(0, 0);
            kryptonTextBoxName.Margin = new Padding(0);
            kryptonTextBoxName.MaxLength = 128;
            kryptonTextBoxName.Name = ResourceStringLoader.ResolveString(1602837840);
            kryptonTextBoxName.Size = new Size(328, 20);
            kryptonTextBoxName.TabIndex = 6;
            kryptonTextBoxName.TextChanged += OnKryptonTextBoxNameTextChanged;

            kryptonLabelName.Location = new Point(6, 6);
            kryptonLabelName.Margin = new Padding(6, 3, 6, 3);
            kryptonLabelName.Name = ResourceStringLoader.ResolveString(1602837798);
            kryptonLabelName.Size = new Size(46, 20);
            kryptonLabelName.TabIndex = 4;
            kryptonLabelName.Values.Text = ResourceStringLoader.ResolveString(1602820959);

            kryptonLabelDimensions.Location = new Point(6, 126);
            kryptonLabelDimensions.Margin = new Padding(6, 3, 6, 3);
            kryptonLabelDimensions.Name = ResourceStringLoader.ResolveString(1602830802);
            kryptonLabelDimensions.Size = new Size(71, 20);
            kryptonLabelDimensions.TabIndex = 12;
            kryptonLabelDimensions.Values.Text = ResourceStringLoader.ResolveString(1602830761);
            kryptonLabelDimensions.Visible = false;

            kryptonPanelDimensions.AutoSize = true;
            kryptonPanelDimensions.Controls.Add(kryptonTextBoxDimensions);
            kryptonPanelDimensions.Dock = DockStyle.Top;
            kryptonPanelDimensions.Location = new Point(89, 126);
            kryptonPanelDimensions.Margin = new Padding(6, 3, 6, 3);
            kryptonPanelDimensions.Name = ResourceStringLoader.ResolveString(1602830779);
            kryptonPanelDimensions.Size = new Size(328, 20);
            kryptonPanelDimensions.TabIndex = 13;
            kryptonPanelDimensions.Visible = false;

            kryptonTextBoxDimensions.Dock = DockStyle.Top;
            kryptonTextBoxDimensions.Location = new Point(0, 0);
            kryptonTextBoxDimensions.Margin = new Padding(0);
            kryptonTextBoxDimensions.MaxLength = 128;
            kryptonTextBoxDimensions.Name = ResourceStringLoader.ResolveString(1602830738);
            kryptonTextBoxDimensions.Size = new Size(328, 20);
            kryptonTextBoxDimensions.TabIndex = 14;

            AcceptButton = kryptonButtonOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = kryptonButtonCancel;
            ClientSize = new Size(449, 223);
            Controls.Add(kryptonPanelMain);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(465, 39);
            Name = ResourceStringLoader.ResolveString(1602830697);
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = ResourceStringLoader.ResolveString(1602830657);

            ((ISupportInitialize)kryptonPanelMain).EndInit();
            kryptonPanelMain.ResumeLayout(false);
            kryptonPanelMain.PerformLayout();
            tableLayoutMain.ResumeLayout(false);
            tableLayoutMain.PerformLayout();
            flowLayoutPanelButtons.ResumeLayout(false);
            flowLayoutPanelButtons.PerformLayout();
            ((ISupportInitialize)kryptonGroupMain.Panel).EndInit();
            kryptonGroupMain.Panel.ResumeLayout(false);
            kryptonGroupMain.Panel.PerformLayout();
            ((ISupportInitialize)kryptonGroupMain).EndInit();
            kryptonGroupMain.ResumeLayout(false);
            tableLayoutContent.ResumeLayout(false);
            tableLayoutContent.PerformLayout();
            panelTags.ResumeLayout(false);
            panelTags.PerformLayout();
            ((ISupportInitialize)kryptonGroupIcon.Panel).EndInit();
            kryptonGroupIcon.Panel.ResumeLayout(false);
            ((ISupportInitialize)kryptonGroupIcon).EndInit();
            kryptonGroupIcon.ResumeLayout(false);
            ((ISupportInitialize)kryptonPictureBoxIcon).EndInit();
            panelName.ResumeLayout(false);
            panelName.PerformLayout();
            kryptonPanelDimensions.ResumeLayout(false);
            kryptonPanelDimensions.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
