/*
 * Shows a modal dialog that collects a name, an e-mail address and an access right, then asks the
 * online shape library in ShapeLibrary to add that user. The add button is enabled only while the
 * name is non-blank and the e-mail address is valid. Clicking it hides the buttons, shows a
 * progress row and starts the request asynchronously. It then pumps the message loop until a
 * callback marks the request finished. Progress and error callbacks are posted to the UI thread
 * with BeginInvoke. The running request is shared with Cancel, which the Abort button and Dispose
 * call, under m_requestLock.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Lantevex.ShapeChef.Common.Localization;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Online;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Logging;
using Lantevex.ShapeChef.Common.Utilities.Requests;
using Lantevex.ShapeChef.UI.Common.Controls;
using Lantevex.ShapeChef.UI.Common.Utilities;
using Lantevex.ShapeChef.UI.Resources;

namespace Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.Forms
{
    public partial class AddUserForm : Form
    {
        /// <summary>
        /// The add request in flight, or null when idle; set by OnAddUser, cleared in its finally
        /// block, and always read or written under m_requestLock.
        /// </summary>
        private IRequest m_request;
        private InstantToolTip m_helpToolTip;
        private IContainer m_components;
        private readonly object m_requestLock = new object();

        public AddUserForm()
        {
            InitializeComponent();

            // Init components
            m_accessRightsComboBox.Items.Clear();
            // Items are added in enum value order, so getAccessRights and setAccessRights can cast
            // directly between combo index and enum value as long as the values run 0, 1, 2
            // without gaps.
            foreach (var accessRight in Enum.GetValues(typeof(ShapeLibraryAccessRights)).Cast<ShapeLibraryAccessRights>())
            {
                m_accessRightsComboBox.Items.Add(accessRight.ToStringEx());
            }
            // Preselects Contributor so a valid index is always selected before the user acts.
            setAccessRights(ShapeLibraryAccessRights.Contributor);

            // Init images
            m_accessRightsHelpIconImage.Image = Resources.Resources.ShapeLibraryTaskPane_AddUserForm_HelpIcon;
            m_abortButton.Values.Image = Resources.Resources.Control_HideButton;

            // New tooltip
            m_helpToolTip = new InstantToolTip(m_accessRightsHelpIconImage);
            
            // Init language strings
            initLanguageStrings();
        }

        /// <summary>
        /// Must be set before the add button is clicked, otherwise OnAddUser throws
        /// InvalidOperationException.
        /// </summary>
        public IOnlineShapeLibrary ShapeLibrary { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Aborts any add request still in flight before the form's components go away.
                Cancel();
                if (m_helpToolTip != null)
                {
                    m_helpToolTip.Dispose();
                    m_helpToolTip = null;
                }
                if (m_components != null) m_components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ShapeLibraryAccessRights getAccessRights()
        {
            return (ShapeLibraryAccessRights)m_accessRightsComboBox.SelectedIndex;
        }

        private void setAccessRights(ShapeLibraryAccessRights value)
        {
            m_accessRightsComboBox.SelectedIndex = (int)value;
        }

        // Subsidiaries
        private void initLanguageStrings()
        {
            Text = Strings.AddUserDialogTitle;
            m_headerLabel.Text = Strings.AddUserBody;
            m_nameLabel.Text = Strings.AddUserNameLabel;
            m_emailAddressLabel.Text = Strings.AddUserEmailAddressLabel;
            m_accessRightsLabel.Text = Strings.AccessRightsLabel;
            m_okButton.Text = Strings.AddUserButton;
            m_cancelButton.Text = Strings.CancelButton;
            m_abortButton.Text = Strings.AbortButton;
            m_helpToolTip.Title = Strings.AccessRightsTooltipTitle;
            m_helpToolTip.Body = Strings.AccessRightsTooltipBody;
        }

        // Utilities
        private void handleException(Exception ex, string message)
        {
            // An aborted request comes from the user's own choice, so it is neither logged nor
            // reported.
            if (ex is RequestAbortedException)
            {
                return;
            }

            if (message == null)
            {
                message = Strings.ServerAccessFailure;
            }

            Logger.Error(message, ex);
            
            // This runs from the request's failure callback, so the message box is posted to the
            // UI thread, and only while the form still has a handle.
            if (IsHandleCreated && !Disposing)
            {
                MethodInvoker handler = () => Dialogs.ShowErrorMessageBox(ex, message);
                this.BeginInvoke(handler);
            }
        }

        private void Cancel()
        {
            lock (m_requestLock)
            {
                if (m_request != null)
                {
                    // Tells the user the abort is pending; the loop in OnAddUser keeps waiting
                    // until the request reports its end.
                    m_loadingLabel.Text = Strings.CancelRequestStatus;
                    m_request.Abort();
                }
            }
        }

        // Event handlers
        private void OnTextBoxTextChanged(Object sender, EventArgs e)
        {
            // Example: a name of "  " trims to empty, so the button stays disabled whatever the
            // e-mail address holds.
            m_okButton.Enabled = m_nameTextBox.Text.Trim().Length > 0
                && m_emailAddressTextBox.Text.Trim().IsValidEmailAddress();
        }

        private void OnAddUser(Object sender, EventArgs e)
        {
            if (ShapeLibrary == null)
            {
                throw new InvalidOperationException("Shape library not specified.");
            }

            Cursor = Cursors.AppStarting;
            m_okButton.Enabled = false;
            m_mainLayoutPanel.SuspendLayout();
            m_nameTextBox.Enabled = false;
            m_emailAddressTextBox.Enabled = false;
            m_accessRightsComboBox.Enabled = false;
            m_accessRightsLayoutPanel.Visible = false;
            m_loadingLabel.Text = string.Format(Strings.AddUserStatus, 0F);
            m_loadingLayoutPanel.Visible = true;
            m_mainLayoutPanel.ResumeLayout();

            var request = ShapeLibrary.AddUser(m_nameTextBox.Text.Trim(),
                                               m_emailAddressTextBox.Text.Trim(),
                                               getAccessRights());
            request.Progress += OnAddUserProgress;
            // Published under the lock so the Abort button and Dispose can reach it through
            // Cancel.
            lock (m_requestLock)
            {
                m_request = request;
            }

            try
            {
                var finished = new SynchronizedValue<bool>(false);
                var success = new SynchronizedValue<bool>(false);
                // success is set before finished, so once the waiting loop sees finished, success
                // already holds its final value.
                request.ExecuteAsync(() =>
                {
                    success.Value = true;
                    finished.Value = true;
                }, ex =>
                {
                    handleException(ex, Strings.AddUserFailure);
                    finished.Value = true;
                });

                // Wait until operation is complete
                while (!finished.Value)
                {
                    // DoEvents keeps the dialog responsive to Abort clicks and progress updates
                    // while this handler stays on the stack; the loop spins until a callback sets
                    // finished.
                    Application.DoEvents();
                }

                // Close upon success
                if (success.Value)
                {
                    Dialogs.ShowInfoMessageBox(this, string.Format(Strings.AddUserSuccess, m_emailAddressTextBox.Text.Trim()));
                    // Setting DialogResult on the modal form closes it with OK.
                    DialogResult = DialogResult.OK;
                }
            }
            finally
            {
                // Runs on success, failure and abort alike, restoring the editable state so the
                // user can retry; OnTextBoxTextChanged recomputes the add button state rather than
                // simply enabling it.
                lock (m_requestLock)
                {
                    m_request = null;
                }
                m_mainLayoutPanel.SuspendLayout();
                m_loadingLayoutPanel.Visible = false;
                m_accessRightsLayoutPanel.Visible = true;
                m_nameTextBox.Enabled = true;
                m_emailAddressTextBox.Enabled = true;
                m_accessRightsComboBox.Enabled = true;
                OnTextBoxTextChanged(this, EventArgs.Empty);
                m_mainLayoutPanel.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void OnAddUserProgress(Object sender, ProgressEventArgs e)
        {
            // Progress events can come from a non-UI thread, so the label update is marshalled
            // with BeginInvoke and skipped once the form is disposing.
            MethodInvoker handler = () => m_loadingLabel.Text = string.Format(Strings.AddUserStatus, e.Progress);

            if (IsHandleCreated && !Disposing)
            {
                this.BeginInvoke(handler);
            }
        }

        private void OnAbort(Object sender, EventArgs e)
        {
            Cancel();
        }
    }
}
