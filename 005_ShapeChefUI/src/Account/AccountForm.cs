/*
 * Runs a dialog where the user either logs in to an existing account or creates a new one through
 * an IAccountManager, and shows the stored account name once credentials exist. Text box edits
 * re-run validation that enables the Login or Create button. A click starts an asynchronous
 * request, stores it in mRequest so the Abort buttons and Dispose can cancel it, and pumps Windows
 * messages until a callback fires. UpdateUi switches the controls between the idle and busy states
 * and moves focus. Changes to the manager's credentials come back through an event subscription
 * and refresh the profile panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Core.Account;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.Properties;
using Lantevex.QuataTor.UI.Resources;

namespace Lantevex.QuataTor.UI.Account
{
	/// <summary>
	/// Class representing the account manager form.
	/// </summary>
	public class AccountForm : AutoScalableForm
	{
		// Fields
		private IAccountManager mAccountManager;
        /// <summary>
        /// Request currently in flight, or null when idle. AbortRequest and Dispose read it to
        /// cancel the request, and the click handlers set and clear it.
        /// </summary>
        private IRequestBase mRequest;
        /// <summary>
        /// Guards every read and write of mRequest, because the request can be cancelled while a
        /// click handler is still installing or clearing it.
        /// </summary>
        private readonly object mRequestLock = new object();

        private IContainer components;
        private KryptonPanel mMainPanel;
        private ScalingTableLayout mTblLayoutAccount;
        private KryptonGroup mGrpAccount;
        private FlowLayoutPanel mFlwBtnPanelClose;
        private KryptonButton mBtnClose;
        private KryptonRadioButton mRdoBtnCreateAccount;
        private ScalingTableLayout mAccountProfilePanel;
        private KryptonLabel mLblAccountProfile;
        private KryptonLabel mLblAccountProfileName;
        private KryptonLinkLabel mLinkLblAccountProfile;
        private KryptonBorderEdge mBorderEdgeAccountProfile;
        private ScalingTableLayout mGrpCreateAccount;
        private KryptonLabel mLblCreateAccountPassword;
        private KryptonLabel mLblCreateAccountEmail;
        private Panel mPnlCreateAccountEmail;
        private KryptonTextBox mTxtCreateAccountEmail;
        private KryptonLabel mLblCreateAccountName;
        private Panel mPnlCreateAccountName;
        private KryptonTextBox mTxtCreateAccountName;
        private KryptonButton mBtnCreateAccount;
        private FlowLayoutPanel mFlwBtnPanelCreateAccountProgress;
        private KryptonButton mBtnAbortCreateAccount;
        private KryptonLabel mLblCreateAccountInfo;
        private KryptonRadioButton mRdoBtnLoginToAccount;
        private ScalingTableLayout mGrpLoginToAccount;
        private KryptonLabel mLblLoginPassword;
        private Panel mPnlLoginPassword;
        private KryptonTextBox mTxtLoginPassword;
        private KryptonLabel mLblLoginEmail;
        private Panel mPnlLoginEmail;
        private KryptonTextBox mTxtLoginEmail;
        private KryptonButton mBtnLogin;
        private FlowLayoutPanel mFlwBtnPanelLoginProgress;
        private KryptonButton mBtnAbortLogin;
        private KryptonLabel mLblLoginInfo;
        private KryptonLinkLabel mLinkLblLostPassword;
        private ScalingTableLayout mTblLayoutCreateAccountPassword;
        private KryptonTextBox mTxtCreateAccountPassword;
        private KryptonLabel mLblCreateAccountPasswordStrength;
        private PaletteBackgroundControl mTblLayoutAccountOptions;


        /// <summary>
        /// Creates a new account form instance.
        /// </summary>
        public AccountForm()
        {
            // InitializeComponent must run first because the later calls write to the controls it
            // creates. Localization then replaces the placeholder texts, and UpdateUi(false) hides
            // the create group because only the login option starts checked. The meter starts at
            // "7+" because the password box is empty.
            InitializeComponent();
            InitializeLocalization();
            UpdateUi(false);
            UpdatePasswordStrengthMeter();
        }


        /// <summary>
        /// Gets or sets the account manager for this form.
        /// </summary>
        public IAccountManager AccountManager
        {
            get { return mAccountManager; }
            set
            {
                // Assigning the same manager again does nothing, so the Changed handler is never
                // attached twice.
                if (value != mAccountManager)
                {
                    // Detaching from the old manager's credentials keeps a replaced manager from
                    // calling back into this form.
                    if (mAccountManager != null)
                        mAccountManager.Credentials.Changed -= OnCredentialsChangedDelegate;
                    mAccountManager = value;
                    if (mAccountManager != null)
                        mAccountManager.Credentials.Changed += OnCredentialsChangedDelegate;
                    // Also runs when the value is null, which hides the profile panel.
                    RefreshAccount();
                }
            }
        }

        private void OnCredentialsChangedDelegate(object sender, EventArgs e)
        {
            // The refresh goes through ControlUtils.ExecuteThreadSafeAsync instead of touching
            // controls directly, because the thread that raises Changed is not fixed here.
            ControlUtils.ExecuteThreadSafeAsync(this, OnCredentialsChanged);
        }

        private void OnCredentialsChanged()
        {
            RefreshAccount();
        }

        protected override void InitImageResources(float scaleFactor)
        {
            // Skips the swap while the link labels are still null, as they are before
            // InitializeComponent runs. Each old image is disposed only after its replacement has
            // been assigned, so the label never holds a disposed image.
            if (mLinkLblAccountProfile != null && mLinkLblLostPassword != null)
            {
                var oldImage = mLinkLblAccountProfile.Values.Image;
                mLinkLblAccountProfile.Values.Image = Resources.Resources.GetWebpageLinkImage(scaleFactor);
                if (oldImage != null) oldImage.Dispose();

                oldImage = mLinkLblLostPassword.Values.Image;
                mLinkLblLostPassword.Values.Image = Resources.Resources.GetWebpageLinkImage(scaleFactor);
                if (oldImage != null) oldImage.Dispose();
            }
            base.InitImageResources(scaleFactor);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Catches a manager that was assigned before the window handle existed.
            if (mAccountManager != null) RefreshAccount();
            base.OnHandleCreated(e);
        }

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                // Setting the property to null detaches the Changed handler. AbortRequest runs
                // next, while the status labels it writes still exist and before the base class
                // disposes the controls.
                AccountManager = null;
                AbortRequest();
			    if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void InitializeLocalization()
        {
            Text = Strings.AccountDialogTitle;

                mLinkLblAccountProfile.Text = Strings.AccountManageLink;
                mRdoBtnCreateAccount.Text = Strings.AccountCreateOption;

                mLblCreateAccountEmail.Text = Strings.AccountEmailAddressLabel;
                mLblCreateAccountName.Text = Strings.AccountNameLabel;
                mLblCreateAccountPassword.Text = Strings.AccountPasswordLabel;
                mBtnCreateAccount.Text = Strings.AccountCreateButton;
                mBtnAbortCreateAccount.Text = Strings.AbortButton;

                mRdoBtnLoginToAccount.Text = Strings.AccountLoginOption;

                mLblLoginEmail.Text = Strings.AccountEmailAddressLabel;
                mLblLoginPassword.Text = Strings.AccountPasswordLabel;
                mLinkLblLostPassword.Text = Strings.AccountLostPasswordLink;
                mBtnLogin.Text = Strings.AccountLoginButton;
                mBtnAbortLogin.Text = Strings.AbortButton;

            mBtnClose.Text = Strings.CloseButton;
        }

        private void AbortRequest()
        {
            // The status text and DoEvents let the cancel message paint before Abort(true) runs.
            // The click handler's loop then ends once the request's error callback fires.
            lock (mRequestLock)
            {
                if (mRequest != null)
                {
                    mLblCreateAccountInfo.Text = mLblLoginInfo.Text = Strings.CancelRequestStatus;
                    Application.DoEvents();
                    mRequest.Abort(true);
                }
            }
        }

        private void RefreshAccount()
        {
            // Shows the panel only when both the username and the password are non-empty. A
            // manager with only a username hides it.
            if (mAccountManager != null && !string.IsNullOrEmpty(mAccountManager.Credentials.Username) && !string.IsNullOrEmpty(mAccountManager.Credentials.Password))
            {
                mLblAccountProfileName.Text = mAccountManager.Credentials.Username;

                mAccountProfilePanel.Visible = true;
                return;
            }

            mAccountProfilePanel.Visible = false;
        }

        /// <summary>
        /// The focus target is picked from each group's state before that group's Visible and
        /// Enabled flags are rewritten, because the tests read the previous state. A group that is
        /// becoming visible focuses its email box. A busy state focuses Abort. A radio button that
        /// is still disabled from a busy period focuses the password box. For example, after a
        /// login ends, UpdateUi(false) sees the login group visible and its radio disabled, so
        /// focus returns to the password box.
        /// </summary>
        private void UpdateUi(bool performingAction)
        {
            // Layout stays suspended while several controls change visibility, then resumes once
            // at the end.
            mTblLayoutAccount.SuspendLayout();

            Control ctlNewFocus = null;

            mLinkLblAccountProfile.Enabled = !performingAction;

            if (mRdoBtnCreateAccount.Checked)
            {
                if (!mGrpCreateAccount.Visible)
                    ctlNewFocus = mTxtCreateAccountEmail;
                else if (performingAction)
                    ctlNewFocus = mBtnAbortCreateAccount;
                else if (!mRdoBtnCreateAccount.Enabled)
                    ctlNewFocus = mTxtCreateAccountPassword;
            }

            mGrpCreateAccount.Visible = mRdoBtnCreateAccount.Checked;
            mRdoBtnCreateAccount.Enabled = !performingAction;

            if (mGrpCreateAccount.Visible)
            {
                mTxtCreateAccountEmail.Enabled = !performingAction;
                mTxtCreateAccountName.Enabled = !performingAction;
                mTxtCreateAccountPassword.Enabled = !performingAction;
            }

            mFlwBtnPanelCreateAccountProgress.Visible = performingAction;
            mBtnCreateAccount.Visible = !performingAction;


            if (mRdoBtnLoginToAccount.Checked)
            {
                if (!mGrpLoginToAccount.Visible)
                    ctlNewFocus = mTxtLoginEmail;
                else if (performingAction)
                    ctlNewFocus = mBtnAbortLogin;
                else if (!mRdoBtnLoginToAccount.Enabled)
                    ctlNewFocus = mTxtLoginPassword;
            }

            mGrpLoginToAccount.Visible = mRdoBtnLoginToAccount.Checked;
            mRdoBtnLoginToAccount.Enabled = !performingAction;

            if(mGrpLoginToAccount.Visible)
            {
                mTxtLoginEmail.Enabled = !performingAction;
                mTxtLoginPassword.Enabled = !performingAction;
                mLinkLblLostPassword.Enabled = !performingAction;
                mBtnClose.Enabled = !performingAction;
            }

            mFlwBtnPanelLoginProgress.Visible = performingAction;
            mBtnLogin.Visible = !performingAction;

            mBtnClose.Enabled = !performingAction;

            if (ctlNewFocus != null)
                ActiveControl = ctlNewFocus;

            mTblLayoutAccount.ResumeLayout();
        }

        private void ShowError(Exception exc, string message)
        {
            // An aborted request is a cancellation the user chose, so it is neither logged nor
            // shown.
            if (exc is RequestAbortedException) return;

            if(message == null)
                message = Strings.ServerAccessFailure;

            Logger.Error(message, exc);

            // The message box is queued asynchronously, so the error callback calling this does
            // not wait on the dialog and can go on to set requestFinished.
            ControlUtils.ExecuteThreadSafeAsync(this, () => Dialogs.ShowErrorMessageBox(this, exc, message));
        }

        private void UpdateCreateAccountAvailability()
        {
            // All fields are trimmed before checking. The button needs a valid email, a non-empty
            // name and a password of at least 7 characters.
            mBtnCreateAccount.Enabled = Utils.IsValidEmailAddress(mTxtCreateAccountEmail.Text.Trim()) && mTxtCreateAccountName.Text.Trim().Length > 0 &&
              mTxtCreateAccountPassword.Text.Trim().Length >= 7;
        }

        private void UpdatePasswordStrengthMeter()
        {
            // Counts the characters still needed. A trimmed "abc" gives 7 - 3 = 4, shown as "4+".
            // A length of 7 or more gives 0 or less, which shows the OK text in green.
            int remaining = 7 - mTxtCreateAccountPassword.Text.Trim().Length;
            if (remaining <= 0)
            {
                mLblCreateAccountPasswordStrength.StateCommon.ShortText.Color1 = Color.FromArgb(50, 178, 50);
                mLblCreateAccountPasswordStrength.Text = Strings.OkButton;
            }
            else
            {
                // Color.Empty drops the override so the palette's default text color applies
                // again.
                mLblCreateAccountPasswordStrength.StateCommon.ShortText.Color1 = Color.Empty;
                mLblCreateAccountPasswordStrength.Text = string.Format("{0}+", remaining);
            }

            // Force the layout manager to re-layout
            mTxtCreateAccountPassword.Width = 0;
        }

        private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            UpdateUi(false);
        }

        private void OnCreateAccountTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateCreateAccountAvailability();
        }

        private void OnCreateAccountPasswordTextChanged(object sender, EventArgs e)
        {
            UpdatePasswordStrengthMeter();
            UpdateCreateAccountAvailability();
        }

        private void OnLoginTextBoxTextChanged(object sender, EventArgs e)
        {
            // Applies the same rules as account creation: a valid trimmed email and a trimmed
            // password of at least 7 characters.
            mBtnLogin.Enabled = Utils.IsValidEmailAddress(mTxtLoginEmail.Text.Trim()) && mTxtLoginPassword.Text.Trim().Length >= 7;
        }

        private void OnTextBoxEnterPressed(object sender, KeyEventArgs e)
        {
            // KeyData includes modifier keys, so only a plain Enter submits. The enabled check
            // makes Enter follow the same validation as the button.
            if (e.KeyData != Keys.Enter || !mBtnLogin.Enabled)
                return;

            OnLoginClick(sender, EventArgs.Empty);
            // Marking the key handled stops the text box from processing the Enter itself.
            e.Handled = true;
        }

        private void OnCreateAccountTextBoxEnterPressed(object sender, KeyEventArgs e)
        {
            if (e.KeyData != Keys.Enter || !mBtnCreateAccount.Enabled)
                return;

            OnCreateAccountClick(sender, EventArgs.Empty);
            e.Handled = true;
        }

        private void OnAccountProfileLinkClicked(object sender, EventArgs e)
        {
            Utils.Execute(Consts.AccountUrl);
        }

        private void OnLostPasswordLinkClicked(object sender, EventArgs e)
        {
            // The trimmed email is URL-escaped before it is put into the link format, so
            // characters such as '+' or '&' survive in the query.
            Utils.Execute(string.Format(Consts.LostPasswordUrl, Uri.EscapeDataString(mTxtLoginEmail.Text.Trim())));
        }

        private void OnLoginClick(object sender, EventArgs e)
        {
            // Releases the button's mouse capture so clicks can reach the Abort button during the
            // message loop below.
            mBtnLogin.Capture = false;
            Cursor = Cursors.AppStarting;

            mLblLoginInfo.Text = string.Empty;
            UpdateUi(true);

            try
            {
                string email = mTxtLoginEmail.Text.Trim();
                string password = mTxtLoginPassword.Text.Trim();

                IRequest<AccountCheckResult> request = mAccountManager.CheckAccount(email, password);
                request.Progress += (s, d) =>
                                        {
                                            // IsAborted is checked on both sides of the marshal,
                                            // because an abort can land between the two checks. A
                                            // late progress event then leaves the "cancelling"
                                            // text in place.
                                            if (!request.IsAborted)
                                                ControlUtils.ExecuteThreadSafe(this, () =>
                                                    {
                                                         if (!request.IsAborted) mLblLoginInfo.Text = string.Format(Strings.LoginStatus, d.Progress);
                                                    });
                                        };

                // The request is published only after its Progress handler is attached, and under
                // the lock that AbortRequest uses.
                lock (mRequestLock)
                {
                    mRequest = request;
                }

                mLblLoginInfo.Text = string.Format(Strings.LoginStatus, 0.0f);

                AccountCheckResult result = null;
                var requestFinished = new SynchronizedValue<bool>(false);
                request.ExecuteAsync(r =>
                                         {
                                             result = r;
                                             requestFinished.Value = true;
                                         },
                                     e1 =>
                                         {
                                             ShowError(e1, Strings.LoginFailure);
                                             requestFinished.Value = true;
                                         });

                // Keeps the UI thread pumping messages, including Abort clicks and progress
                // updates, until the success or error callback sets the flag.
                while (!requestFinished.Value)
                    Application.DoEvents();

                // The result stays null when the error callback ran, so failures and aborts show
                // no second dialog here. Credentials are saved only if the account exists and the
                // password matches.
                if (result != null)
                {
                    if (result.Exists && result.PasswordMatch)
                    {
                        mAccountManager.Credentials.Set(email, password);
                        Dialogs.ShowInfoMessageBox(this, Strings.LoginSuccess);
                    }
                    else
                    {
                        Dialogs.ShowInfoMessageBox(this, Strings.LoginIncorrect);
                    }
                }
            }
            finally
            {
                // Always runs, even when CheckAccount throws, so the form never stays in the busy
                // state with a stale request.
                lock (mRequestLock)
                {
                    mRequest = null;
                }
                UpdateUi(false);
                Cursor = Cursors.Default;
            }
        }

        private void OnCreateAccountClick(object sender, EventArgs e)
        {
            mBtnCreateAccount.Capture = false;
            Cursor = Cursors.AppStarting;

            mLblCreateAccountInfo.Text = string.Empty;
            UpdateUi(true);

            try
            {
                string email = mTxtCreateAccountEmail.Text.Trim();
                string name = mTxtCreateAccountName.Text.Trim();
                string password = mTxtCreateAccountPassword.Text.Trim();

                string message = null;
                // A non-null string from the request marks success. Its content is not used beyond
                // that check.
                IRequest<string> request = mAccountManager.CreateAccount(email, name, password);
                request.Progress += (s, d) =>
                {
                    if (!request.IsAborted)
                        ControlUtils.ExecuteThreadSafe(this, () =>
                        {
                            if (!request.IsAborted) mLblCreateAccountInfo.Text = string.Format(Strings.AddAccountStatus, d.Progress);
                        });
                };

                lock (mRequestLock)
                {
                    mRequest = request;
                }

                mLblCreateAccountInfo.Text = string.Format(Strings.AddAccountStatus, 0.0f);

                var requestFinished = new SynchronizedValue<bool>(false);
                request.ExecuteAsync(r =>
                {
                    message = r;
                    requestFinished.Value = true;
                },
                e1 =>
                {
                    // After a failure the status label is rewritten unless the user aborted the
                    // request.
                    ControlUtils.ExecuteThreadSafeAsync(this, () =>
                    {
                        if (!request.IsAborted) mLblCreateAccountInfo.Text = string.Format(Strings.AddAccountStatus, 1);
                    });

                    ShowError(e1, Strings.AddAccountFailure);
                    requestFinished.Value = true;
                });

                while (!requestFinished.Value)
                    Application.DoEvents();

                // Stores the new email and password in the manager only after the server returned
                // a message.
                if (message != null)
                {
                    mAccountManager.Credentials.Set(email, password);

                    Dialogs.ShowInfoMessageBox(this, Strings.AddAccountSuccess);
                }
            }
            finally
            {
                // Clears the request and restores the idle UI whether the request succeeded,
                // failed, was aborted or threw.
                lock (mRequestLock)
                {
                    mRequest = null;
                }
                UpdateUi(false);
                Cursor = Cursors.Default;
            }
        }

        private void OnAbortCreateAccountClick(object sender, EventArgs e)
        {
            // Both Abort buttons release their own capture and then cancel whichever request is
            // stored in mRequest.
            mBtnAbortCreateAccount.Capture = false;
            AbortRequest();
        }

        private void OnAbortActionClick(object sender, EventArgs e)
        {
            mBtnAbortLogin.Capture = false;
            AbortRequest();
        }

        /// <summary>
        /// Builds the control tree. A main panel holds a table with the account group and the Close
        /// row. Inside the group, five rows hold the profile panel, the create option, the create
        /// fields, the login option and the login fields. Login is checked first, both action
        /// buttons start disabled until validation passes, and the progress panels start hidden.
        /// Close is the CancelButton with DialogResult.Cancel, so Escape also closes the dialog.
        /// Layout is suspended while the controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            mMainPanel = new KryptonPanel();
            mTblLayoutAccount = new ScalingTableLayout();
            mGrpAccount = new KryptonGroup();
            mTblLayoutAccountOptions = new PaletteBackgroundControl();
            mAccountProfilePanel = new ScalingTableLayout();
            mLblAccountProfile = new KryptonLabel();
            mLblAccountProfileName = new KryptonLabel();
            mLinkLblAccountProfile = new KryptonLinkLabel();
            mBorderEdgeAccountProfile = new KryptonBorderEdge();
            mRdoBtnCreateAccount = new KryptonRadioButton();
            mGrpCreateAccount = new ScalingTableLayout();
            mTblLayoutCreateAccountPassword = new ScalingTableLayout();
            mTxtCreateAccountPassword = new KryptonTextBox();
            mLblCreateAccountPasswordStrength = new KryptonLabel();
            mLblCreateAccountEmail = new KryptonLabel();
            mPnlCreateAccountEmail = new Panel();
            mTxtCreateAccountEmail = new KryptonTextBox();
            mLblCreateAccountName = new KryptonLabel();
            mPnlCreateAccountName = new Panel();
            mTxtCreateAccountName = new KryptonTextBox();
            mLblCreateAccountPassword = new KryptonLabel();
            mBtnCreateAccount = new KryptonButton();
            mFlwBtnPanelCreateAccountProgress = new FlowLayoutPanel();
            mBtnAbortCreateAccount = new KryptonButton();
            mLblCreateAccountInfo = new KryptonLabel();
            mRdoBtnLoginToAccount = new KryptonRadioButton();
            mGrpLoginToAccount = new ScalingTableLayout();
            mLblLoginEmail = new KryptonLabel();
            mPnlLoginEmail = new Panel();
            mTxtLoginEmail = new KryptonTextBox();
            mLblLoginPassword = new KryptonLabel();
            mPnlLoginPassword = new Panel();
            mTxtLoginPassword = new KryptonTextBox();
            mLinkLblLostPassword = new KryptonLinkLabel();
            mBtnLogin = new KryptonButton();
            mFlwBtnPanelLoginProgress = new FlowLayoutPanel();
            mBtnAbortLogin = new KryptonButton();
            mLblLoginInfo = new KryptonLabel();
            mFlwBtnPanelClose = new FlowLayoutPanel();
            mBtnClose = new KryptonButton();
            ((ISupportInitialize)mMainPanel).BeginInit();
            mMainPanel.SuspendLayout();
            mTblLayoutAccount.SuspendLayout();
            ((ISupportInitialize)mGrpAccount).BeginInit();
            ((ISupportInitialize)mGrpAccount.Panel).BeginInit();
            mGrpAccount.Panel.SuspendLayout();
            mGrpAccount.SuspendLayout();
            mTblLayoutAccountOptions.SuspendLayout();
            mAccountProfilePanel.SuspendLayout();
            mGrpCreateAccount.SuspendLayout();
            mTblLayoutCreateAccountPassword.SuspendLayout();
            mPnlCreateAccountEmail.SuspendLayout();
            mPnlCreateAccountName.SuspendLayout();
            mFlwBtnPanelCreateAccountProgress.SuspendLayout();
            mGrpLoginToAccount.SuspendLayout();
            mPnlLoginEmail.SuspendLayout();
            mPnlLoginPassword.SuspendLayout();
            mFlwBtnPanelLoginProgress.SuspendLayout();
            mFlwBtnPanelClose.SuspendLayout();
            SuspendLayout();

            mMainPanel.AutoSize = true;
            mMainPanel.Controls.Add(mTblLayoutAccount);
            mMainPanel.Dock = DockStyle.Top;
            mMainPanel.Location = new Point(0, 0);
            mMainPanel.Name = ResourceStringLoader.ResolveString(1602819482);
            mMainPanel.Padding = new Padding(9);
            mMainPanel.Size = new Size(364, 470);
            mMainPanel.TabIndex = 0;

            mTblLayoutAccount.AutoSize = true;
            mTblLayoutAccount.BackColor = Color.Transparent;
            mTblLayoutAccount.ColumnCount = 1;
            mTblLayoutAccount.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mTblLayoutAccount.Controls.Add(mGrpAccount, 0, 0);
            mTblLayoutAccount.Controls.Add(mFlwBtnPanelClose, 0, 1);
            mTblLayoutAccount.Dock = DockStyle.Top;
            mTblLayoutAccount.Location = new Point(9, 9);
            mTblLayoutAccount.Name = ResourceStringLoader.ResolveString(1602818371);
            mTblLayoutAccount.RowCount = 2;
            mTblLayoutAccount.RowStyles.Add(new RowStyle());
            mTblLayoutAccount.RowStyles.Add(new RowStyle());
            mTblLayoutAccount.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            mTblLayoutAccount.Size = new Size(346, 452);
            mTblLayoutAccount.TabIndex = 1;

            mGrpAccount.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mGrpAccount.AutoSize = true;
            mGrpAccount.Location = new Point(3, 3);
            mGrpAccount.Name = ResourceStringLoader.ResolveString(1602818385);
            mGrpAccount.Panel.Controls.Add(mTblLayoutAccountOptions);
            mGrpAccount.Size = new Size(340, 410);
            mGrpAccount.TabIndex = 2;

            mTblLayoutAccountOptions.AutoSize = true;
            mTblLayoutAccountOptions.ColumnCount = 1;
            mTblLayoutAccountOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mTblLayoutAccountOptions.Controls.Add(mAccountProfilePanel, 0, 0);
            mTblLayoutAccountOptions.Controls.Add(mRdoBtnCreateAccount, 0, 1);
            mTblLayoutAccountOptions.Controls.Add(mGrpCreateAccount, 0, 2);
            mTblLayoutAccountOptions.Controls.Add(mRdoBtnLoginToAccount, 0, 3);
            mTblLayoutAccountOptions.Controls.Add(mGrpLoginToAccount, 0, 4);
            mTblLayoutAccountOptions.Dock = DockStyle.Fill;
            mTblLayoutAccountOptions.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            mTblLayoutAccountOptions.Location = new Point(0, 0);
            mTblLayoutAccountOptions.Name = ResourceStringLoader.ResolveString(1602818349);
            mTblLayoutAccountOptions.Padding = new Padding(6, 6, 6, 9);
            mTblLayoutAccountOptions.RowCount = 5;
            mTblLayoutAccountOptions.RowStyles.Add(new RowStyle());
            mTblLayoutAccountOptions.RowStyles.Add(new RowStyle());
            mTblLayoutAccountOptions.RowStyles.Add(new RowStyle());
            mTblLayoutAccountOptions.RowStyles.Add(new RowStyle());
            mTblLayoutAccountOptions.RowStyles.Add(new RowStyle());
            mTblLayoutAccountOptions.Size = new Size(338, 408);
            mTblLayoutAccountOptions.TabIndex = 3;

            mAccountProfilePanel.AutoSize = true;
            mAccountProfilePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mAccountProfilePanel.ColumnCount = 2;
            mAccountProfilePanel.ColumnStyles.Add(new ColumnStyle());
            mAccountProfilePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mAccountProfilePanel.Controls.Add(mLblAccountProfile, 0, 0);
            mAccountProfilePanel.Controls.Add(mLblAccountProfileName, 1, 0);
            mAccountProfilePanel.Controls.Add(mLinkLblAccountProfile, 1, 1);
            mAccountProfilePanel.Controls.Add(mBorderEdgeAccountProfile, 0, 2);
            mAccountProfilePanel.Dock = DockStyle.Top;
            mAccountProfilePanel.Location = new Point(6, 6);
            mAccountProfilePanel.Margin = new Padding(0);
            mAccountProfilePanel.Name = ResourceStringLoader.ResolveString(1602818366);
            mAccountProfilePanel.RowCount = 3;
            mAccountProfilePanel.RowStyles.Add(new RowStyle());
            mAccountProfilePanel.RowStyles.Add(new RowStyle());
            mAccountProfilePanel.RowStyles.Add(new RowStyle());
            mAccountProfilePanel.Size = new Size(326, 53);
            mAccountProfilePanel.TabIndex = 4;

            mLblAccountProfile.Location = new Point(0, 0);
            mLblAccountProfile.Margin = new Padding(0);
            mLblAccountProfile.Name = ResourceStringLoader.ResolveString(1602818319);
            mLblAccountProfile.Size = new Size(101, 20);
            mLblAccountProfile.TabIndex = 5;
            mLblAccountProfile.Values.Text = ResourceStringLoader.ResolveString(1602818328);

            mLblAccountProfileName.Location = new Point(101, 0);
            mLblAccountProfileName.Margin = new Padding(0);
            mLblAccountProfileName.Name = ResourceStringLoader.ResolveString(1602818295);
            mLblAccountProfileName.Size = new Size(107, 20);
            mLblAccountProfileName.TabIndex = 6;
            mLblAccountProfileName.Values.Text = ResourceStringLoader.ResolveString(1602818260);

            mLinkLblAccountProfile.Location = new Point(101, 20);
            mLinkLblAccountProfile.Margin = new Padding(0);
            mLinkLblAccountProfile.Name = ResourceStringLoader.ResolveString(1602818210);
            mLinkLblAccountProfile.Size = new Size(138, 20);
            mLinkLblAccountProfile.TabIndex = 7;
            mLinkLblAccountProfile.Values.Text = ResourceStringLoader.ResolveString(1602818183);
            mLinkLblAccountProfile.LinkClicked += OnAccountProfileLinkClicked;

            mAccountProfilePanel.SetColumnSpan(mBorderEdgeAccountProfile, 2);
            mBorderEdgeAccountProfile.Dock = DockStyle.Bottom;
            mBorderEdgeAccountProfile.Location = new Point(0, 46);
            mBorderEdgeAccountProfile.Margin = new Padding(0, 6, 0, 6);
            mBorderEdgeAccountProfile.Name = ResourceStringLoader.ResolveString(1602818203);
            mBorderEdgeAccountProfile.Size = new Size(326, 1);
            mBorderEdgeAccountProfile.Text = ResourceStringLoader.ResolveString(1602818167);

            mRdoBtnCreateAccount.Location = new Point(9, 62);
            mRdoBtnCreateAccount.Name = ResourceStringLoader.ResolveString(1602818120);
            mRdoBtnCreateAccount.Size = new Size(127, 20);
            mRdoBtnCreateAccount.StateCommon.Padding = new Padding(-1, -1, 0, -1);
            mRdoBtnCreateAccount.TabIndex = 8;
            mRdoBtnCreateAccount.Values.Text = ResourceStringLoader.ResolveString(1602818139);
            mRdoBtnCreateAccount.CheckedChanged += OnRadioButtonCheckedChanged;

            mGrpCreateAccount.AutoSize = true;
            mGrpCreateAccount.ColumnCount = 2;
            mGrpCreateAccount.ColumnStyles.Add(new ColumnStyle());
            mGrpCreateAccount.ColumnStyles.Add(new ColumnStyle());
            mGrpCreateAccount.Controls.Add(mTblLayoutCreateAccountPassword, 1, 2);
            mGrpCreateAccount.Controls.Add(mLblCreateAccountEmail, 0, 0);
            mGrpCreateAccount.Controls.Add(mPnlCreateAccountEmail, 1, 0);
            mGrpCreateAccount.Controls.Add(mLblCreateAccountName, 0, 1);
            mGrpCreateAccount.Controls.Add(mPnlCreateAccountName, 1, 1);
            mGrpCreateAccount.Controls.Add(mLblCreateAccountPassword, 0, 2);
            mGrpCreateAccount.Controls.Add(mBtnCreateAccount, 0, 4);
            mGrpCreateAccount.Controls.Add(mFlwBtnPanelCreateAccountProgress, 0, 6);
            mGrpCreateAccount.Dock = DockStyle.Top;
            mGrpCreateAccount.Location = new Point(18, 88);
            mGrpCreateAccount.Margin = new Padding(12, 3, 3, 3);
            mGrpCreateAccount.Name = ResourceStringLoader.ResolveString(1602818108);
            mGrpCreateAccount.RowCount = 7;
            mGrpCreateAccount.RowStyles.Add(new RowStyle());
            mGrpCreateAccount.RowStyles.Add(new RowStyle());
            mGrpCreateAccount.RowStyles.Add(new RowStyle());
            mGrpCreateAccount.RowStyles.Add(new RowStyle());
            mGrpCreateAccount.RowStyles.Add(new RowStyle());
            mGrpCreateAccount.RowStyles.Add(new RowStyle());
            mGrpCreateAccount.RowStyles.Add(new RowStyle());
            mGrpCreateAccount.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            mGrpCreateAccount.Size = new Size(311, 138);
            mGrpCreateAccount.TabIndex = 9;

            mTblLayoutCreateAccountPassword.AutoSize = true;
            mTblLayoutCreateAccountPassword.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mTblLayoutCreateAccountPassword.ColumnCount = 2;
            mTblLayoutCreateAccountPassword.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mTblLayoutCreateAccountPassword.ColumnStyles.Add(new ColumnStyle());
            mTblLayoutCreateAccountPassword.Controls.Add(mTxtCreateAccountPassword, 0, 0);
            mTblLayoutCreateAccountPassword.Controls.Add(mLblCreateAccountPasswordStrength, 1, 0);
            mTblLayoutCreateAccountPassword.Dock = DockStyle.Top;
            mTblLayoutCreateAccountPassword.Location = new Point(97, 55);
            mTblLayoutCreateAccountPassword.Name = ResourceStringLoader.ResolveString(1602818056);
            mTblLayoutCreateAccountPassword.RowCount = 1;
            mTblLayoutCreateAccountPassword.RowStyles.Add(new RowStyle());
            mTblLayoutCreateAccountPassword.Size = new Size(211, 20);
            mTblLayoutCreateAccountPassword.TabIndex = 17;

            mTxtCreateAccountPassword.Dock = DockStyle.Top;
            mTxtCreateAccountPassword.Location = new Point(0, 0);
            mTxtCreateAccountPassword.Margin = new Padding(0);
            mTxtCreateAccountPassword.MaxLength = 1024;
            mTxtCreateAccountPassword.Name = ResourceStringLoader.ResolveString(1602819052);
            mTxtCreateAccountPassword.PasswordChar = '●';
            mTxtCreateAccountPassword.Size = new Size(192, 20);
            mTxtCreateAccountPassword.TabIndex = 17;
            mTxtCreateAccountPassword.TextChanged += OnCreateAccountPasswordTextChanged;
            mTxtCreateAccountPassword.KeyDown += OnCreateAccountTextBoxEnterPressed;

            mLblCreateAccountPasswordStrength.Dock = DockStyle.Fill;
            mLblCreateAccountPasswordStrength.Enabled = false;
            mLblCreateAccountPasswordStrength.Location = new Point(195, 0);
            mLblCreateAccountPasswordStrength.Margin = new Padding(3, 0, 0, 0);
            mLblCreateAccountPasswordStrength.Name = ResourceStringLoader.ResolveString(1602819008);
            mLblCreateAccountPasswordStrength.Size = new Size(16, 20);
            mLblCreateAccountPasswordStrength.StateCommon.Padding = new Padding(0);
            mLblCreateAccountPasswordStrength.StateCommon.ShortText.TextH = PaletteRelativeAlign.Center;
            mLblCreateAccountPasswordStrength.TabIndex = 17;
            mLblCreateAccountPasswordStrength.Values.Text = ResourceStringLoader.ResolveString(1602818986);

            mLblCreateAccountEmail.Location = new Point(3, 3);
            mLblCreateAccountEmail.Name = ResourceStringLoader.ResolveString(1602818995);
            mLblCreateAccountEmail.Size = new Size(88, 20);
            mLblCreateAccountEmail.TabIndex = 10;
            mLblCreateAccountEmail.Values.Text = ResourceStringLoader.ResolveString(1602818963);

            mPnlCreateAccountEmail.AutoSize = true;
            mPnlCreateAccountEmail.Controls.Add(mTxtCreateAccountEmail);
            mPnlCreateAccountEmail.Dock = DockStyle.Top;
            mPnlCreateAccountEmail.Location = new Point(97, 3);
            mPnlCreateAccountEmail.Name = ResourceStringLoader.ResolveString(1602818920);
            mPnlCreateAccountEmail.Size = new Size(211, 20);
            mPnlCreateAccountEmail.TabIndex = 11;

            mTxtCreateAccountEmail.Dock = DockStyle.Top;
            mTxtCreateAccountEmail.Location = new Point(0, 0);
            mTxtCreateAccountEmail.Margin = new Padding(0);
            mTxtCreateAccountEmail.MaxLength = 256;
            mTxtCreateAccountEmail.Name = ResourceStringLoader.ResolveString(1602818888);
            mTxtCreateAccountEmail.Size = new Size(211, 20);
            mTxtCreateAccountEmail.TabIndex = 12;
            mTxtCreateAccountEmail.TextChanged += OnCreateAccountTextBoxTextChanged;
            mTxtCreateAccountEmail.KeyDown += OnCreateAccountTextBoxEnterPressed;

            mLblCreateAccountName.Location = new Point(3, 29);
            mLblCreateAccountName.Name = ResourceStringLoader.ResolveString(1602818856);
            mLblCreateAccountName.Size = new Size(72, 20);
            mLblCreateAccountName.TabIndex = 13;
            mLblCreateAccountName.Values.Text = ResourceStringLoader.ResolveString(1602818816);

            mPnlCreateAccountName.AutoSize = true;
            mPnlCreateAccountName.Controls.Add(mTxtCreateAccountName);
            mPnlCreateAccountName.Dock = DockStyle.Top;
            mPnlCreateAccountName.Location = new Point(97, 29);
            mPnlCreateAccountName.Name = ResourceStringLoader.ResolveString(1602818833);
            mPnlCreateAccountName.Size = new Size(211, 20);
            mPnlCreateAccountName.TabIndex = 14;

            mTxtCreateAccountName.Dock = DockStyle.Top;
            mTxtCreateAccountName.Location = new Point(0, 0);
            mTxtCreateAccountName.Margin = new Padding(0);
            mTxtCreateAccountName.MaxLength = 100;
            mTxtCreateAccountName.Name = ResourceStringLoader.ResolveString(1602818793);
            mTxtCreateAccountName.Size = new Size(211, 20);
            mTxtCreateAccountName.TabIndex = 15;
            mTxtCreateAccountName.TextChanged += OnCreateAccountTextBoxTextChanged;
            mTxtCreateAccountName.KeyDown += OnCreateAccountTextBoxEnterPressed;

            mLblCreateAccountPassword.Location = new Point(3, 55);
            mLblCreateAccountPassword.Name = ResourceStringLoader.ResolveString(1602818753);
            mLblCreateAccountPassword.Size = new Size(65, 20);
            mLblCreateAccountPassword.TabIndex = 16;
            mLblCreateAccountPassword.Values.Text = ResourceStringLoader.ResolveString(1602818725);

            mBtnCreateAccount.AutoSize = true;
            mGrpCreateAccount.SetColumnSpan(mBtnCreateAccount, 2);
            mBtnCreateAccount.Dock = DockStyle.Right;
            mBtnCreateAccount.Enabled = false;
            mBtnCreateAccount.Location = new Point(262, 81);
            mBtnCreateAccount.Name = ResourceStringLoader.ResolveString(1602818741);
            mBtnCreateAccount.Size = new Size(46, 24);
            mBtnCreateAccount.TabIndex = 19;
            mBtnCreateAccount.Values.Text = ResourceStringLoader.ResolveString(1602818703);
            mBtnCreateAccount.Click += OnCreateAccountClick;

            mFlwBtnPanelCreateAccountProgress.AutoSize = true;
            mGrpCreateAccount.SetColumnSpan(mFlwBtnPanelCreateAccountProgress, 2);
            mFlwBtnPanelCreateAccountProgress.Controls.Add(mBtnAbortCreateAccount);
            mFlwBtnPanelCreateAccountProgress.Controls.Add(mLblCreateAccountInfo);
            mFlwBtnPanelCreateAccountProgress.Dock = DockStyle.Top;
            mFlwBtnPanelCreateAccountProgress.FlowDirection = FlowDirection.RightToLeft;
            mFlwBtnPanelCreateAccountProgress.Location = new Point(0, 108);
            mFlwBtnPanelCreateAccountProgress.Margin = new Padding(0);
            mFlwBtnPanelCreateAccountProgress.Name = ResourceStringLoader.ResolveString(1602818716);
            mFlwBtnPanelCreateAccountProgress.Size = new Size(311, 30);
            mFlwBtnPanelCreateAccountProgress.TabIndex = 20;
            mFlwBtnPanelCreateAccountProgress.Visible = false;
            mFlwBtnPanelCreateAccountProgress.WrapContents = false;

            mBtnAbortCreateAccount.AutoSize = true;
            mBtnAbortCreateAccount.Location = new Point(267, 3);
            mBtnAbortCreateAccount.Margin = new Padding(0, 3, 3, 3);
            mBtnAbortCreateAccount.Name = ResourceStringLoader.ResolveString(1602818678);
            mBtnAbortCreateAccount.Size = new Size(41, 24);
            mBtnAbortCreateAccount.TabIndex = 22;
            mBtnAbortCreateAccount.Values.Text = ResourceStringLoader.ResolveString(1602818639);
            mBtnAbortCreateAccount.Click += OnAbortCreateAccountClick;

            mLblCreateAccountInfo.Dock = DockStyle.Right;
            mLblCreateAccountInfo.Location = new Point(136, 3);
            mLblCreateAccountInfo.Margin = new Padding(0, 3, 0, 3);
            mLblCreateAccountInfo.Name = ResourceStringLoader.ResolveString(1602818643);
            mLblCreateAccountInfo.Size = new Size(131, 24);
            mLblCreateAccountInfo.TabIndex = 21;
            mLblCreateAccountInfo.Values.Text = ResourceStringLoader.ResolveString(1602818613);

            mRdoBtnLoginToAccount.Checked = true;
            mRdoBtnLoginToAccount.Location = new Point(9, 232);
            mRdoBtnLoginToAccount.Margin = new Padding(3, 3, 0, 3);
            mRdoBtnLoginToAccount.Name = ResourceStringLoader.ResolveString(1602818569);
            mRdoBtnLoginToAccount.Size = new Size(171, 20);
            mRdoBtnLoginToAccount.StateCommon.Padding = new Padding(-1, -1, 0, -1);
            mRdoBtnLoginToAccount.TabIndex = 23;
            mRdoBtnLoginToAccount.Values.Text = ResourceStringLoader.ResolveString(1602821601);
            mRdoBtnLoginToAccount.CheckedChanged += OnRadioButtonCheckedChanged;

            mGrpLoginToAccount.AutoSize = true;
            mGrpLoginToAccount.ColumnCount = 2;
            mGrpLoginToAccount.ColumnStyles.Add(new ColumnStyle());
            mGrpLoginToAccount.ColumnStyles.Add(new ColumnStyle());
            mGrpLoginToAccount.Controls.Add(mLblLoginEmail, 0, 0);
            mGrpLoginToAccount.Controls.Add(mPnlLoginEmail, 1, 0);
            mGrpLoginToAccount.Controls.Add(mLblLoginPassword, 0, 1);
            mGrpLoginToAccount.Controls.Add(mPnlLoginPassword, 1, 1);
            mGrpLoginToAccount.Controls.Add(mLinkLblLostPassword, 0, 2);
            mGrpLoginToAccount.Controls.Add(mBtnLogin, 0, 3);
            mGrpLoginToAccount.Controls.Add(mFlwBtnPanelLoginProgress, 0, 4);
            mGrpLoginToAccount.Dock = DockStyle.Top;
            mGrpLoginToAccount.Location = new Point(18, 258);
            mGrpLoginToAccount.Margin = new Padding(12, 3, 3, 3);
            mGrpLoginToAccount.Name = ResourceStringLoader.ResolveString(1602821580);
            mGrpLoginToAccount.RowCount = 5;
            mGrpLoginToAccount.RowStyles.Add(new RowStyle());
            mGrpLoginToAccount.RowStyles.Add(new RowStyle());
            mGrpLoginToAccount.RowStyles.Add(new RowStyle());
            mGrpLoginToAccount.RowStyles.Add(new RowStyle());
            mGrpLoginToAccount.RowStyles.Add(new RowStyle());
            mGrpLoginToAccount.Size = new Size(311, 138);
            mGrpLoginToAccount.TabIndex = 24;

            mLblLoginEmail.Location = new Point(3, 3);
            mLblLoginEmail.Name = ResourceStringLoader.ResolveString(1602821541);
            mLblLoginEmail.Size = new Size(88, 20);
            mLblLoginEmail.TabIndex = 25;
            mLblLoginEmail.Values.Text = ResourceStringLoader.ResolveString(1602818963);

            mPnlLoginEmail.AutoSize = true;
            mPnlLoginEmail.Controls.Add(mTxtLoginEmail);
            mPnlLoginEmail.Dock = DockStyle.Top;
            mPnlLoginEmail.Location = new Point(97, 3);
            mPnlLoginEmail.Name = ResourceStringLoader.ResolveString(1602821506);
            mPnlLoginEmail.Size = new Size(211, 20);
            mPnlLoginEmail.TabIndex = 26;

            mTxtLoginEmail.Dock = DockStyle.Top;
            mTxtLoginEmail.Location = new Point(0, 0);
            mTxtLoginEmail.Margin = new Padding(0);
            mTxtLoginEmail.MaxLength = 256;
            mTxtLoginEmail.Name = ResourceStringLoader.ResolveString(1602821487);
            mTxtLoginEmail.Size = new Size(211, 20);
            mTxtLoginEmail.TabIndex = 27;
            mTxtLoginEmail.TextChanged += OnLoginTextBoxTextChanged;
            mTxtLoginEmail.KeyDown += OnTextBoxEnterPressed;

            mLblLoginPassword.Location = new Point(3, 29);
            mLblLoginPassword.Name = ResourceStringLoader.ResolveString(1602821460);
            mLblLoginPassword.Size = new Size(65, 20);
            mLblLoginPassword.TabIndex = 28;
            mLblLoginPassword.Values.Text = ResourceStringLoader.ResolveString(1602818725);

            mPnlLoginPassword.AutoSize = true;
            mPnlLoginPassword.Controls.Add(mTxtLoginPassword);
            mPnlLoginPassword.Dock = DockStyle.Top;
            mPnlLoginPassword.Location = new Point(97, 29);
            mPnlLoginPassword.Name = ResourceStringLoader.ResolveString(1602821429);
            mPnlLoginPassword.Size = new Size(211, 20);
            mPnlLoginPassword.TabIndex = 29;

            mTxtLoginPassword.Dock = DockStyle.Top;
            mTxtLoginPassword.Location = new Point(0, 0);
            mTxtLoginPassword.Margin = new Padding(0);
            mTxtLoginPassword.MaxLength = 1024;
            mTxtLoginPassword.Name = ResourceStringLoader.ResolveString(1602821398);
            mTxtLoginPassword.PasswordChar = '●';
            mTxtLoginPassword.Size = new Size(211, 20);
            mTxtLoginPassword.TabIndex = 30;
            mTxtLoginPassword.TextChanged += OnLoginTextBoxTextChanged;
            mTxtLoginPassword.KeyDown += OnTextBoxEnterPressed;

            mGrpLoginToAccount.SetColumnSpan(mLinkLblLostPassword, 2);
            mLinkLblLostPassword.Dock = DockStyle.Right;
            mLinkLblLostPassword.Location = new Point(173, 55);
            mLinkLblLostPassword.Name = ResourceStringLoader.ResolveString(1602821367);
            mLinkLblLostPassword.Size = new Size(135, 20);
            mLinkLblLostPassword.TabIndex = 31;
            mLinkLblLostPassword.Values.Text = ResourceStringLoader.ResolveString(1602821327);
            mLinkLblLostPassword.LinkClicked += OnLostPasswordLinkClicked;

            mBtnLogin.AutoSize = true;
            mGrpLoginToAccount.SetColumnSpan(mBtnLogin, 2);
            mBtnLogin.Dock = DockStyle.Right;
            mBtnLogin.Enabled = false;
            mBtnLogin.Location = new Point(264, 81);
            mBtnLogin.Name = ResourceStringLoader.ResolveString(1602821283);
            mBtnLogin.Size = new Size(44, 24);
            mBtnLogin.TabIndex = 32;
            mBtnLogin.Values.Text = ResourceStringLoader.ResolveString(1602821249);
            mBtnLogin.Click += OnLoginClick;

            mFlwBtnPanelLoginProgress.AutoSize = true;
            mGrpLoginToAccount.SetColumnSpan(mFlwBtnPanelLoginProgress, 2);
            mFlwBtnPanelLoginProgress.Controls.Add(mBtnAbortLogin);
            mFlwBtnPanelLoginProgress.Controls.Add(mLblLoginInfo);
            mFlwBtnPanelLoginProgress.Dock = DockStyle.Top;
            mFlwBtnPanelLoginProgress.FlowDirection = FlowDirection.RightToLeft;
            mFlwBtnPanelLoginProgress.Location = new Point(0, 108);
            mFlwBtnPanelLoginProgress.Margin = new Padding(0);
            mFlwBtnPanelLoginProgress.Name = ResourceStringLoader.ResolveString(1602821270);
            mFlwBtnPanelLoginProgress.Size = new Size(311, 30);
            mFlwBtnPanelLoginProgress.TabIndex = 32;
            mFlwBtnPanelLoginProgress.Visible = false;
            mFlwBtnPanelLoginProgress.WrapContents = false;

            mBtnAbortLogin.AutoSize = true;
            mBtnAbortLogin.Location = new Point(267, 3);
            mBtnAbortLogin.Margin = new Padding(0, 3, 3, 3);
            mBtnAbortLogin.Name = ResourceStringLoader.ResolveString(1602821237);
            mBtnAbortLogin.Size = new Size(41, 24);
            mBtnAbortLogin.TabIndex = 34;
            mBtnAbortLogin.Values.Text = ResourceStringLoader.ResolveString(1602818639);
            mBtnAbortLogin.Click += OnAbortActionClick;

            mLblLoginInfo.Dock = DockStyle.Right;
            mLblLoginInfo.Location = new Point(171, 3);
            mLblLoginInfo.Margin = new Padding(0, 3, 0, 3);
            mLblLoginInfo.Name = ResourceStringLoader.ResolveString(1602821195);
            mLblLoginInfo.Size = new Size(96, 24);
            mLblLoginInfo.TabIndex = 33;
            mLblLoginInfo.Values.Text = ResourceStringLoader.ResolveString(1602821162);

            mFlwBtnPanelClose.AutoSize = true;
            mFlwBtnPanelClose.BackColor = Color.Transparent;
            mFlwBtnPanelClose.Controls.Add(mBtnClose);
            mFlwBtnPanelClose.Dock = DockStyle.Top;
            mFlwBtnPanelClose.FlowDirection = FlowDirection.RightToLeft;
            mFlwBtnPanelClose.Location = new Point(3, 419);
            mFlwBtnPanelClose.Name = ResourceStringLoader.ResolveString(1602818474);
            mFlwBtnPanelClose.Size = new Size(340, 30);
            mFlwBtnPanelClose.TabIndex = 35;
            mFlwBtnPanelClose.WrapContents = false;

            mBtnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            mBtnClose.AutoSize = true;
            mBtnClose.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mBtnClose.DialogResult = DialogResult.Cancel;
            mBtnClose.Location = new Point(287, 3);
            mBtnClose.Name = ResourceStringLoader.ResolveString(1602821120);
            mBtnClose.Size = new Size(50, 24);
            mBtnClose.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            mBtnClose.TabIndex = 36;
            mBtnClose.Values.Text = ResourceStringLoader.ResolveString(1602821143);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = mBtnClose;
            ClientSize = new Size(364, 528);
            Controls.Add(mMainPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(380, 100);
            Name = ResourceStringLoader.ResolveString(1602821147);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = ResourceStringLoader.ResolveString(1602822133);

            ((ISupportInitialize)mMainPanel).EndInit();
            mMainPanel.ResumeLayout(false);
            mMainPanel.PerformLayout();
            mTblLayoutAccount.ResumeLayout(false);
            mTblLayoutAccount.PerformLayout();
            ((ISupportInitialize)mGrpAccount.Panel).EndInit();
            mGrpAccount.Panel.ResumeLayout(false);
            mGrpAccount.Panel.PerformLayout();
            ((ISupportInitialize)mGrpAccount).EndInit();
            mGrpAccount.ResumeLayout(false);
            mTblLayoutAccountOptions.ResumeLayout(false);
            mTblLayoutAccountOptions.PerformLayout();
            mAccountProfilePanel.ResumeLayout(false);
            mAccountProfilePanel.PerformLayout();
            mGrpCreateAccount.ResumeLayout(false);
            mGrpCreateAccount.PerformLayout();
            mTblLayoutCreateAccountPassword.ResumeLayout(false);
            mTblLayoutCreateAccountPassword.PerformLayout();
            mPnlCreateAccountEmail.ResumeLayout(false);
            mPnlCreateAccountEmail.PerformLayout();
            mPnlCreateAccountName.ResumeLayout(false);
            mPnlCreateAccountName.PerformLayout();
            mFlwBtnPanelCreateAccountProgress.ResumeLayout(false);
            mFlwBtnPanelCreateAccountProgress.PerformLayout();
            mGrpLoginToAccount.ResumeLayout(false);
            mGrpLoginToAccount.PerformLayout();
            mPnlLoginEmail.ResumeLayout(false);
            mPnlLoginEmail.PerformLayout();
            mPnlLoginPassword.ResumeLayout(false);
            mPnlLoginPassword.PerformLayout();
            mFlwBtnPanelLoginProgress.ResumeLayout(false);
            mFlwBtnPanelLoginProgress.PerformLayout();
            mFlwBtnPanelClose.ResumeLayout(false);
            mFlwBtnPanelClose.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
	}
}
