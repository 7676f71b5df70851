/*
 * Shows a modal dialog that collects a name, an e-mail address and an access level, then asks the
 * online shape library to add that user. The constructor fills the access-rights list from the
 * enum, and a private property maps list positions straight to enum values. Clicking Add User
 * swaps the button row for a status-and-abort row and starts the request. It then pumps window
 * messages until a success or failure callback sets a flag. The running request is kept under a
 * lock, so the Abort button and Dispose can both cancel it, and a finally block clears it and
 * restores the inputs. ShapeLibrary must be assigned before the user clicks Add User.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.Resources;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms
{
    /// <summary>
    /// Represents the form for adding a user to a shared shape library.
    /// </summary>
    public class AddUserForm : AutoScalableForm
    {
        #region Fields

        /// <summary>
        /// The lock object.
        /// </summary>
        private readonly object _LockObject = new object();

        /// <summary>
        /// The request object.
        /// </summary>
        private IRequest _Request;

        /// <summary>
        /// The instant tooltip.
        /// </summary>
        private InstantToolTip _Tooltip;

        /// <summary>
        /// The online shape library.
        /// </summary>
        private IOnlineShapeLibrary _OnlineShapeLibrary;

        #endregion

        #region Form

        /// <summary>
        /// Initializes a new instance of the <see cref="AddUserForm"/> class.
        /// </summary>
        public AddUserForm()
        {
            InitializeComponent();

            // Initialize the access rights drop down
            _AccessRightsDropDown.Items.Clear();
            // Enum.GetValues returns the values sorted by their numeric value, so list item i
            // holds the i-th smallest value; SelectedAccessRights casts the index directly, which
            // matches only while the enum values run 0, 1, 2 and so on without gaps.
            foreach (ShapeLibraryAccessRights accessRight in Enum.GetValues(typeof(ShapeLibraryAccessRights)).Cast<ShapeLibraryAccessRights>())
                _AccessRightsDropDown.Items.Add(AccessRightsFormatter.GetAccessRightsText(accessRight));
            // Goes through the index cast, so ReadWrite is selected by its integer value; the Add
            // User button stays disabled until OnUserDataChanged finds valid input.
            SelectedAccessRights = ShapeLibraryAccessRights.ReadWrite;

            // Initialize the instant tool tip
            _Tooltip = new InstantToolTip(_ToolTipImageBox);

            // Apply the localized strings and assign the fonts
            ApplyLocalizedResources();
        }

        /// <summary>
        /// Gets or sets the online shape library.
        /// </summary>
        public IOnlineShapeLibrary ShapeLibrary
        {
            // OnAddUserButtonClicked throws InvalidOperationException if this is still null when
            // the button is clicked.
            get { return _OnlineShapeLibrary; }
            set { _OnlineShapeLibrary = value; }
        }

        #endregion

        #region Cleanup

        /// <inheritdoc cref="Form.Dispose(bool)" />
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing; any request still stored in _Request is
            // aborted here through the same path as the Abort button.
            if (disposing)
            {
                // Cancel the open server request, if any
                CancelRequest();

                // Dispose the tooltip
                if (_Tooltip != null)
                {
                    _Tooltip.Dispose();
                    _Tooltip = null;
                }

                // Dispose the components
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Resources

        /// <inheritdoc cref="AutoScalableForm.InitImageResources(System.Single)"/>
        protected override void InitImageResources(float scaleFactor)
        {
            // Skips the image swap while either control is still null; the base implementation
            // runs in every case.
            if (_ToolTipImageBox != null && _AbortButton != null)
            {
                // The old image is kept and disposed only after its replacement is assigned, so
                // the control never points at a disposed image and each rescale does not leak the
                // previous bitmap.
                Image oldImage = _ToolTipImageBox.Image;
                _ToolTipImageBox.Image = Resources.Resources.StatusInformation36X32(scaleFactor);
                if (oldImage != null)
                    oldImage.Dispose();

                oldImage = _AbortButton.Values.Image;
                _AbortButton.Values.Image = Resources.Resources.AbortIcon(scaleFactor);
                if (oldImage != null)
                    oldImage.Dispose();
            }

            base.InitImageResources(scaleFactor);
        }

        /// <inheritdoc cref="AutoScalableForm.OnFontSizeScaleFactorChanged"/>
        protected override void OnFontSizeScaleFactorChanged()
        {
            // Tell the tooltip instance about the change in the font size scale factor
            _Tooltip.FontSizeScaleFactor = FontSizeScaleFactor;

            base.OnFontSizeScaleFactorChanged();
        }

        #endregion

        #region Access Rights

        /// <summary>
        /// Gets or sets the selected access rights.
        /// </summary>
        private ShapeLibraryAccessRights SelectedAccessRights
        {
            // Returns the list index cast to the enum, so a selection of -1 (nothing chosen)
            // yields -1 rather than a defined value.
            get { return (ShapeLibraryAccessRights)_AccessRightsDropDown.SelectedIndex; }
            set { _AccessRightsDropDown.SelectedIndex = (int)value; }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Applies the localized resources.
        /// </summary>
        private void ApplyLocalizedResources()
        {
            // Form properties
            Text = Strings.AddUserDialogTitle;

            // Add user group
            _BodyLabel.Text = Strings.AddUserBody;
            _NameLabel.Text = Strings.AddUserNameLabel;
            _AddressLabel.Text = Strings.AddUserEmailAddressLabel;
            _AccessRightsLabel.Text = Strings.AccessRightsLabel;

            // Buttons
            _AddUserButton.Text = Strings.AddUserButton;
            _CancelButton.Text = Strings.CancelButton;
            _AbortButton.Text = Strings.AbortButton;

            // Tool tip
            _Tooltip.Title = Strings.AccessRightsTooltipTitle;
            _Tooltip.Body = Strings.AccessRightsTooltipBody;
        }

        /// <summary>
        /// Handles errors occurred while communicating with the server.
        /// </summary>
        /// <param name="e">The exception instance.</param>
        /// <param name="message">The user-friendly main error message to display.</param>
        private void HandleServerError(Exception e, string message)
        {
            // An abort started by CancelRequest surfaces as this exception and ends silently, with
            // no log entry or message box.
            if (e is RequestAbortedException)
                return;

            // A null message falls back to the generic server-access text; for example, the
            // add-user failure callback passes AddUserFailure, so that text is used instead.
            message = message ?? Strings.ServerAccessFailure;
            Logger.Error(message, e);
            // Queues the message box on the form's thread instead of showing it inline, so the
            // failure callback can go on to set the completion signal that ends the wait loop.
            ControlUtils.ExecuteThreadSafeAsync(this, () => Dialogs.ShowErrorMessageBox(e, message));
        }

        /// <summary>
        /// Aborts a currently running request to the server.
        /// </summary>
        private void CancelRequest()
        {
            // Shares the lock with the click handler, which sets _Request before waiting and
            // clears it in its finally block.
            lock (_LockObject)
            {
                if (_Request != null)
                {
                    // The status label switches to the cancelling text before Abort is called, so
                    // the user sees the change while the request shuts down.
                    _AbortLabel.Text = Strings.CancelRequestStatus;
                    _Request.Abort(true);
                }
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles the 'TextChanged' event of the <see cref="_NameTextBox"/> and <see cref="_EmailAddressTextBox"/> controls.
        /// </summary>
        private void OnUserDataChanged(object sender, EventArgs e)
        {
            // Enable or disable the 'Add User' button based on whether the data is valid
            _AddUserButton.Enabled = _NameTextBox.Text.Trim().Length > 0 && Utils.IsValidEmailAddress(_EmailAddressTextBox.Text.Trim());
        }

        /// <summary>
        /// Handles the 'Click' event of the <see cref="_AddUserButton"/> control.
        /// </summary>
        private void OnAddUserButtonClicked(object sender, EventArgs e)
        {
            // Send the request
            if (ShapeLibrary == null)
                throw new InvalidOperationException("Invalid state: This form is expected to have a valid ShapeLibrary instance.");
            // Inputs are disabled and the button row is replaced by the abort row inside one
            // SuspendLayout/ResumeLayout pair, so the table lays out once; the status starts at
            // progress 0.0.
            Cursor = Cursors.AppStarting;
            _OuterTableLayoutPanel.SuspendLayout();
            _NameTextBox.Enabled = false;
            _EmailAddressTextBox.Enabled = false;
            _AccessRightsDropDown.Enabled = false;
            _ButtonPanel.Visible = false;
            _AbortLabel.Text = string.Format(Strings.AddUserStatus, 0.0f);
            _AbortPanel.Visible = true;
            _OuterTableLayoutPanel.ResumeLayout();
            // The trimmed values are the same ones OnUserDataChanged validated, so surrounding
            // spaces are never sent.
            var request = ShapeLibrary.AddUser(_NameTextBox.Text.Trim(), _EmailAddressTextBox.Text.Trim(), SelectedAccessRights);
            request.Progress += (o, args) =>
            {
                // IsAborted is checked both before and after marshaling because an abort can land
                // in between; a late progress update would otherwise overwrite the cancelling text
                // set by CancelRequest.
                if (request.IsAborted)
                    return;

                ControlUtils.ExecuteThreadSafe(this, () =>
                {
                    if (request.IsAborted)
                        return;

                    _AbortLabel.Text = string.Format(Strings.AddUserStatus, args.Progress);
                });
            };
            lock (_LockObject)
            {
                // Abort clicks are only processed inside the DoEvents loop below, which starts
                // after this assignment, so CancelRequest always finds the request while it is
                // running.
                _Request = request;
            }

            // Wait for the server request to complete and report errors
            try
            {
                // Two flags are needed: signal ends the wait loop on either outcome, while success
                // is set only by the success callback.
                var signal = new SynchronizedValue<bool>(false);
                var success = new SynchronizedValue<bool>(false);

                // Run the add user request
                request.ExecuteAsync(
                    // Success
                    () =>
                    {
                        // Make a note of the success...
                        success.Value = true;

                        // ...and set the completion signal
                        signal.Value = true;
                    },

                    // Failure
                    error =>
                    {
                        // Handle the server error
                        HandleServerError(error, Strings.AddUserFailure);

                        // Signal task completion
                        signal.Value = true;
                    });

                // Run a message event loop while waiting for the request to complete
                while (!signal.Value)
                    Application.DoEvents();

                // Check for a successful outcome and notify
                if (success.Value)
                {
                    // Runs only after the loop ends with success; setting DialogResult to OK
                    // closes the modal dialog once the finally block has restored the controls.
                    Dialogs.ShowInfoMessageBox(this, string.Format(Strings.AddUserSuccess, _EmailAddressTextBox.Text.Trim()));
                    DialogResult = DialogResult.OK;
                }
            }
            finally
            {
                // Clear the request
                lock(_LockObject)
                {
                    // Cleared under the lock so a later Abort click or Dispose finds nothing left
                    // to abort.
                    _Request = null;
                }

                // Restore the button state
                _OuterTableLayoutPanel.SuspendLayout();
                // Runs on success, failure, abort or exception alike, bringing back the button row
                // and re-enabling the inputs.
                _AbortPanel.Visible = false;
                _ButtonPanel.Visible = true;
                _NameTextBox.Enabled = true;
                _EmailAddressTextBox.Enabled = true;
                _AccessRightsDropDown.Enabled = true;
                _OuterTableLayoutPanel.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Handles the 'Click' event of the <see cref="_AbortButton"/> control.
        /// </summary>
        private void OnAbortButtonClicked(object sender, EventArgs e)
        {
            // Uses the same cancellation path as Dispose; it does nothing when no request is
            // stored.
            CancelRequest();
        }

        #endregion

        #region Designer

        /// <summary>
        /// The designer components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private KryptonPanel _MainPanel;
        /// <summary>
        /// The outer table stacks the input group, the button row and the abort row; the click
        /// handler shows one of the last two at a time.
        /// </summary>
        private ScalingTableLayout _OuterTableLayoutPanel;
        private FlowLayoutPanel _ButtonPanel;
        private KryptonButton _CancelButton;
        private KryptonButton _AddUserButton;
        private KryptonGroup _AddUserGroup;
        private ScalingTableLayout _AddUserTableLayoutPanel;
        private AutoHeightLabel _BodyLabel;
        private KryptonLabel _NameLabel;
        private KryptonTextBox _NameTextBox;
        private KryptonLabel _AccessRightsLabel;
        private KryptonTextBox _EmailAddressTextBox;
        private KryptonLabel _AddressLabel;
        private ScalingTableLayout _AccessRightsTableLayoutPanel;
        /// <summary>
        /// DropDownList style limits the selection to the items the constructor adds, so
        /// SelectedAccessRights only sees indexes from that list or -1.
        /// </summary>
        private KryptonComboBox _AccessRightsDropDown;
        /// <summary>
        /// Hosts the InstantToolTip created in the constructor; its image is replaced and disposed
        /// in InitImageResources at each scale factor.
        /// </summary>
        private PictureBox _ToolTipImageBox;
        private FlowLayoutPanel _AbortPanel;
        private KryptonButton _AbortButton;
        private KryptonLabel _AbortLabel;
        private Panel _NameTextBoxPanel;
        private Panel _EmailAddressTextBoxPanel;
        private Panel _BodyLabelPanel;
        private Panel _AccessRightsDropDownPanel;

        /// <summary>
        /// Creates and lays out the controls of the form.
        /// </summary>
        private void InitializeComponent()
        {
            this._MainPanel = new KryptonPanel();
            this._OuterTableLayoutPanel = new ScalingTableLayout();
            this._AddUserGroup = new KryptonGroup();
            this._AddUserTableLayoutPanel = new PaletteBackgroundControl();
            this._BodyLabel = new AutoHeightLabel();
            this._NameLabel = new KryptonLabel();
            this._NameTextBoxPanel = new Panel();
            this._NameTextBox = new KryptonTextBox();
            this._AddressLabel = new KryptonLabel();
            this._EmailAddressTextBoxPanel = new Panel();
            this._EmailAddressTextBox = new KryptonTextBox();
            this._AccessRightsLabel = new KryptonLabel();
            this._AccessRightsTableLayoutPanel = new ScalingTableLayout();
            this._ToolTipImageBox = new PictureBox();
            this._AccessRightsDropDown = new KryptonComboBox();
            this._ButtonPanel = new FlowLayoutPanel();
            this._CancelButton = new KryptonButton();
            this._AddUserButton = new KryptonButton();
            this._AbortPanel = new FlowLayoutPanel();
            this._AbortButton = new KryptonButton();
            this._AbortLabel = new KryptonLabel();
            this._BodyLabelPanel = new Panel();
            this._AccessRightsDropDownPanel = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this._MainPanel)).BeginInit();
            this._MainPanel.SuspendLayout();
            this._OuterTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddUserGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._AddUserGroup.Panel)).BeginInit();
            this._AddUserGroup.Panel.SuspendLayout();
            this._AddUserGroup.SuspendLayout();
            this._AddUserTableLayoutPanel.SuspendLayout();
            this._NameTextBoxPanel.SuspendLayout();
            this._EmailAddressTextBoxPanel.SuspendLayout();
            this._AccessRightsTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ToolTipImageBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._AccessRightsDropDown)).BeginInit();
            this._ButtonPanel.SuspendLayout();
            this._AbortPanel.SuspendLayout();
            this._BodyLabelPanel.SuspendLayout();
            this._AccessRightsDropDownPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // _MainPanel
            //
            this._MainPanel.AutoSize = true;
            this._MainPanel.Controls.Add(this._OuterTableLayoutPanel);
            this._MainPanel.Dock = DockStyle.Top;
            this._MainPanel.Location = new Point(0, 0);
            this._MainPanel.Name = "_MainPanel";
            this._MainPanel.Padding = new Padding(9);
            this._MainPanel.Size = new Size(384, 228);
            this._MainPanel.TabIndex = 0;
            //
            // _OuterTableLayoutPanel
            //
            this._OuterTableLayoutPanel.AutoSize = true;
            this._OuterTableLayoutPanel.BackColor = Color.Transparent;
            this._OuterTableLayoutPanel.ColumnCount = 1;
            this._OuterTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._OuterTableLayoutPanel.Controls.Add(this._AddUserGroup, 0, 0);
            this._OuterTableLayoutPanel.Controls.Add(this._ButtonPanel, 0, 1);
            this._OuterTableLayoutPanel.Controls.Add(this._AbortPanel, 0, 2);
            this._OuterTableLayoutPanel.Dock = DockStyle.Top;
            this._OuterTableLayoutPanel.Location = new Point(9, 9);
            this._OuterTableLayoutPanel.Name = "_OuterTableLayoutPanel";
            this._OuterTableLayoutPanel.RowCount = 3;
            this._OuterTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._OuterTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._OuterTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._OuterTableLayoutPanel.Size = new Size(366, 210);
            this._OuterTableLayoutPanel.TabIndex = 1;
            //
            // _AddUserGroup
            //
            this._AddUserGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._AddUserGroup.AutoSize = true;
            this._AddUserGroup.Location = new Point(3, 3);
            this._AddUserGroup.Name = "_AddUserGroup";
            this._AddUserGroup.Panel.Controls.Add(this._AddUserTableLayoutPanel);
            this._AddUserGroup.Size = new Size(360, 132);
            this._AddUserGroup.TabIndex = 2;
            //
            // _AddUserTableLayoutPanel
            //
            this._AddUserTableLayoutPanel.AutoSize = true;
            this._AddUserTableLayoutPanel.ColumnCount = 2;
            this._AddUserTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this._AddUserTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._AddUserTableLayoutPanel.Controls.Add(this._BodyLabelPanel, 0, 0);
            this._AddUserTableLayoutPanel.Controls.Add(this._NameLabel, 0, 1);
            this._AddUserTableLayoutPanel.Controls.Add(this._NameTextBoxPanel, 1, 1);
            this._AddUserTableLayoutPanel.Controls.Add(this._AddressLabel, 0, 2);
            this._AddUserTableLayoutPanel.Controls.Add(this._EmailAddressTextBoxPanel, 1, 2);
            this._AddUserTableLayoutPanel.Controls.Add(this._AccessRightsLabel, 0, 3);
            this._AddUserTableLayoutPanel.Controls.Add(this._AccessRightsTableLayoutPanel, 1, 3);
            this._AddUserTableLayoutPanel.Dock = DockStyle.Fill;
            this._AddUserTableLayoutPanel.Location = new Point(0, 0);
            this._AddUserTableLayoutPanel.Name = "_AddUserTableLayoutPanel";
            this._AddUserTableLayoutPanel.Padding = new Padding(6, 6, 6, 9);
            this._AddUserTableLayoutPanel.RowCount = 4;
            this._AddUserTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._AddUserTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._AddUserTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._AddUserTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._AddUserTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._AddUserTableLayoutPanel.Size = new Size(358, 130);
            this._AddUserTableLayoutPanel.TabIndex = 3;
            //
            // _BodyLabel
            //
            this._BodyLabel.Dock = DockStyle.Top;
            this._BodyLabel.ForeColor = Color.FromArgb(30, 57, 91);
            this._BodyLabel.Location = new Point(0, 0);
            this._BodyLabel.Margin = new Padding(0);
            this._BodyLabel.Name = "_BodyLabel";
            this._BodyLabel.Size = new Size(340, 30);
            this._BodyLabel.Text = "Body";
            //
            // _NameLabel
            //
            this._NameLabel.Location = new Point(9, 45);
            this._NameLabel.Name = "_NameLabel";
            this._NameLabel.Size = new Size(43, 20);
            this._NameLabel.StateCommon.Padding = new Padding(0, -1, -1, -1);
            this._NameLabel.TabIndex = 4;
            this._NameLabel.Values.Text = "Name:";
            //
            // _NameTextBoxPanel
            //
            this._NameTextBoxPanel.AutoSize = true;
            this._NameTextBoxPanel.Controls.Add(this._NameTextBox);
            this._NameTextBoxPanel.Dock = DockStyle.Top;
            this._NameTextBoxPanel.Location = new Point(100, 45);
            this._NameTextBoxPanel.Name = "_NameTextBoxPanel";
            this._NameTextBoxPanel.Size = new Size(249, 20);
            this._NameTextBoxPanel.TabIndex = 5;
            //
            // _NameTextBox
            //
            this._NameTextBox.Dock = DockStyle.Top;
            this._NameTextBox.Location = new Point(0, 0);
            this._NameTextBox.MaxLength = 100;
            this._NameTextBox.Name = "_NameTextBox";
            this._NameTextBox.Size = new Size(249, 20);
            this._NameTextBox.TabIndex = 5;
            this._NameTextBox.TextChanged += new EventHandler(this.OnUserDataChanged);
            //
            // _AddressLabel
            //
            this._AddressLabel.Location = new Point(9, 71);
            this._AddressLabel.Name = "_AddressLabel";
            this._AddressLabel.Size = new Size(85, 20);
            this._AddressLabel.StateCommon.Padding = new Padding(0, -1, -1, -1);
            this._AddressLabel.TabIndex = 6;
            this._AddressLabel.Values.Text = "E-mail address:";
            //
            // _EmailAddressTextBoxPanel
            //
            this._EmailAddressTextBoxPanel.AutoSize = true;
            this._EmailAddressTextBoxPanel.Controls.Add(this._EmailAddressTextBox);
            this._EmailAddressTextBoxPanel.Dock = DockStyle.Top;
            this._EmailAddressTextBoxPanel.Location = new Point(100, 71);
            this._EmailAddressTextBoxPanel.Name = "_EmailAddressTextBoxPanel";
            this._EmailAddressTextBoxPanel.Size = new Size(249, 20);
            this._EmailAddressTextBoxPanel.TabIndex = 7;
            //
            // _EmailAddressTextBox
            //
            this._EmailAddressTextBox.Dock = DockStyle.Top;
            this._EmailAddressTextBox.Location = new Point(0, 0);
            this._EmailAddressTextBox.MaxLength = 256;
            this._EmailAddressTextBox.Name = "_EmailAddressTextBox";
            this._EmailAddressTextBox.Size = new Size(249, 20);
            this._EmailAddressTextBox.TabIndex = 7;
            this._EmailAddressTextBox.TextChanged += new EventHandler(this.OnUserDataChanged);
            //
            // _AccessRightsLabel
            //
            this._AccessRightsLabel.Location = new Point(9, 97);
            this._AccessRightsLabel.Name = "_AccessRightsLabel";
            this._AccessRightsLabel.Size = new Size(81, 20);
            this._AccessRightsLabel.StateCommon.Padding = new Padding(0, -1, -1, -1);
            this._AccessRightsLabel.TabIndex = 8;
            this._AccessRightsLabel.Values.Text = "Access rights:";
            //
            // _AccessRightsTableLayoutPanel
            //
            this._AccessRightsTableLayoutPanel.AutoSize = true;
            this._AccessRightsTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._AccessRightsTableLayoutPanel.ColumnCount = 2;
            this._AccessRightsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._AccessRightsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this._AccessRightsTableLayoutPanel.Controls.Add(this._ToolTipImageBox, 1, 0);
            this._AccessRightsTableLayoutPanel.Controls.Add(this._AccessRightsDropDownPanel, 0, 0);
            this._AccessRightsTableLayoutPanel.Dock = DockStyle.Top;
            this._AccessRightsTableLayoutPanel.Location = new Point(97, 94);
            this._AccessRightsTableLayoutPanel.Margin = new Padding(0);
            this._AccessRightsTableLayoutPanel.Name = "_AccessRightsTableLayoutPanel";
            this._AccessRightsTableLayoutPanel.RowCount = 1;
            this._AccessRightsTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._AccessRightsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._AccessRightsTableLayoutPanel.Size = new Size(255, 27);
            this._AccessRightsTableLayoutPanel.TabIndex = 9;
            //
            // _ToolTipImageBox
            //
            this._ToolTipImageBox.Cursor = Cursors.Default;
            this._ToolTipImageBox.Location = new Point(236, 5);
            this._ToolTipImageBox.Margin = new Padding(0, 5, 3, 3);
            this._ToolTipImageBox.Name = "_ToolTipImageBox";
            this._ToolTipImageBox.Size = new Size(16, 16);
            this._ToolTipImageBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this._ToolTipImageBox.TabIndex = 14;
            this._ToolTipImageBox.TabStop = false;
            //
            // _AccessRightsDropDown
            //
            this._AccessRightsDropDown.Dock = DockStyle.Top;
            this._AccessRightsDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
            this._AccessRightsDropDown.DropDownWidth = 236;
            this._AccessRightsDropDown.Location = new Point(0, 0);
            this._AccessRightsDropDown.Margin = new Padding(0);
            this._AccessRightsDropDown.Name = "_AccessRightsDropDown";
            this._AccessRightsDropDown.Size = new Size(230, 21);
            this._AccessRightsDropDown.StateCommon.Item.Content.ShortText.Prefix = PaletteTextHotkeyPrefix.No;
            this._AccessRightsDropDown.TabIndex = 10;
            //
            // _ButtonPanel
            //
            this._ButtonPanel.AutoSize = true;
            this._ButtonPanel.BackColor = Color.Transparent;
            this._ButtonPanel.Controls.Add(this._CancelButton);
            this._ButtonPanel.Controls.Add(this._AddUserButton);
            this._ButtonPanel.Dock = DockStyle.Top;
            this._ButtonPanel.FlowDirection = FlowDirection.RightToLeft;
            this._ButtonPanel.Location = new Point(3, 141);
            this._ButtonPanel.Name = "_ButtonPanel";
            this._ButtonPanel.Size = new Size(360, 30);
            this._ButtonPanel.TabIndex = 50;
            this._ButtonPanel.WrapContents = false;
            //
            // _CancelButton
            //
            this._CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._CancelButton.AutoSize = true;
            this._CancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._CancelButton.DialogResult = DialogResult.Cancel;
            this._CancelButton.Location = new Point(300, 3);
            this._CancelButton.Name = "_CancelButton";
            this._CancelButton.Size = new Size(57, 24);
            this._CancelButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this._CancelButton.TabIndex = 52;
            this._CancelButton.Values.Text = "Cancel";
            //
            // _AddUserButton
            //
            this._AddUserButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._AddUserButton.AutoSize = true;
            this._AddUserButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._AddUserButton.Enabled = false;
            this._AddUserButton.Location = new Point(223, 3);
            this._AddUserButton.Name = "_AddUserButton";
            this._AddUserButton.Size = new Size(71, 24);
            this._AddUserButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this._AddUserButton.TabIndex = 51;
            this._AddUserButton.Values.Text = "Add User";
            this._AddUserButton.Click += new EventHandler(this.OnAddUserButtonClicked);
            //
            // _AbortPanel
            //
            this._AbortPanel.AutoSize = true;
            this._AbortPanel.BackColor = Color.Transparent;
            this._AbortPanel.Controls.Add(this._AbortButton);
            this._AbortPanel.Controls.Add(this._AbortLabel);
            this._AbortPanel.Dock = DockStyle.Top;
            this._AbortPanel.FlowDirection = FlowDirection.RightToLeft;
            this._AbortPanel.Location = new Point(3, 177);
            this._AbortPanel.Name = "_AbortPanel";
            this._AbortPanel.Size = new Size(360, 30);
            this._AbortPanel.TabIndex = 60;
            this._AbortPanel.Visible = false;
            this._AbortPanel.WrapContents = false;
            //
            // _AbortButton
            //
            this._AbortButton.AutoSize = true;
            this._AbortButton.Location = new Point(316, 3);
            this._AbortButton.Margin = new Padding(0, 3, 3, 3);
            this._AbortButton.Name = "_AbortButton";
            this._AbortButton.Size = new Size(41, 24);
            this._AbortButton.TabIndex = 62;
            this._AbortButton.Values.Text = "Abort";
            this._AbortButton.Click += new EventHandler(this.OnAbortButtonClicked);
            //
            // _AbortLabel
            //
            this._AbortLabel.Dock = DockStyle.Right;
            this._AbortLabel.Location = new Point(210, 3);
            this._AbortLabel.Margin = new Padding(0, 3, 0, 3);
            this._AbortLabel.Name = "_AbortLabel";
            this._AbortLabel.Size = new Size(106, 24);
            this._AbortLabel.TabIndex = 61;
            this._AbortLabel.Values.Text = "Status";
            //
            // _BodyLabelPanel
            //
            this._BodyLabelPanel.AutoSize = true;
            this._AddUserTableLayoutPanel.SetColumnSpan(this._BodyLabelPanel, 2);
            this._BodyLabelPanel.Controls.Add(this._BodyLabel);
            this._BodyLabelPanel.Dock = DockStyle.Top;
            this._BodyLabelPanel.Location = new Point(9, 9);
            this._BodyLabelPanel.Name = "_BodyLabelPanel";
            this._BodyLabelPanel.Size = new Size(340, 30);
            this._BodyLabelPanel.TabIndex = 3;
            //
            // _AccessRightsDropDownPanel
            //
            this._AccessRightsDropDownPanel.AutoSize = true;
            this._AccessRightsDropDownPanel.Controls.Add(this._AccessRightsDropDown);
            this._AccessRightsDropDownPanel.Dock = DockStyle.Top;
            this._AccessRightsDropDownPanel.Location = new Point(3, 3);
            this._AccessRightsDropDownPanel.Name = "_AccessRightsDropDownPanel";
            this._AccessRightsDropDownPanel.Size = new Size(230, 21);
            this._AccessRightsDropDownPanel.TabIndex = 10;
            //
            // AddUserForm
            //
            this.AcceptButton = this._AddUserButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this._CancelButton;
            this.ClientSize = new Size(384, 238);
            this.Controls.Add(this._MainPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(390, 39);
            this.Name = "AddUserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add User";
            ((System.ComponentModel.ISupportInitialize)(this._MainPanel)).EndInit();
            this._MainPanel.ResumeLayout(false);
            this._MainPanel.PerformLayout();
            this._OuterTableLayoutPanel.ResumeLayout(false);
            this._OuterTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddUserGroup.Panel)).EndInit();
            this._AddUserGroup.Panel.ResumeLayout(false);
            this._AddUserGroup.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddUserGroup)).EndInit();
            this._AddUserGroup.ResumeLayout(false);
            this._AddUserTableLayoutPanel.ResumeLayout(false);
            this._AddUserTableLayoutPanel.PerformLayout();
            this._NameTextBoxPanel.ResumeLayout(false);
            this._NameTextBoxPanel.PerformLayout();
            this._EmailAddressTextBoxPanel.ResumeLayout(false);
            this._EmailAddressTextBoxPanel.PerformLayout();
            this._AccessRightsTableLayoutPanel.ResumeLayout(false);
            this._AccessRightsTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ToolTipImageBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._AccessRightsDropDown)).EndInit();
            this._ButtonPanel.ResumeLayout(false);
            this._ButtonPanel.PerformLayout();
            this._AbortPanel.ResumeLayout(false);
            this._AbortPanel.PerformLayout();
            this._BodyLabelPanel.ResumeLayout(false);
            this._AccessRightsDropDownPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
