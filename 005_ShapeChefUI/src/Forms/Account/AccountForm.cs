/*
 * A modal dialog that shows the stored account and lets the user either create a new account or
 * log in to an existing one. The two radio buttons switch between the create and login sections,
 * and OnStateChanged redraws both sections for the idle or busy state. Create and login each start
 * a request from the account manager and keep it in a shared field guarded by syncRoot, so the
 * Abort buttons and Dispose can cancel it. They then pump messages until a callback sets a
 * completion flag. On success the credentials are written through Credentials.Set, and the
 * manager's Changed event refreshes the account panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.ShapeChef.Common;
using Lantevex.ShapeChef.Common.Localization;
using Lantevex.ShapeChef.Common.Model.Account;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Logging;
using Lantevex.ShapeChef.Common.Utilities.Requests;
using Lantevex.ShapeChef.Core.Account;
using Lantevex.ShapeChef.UI.Common.Utilities;

namespace Lantevex.ShapeChef.UI.Account
{
    /// <summary>
    /// The form must get an account manager through AccountManager before Create or Login is
    /// clicked, because both handlers call it without a null check.
    /// </summary>
    public class AccountForm : Form
    {
        private IAccountManager accountManager;
        /// <summary>
        /// The request now in flight, or null when idle; it is read and written only inside lock
        /// (syncRoot).
        /// </summary>
        private IRequestBase request;
        private System.ComponentModel.IContainer components;
        private KryptonPanel panelAccount;
        private TableLayoutPanelEx flowLayoutPanelMain;
        private KryptonGroup groupAccount;
        private TableLayoutPanelEx tableLayoutPanelAccount;
        private FlowLayoutPanel flowLayoutPanelButtons;
        private KryptonButton buttonClose;
        private KryptonRadioButton radioButtonCreate;
        private TableLayoutPanelEx panelManage;
        private KryptonLabel labelAccountName;
        private KryptonLabel labelAccount;
        private KryptonLinkLabel linkManageAccount;
        private KryptonBorderEdge kryptonBorderEdge1;
        private TableLayoutPanelEx panelCreate;
        private KryptonLabel labelCreatePassword;
        private KryptonLabel labelCreateEmailAddress;
        private Panel panelCreateEmail;
        private KryptonTextBox textBoxCreateEmailAddress;
        private KryptonLabel labelCreateName;
        private Panel panelCreateName;
        private KryptonTextBox textBoxCreateName;
        private KryptonButton buttonCreateCreate;
        private FlowLayoutPanel flowLayoutPanelCreate;
        private KryptonButton buttonCreateCancel;
        private KryptonLabel labelStatus;
        private KryptonRadioButton radioButtonLogin;
        private TableLayoutPanelEx panelLogin;
        private KryptonLabel labelLoginPassword;
        private Panel panelLoginPassword;
        private KryptonTextBox textBoxLoginPassword;
        private KryptonLabel labelLoginEmailAddress;
        private Panel panelLoginEmail;
        private KryptonTextBox textBoxLoginEmailAddress;
        private KryptonButton buttonLoginLogin;
        private FlowLayoutPanel flowLayoutPanelLogin;
        private KryptonButton buttonLoginCancel;
        private KryptonLabel labelLoginStatus;
        private KryptonLinkLabel linkLogin;
        private TableLayoutPanelEx tableLayoutPanelEx2;
        private KryptonTextBox textBoxCreatePassword;
        private KryptonLabel labelPasswordLength;
        /// <summary>
        /// Guards request between the create and login handlers and AbortRequest, which can also
        /// run from Dispose.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// The designer checks the login radio button, so OnStateChanged(false) shows the login
        /// section and hides the create section. With an empty password, OnValidatedPassword starts
        /// the length hint at "(+7)".
        /// </summary>
        public AccountForm()
        {
            InitializeComponent();
            InitializeText();

            OnStateChanged(false);
            OnValidatedPassword();
        }

        /// <summary>
        /// Assigning the same instance does nothing. Otherwise the Changed handler moves from the
        /// old manager to the new one, so a discarded manager can no longer call into this form,
        /// and the account panel is refreshed.
        /// </summary>
        public IAccountManager AccountManager
        {
            get => accountManager;
            set
            {
                if (value != accountManager)
                {
                    if (accountManager != null)
                    {
                        accountManager.Credentials.Changed -= OnManagerCredentialsChanged;
                    }

                    accountManager = value;

                    if (accountManager != null)
                    {
                        accountManager.Credentials.Changed += OnManagerCredentialsChanged;
                    }

                    OnManagerChanged();
                }
            }
        }

        /// <summary>
        /// The Changed event may arrive off the UI thread, so the refresh is marshalled with a
        /// blocking Invoke. It is skipped when there is no window handle yet or the form is being
        /// disposed.
        /// </summary>
        private void OnManagerCredentialsChanged(object? sender, EventArgs e)
        {
            MethodInvoker invoker = null;

            if (IsHandleCreated && !Disposing)
            {
                invoker ??= OnManagerCredentialsUpdated;
                Invoke(invoker);
            }
        }

        /// <summary>
        /// Refreshes the account panel once a handle exists, in case the manager was assigned
        /// before the form was shown.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            if (accountManager != null)
            {
                OnManagerChanged();
            }

            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Clearing AccountManager unhooks the Changed handler before any running request is
        /// aborted and the components are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AccountManager = null!;
                AbortRequest();
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeText()
        {
            Text = Strings.AccountDialogTitle;

            linkManageAccount.Text = Strings.AccountManageLink;

            radioButtonCreate.Text = Strings.AccountCreateOption;
            labelCreateEmailAddress.Text = Strings.AccountEmailAddressLabel;
            labelCreateName.Text = Strings.AccountNameLabel;
            labelCreatePassword.Text = Strings.AccountPasswordLabel;
            buttonCreateCreate.Text = Strings.AccountCreateButton;
            buttonCreateCancel.Text = Strings.AbortButton;

            radioButtonLogin.Text = Strings.AccountLoginOption;
            labelLoginEmailAddress.Text = Strings.AccountEmailAddressLabel;
            labelLoginPassword.Text = Strings.AccountPasswordLabel;
            linkLogin.Text = Strings.AccountLostPasswordLink;
            buttonLoginLogin.Text = Strings.AccountLoginButton;
            buttonLoginCancel.Text = Strings.AbortButton;

            buttonClose.Text = Strings.CloseButton;
        }

        /// <summary>
        /// The status text is set and DoEvents is called so the cancel message can paint before
        /// Abort runs. The lock stays held during DoEvents. A create or login finally block that
        /// re-enters on the same UI thread can still take it, because Monitor locks are re-entrant.
        /// </summary>
        private void AbortRequest()
        {
            lock (syncRoot)
            {
                if (request != null)
                {
                    labelLoginStatus.Text = labelStatus.Text = Strings.CancelRequestStatus;
                    Application.DoEvents();
                    request.Abort();
                }
            }
        }

        /// <summary>
        /// The account panel appears only when a manager exists and both the stored username and
        /// password are non-empty; the label then shows the username.
        /// </summary>
        private void OnManagerChanged()
        {
            if (accountManager == null ||
                string.IsNullOrEmpty(accountManager.Credentials.Username) ||
                string.IsNullOrEmpty(accountManager.Credentials.Password))
            {
                panelManage.Visible = false;
            }
            else
            {
                labelAccount.Text = accountManager.Credentials.Username;
                panelManage.Visible = true;
            }
        }

        /// <summary>
        /// Every check below reads the controls before they are updated, so it sees the previous
        /// state. Focus rules: a section that is just becoming visible focuses its email box; a
        /// busy section focuses its Abort button; a section leaving the busy state, seen from its
        /// radio button still being disabled, focuses its password box. Example: when a login
        /// finishes, OnStateChanged(false) finds panelLogin visible and radioButtonLogin disabled,
        /// so focus goes to textBoxLoginPassword.
        /// </summary>
        private void OnStateChanged(bool busy)
        {
            flowLayoutPanelMain.SuspendLayout();

            Control focusControl = null;

            linkManageAccount.Enabled = !busy;

            if (radioButtonCreate.Checked)
            {
                if (!panelCreate.Visible)
                {
                    focusControl = textBoxCreateEmailAddress;
                }
                else if (busy)
                {
                    focusControl = buttonCreateCancel;
                }
                else if (!radioButtonCreate.Enabled)
                {
                    focusControl = textBoxCreatePassword;
                }
            }
            panelCreate.Visible = radioButtonCreate.Checked;
            radioButtonCreate.Enabled = !busy;

            if (panelCreate.Visible)
            {
                textBoxCreateEmailAddress.Enabled = textBoxCreateName.Enabled = textBoxCreatePassword.Enabled = !busy;
            }

            // While busy, the status-and-Abort row replaces the action button in both sections.
            flowLayoutPanelCreate.Visible = busy;
            buttonCreateCreate.Visible = !busy;

            if (radioButtonLogin.Checked)
            {
                if (!panelLogin.Visible)
                {
                    focusControl = textBoxLoginEmailAddress;
                }
                else if (busy)
                {
                    focusControl = buttonLoginCancel;
                }
                else if (!radioButtonLogin.Enabled)
                {
                    focusControl = textBoxLoginPassword;
                }
            }
            panelLogin.Visible = radioButtonLogin.Checked;
            radioButtonLogin.Enabled = !busy;

            if (panelLogin.Visible)
            {
                textBoxLoginEmailAddress.Enabled = textBoxLoginPassword.Enabled = linkLogin.Enabled = buttonClose.Enabled = !busy;
            }

            flowLayoutPanelLogin.Visible = busy;
            buttonLoginLogin.Visible = !busy;

            // Set whatever the visible section, because the line above only runs when the login
            // section is shown.
            buttonClose.Enabled = !busy;

            if (focusControl != null)
            {
                ActiveControl = focusControl;
            }

            flowLayoutPanelMain.ResumeLayout(true);
        }

        /// <summary>
        /// An aborted request ends silently. Any other failure is logged, using a default message
        /// when text is null. The error box is queued with BeginInvoke so the failing callback does
        /// not wait for the user to close it.
        /// </summary>
        private void OnAccountFailure(Exception exception, string text)
        {
            MethodInvoker invoker = null;

            if (exception is RequestAbortedException)
            {
                return;
            }

            text ??= Strings.ServerAccessFailure;

            Logger.Error(text, exception);

            if (IsHandleCreated && !Disposing)
            {
                invoker ??= () => Dialogs.ShowErrorMessageBox(this, exception!, text);
                BeginInvoke(invoker);
            }
        }

        /// <summary>
        /// Create is enabled only for a valid trimmed email, a non-empty trimmed name and a trimmed
        /// password of at least 7 characters.
        /// </summary>
        private void OnValidatedAccount()
        {
            buttonCreateCreate.Enabled = Utils.IsValidEmailAddress(textBoxCreateEmailAddress.Text.Trim()) &&
                                             textBoxCreateName.Text.Trim().Length > 0 &&
                                             textBoxCreatePassword.Text.Trim().Length >= 7;
        }

        /// <summary>
        /// The hint shows how many more characters are needed. For "abcd", length = 7 - 4 = 3,
        /// giving "(+3)". At 7 or more characters, length &lt;= 0 and the label turns green with
        /// the OK text.
        /// </summary>
        private void OnValidatedPassword()
        {
            int length = 7 - textBoxCreatePassword.Text.Trim().Length;

            if (length <= 0)
            {
                labelPasswordLength.StateCommon.ShortText.Color1 = Color.FromArgb(50, 178, 50);
                labelPasswordLength.Text = Strings.OkButton;
            }
            else
            {
                labelPasswordLength.StateCommon.ShortText.Color1 = Color.Empty;
                labelPasswordLength.Text = "(+" + length + ")";
            }

            textBoxCreatePassword.Width = 0;
        }

        private void OnCreateRadioButtonCheckedChanged(object? sender, EventArgs e)
        {
            OnStateChanged(false);
        }

        /// <summary>
        /// Opens the lost-password address with the trimmed login email escaped into it; an empty
        /// box produces an empty parameter.
        /// </summary>
        private void OnLinkLostPasswordClicked(object? sender, EventArgs e)
        {
            Utils.Execute(string.Format(Consts.LostPasswordUrl, Uri.EscapeDataString(textBoxLoginEmailAddress.Text.Trim())));
        }

        private void OnCreateAccountValidated(object? sender, EventArgs e)
        {
            OnValidatedAccount();
        }

        /// <summary>
        /// Wired only to the create password box; the email and name boxes call
        /// OnCreateAccountValidated directly, since only the password drives the length hint.
        /// </summary>
        private void OnCreateTextChanged(object? sender, EventArgs e)
        {
            OnValidatedPassword();
            OnValidatedAccount();
        }

        /// <summary>
        /// Enter submits only when Create is enabled, so it follows the same validation as the
        /// button. Marking the key handled stops any further processing of the key.
        /// </summary>
        private void OnCreateTextKeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return && buttonCreateCreate.Enabled)
            {
                OnCreateAccount(sender, EventArgs.Empty);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The same email and 7-character rule as account creation, without the name field.
        /// </summary>
        private void OnLoginAccountValidated(object? sender, EventArgs e)
        {
            buttonLoginLogin.Enabled = Utils.IsValidEmailAddress(textBoxLoginEmailAddress.Text.Trim()) &&
                                           textBoxLoginPassword.Text.Trim().Length >= 7;
        }

        private void OnLoginTextKeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return && buttonLoginLogin.Enabled)
            {
                OnLogin(sender, EventArgs.Empty);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread. Capture is released so the button does not keep the mouse while
        /// the handler blocks. The request is published under the lock before it starts, so Abort
        /// can reach it at once.
        /// </summary>
        private void OnCreateAccount(object? sender, EventArgs e)
        {
            buttonCreateCreate.Capture = false;
            Cursor = Cursors.AppStarting;

            labelStatus.Text = string.Empty;
            OnStateChanged(true);

            try
            {
                string username = textBoxCreateEmailAddress.Text.Trim();
                string name = textBoxCreateName.Text.Trim();
                string password = textBoxCreatePassword.Text.Trim();

                string accountKey = null;

                IRequest<string> request = accountManager.CreateAccount(username, name, password);
                request.Progress += OnAccountProgress;

                lock (syncRoot)
                {
                    this.request = request;
                }

                labelStatus.Text = string.Format(Strings.AddAccountStatus, 0f);

                var progress = new SynchronizedValue<bool>(false);
                // The success callback stores the returned key. The failure callback marks the
                // status finished and reports the error. Both set progress, which ends the wait
                // loop.
                request.ExecuteAsync(key =>
                {
                    accountKey = key;
                    progress.Value = true;
                },
                exception =>
                {
                    MethodInvoker invoker = null;

                    if (IsHandleCreated && !Disposing)
                    {
                        invoker ??= () => labelStatus.Text = string.Format(Strings.AddAccountStatus, 1);
                        Invoke(invoker);
                    }

                    OnAccountFailure(exception, Strings.AddAccountFailure);
                    progress.Value = true;
                });
                // Pumping messages here keeps the dialog painting and lets the Abort button and
                // progress updates run until a callback fires.
                while (!progress.Value)
                {
                    Application.DoEvents();
                }
                // accountKey stays null after a failure or abort, so credentials are stored and
                // success is reported only when the server returned a key.
                if (accountKey != null)
                {
                    accountManager.Credentials.Set(username, password);

                    Dialogs.ShowInfoMessageBox(this, Strings.AddAccountSuccess);
                }
            }
            finally
            {
                // Clearing the request and restoring the idle layout happen in finally, so an
                // exception or abort cannot leave the form stuck in the busy state.
                lock (syncRoot)
                {
                    request = null;
                }
                OnStateChanged(false);
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Follows the same pattern as OnCreateAccount, but uses the account check request and the
        /// login status label.
        /// </summary>
        private void OnLogin(object? sender, EventArgs e)
        {
            buttonLoginLogin.Capture = false;
            Cursor = Cursors.AppStarting;

            labelLoginStatus.Text = string.Empty;
            OnStateChanged(true);

            try
            {
                string username = textBoxLoginEmailAddress.Text.Trim();
                string password = textBoxLoginPassword.Text.Trim();

                AccountCheckResult result = null;

                IRequest<AccountCheckResult> request = accountManager.CheckAccount(username, password);
                request.Progress += OnLoginProgress;

                lock (syncRoot)
                {
                    this.request = request;
                }

                labelLoginStatus.Text = string.Format(Strings.LoginStatus, 0f);

                var progress = new SynchronizedValue<bool>(false);
                request.ExecuteAsync(res =>
                {
                    result = res;
                    progress.Value = true;
                },
                exception =>
                {
                    OnAccountFailure(exception, Strings.LoginFailure);
                    progress.Value = true;
                });
                while (!progress.Value)
                {
                    Application.DoEvents();
                }
                // result is null after a failure or abort. Credentials are stored only when the
                // account exists and the password matches. Any other result only shows the
                // incorrect-login message.
                if (result != null)
                {
                    if (result.Exists && result.PasswordMatch)
                    {
                        accountManager.Credentials.Set(username, password);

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
                lock (syncRoot)
                {
                    request = null;
                }
                OnStateChanged(false);
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds the layout. Login is pre-checked, both action buttons start disabled until their
        /// fields pass validation, both busy rows start hidden, and each Abort button releases
        /// mouse capture and calls AbortRequest.
        /// </summary>
        private void InitializeComponent()
        {
            panelAccount = new KryptonPanel();
            buttonClose = new KryptonButton();
            flowLayoutPanelMain = new TableLayoutPanelEx();
            groupAccount = new KryptonGroup();
            tableLayoutPanelAccount = new TableLayoutPanelEx();
            panelManage = new TableLayoutPanelEx();
            labelAccountName = new KryptonLabel();
            labelAccount = new KryptonLabel();
            linkManageAccount = new KryptonLinkLabel();
            kryptonBorderEdge1 = new KryptonBorderEdge();
            radioButtonCreate = new KryptonRadioButton();
            panelCreate = new TableLayoutPanelEx();
            tableLayoutPanelEx2 = new TableLayoutPanelEx();
            textBoxCreatePassword = new KryptonTextBox();
            labelPasswordLength = new KryptonLabel();
            labelCreateEmailAddress = new KryptonLabel();
            panelCreateEmail = new Panel();
            textBoxCreateEmailAddress = new KryptonTextBox();
            labelCreateName = new KryptonLabel();
            panelCreateName = new Panel();
            textBoxCreateName = new KryptonTextBox();
            labelCreatePassword = new KryptonLabel();
            buttonCreateCreate = new KryptonButton();
            flowLayoutPanelCreate = new FlowLayoutPanel();
            buttonCreateCancel = new KryptonButton();
            labelStatus = new KryptonLabel();
            radioButtonLogin = new KryptonRadioButton();
            panelLogin = new TableLayoutPanelEx();
            labelLoginEmailAddress = new KryptonLabel();
            panelLoginEmail = new Panel();
            textBoxLoginEmailAddress = new KryptonTextBox();
            labelLoginPassword = new KryptonLabel();
            panelLoginPassword = new Panel();
            textBoxLoginPassword = new KryptonTextBox();
            linkLogin = new KryptonLinkLabel();
            buttonLoginLogin = new KryptonButton();
            flowLayoutPanelLogin = new FlowLayoutPanel();
            buttonLoginCancel = new KryptonButton();
            labelLoginStatus = new KryptonLabel();
            flowLayoutPanelButtons = new FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)panelAccount).BeginInit();
            panelAccount.SuspendLayout();
            flowLayoutPanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupAccount).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupAccount.Panel).BeginInit();
            groupAccount.Panel.SuspendLayout();
            groupAccount.SuspendLayout();
            tableLayoutPanelAccount.SuspendLayout();
            panelManage.SuspendLayout();
            panelCreate.SuspendLayout();
            tableLayoutPanelEx2.SuspendLayout();
            panelCreateEmail.SuspendLayout();
            panelCreateName.SuspendLayout();
            flowLayoutPanelCreate.SuspendLayout();
            panelLogin.SuspendLayout();
            panelLoginEmail.SuspendLayout();
            panelLoginPassword.SuspendLayout();
            flowLayoutPanelLogin.SuspendLayout();
            flowLayoutPanelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // panelAccount
            // 
            panelAccount.AutoSize = true;
            panelAccount.Controls.Add(flowLayoutPanelMain);
            panelAccount.Dock = DockStyle.Top;
            panelAccount.Location = new Point(0, 0);
            panelAccount.Name = "panelAccount";
            panelAccount.Padding = new Padding(9);
            panelAccount.Size = new Size(364, 470);
            panelAccount.TabIndex = 0;
            // 
            // buttonClose
            // 
            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClose.AutoSize = true;
            buttonClose.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new Point(287, 3);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(50, 24);
            buttonClose.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            buttonClose.TabIndex = 36;
            buttonClose.Values.Text = "Close";
            // 
            // flowLayoutPanelMain
            // 
            flowLayoutPanelMain.AutoSize = true;
            flowLayoutPanelMain.BackColor = Color.Transparent;
            flowLayoutPanelMain.ColumnCount = 1;
            flowLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            flowLayoutPanelMain.Controls.Add(groupAccount, 0, 0);
            flowLayoutPanelMain.Controls.Add(flowLayoutPanelButtons, 0, 1);
            flowLayoutPanelMain.Dock = DockStyle.Top;
            flowLayoutPanelMain.Location = new Point(9, 9);
            flowLayoutPanelMain.Name = "flowLayoutPanelMain";
            flowLayoutPanelMain.RowCount = 2;
            flowLayoutPanelMain.RowStyles.Add(new RowStyle());
            flowLayoutPanelMain.RowStyles.Add(new RowStyle());
            flowLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            flowLayoutPanelMain.Size = new Size(346, 452);
            flowLayoutPanelMain.TabIndex = 1;
            // 
            // groupAccount
            // 
            groupAccount.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupAccount.AutoSize = true;
            groupAccount.Location = new Point(3, 3);
            groupAccount.Name = "groupAccount";
            // 
            // groupAccount.Panel
            // 
            groupAccount.Panel.Controls.Add(tableLayoutPanelAccount);
            groupAccount.Size = new Size(340, 410);
            groupAccount.TabIndex = 2;
            // 
            // tableLayoutPanelAccount
            // 
            tableLayoutPanelAccount.AutoSize = true;
            tableLayoutPanelAccount.BackColor = Color.White;
            tableLayoutPanelAccount.ColumnCount = 1;
            tableLayoutPanelAccount.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelAccount.Controls.Add(panelManage, 0, 0);
            tableLayoutPanelAccount.Controls.Add(radioButtonCreate, 0, 1);
            tableLayoutPanelAccount.Controls.Add(panelCreate, 0, 2);
            tableLayoutPanelAccount.Controls.Add(radioButtonLogin, 0, 3);
            tableLayoutPanelAccount.Controls.Add(panelLogin, 0, 4);
            tableLayoutPanelAccount.Dock = DockStyle.Fill;
            tableLayoutPanelAccount.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutPanelAccount.Location = new Point(0, 0);
            tableLayoutPanelAccount.Name = "tableLayoutPanelAccount";
            tableLayoutPanelAccount.Padding = new Padding(6, 6, 6, 9);
            tableLayoutPanelAccount.RowCount = 5;
            tableLayoutPanelAccount.RowStyles.Add(new RowStyle());
            tableLayoutPanelAccount.RowStyles.Add(new RowStyle());
            tableLayoutPanelAccount.RowStyles.Add(new RowStyle());
            tableLayoutPanelAccount.RowStyles.Add(new RowStyle());
            tableLayoutPanelAccount.RowStyles.Add(new RowStyle());
            tableLayoutPanelAccount.Size = new Size(338, 408);
            tableLayoutPanelAccount.TabIndex = 3;
            // 
            // panelManage
            // 
            panelManage.AutoSize = true;
            panelManage.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelManage.ColumnCount = 2;
            panelManage.ColumnStyles.Add(new ColumnStyle());
            panelManage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            panelManage.Controls.Add(labelAccountName, 0, 0);
            panelManage.Controls.Add(labelAccount, 1, 0);
            panelManage.Controls.Add(linkManageAccount, 1, 1);
            panelManage.Controls.Add(kryptonBorderEdge1, 0, 2);
            panelManage.Dock = DockStyle.Top;
            panelManage.Location = new Point(6, 6);
            panelManage.Margin = new Padding(0);
            panelManage.Name = "panelManage";
            panelManage.RowCount = 3;
            panelManage.RowStyles.Add(new RowStyle());
            panelManage.RowStyles.Add(new RowStyle());
            panelManage.RowStyles.Add(new RowStyle());
            panelManage.Size = new Size(326, 53);
            panelManage.TabIndex = 4;
            // 
            // labelAccountName
            // 
            labelAccountName.Location = new Point(0, 0);
            labelAccountName.Margin = new Padding(0);
            labelAccountName.Name = "labelAccountName";
            labelAccountName.Size = new Size(101, 20);
            labelAccountName.TabIndex = 5;
            labelAccountName.Values.Text = "Account: ";
            // 
            // labelAccount
            // 
            labelAccount.Location = new Point(101, 0);
            labelAccount.Margin = new Padding(0);
            labelAccount.Name = "labelAccount";
            labelAccount.Size = new Size(107, 20);
            labelAccount.TabIndex = 6;
            labelAccount.Values.Text = "kryptonLabel2";
            // 
            // linkManageAccount
            // 
            linkManageAccount.Location = new Point(101, 20);
            linkManageAccount.Margin = new Padding(0);
            linkManageAccount.Name = "linkManageAccount";
            linkManageAccount.Size = new Size(149, 20);
            linkManageAccount.TabIndex = 7;
            linkManageAccount.Values.Image = Properties.Resources.UrlSmall;
            linkManageAccount.Values.Text = "Manage Account";
            linkManageAccount.LinkClicked += (_, _) => Utils.Execute(Consts.AccountUrl);
            // 
            // kryptonBorderEdge1
            // 
            panelManage.SetColumnSpan(kryptonBorderEdge1, 2);
            kryptonBorderEdge1.Dock = DockStyle.Bottom;
            kryptonBorderEdge1.Location = new Point(0, 46);
            kryptonBorderEdge1.Margin = new Padding(0, 6, 0, 6);
            kryptonBorderEdge1.Name = "kryptonBorderEdge1";
            kryptonBorderEdge1.Size = new Size(326, 1);
            kryptonBorderEdge1.Text = "kryptonBorderEdge1";
            // 
            // radioButtonCreate
            // 
            radioButtonCreate.Location = new Point(9, 62);
            radioButtonCreate.Name = "radioButtonCreate";
            radioButtonCreate.Size = new Size(127, 20);
            radioButtonCreate.StateCommon.Padding = new Padding(-1, -1, 0, -1);
            radioButtonCreate.TabIndex = 8;
            radioButtonCreate.Values.Text = "Create account:";
            radioButtonCreate.CheckedChanged += OnCreateRadioButtonCheckedChanged;
            // 
            // panelCreate
            // 
            panelCreate.AutoSize = true;
            panelCreate.ColumnCount = 2;
            panelCreate.ColumnStyles.Add(new ColumnStyle());
            panelCreate.ColumnStyles.Add(new ColumnStyle());
            panelCreate.Controls.Add(tableLayoutPanelEx2, 1, 2);
            panelCreate.Controls.Add(labelCreateEmailAddress, 0, 0);
            panelCreate.Controls.Add(panelCreateEmail, 1, 0);
            panelCreate.Controls.Add(labelCreateName, 0, 1);
            panelCreate.Controls.Add(panelCreateName, 1, 1);
            panelCreate.Controls.Add(labelCreatePassword, 0, 2);
            panelCreate.Controls.Add(buttonCreateCreate, 0, 4);
            panelCreate.Controls.Add(flowLayoutPanelCreate, 0, 6);
            panelCreate.Dock = DockStyle.Top;
            panelCreate.Location = new Point(18, 88);
            panelCreate.Margin = new Padding(12, 3, 3, 3);
            panelCreate.Name = "panelCreate";
            panelCreate.RowCount = 7;
            panelCreate.RowStyles.Add(new RowStyle());
            panelCreate.RowStyles.Add(new RowStyle());
            panelCreate.RowStyles.Add(new RowStyle());
            panelCreate.RowStyles.Add(new RowStyle());
            panelCreate.RowStyles.Add(new RowStyle());
            panelCreate.RowStyles.Add(new RowStyle());
            panelCreate.RowStyles.Add(new RowStyle());
            panelCreate.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            panelCreate.Size = new Size(311, 138);
            panelCreate.TabIndex = 9;
            // 
            // tableLayoutPanelEx2
            // 
            tableLayoutPanelEx2.AutoSize = true;
            tableLayoutPanelEx2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanelEx2.ColumnCount = 2;
            tableLayoutPanelEx2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelEx2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanelEx2.Controls.Add(textBoxCreatePassword, 0, 0);
            tableLayoutPanelEx2.Controls.Add(labelPasswordLength, 1, 0);
            tableLayoutPanelEx2.Dock = DockStyle.Top;
            tableLayoutPanelEx2.Location = new Point(97, 55);
            tableLayoutPanelEx2.Name = "tableLayoutPanelEx2";
            tableLayoutPanelEx2.RowCount = 1;
            tableLayoutPanelEx2.RowStyles.Add(new RowStyle());
            tableLayoutPanelEx2.Size = new Size(211, 20);
            tableLayoutPanelEx2.TabIndex = 17;
            // 
            // textBoxCreatePassword
            // 
            textBoxCreatePassword.Dock = DockStyle.Top;
            textBoxCreatePassword.Location = new Point(0, 0);
            textBoxCreatePassword.Margin = new Padding(0);
            textBoxCreatePassword.MaxLength = 1024;
            textBoxCreatePassword.Name = "textBoxCreatePassword";
            textBoxCreatePassword.PasswordChar = '●';
            textBoxCreatePassword.Size = new Size(192, 20);
            textBoxCreatePassword.TabIndex = 17;
            textBoxCreatePassword.TextChanged += OnCreateTextChanged;
            textBoxCreatePassword.KeyDown += OnCreateTextKeyDown;
            // 
            // labelPasswordLength
            // 
            labelPasswordLength.Dock = DockStyle.Fill;
            labelPasswordLength.Enabled = false;
            labelPasswordLength.Location = new Point(195, 0);
            labelPasswordLength.Margin = new Padding(3, 0, 0, 0);
            labelPasswordLength.Name = "labelPasswordLength";
            labelPasswordLength.Size = new Size(16, 20);
            labelPasswordLength.StateCommon.Padding = new Padding(0);
            labelPasswordLength.StateCommon.ShortText.TextH = PaletteRelativeAlign.Center;
            labelPasswordLength.TabIndex = 17;
            labelPasswordLength.Values.Text = "+0";
            // 
            // labelCreateEmailAddress
            // 
            labelCreateEmailAddress.Location = new Point(3, 3);
            labelCreateEmailAddress.Name = "labelCreateEmailAddress";
            labelCreateEmailAddress.Size = new Size(88, 20);
            labelCreateEmailAddress.TabIndex = 10;
            labelCreateEmailAddress.Values.Text = "Email address:";
            // 
            // panelCreateEmail
            // 
            panelCreateEmail.AutoSize = true;
            panelCreateEmail.Controls.Add(textBoxCreateEmailAddress);
            panelCreateEmail.Dock = DockStyle.Top;
            panelCreateEmail.Location = new Point(97, 3);
            panelCreateEmail.Name = "panelCreateEmail";
            panelCreateEmail.Size = new Size(211, 20);
            panelCreateEmail.TabIndex = 11;
            // 
            // textBoxCreateEmailAddress
            // 
            textBoxCreateEmailAddress.Dock = DockStyle.Top;
            textBoxCreateEmailAddress.Location = new Point(0, 0);
            textBoxCreateEmailAddress.Margin = new Padding(0);
            textBoxCreateEmailAddress.MaxLength = 256;
            textBoxCreateEmailAddress.Name = "textBoxCreateEmailAddress";
            textBoxCreateEmailAddress.Size = new Size(211, 20);
            textBoxCreateEmailAddress.TabIndex = 12;
            textBoxCreateEmailAddress.TextChanged += OnCreateAccountValidated;
            textBoxCreateEmailAddress.KeyDown += OnCreateTextKeyDown;
            // 
            // labelCreateName
            // 
            labelCreateName.Location = new Point(3, 29);
            labelCreateName.Name = "labelCreateName";
            labelCreateName.Size = new Size(72, 20);
            labelCreateName.TabIndex = 13;
            labelCreateName.Values.Text = "Usage name:";
            // 
            // panelCreateName
            // 
            panelCreateName.AutoSize = true;
            panelCreateName.Controls.Add(textBoxCreateName);
            panelCreateName.Dock = DockStyle.Top;
            panelCreateName.Location = new Point(97, 29);
            panelCreateName.Name = "panelCreateName";
            panelCreateName.Size = new Size(211, 20);
            panelCreateName.TabIndex = 14;
            // 
            // textBoxCreateName
            // 
            textBoxCreateName.Dock = DockStyle.Top;
            textBoxCreateName.Location = new Point(0, 0);
            textBoxCreateName.Margin = new Padding(0);
            textBoxCreateName.MaxLength = 100;
            textBoxCreateName.Name = "textBoxCreateName";
            textBoxCreateName.Size = new Size(211, 20);
            textBoxCreateName.TabIndex = 15;
            textBoxCreateName.TextChanged += OnCreateAccountValidated;
            textBoxCreateName.KeyDown += OnCreateTextKeyDown;
            // 
            // labelCreatePassword
            // 
            labelCreatePassword.Location = new Point(3, 55);
            labelCreatePassword.Name = "labelCreatePassword";
            labelCreatePassword.Size = new Size(65, 20);
            labelCreatePassword.TabIndex = 16;
            labelCreatePassword.Values.Text = "Password:";
            // 
            // buttonCreateCreate
            // 
            buttonCreateCreate.AutoSize = true;
            panelCreate.SetColumnSpan(buttonCreateCreate, 2);
            buttonCreateCreate.Dock = DockStyle.Right;
            buttonCreateCreate.Enabled = false;
            buttonCreateCreate.Location = new Point(262, 81);
            buttonCreateCreate.Name = "buttonCreateCreate";
            buttonCreateCreate.Size = new Size(46, 24);
            buttonCreateCreate.TabIndex = 19;
            buttonCreateCreate.Values.Text = "Create";
            buttonCreateCreate.Click += OnCreateAccount;
            // 
            // flowLayoutPanelCreate
            // 
            flowLayoutPanelCreate.AutoSize = true;
            panelCreate.SetColumnSpan(flowLayoutPanelCreate, 2);
            flowLayoutPanelCreate.Controls.Add(buttonCreateCancel);
            flowLayoutPanelCreate.Controls.Add(labelStatus);
            flowLayoutPanelCreate.Dock = DockStyle.Top;
            flowLayoutPanelCreate.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanelCreate.Location = new Point(0, 108);
            flowLayoutPanelCreate.Margin = new Padding(0);
            flowLayoutPanelCreate.Name = "flowLayoutPanelCreate";
            flowLayoutPanelCreate.Size = new Size(311, 30);
            flowLayoutPanelCreate.TabIndex = 20;
            flowLayoutPanelCreate.Visible = false;
            flowLayoutPanelCreate.WrapContents = false;
            // 
            // buttonCreateCancel
            // 
            buttonCreateCancel.AutoSize = true;
            buttonCreateCancel.Location = new Point(267, 3);
            buttonCreateCancel.Margin = new Padding(0, 3, 3, 3);
            buttonCreateCancel.Name = "buttonCreateCancel";
            buttonCreateCancel.Size = new Size(41, 24);
            buttonCreateCancel.TabIndex = 22;
            buttonCreateCancel.Values.Text = "Abort";
            buttonCreateCancel.Click += (_, _) => { buttonCreateCancel.Capture = false; AbortRequest(); };
            // 
            // labelStatus
            // 
            labelStatus.Dock = DockStyle.Right;
            labelStatus.Location = new Point(136, 3);
            labelStatus.Margin = new Padding(0, 3, 0, 3);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new Size(131, 24);
            labelStatus.TabIndex = 21;
            labelStatus.Values.Text = "Idle...";
            // 
            // radioButtonLogin
            // 
            radioButtonLogin.Checked = true;
            radioButtonLogin.Location = new Point(9, 232);
            radioButtonLogin.Margin = new Padding(3, 3, 0, 3);
            radioButtonLogin.Name = "radioButtonLogin";
            radioButtonLogin.Size = new Size(171, 20);
            radioButtonLogin.StateCommon.Padding = new Padding(-1, -1, 0, -1);
            radioButtonLogin.TabIndex = 23;
            radioButtonLogin.Values.Text = "Login to existing account:";
            radioButtonLogin.CheckedChanged += OnCreateRadioButtonCheckedChanged;
            // 
            // panelLogin
            // 
            panelLogin.AutoSize = true;
            panelLogin.ColumnCount = 2;
            panelLogin.ColumnStyles.Add(new ColumnStyle());
            panelLogin.ColumnStyles.Add(new ColumnStyle());
            panelLogin.Controls.Add(labelLoginEmailAddress, 0, 0);
            panelLogin.Controls.Add(panelLoginEmail, 1, 0);
            panelLogin.Controls.Add(labelLoginPassword, 0, 1);
            panelLogin.Controls.Add(panelLoginPassword, 1, 1);
            panelLogin.Controls.Add(linkLogin, 0, 2);
            panelLogin.Controls.Add(buttonLoginLogin, 0, 3);
            panelLogin.Controls.Add(flowLayoutPanelLogin, 0, 4);
            panelLogin.Dock = DockStyle.Top;
            panelLogin.Location = new Point(18, 258);
            panelLogin.Margin = new Padding(12, 3, 3, 3);
            panelLogin.Name = "panelLogin";
            panelLogin.RowCount = 5;
            panelLogin.RowStyles.Add(new RowStyle());
            panelLogin.RowStyles.Add(new RowStyle());
            panelLogin.RowStyles.Add(new RowStyle());
            panelLogin.RowStyles.Add(new RowStyle());
            panelLogin.RowStyles.Add(new RowStyle());
            panelLogin.Size = new Size(311, 138);
            panelLogin.TabIndex = 24;
            // 
            // labelLoginEmailAddress
            // 
            labelLoginEmailAddress.Location = new Point(3, 3);
            labelLoginEmailAddress.Name = "labelLoginEmailAddress";
            labelLoginEmailAddress.Size = new Size(88, 20);
            labelLoginEmailAddress.TabIndex = 25;
            labelLoginEmailAddress.Values.Text = "Email address:";
            // 
            // panelLoginEmail
            // 
            panelLoginEmail.AutoSize = true;
            panelLoginEmail.Controls.Add(textBoxLoginEmailAddress);
            panelLoginEmail.Dock = DockStyle.Top;
            panelLoginEmail.Location = new Point(97, 3);
            panelLoginEmail.Name = "panelLoginEmail";
            panelLoginEmail.Size = new Size(211, 20);
            panelLoginEmail.TabIndex = 26;
            // 
            // textBoxLoginEmailAddress
            // 
            textBoxLoginEmailAddress.Dock = DockStyle.Top;
            textBoxLoginEmailAddress.Location = new Point(0, 0);
            textBoxLoginEmailAddress.Margin = new Padding(0);
            textBoxLoginEmailAddress.MaxLength = 256;
            textBoxLoginEmailAddress.Name = "textBoxLoginEmailAddress";
            textBoxLoginEmailAddress.Size = new Size(211, 20);
            textBoxLoginEmailAddress.TabIndex = 27;
            textBoxLoginEmailAddress.TextChanged += OnLoginAccountValidated;
            textBoxLoginEmailAddress.KeyDown += OnLoginTextKeyDown;
            // 
            // labelLoginPassword
            // 
            labelLoginPassword.Location = new Point(3, 29);
            labelLoginPassword.Name = "labelLoginPassword";
            labelLoginPassword.Size = new Size(65, 20);
            labelLoginPassword.TabIndex = 28;
            labelLoginPassword.Values.Text = "Password:";
            // 
            // panelLoginPassword
            // 
            panelLoginPassword.AutoSize = true;
            panelLoginPassword.Controls.Add(textBoxLoginPassword);
            panelLoginPassword.Dock = DockStyle.Top;
            panelLoginPassword.Location = new Point(97, 29);
            panelLoginPassword.Name = "panelLoginPassword";
            panelLoginPassword.Size = new Size(211, 20);
            panelLoginPassword.TabIndex = 29;
            // 
            // textBoxLoginPassword
            // 
            textBoxLoginPassword.Dock = DockStyle.Top;
            textBoxLoginPassword.Location = new Point(0, 0);
            textBoxLoginPassword.Margin = new Padding(0);
            textBoxLoginPassword.MaxLength = 1024;
            textBoxLoginPassword.Name = "textBoxLoginPassword";
            textBoxLoginPassword.PasswordChar = '●';
            textBoxLoginPassword.Size = new Size(211, 20);
            textBoxLoginPassword.TabIndex = 30;
            textBoxLoginPassword.TextChanged += OnLoginAccountValidated;
            textBoxLoginPassword.KeyDown += OnLoginTextKeyDown;
            // 
            // linkLogin
            // 
            panelLogin.SetColumnSpan(linkLogin, 2);
            linkLogin.Dock = DockStyle.Right;
            linkLogin.Location = new Point(162, 55);
            linkLogin.Name = "linkLogin";
            linkLogin.Size = new Size(146, 20);
            linkLogin.TabIndex = 31;
            linkLogin.Values.Image = Properties.Resources.UrlSmall;
            linkLogin.Values.Text = "Lost your password?";
            linkLogin.LinkClicked += OnLinkLostPasswordClicked;
            // 
            // buttonLoginLogin
            // 
            buttonLoginLogin.AutoSize = true;
            panelLogin.SetColumnSpan(buttonLoginLogin, 2);
            buttonLoginLogin.Dock = DockStyle.Right;
            buttonLoginLogin.Enabled = false;
            buttonLoginLogin.Location = new Point(264, 81);
            buttonLoginLogin.Name = "buttonLoginLogin";
            buttonLoginLogin.Size = new Size(44, 24);
            buttonLoginLogin.TabIndex = 32;
            buttonLoginLogin.Values.Text = "Login";
            buttonLoginLogin.Click += OnLogin;
            // 
            // flowLayoutPanelLogin
            // 
            flowLayoutPanelLogin.AutoSize = true;
            panelLogin.SetColumnSpan(flowLayoutPanelLogin, 2);
            flowLayoutPanelLogin.Controls.Add(buttonLoginCancel);
            flowLayoutPanelLogin.Controls.Add(labelLoginStatus);
            flowLayoutPanelLogin.Dock = DockStyle.Top;
            flowLayoutPanelLogin.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanelLogin.Location = new Point(0, 108);
            flowLayoutPanelLogin.Margin = new Padding(0);
            flowLayoutPanelLogin.Name = "flowLayoutPanelLogin";
            flowLayoutPanelLogin.Size = new Size(311, 30);
            flowLayoutPanelLogin.TabIndex = 32;
            flowLayoutPanelLogin.Visible = false;
            flowLayoutPanelLogin.WrapContents = false;
            // 
            // buttonLoginCancel
            // 
            buttonLoginCancel.AutoSize = true;
            buttonLoginCancel.Location = new Point(267, 3);
            buttonLoginCancel.Margin = new Padding(0, 3, 3, 3);
            buttonLoginCancel.Name = "buttonLoginCancel";
            buttonLoginCancel.Size = new Size(41, 24);
            buttonLoginCancel.TabIndex = 34;
            buttonLoginCancel.Values.Text = "Abort";
            buttonLoginCancel.Click += (_, _) => { buttonLoginCancel.Capture = false; AbortRequest(); };
            // 
            // labelLoginStatus
            // 
            labelLoginStatus.Dock = DockStyle.Right;
            labelLoginStatus.Location = new Point(171, 3);
            labelLoginStatus.Margin = new Padding(0, 3, 0, 3);
            labelLoginStatus.Name = "labelLoginStatus";
            labelLoginStatus.Size = new Size(96, 24);
            labelLoginStatus.TabIndex = 33;
            labelLoginStatus.Values.Text = "Idle...";
            // 
            // flowLayoutPanelButtons
            // 
            flowLayoutPanelButtons.AutoSize = true;
            flowLayoutPanelButtons.BackColor = Color.Transparent;
            flowLayoutPanelButtons.Controls.Add(buttonClose);
            flowLayoutPanelButtons.Dock = DockStyle.Top;
            flowLayoutPanelButtons.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanelButtons.Location = new Point(3, 419);
            flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            flowLayoutPanelButtons.Size = new Size(340, 30);
            flowLayoutPanelButtons.TabIndex = 35;
            flowLayoutPanelButtons.WrapContents = false;
            // 
            // AccountForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = buttonClose;
            ClientSize = new Size(364, 528);
            Controls.Add(panelAccount);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(380, 100);
            Name = "AccountForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Account credentials";
            ((System.ComponentModel.ISupportInitialize)panelAccount).EndInit();
            panelAccount.ResumeLayout(false);
            panelAccount.PerformLayout();
            flowLayoutPanelMain.ResumeLayout(false);
            flowLayoutPanelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)groupAccount.Panel).EndInit();
            groupAccount.Panel.ResumeLayout(false);
            groupAccount.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)groupAccount).EndInit();
            groupAccount.ResumeLayout(false);
            tableLayoutPanelAccount.ResumeLayout(false);
            tableLayoutPanelAccount.PerformLayout();
            panelManage.ResumeLayout(false);
            panelManage.PerformLayout();
            panelCreate.ResumeLayout(false);
            panelCreate.PerformLayout();
            tableLayoutPanelEx2.ResumeLayout(false);
            tableLayoutPanelEx2.PerformLayout();
            panelCreateEmail.ResumeLayout(false);
            panelCreateEmail.PerformLayout();
            panelCreateName.ResumeLayout(false);
            panelCreateName.PerformLayout();
            flowLayoutPanelCreate.ResumeLayout(false);
            flowLayoutPanelCreate.PerformLayout();
            panelLogin.ResumeLayout(false);
            panelLogin.PerformLayout();
            panelLoginEmail.ResumeLayout(false);
            panelLoginEmail.PerformLayout();
            panelLoginPassword.ResumeLayout(false);
            panelLoginPassword.PerformLayout();
            flowLayoutPanelLogin.ResumeLayout(false);
            flowLayoutPanelLogin.PerformLayout();
            flowLayoutPanelButtons.ResumeLayout(false);
            flowLayoutPanelButtons.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Wraps OnManagerChanged in a parameterless form so OnManagerCredentialsChanged can pass
        /// it to Invoke as a MethodInvoker.
        /// </summary>
        private void OnManagerCredentialsUpdated() => OnManagerChanged();

        /// <summary>
        /// Progress may be reported off the UI thread, so the status update is queued with
        /// BeginInvoke and does not block the request. DoEvents lets the new text paint while the
        /// create handler's loop is waiting.
        /// </summary>
        private void OnAccountProgress(object? sender, ProgressEventArgs e)
        {
            MethodInvoker invoker = null;

            if (IsHandleCreated && !Disposing)
            {
                invoker ??= () =>
                {
                    labelStatus.Text = string.Format(Strings.AddAccountStatus, e.Progress);
                    Application.DoEvents();
                };
                BeginInvoke(invoker);
            }
        }

        /// <summary>
        /// The login counterpart of OnAccountProgress, writing to the login status label.
        /// </summary>
        private void OnLoginProgress(object? sender, ProgressEventArgs e)
        {
            MethodInvoker invoker = null;

            if (IsHandleCreated && !Disposing)
            {
                invoker ??= () =>
                {
                    labelLoginStatus.Text = string.Format(Strings.LoginStatus, e.Progress);
                    Application.DoEvents();
                };
                BeginInvoke(invoker);
            }
        }
    }
}
