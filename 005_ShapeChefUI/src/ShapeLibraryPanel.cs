/*
 * Hosts the panel where the user either creates a new online shape library or picks an existing
 * one from an account's server list and downloads it. One radio button selects between the two
 * sections. UpdateGlobalOptionEnabledState shows and hides their rows from two state fields:
 * _pageState tracks the create flow (email check, then new account or existing account password,
 * or already logged in) and _libraryMode tracks login versus library list. Network work runs as
 * one request at a time, kept in _request under _requestsSync so the abort buttons and Dispose can
 * cancel it, while a UI-thread loop pumps messages until the request's callbacks finish. A
 * background Worker started on first paint asks the account manager for a fresh library list at
 * most every 32 seconds while the list is visible, and account events keep the list in sync.
 * Results leave through handler-registered events, and the list fills only after
 * SetOnlineLibraries, SetAccountManager and handle creation have all happened.
 */
using ComponentFactory.Krypton.Toolkit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Core.Account;
using Lantevex.QuataTor.Data.Common.Archive;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Common.Utilities;
using Resources = Lantevex.QuataTor.UI.Resources.Resources;

/// <summary>
/// User control with two mutually exclusive sections: creating a library under the user's own
/// account, and adding a library from the account's server list that is not yet among the local
/// online libraries.
/// </summary>
[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Many controls are required.")]
internal sealed class ShapeLibraryPanel : UserControl, IControlWithFontSizeScaleFactor
{
    /// <summary>
    /// Local online libraries; list entries whose ids already appear here are hidden, and create
    /// and download requests are issued through it. Null leaves the list untouched.
    /// </summary>
    private IOnlineShapeLibraryCollection _shapes;
    /// <summary>
    /// Account whose credentials pick the page state and whose ShapeLibraries collection feeds the
    /// list; its events are attached in SetAccountManager.
    /// </summary>
    private IAccountManager _account;
    /// <summary>
    /// The one request now running, or null when idle; written and read only under _requestsSync so
    /// the abort buttons can reach it from the UI thread.
    /// </summary>
    private IRequestBase _request;
    /// <summary>
    /// Reset to false at each operation start and checked under the lock just before a request is
    /// stored; a true value makes the operation return without storing or running the request.
    /// </summary>
    private bool _aborted;
    /// <summary>
    /// Three hover tooltips created in the constructor, scaled with the font factor and disposed
    /// and nulled in Dispose.
    /// </summary>
    private InstantToolTip _createNewAccountInfoToolTip;
    private InstantToolTip _addExistingGlobalShapeLibraryInfoToolTip;
    private InstantToolTip _shapeLibrariesUpdateErrorToolTip;
    /// <summary>
    /// True only while RunAccountAction stores verified credentials; during that time
    /// UpdateGlobalOptionEnabledState returns without touching any control.
    /// </summary>
    private bool _updatingAccount;
    /// <summary>
    /// Step of the create section; only UpdateGlobalOptionEnabledState turns it into visible rows.
    /// </summary>
    private PageState _pageState;
    /// <summary>
    /// Whether the community section shows the login form or the library list.
    /// </summary>
    private LibraryMode _libraryMode;
    /// <summary>
    /// Created lazily on first paint and stopped in Dispose; null until the panel has painted once.
    /// </summary>
    private Worker _updateShapeLibrariesTimer;
    private EventHandler _fontSizeScaleFactorChanged;
    private EventHandler<ItemEventArgs<IOnlineShapeLibrary>> _onlineLibraryCreated;
    private EventHandler _operationStarted;
    private EventHandler _operationFinished;
    private EventHandler _accountEditRequested;
    /// <summary>
    /// Accumulated auto-scale factor starting at 1 x 1; its width is passed to every image factory
    /// call, so images follow the control's scaling.
    /// </summary>
    private SizeF _originalControlSize = new SizeF(1F, 1F);
    private float _fontSizeScaleFactor = 1F;
    /// <summary>
    /// Guards _request, _aborted and _nextUpdateShapeLibrariesTime, which the UI thread and the
    /// polling worker both touch.
    /// </summary>
    private readonly object _requestsSync = new object();
    /// <summary>
    /// Earliest UTC time for the next automatic list update; MinValue makes the first worker pass
    /// due at once.
    /// </summary>
    private DateTime _nextUpdateShapeLibrariesTime = DateTime.MinValue;

    private IContainer components;
    private KryptonRadioButton _communityGlobalOptionRadioButton;
    private ScalingTableLayout _yourGlobalOptionTableLayout;
    private FlowLayoutPanel _createShapeLibraryAbortPanel;
    private KryptonButton _createShapeLibraryAbortButton;
    private KryptonLabel _createShapeLibraryStatusLabel;
    private Panel _createAccountEmailAddressPanel;
    private KryptonTextBox _createAccountEmailAddressTextBox;
    private KryptonLabel _createAccountEmailAddressLabel;
    private KryptonRadioButton _yourGlobalOptionRadioButton;
    private ScalingTableLayout _loginTableLayout;
    private Panel _loginPasswordPanel;
    private KryptonTextBox _loginPasswordTextBox;
    private KryptonLabel _loginPasswordLabel;
    private PictureBox _createNewAccountInfoButton;
    private PictureBox _addExistingGlobalShapeLibraryInfoButton;
    private ScalingTableLayout _communityGlobalOptionHeaderTableLayout;
    private ScalingTableLayout _yourGlobalOptionHeaderTableLayout;
    private Panel _createAccountNamePanel;
    private KryptonTextBox _createAccountNameTextBox;
    private KryptonLabel _createAccountNameLabel;
    private Panel _createAccountPasswordPanel;
    private KryptonTextBox _createAccountPasswordTextBox;
    private KryptonLabel _createAccountPasswordLabel;
    private Panel _loginEmailAddressPanel;
    private KryptonTextBox _loginEmailAddressTextBox;
    private KryptonLabel _loginEmailAddressLabel;
    private KryptonLinkLabel _loginLostPasswordLink;
    private KryptonButton _loginLoginButton;
    private ScalingTableLayout _createAccountCreateShapeLibraryTableLayout;
    private KryptonButton _createAccountCancelButton;
    private KryptonButton _createAccountCreateShapeLibraryButton;
    private ScalingTableLayout _shapeLibraryListTableLayout;
    private FlowLayoutPanel _refreshShapeLibrariesAbortPanel;
    private KryptonButton _refreshShapeLibrariesAbortButton;
    private KryptonLabel _downloadShapeLibraryStatusLabel;
    private KryptonListBox _shapeLibraryListBox;
    private ScalingTableLayout _refreshShapeLibrariesListEditTableLayout;
    private KryptonLinkLabel _refreshShapeLibrariesLink;
    private KryptonButton _refreshShapeLibrariesAddButton;
    private KryptonLinkLabel _createAccountLostPasswordLink;
    private KryptonLabel _createAccountLabel;
    private ScalingTableLayout _createShapeLibraryAccountLoginTableLayout;
    private KryptonLabel _createShapeLibraryAccountLoginUsernameLabel;
    private KryptonLinkLabel _createAccountLoginEditLink;
    private ScalingTableLayout _refreshShapeLibrariesEditHeaderTableLayout;
    private KryptonLabel _refreshShapeLibrariesAccountLabel;
    private KryptonLabel _refreshShapeLibrariesAccountLoginUsernameLabel;
    private KryptonLinkLabel _refreshShapeLibrariesEditLink;
    private KryptonLabel _refreshShapeLibrariesStatusLabel;
    private KryptonLabel _refreshShapeLibrariesUpdateErrorLabel;
    private AutoHeightLabel _createAccountNewNameHint;
    private AutoHeightLabel _createAccountPasswordHint;
    private AutoHeightLabel _loginHintLabel;
    private FlowLayoutPanel _loginAbortPanel;
    private KryptonButton _loginAbortButton;
    private KryptonLabel _loginStatusLabel;
    private KryptonLabel _createAccountNewPasswordLabel;
    private ScalingTableLayout _createAccountNewPasswordTableLayout;
    private KryptonTextBox _createAccountNewPasswordTextBox;
    private KryptonLabel _createAccountNewPasswordStateLabel;

    /// <summary>
    /// Builds the controls, then applies colours, tooltips, localized text and images. The tooltips
    /// must exist before ApplyStrings, which writes their titles and bodies.
    /// </summary>
    public ShapeLibraryPanel()
    {
        InitializeComponent();
        // Moves the status label into cell (0, 0), the cell the refresh link also uses, so the
        // progress handlers can hide the link and show the label in the same place.
        _refreshShapeLibrariesListEditTableLayout.SetCellPosition(_refreshShapeLibrariesStatusLabel, new TableLayoutPanelCellPosition(0, 0));

        // Alert colour for the update error text, which only appears after
        // Account_ShapeLibraryUpdateError.
        _refreshShapeLibrariesUpdateErrorLabel.StateCommon.ShortText.Color1 = ThemeColors.GetAlertColor();

        _createNewAccountInfoToolTip = new InstantToolTip(_createNewAccountInfoButton);
        _addExistingGlobalShapeLibraryInfoToolTip = new InstantToolTip(_addExistingGlobalShapeLibraryInfoButton);
        _shapeLibrariesUpdateErrorToolTip = new InstantToolTip(_refreshShapeLibrariesUpdateErrorLabel);

        // Replaces the designer's text with localized strings; it has to run after the tooltips
        // are created.
        ApplyStrings();
        ApplyResources();
        // With an empty new-password box this shows that seven characters are still missing.
        UpdateNewPasswordState();
    }

    /// <summary>
    /// Explicit accessors over a private delegate field; OnFontSizeScaleFactorChanged raises it
    /// after each real change of the factor.
    /// </summary>
    public event EventHandler FontSizeScaleFactorChanged
    {
        add { _fontSizeScaleFactorChanged += value; }
        remove { _fontSizeScaleFactorChanged -= value; }
    }

    /// <summary>
    /// Handlers receive the library returned by a successful create or download request.
    /// </summary>
    public void AddOnlineLibraryCreatedHandler(EventHandler<ItemEventArgs<IOnlineShapeLibrary>> handler)
    {
        _onlineLibraryCreated += handler;
    }

    public void RemoveOnlineLibraryCreatedHandler(EventHandler<ItemEventArgs<IOnlineShapeLibrary>> handler)
    {
        _onlineLibraryCreated -= handler;
    }

    /// <summary>
    /// Raised once at the start of each create, login or download operation, before the panel
    /// enters its busy layout.
    /// </summary>
    public void AddOperationStartedHandler(EventHandler handler)
    {
        _operationStarted += handler;
    }

    public void RemoveOperationStartedHandler(EventHandler handler)
    {
        _operationStarted -= handler;
    }

    /// <summary>
    /// Raised from the finally block of each create, login and download operation, after the panel
    /// has left its busy layout.
    /// </summary>
    public void AddOperationFinishedHandler(EventHandler handler)
    {
        _operationFinished += handler;
    }

    public void RemoveOperationFinishedHandler(EventHandler handler)
    {
        _operationFinished -= handler;
    }

    /// <summary>
    /// Raised when either account edit link is clicked; the panel itself changes nothing.
    /// </summary>
    public void AddAccountEditRequestedHandler(EventHandler handler)
    {
        _accountEditRequested += handler;
    }

    public void RemoveAccountEditRequestedHandler(EventHandler handler)
    {
        _accountEditRequested -= handler;
    }

    /// <summary>
    /// Setting an equal value does nothing; a new value is applied to each direct child control and
    /// the three tooltips before the change event fires. Setting 1.25 twice scales the controls
    /// only once.
    /// </summary>
    public float FontSizeScaleFactor
    {
        get
        {
            return _fontSizeScaleFactor;
        }
        set
        {
            if (value != _fontSizeScaleFactor)
            {
                _fontSizeScaleFactor = value;
                foreach (Control control in Controls)
                {
                    ControlUtils.ApplyFontSizeScale(control, value);
                }
                _createNewAccountInfoToolTip.FontSizeScaleFactor = value;
                _addExistingGlobalShapeLibraryInfoToolTip.FontSizeScaleFactor = value;
                _shapeLibrariesUpdateErrorToolTip.FontSizeScaleFactor = value;
                OnFontSizeScaleFactorChanged();
            }
        }
    }

    /// <summary>
    /// Returns the collection given to SetOnlineLibraries, or null before that call.
    /// </summary>
    public IOnlineShapeLibraryCollection GetOnlineLibraries()
    {
        return _shapes;
    }

    /// <summary>
    /// Swaps the local library collection that filters the list. The same instance returns early,
    /// so handlers are never attached twice. Handlers are moved from the old collection to the new
    /// one, and the list is rebuilt against the new exclusion set in between. Null is allowed and
    /// detaches everything.
    /// </summary>
    public void SetOnlineLibraries(IOnlineShapeLibraryCollection shapes)
    {
        if (shapes == _shapes)
        {
            return;
        }

        if (_shapes != null)
        {
            _shapes.Added -= Shapes_Changed;
            _shapes.Removed -= Shapes_Changed;
        }

        _shapes = shapes;
        UpdateListItems();

        if (_shapes != null)
        {
            _shapes.Added += Shapes_Changed;
            _shapes.Removed += Shapes_Changed;
        }
    }

    /// <summary>
    /// Reads the section chosen by the user. It throws when neither radio button is checked, which
    /// the designer default and GlobalOption_CheckedChanged normally prevent.
    /// </summary>
    public LibrarySource GetLibrarySource()
    {
        if (_yourGlobalOptionRadioButton.Checked)
        {
            return LibrarySource.YourGlobalOption;
        }

        if (_communityGlobalOptionRadioButton.Checked)
        {
            return LibrarySource.CommunityGlobalOption;
        }

        throw new InvalidOperationException();
    }

    /// <summary>
    /// Checking a radio button fires GlobalOption_CheckedChanged, which unchecks the other and
    /// refreshes the layout. Any other enum value throws with a message such as "option == 5".
    /// </summary>
    public void SetLibrarySource(LibrarySource option)
    {
        switch (option)
        {
            case LibrarySource.YourGlobalOption:
                _yourGlobalOptionRadioButton.Checked = true;
                break;
            case LibrarySource.CommunityGlobalOption:
                _communityGlobalOptionRadioButton.Checked = true;
                break;
            default:
                throw new NotSupportedException(nameof(option) + " == " + option);
        }
    }

    public IAccountManager GetAccountManager()
    {
        return _account;
    }

    /// <summary>
    /// Moves every account event handler from the old manager to the new one. Only an actual change
    /// of instance does any work.
    /// </summary>
    public void SetAccountManager(IAccountManager account)
    {
        if (account != _account)
        {
            if (_account != null)
            {
                // Detaches all six handlers so the old manager no longer reaches a panel it does
                // not serve.
                _account.Credentials.Changed -= AccountCredentials_Changed;
                _account.ShapeLibraries.Added -= Account_ShapeLibraries_Added;
                _account.ShapeLibraries.Removed -= Account_ShapeLibraries_Removed;
                _account.ShapeLibrariesUpdateProgress -= Account_ShapeLibrariesUpdateProgress;
                _account.ShapeLibrariesUpdated -= Account_ShapeLibrariesUpdated;
                _account.ShapeLibraryUpdateError -= Account_ShapeLibraryUpdateError;
            }

            _account = account;

            if (_account != null)
            {
                _account.Credentials.Changed += AccountCredentials_Changed;

                // The rebuild and the Added/Removed subscriptions share one lock on the
                // collection's SyncRoot, so other code taking that lock cannot change the
                // collection between the snapshot and the subscription.
                lock (_account.ShapeLibraries.SyncRoot)
                {
                    RecreateShapeLibraryListItems(_account.ShapeLibraries);
                    _account.ShapeLibraries.Added += Account_ShapeLibraries_Added;
                    _account.ShapeLibraries.Removed += Account_ShapeLibraries_Removed;
                    _account.ShapeLibrariesUpdateProgress += Account_ShapeLibrariesUpdateProgress;
                    _account.ShapeLibrariesUpdated += Account_ShapeLibrariesUpdated;
                    _account.ShapeLibraryUpdateError += Account_ShapeLibraryUpdateError;
                }
            }
            else
            {
                // Without an account the list shows only the placeholder row.
                SetAllShapeLibrariesListEmptyState();
            }

            // Re-derives page state and mode from the new account's credentials and redraws the
            // sections.
            UpdateLoginState();
        }
    }

    /// <summary>
    /// Cleanup order matters. The timer is stopped first because its Stopping handler calls into
    /// _account, which SetAccountManager(null) then clears. The running request is aborted next.
    /// The tooltips are nulled after disposal so a second Dispose skips them.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (_updateShapeLibrariesTimer != null)
            {
                _updateShapeLibrariesTimer.Stop(false);
            }

            SetAccountManager(null);
            // Cancels any request still running with the abort flag set to true; with no request
            // this does nothing.
            AbortRequestAsync(true);

            if (_createNewAccountInfoToolTip != null)
            {
                _createNewAccountInfoToolTip.Dispose();
                _createNewAccountInfoToolTip = null;
            }
            if (_addExistingGlobalShapeLibraryInfoToolTip != null)
            {
                _addExistingGlobalShapeLibraryInfoToolTip.Dispose();
                _addExistingGlobalShapeLibraryInfoToolTip = null;
            }
            if (_shapeLibrariesUpdateErrorToolTip != null)
            {
                _shapeLibrariesUpdateErrorToolTip.Dispose();
                _shapeLibrariesUpdateErrorToolTip = null;
            }
            if (components != null)
            {
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The accumulated scale is updated only once the control has a parent. A factor of 1.5 applied
    /// to the initial 1 x 1 gives 1.5, and a later 1.25 gives 1.875. The images are then
    /// regenerated at the new width.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        if (Parent != null)
        {
            _originalControlSize = new SizeF(_originalControlSize.Width * factor.Width, _originalControlSize.Height * factor.Height);
            ApplyResources();
        }

        base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// Painting is the trigger that starts polling, so no automatic list update runs until the
    /// panel is first shown; later paints find the worker already created.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        InitializeShapeLibrariesUpdateTimer();
        base.OnPaint(e);
    }

    /// <summary>
    /// When the panel gains focus with no child focused, focus goes to the first visible input of
    /// whichever section is shown: email, then name, then password in the create section, the login
    /// email box, or the library list.
    /// </summary>
    protected override void OnEnter(EventArgs e)
    {
        if (ActiveControl == null)
        {
            if (_yourGlobalOptionTableLayout.Visible)
            {
                if (_createAccountEmailAddressTextBox.Visible)
                {
                    ActiveControl = _createAccountEmailAddressTextBox;
                }
                else if (_createAccountNameTextBox.Visible)
                {
                    ActiveControl = _createAccountNameTextBox;
                }
                else if (_createAccountPasswordTextBox.Visible)
                {
                    ActiveControl = _createAccountPasswordTextBox;
                }
            }
            else if (_loginTableLayout.Visible)
            {
                if (_loginEmailAddressTextBox.Visible)
                {
                    ActiveControl = _loginEmailAddressTextBox;
                }
            }
            else if (_shapeLibraryListTableLayout.Visible && _shapeLibraryListBox.Visible)
            {
                ActiveControl = _shapeLibraryListBox;
            }
        }

        base.OnEnter(e);
    }

    /// <summary>
    /// The list rebuild and the layout refresher both return early without a window handle, so the
    /// work skipped before the handle existed is repeated here.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        UpdateGlobalOptionEnabledState(false);
        UpdateListItems();
        UpdateLoginState();
    }

    /// <summary>
    /// Each raise helper checks for null so that raising with no subscriber does nothing.
    /// </summary>
    protected void OnFontSizeScaleFactorChanged()
    {
        if (_fontSizeScaleFactorChanged != null)
        {
            _fontSizeScaleFactorChanged(this, EventArgs.Empty);
        }
    }

    protected void OnOnlineLibraryCreated(IOnlineShapeLibrary shapes)
    {
        if (_onlineLibraryCreated != null)
        {
            _onlineLibraryCreated(this, new ItemEventArgs<IOnlineShapeLibrary>(shapes));
        }
    }

    protected void OnOperationStarted()
    {
        if (_operationStarted != null)
        {
            _operationStarted(this, EventArgs.Empty);
        }
    }

    protected void OnOperationFinished()
    {
        if (_operationFinished != null)
        {
            _operationFinished(this, EventArgs.Empty);
        }
    }

    protected void OnAccountEditRequested()
    {
        if (_accountEditRequested != null)
        {
            _accountEditRequested(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Only IOnlineShapeLibrary entries count; any other IShapeLibrary is skipped. Ids are compared
    /// with ordinal string equality, so "Ab" and "ab" differ.
    /// </summary>
    private static bool Contains(IEnumerable<IShapeLibrary> shapes, String id)
    {
        return shapes.Any(item => item is IOnlineShapeLibrary && ((IOnlineShapeLibrary)item).Id == id);
    }

    /// <summary>
    /// Reports a failed request. An aborted request is dropped silently. A null message falls back
    /// to the generic server failure text, the error is logged, and the dialog is posted to the UI
    /// thread because the error callbacks may not run there.
    /// </summary>
    private void HandleException(Exception exception, String message)
    {
        var e = exception;

        if (e is RequestAbortedException)
        {
            return;
        }

        if (message == null)
        {
            message = Strings.ServerAccessFailure;
        }

        Logger.Error(message, e);

        String tempMessage = message;
        // For this one exception type a second line, built from a format string and the
        // application name, is appended to the message.
        if (e is FasooDrmException)
        {
            tempMessage += Environment.NewLine + String.Format(Strings.FasooDrmDetected, Consts.AppName);
        }

        ControlUtils.ExecuteThreadSafeAsync(this, () =>
            {
                Dialogs.ShowErrorMessageBox(this, e, tempMessage);
            });
    }

    /// <summary>
    /// Cancels the current request, if any. All three status labels and abort buttons are updated
    /// because only one request runs at a time and the panel does not record which section started
    /// it. The buttons are enabled again by the next UpdateGlobalOptionEnabledState call.
    /// </summary>
    private void AbortRequestAsync(bool abort)
    {
        lock (_requestsSync)
        {
            if (_request != null)
            {
                _createShapeLibraryStatusLabel.Text = Strings.CancelRequestStatus;
                _loginStatusLabel.Text = Strings.CancelRequestStatus;
                _downloadShapeLibraryStatusLabel.Text = Strings.CancelRequestStatus;

                _createShapeLibraryAbortButton.Enabled = false;
                _loginAbortButton.Enabled = false;
                _refreshShapeLibrariesAbortButton.Enabled = false;

                // The flag is false from the abort buttons and true from Dispose.
                _request.Abort(abort);
            }
        }
    }

    /// <summary>
    /// Derives the two state fields from the account. Without an account, LoggedIn falls back to
    /// EmailAddress while NewAccount and ExistingAccount stay as they are. With an account, a
    /// non-empty username and password together mean LoggedIn and list mode; anything else resets
    /// to the email step and login mode, even in the middle of the create flow.
    /// </summary>
    private void UpdateLoginState()
    {
        if (_account == null)
        {
            if (_pageState == PageState.LoggedIn)
            {
                _pageState = PageState.EmailAddress;
            }
            _libraryMode = LibraryMode.Login;
            UpdateGlobalOptionEnabledState(false);
            return;
        }

        // Both email boxes start from the stored username, so a user who logs in from one section
        // sees the same address in the other.
        _createAccountEmailAddressTextBox.Text = _account.Credentials.Username;
        _loginEmailAddressTextBox.Text = _account.Credentials.Username;

        if (!String.IsNullOrEmpty(_account.Credentials.Username) && !String.IsNullOrEmpty(_account.Credentials.Password))
        {
            _createShapeLibraryAccountLoginUsernameLabel.Text = _account.Credentials.Username;
            _refreshShapeLibrariesAccountLoginUsernameLabel.Text = _account.Credentials.Username;

            _pageState = PageState.LoggedIn;
            _libraryMode = LibraryMode.LibraryList;
        }
        else
        {
            _pageState = PageState.EmailAddress;
            _libraryMode = LibraryMode.Login;
        }

        UpdateGlobalOptionEnabledState(false);

        // Mono's GetChildAtPoint creates the hidden list's window, under its parking window while the panel has none, and never moves it
        if (IsHandleCreated && ControlUtils.IsControlVisible(_shapeLibraryListBox))
        {
            _account.UpdateShapeLibraries(true);
        }
    }

    /// <summary>
    /// Creates and starts the polling worker once. In each pass it reads the due time under the
    /// lock, checks on the control's thread that the list is visible, and only then moves the due
    /// time 32 seconds ahead and asks for an update. Example: an update at t = 100 s makes the next
    /// one due at 132 s. If the list is hidden at 132 s the due time stays put, so the update runs
    /// soon after the list reappears.
    /// </summary>
    private void InitializeShapeLibrariesUpdateTimer()
    {
        if (_updateShapeLibrariesTimer == null)
        {
            // Shared by the DoWork and Stopping closures; set once by Stopping and read by the
            // worker.
            SynchronizedValue<bool> stopFlag = new SynchronizedValue<bool>(false);

            _updateShapeLibrariesTimer = new Worker(ThreadPriority.Normal);
            _updateShapeLibrariesTimer.DoWork += (sender, e) =>
                {
                    // First holds whether the due time has passed, then is overwritten with the
                    // list's visibility, which the next check reads.
                    Boolean timeIsUp = false;
                    lock (_requestsSync)
                    {
                        timeIsUp = DateTime.UtcNow >= _nextUpdateShapeLibrariesTime;
                    }

                    if (timeIsUp)
                    {
                        if (stopFlag.Value)
                        {
                            return;
                        }
                        // Visibility has to be read on the control's thread. The stop flag is
                        // checked again inside because a stop may arrive while the call waits to
                        // be marshalled.
                        ControlUtils.ExecuteThreadSafe(this, () =>
                            {
                                if (stopFlag.Value)
                                {
                                    return;
                                }
                                timeIsUp = ControlUtils.IsControlVisible(_shapeLibraryListBox);
                            });

                        if (timeIsUp)
                        {
                            lock (_requestsSync)
                            {
                                // Repeat update not earlier than in 32 seconds after the previous one
                                _nextUpdateShapeLibrariesTime = DateTime.UtcNow.AddSeconds(32);
                            }
                            _account.UpdateShapeLibraries(true);
                        }
                    }

                    // Each pass ends with about 200 ms of sleep taken in 10 ms steps, so a stop
                    // request is noticed within about 10 ms.
                    for (Int32 i = 0; i < 20; i++)
                    {
                        if (stopFlag.Value)
                        {
                            return;
                        }
                        Thread.Sleep(10);
                    }
                };

            // Raising the flag ends the current pass early, and the account's in-flight list
            // update is aborted.
            _updateShapeLibrariesTimer.Stopping += (sender, e) =>
                {
                    stopFlag.Value = true;
                    _account.AbortShapeLibrariesUpdate();
                };
            _updateShapeLibrariesTimer.Start();
        }
    }

    /// <summary>
    /// Finds the list row whose Tag is this exact ShapeLibraryItem instance, using reference
    /// equality; returns null when absent. The placeholder row's null Tag never matches a real
    /// item.
    /// </summary>
    private KryptonListItem ShapeLibraryListHasItem(ShapeLibraryItem item)
    {
        foreach (KryptonListItem i in _shapeLibraryListBox.Items)
        {
            if (i.Tag == item)
            {
                return i;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a row from a library: its name as the main text, its id formatted as the secondary
    /// text, an image at the current scale, and the item itself in Tag. The add button reads the id
    /// from Tag and ShapeLibraryListHasItem compares against it. Renames are copied into the row on
    /// the control's thread.
    /// </summary>
    private KryptonListItem CreateKryptonListItem(ShapeLibraryItem shapeLibrary)
    {
        ShapeLibraryItem item = shapeLibrary;

        KryptonListItem listItem = new KryptonListItem();
        listItem.ShortText = item.Name;
        listItem.LongText = String.Format(Strings.ShapeLibraryListItemId, item.Id);
        listItem.Image = Resources.ProductImageToShapeLibrary(_originalControlSize.Width);
        listItem.Tag = item;

        item.NameChanged += (sender, e) =>
            {
                ControlUtils.ExecuteThreadSafe(this, () =>
                {
                    listItem.ShortText = item.Name;
                });
            };

        return listItem;
    }

    /// <summary>
    /// With no account the list is left as it is.
    /// </summary>
    private void UpdateListItems()
    {
        if (_account != null)
        {
            lock (_account.ShapeLibraries.SyncRoot)
            {
                RecreateShapeLibraryListItems(_account.ShapeLibraries);
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole list from the account's libraries, skipping those whose id is already
    /// local. Example: account libraries A, B and C with B local give rows A and C, with A
    /// selected. Callers lock the account collection before _shapes.SyncRoot, the same order
    /// Account_ShapeLibraries_Added uses. Nothing happens without a handle, while disposing or
    /// without _shapes.
    /// </summary>
    private void RecreateShapeLibraryListItems(IEnumerable<ShapeLibraryItem> shapeLibraries)
    {
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        if (_shapes == null)
        {
            return;
        }

        lock (_shapes.SyncRoot)
        {
            List<ShapeLibraryItem> items = new List<ShapeLibraryItem>();
            foreach (ShapeLibraryItem shapeLibrary in shapeLibraries)
            {
                if (!Contains(_shapes, shapeLibrary.Id))
                {
                    items.Add(shapeLibrary);
                }
            }

            // Placeholder styling is removed before clearing so the real rows use normal colour
            // and alignment.
            if (items.Count > 0)
            {
                UnsetAllShapeLibrariesListEmptyState();

                _shapeLibraryListBox.Items.Clear();
                foreach (ShapeLibraryItem item in items)
                {
                    KryptonListItem listItem = CreateKryptonListItem(item);
                    _shapeLibraryListBox.Items.Add(listItem);
                    // Clear leaves no selection, so the first added row becomes selected and later
                    // rows leave the selection alone.
                    if (_shapeLibraryListBox.SelectedIndex == -1)
                    {
                        _shapeLibraryListBox.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // When every account library is already local, or the account has none, only the
                // placeholder is shown.
                SetAllShapeLibrariesListEmptyState();
            }
        }
    }

    /// <summary>
    /// Regenerates every scaled image at the current width. The null checks are needed because
    /// ScaleControl can call this before all controls exist. Each using block takes the old image,
    /// assigns the new one and then disposes the old one.
    /// </summary>
    private void ApplyResources()
    {
        if (_createShapeLibraryAbortButton != null && _loginAbortButton != null &&
            _createNewAccountInfoButton != null && _addExistingGlobalShapeLibraryInfoButton != null &&
            _createAccountLostPasswordLink != null && _loginLostPasswordLink != null &&
            _shapeLibraryListBox != null)
        {
            using (Image image = _createShapeLibraryAbortButton.Values.Image)
            {
                _createShapeLibraryAbortButton.Values.Image = Resources.Abort(_originalControlSize.Width);
            }
            using (Image image = _loginAbortButton.Values.Image)
            {
                _loginAbortButton.Values.Image = Resources.Abort(_originalControlSize.Width);
            }
            using (Image image = _createNewAccountInfoButton.Image)
            {
                _createNewAccountInfoButton.Image = Resources.Exclamation(_originalControlSize.Width);
            }
            using (Image image = _addExistingGlobalShapeLibraryInfoButton.Image)
            {
                _addExistingGlobalShapeLibraryInfoButton.Image = Resources.Exclamation(_originalControlSize.Width);
            }
            using (Image image = _createAccountLostPasswordLink.Values.Image)
            {
                _createAccountLostPasswordLink.Values.Image = Resources.WebLink(_originalControlSize.Width);
            }
            using (Image image = _loginLostPasswordLink.Values.Image)
            {
                _loginLostPasswordLink.Values.Image = Resources.WebLink(_originalControlSize.Width);
            }
            foreach (KryptonListItem item in _shapeLibraryListBox.Items)
            {
                using (Image image = item.Image)
                {
                    item.Image = Resources.ProductImageToShapeLibrary(_originalControlSize.Width);
                }
            }
        }
    }

    /// <summary>
    /// Overwrites the designer's text with localized strings. The two info tooltip titles are
    /// format strings filled with the application name.
    /// </summary>
    private void ApplyStrings()
    {
        _yourGlobalOptionRadioButton.Text = Strings.ShapeLibraryCreateOption;
        _createAccountLabel.Text = Strings.AccountLabel;
        _createAccountLoginEditLink.Text = Strings.AccountEditLink;
        _createAccountEmailAddressLabel.Text = Strings.AccountEmailAddressLabel;
        _createAccountNewNameHint.Text = Strings.AccountNameHint;
        _createAccountNameLabel.Text = Strings.AccountNameLabel;
        _createAccountNewPasswordLabel.Text = Strings.AccountPasswordLabel;
        _createAccountPasswordHint.Text = Strings.AccountPasswordHint;
        _createAccountPasswordLabel.Text = Strings.AccountPasswordLabel;
        _createAccountLostPasswordLink.Text = Strings.AccountLostPasswordLink;
        _createAccountCancelButton.Text = Strings.CancelButton;
        _createAccountCreateShapeLibraryButton.Text = Strings.ShapeLibraryCreateButton;
        _createShapeLibraryAbortButton.Text = Strings.AbortButton;

        _communityGlobalOptionRadioButton.Text = Strings.ShapeLibraryLoadOption;
        _loginHintLabel.Text = Strings.AccountHint;
        _loginEmailAddressLabel.Text = Strings.AccountEmailAddressLabel;
        _loginPasswordLabel.Text = Strings.AccountPasswordLabel;
        _loginLostPasswordLink.Text = Strings.AccountLostPasswordLink;
        _loginLoginButton.Text = Strings.AccountLoginButton;
        _loginAbortButton.Text = Strings.AbortButton;

        _refreshShapeLibrariesAccountLabel.Text = Strings.AccountLabel;
        _refreshShapeLibrariesEditLink.Text = Strings.AccountEditLink;
        _refreshShapeLibrariesLink.Text = Strings.ShapeLibrariesRefreshButton;
        _refreshShapeLibrariesAddButton.Text = Strings.ShapeLibraryAddButton;
        _refreshShapeLibrariesAbortButton.Text = Strings.AbortButton;

        _createNewAccountInfoToolTip.Title = String.Format(Strings.CreateNewShapeLibraryButtonTooltipTitle, Consts.AppName);
        _createNewAccountInfoToolTip.Body = Strings.CreateNewShapeLibraryButtonTooltipBody;

        _addExistingGlobalShapeLibraryInfoToolTip.Title = String.Format(Strings.AddExistingShapeLibraryButtonTooltipTitle, Consts.AppName);
        _addExistingGlobalShapeLibraryInfoToolTip.Body = Strings.AddExistingShapeLibraryButtonTooltipBody;
    }

    /// <summary>
    /// Central layout refresher. busy disables the inputs and swaps each section's button row for
    /// its abort panel. Only the checked section's rows are recomputed, but both sections'
    /// visibility is always set, so switching radio buttons hides the other one. Focus moves to the
    /// control the user most likely needs next.
    /// </summary>
    private void UpdateGlobalOptionEnabledState(bool busy)
    {
        if (!IsHandleCreated || _updatingAccount)
        {
            return;
        }

        SuspendLayout();

        _yourGlobalOptionRadioButton.Enabled = !busy;
        _communityGlobalOptionRadioButton.Enabled = !busy;

        if (_yourGlobalOptionRadioButton.Checked)
        {
            _yourGlobalOptionTableLayout.SuspendLayout();
            _createShapeLibraryAccountLoginTableLayout.SuspendLayout();
            _createAccountCreateShapeLibraryTableLayout.SuspendLayout();

            // LoggedIn shows only the account line with its edit link; the email row belongs to
            // the three steps before login.
            _createAccountLabel.Visible = _pageState == PageState.LoggedIn;
            _createShapeLibraryAccountLoginTableLayout.Visible = _pageState == PageState.LoggedIn;
            _createAccountLoginEditLink.Enabled = !busy;

            _createAccountEmailAddressLabel.Visible = _pageState == PageState.EmailAddress || _pageState == PageState.NewAccount || _pageState == PageState.ExistingAccount;
            _createAccountEmailAddressPanel.Visible = _pageState == PageState.EmailAddress || _pageState == PageState.NewAccount || _pageState == PageState.ExistingAccount;
            // The email can be edited only at the first step; after the existence check it stays
            // visible but locked to the checked address.
            _createAccountEmailAddressTextBox.Enabled = !busy && _pageState == PageState.EmailAddress;

            _createAccountNewNameHint.Visible = _pageState == PageState.NewAccount;
            _createAccountNameLabel.Visible = _pageState == PageState.NewAccount;
            _createAccountNamePanel.Visible = _pageState == PageState.NewAccount;
            _createAccountNameTextBox.Enabled = !busy;

            _createAccountNewPasswordLabel.Visible = _pageState == PageState.NewAccount;
            _createAccountNewPasswordTableLayout.Visible = _pageState == PageState.NewAccount;
            _createAccountNewPasswordTextBox.Enabled = !busy;

            _createAccountPasswordHint.Visible = _pageState == PageState.ExistingAccount;
            _createAccountPasswordLabel.Visible = _pageState == PageState.ExistingAccount;
            _createAccountPasswordPanel.Visible = _pageState == PageState.ExistingAccount;
            _createAccountLostPasswordLink.Visible = _pageState == PageState.ExistingAccount;
            _createAccountLostPasswordLink.Enabled = !busy;

            // Always enabled again because AbortRequestAsync disables the abort buttons when it
            // cancels.
            _createShapeLibraryAbortButton.Enabled = true;
            _createAccountCreateShapeLibraryTableLayout.Visible = !busy;
            _createAccountCancelButton.Visible = _pageState == PageState.NewAccount || _pageState == PageState.ExistingAccount;
            _createAccountCancelButton.Enabled = !busy;
            // The create button's enabled state depends on which inputs are visible, so it is
            // computed only after those rows are set.
            if (_createAccountCreateShapeLibraryTableLayout.Visible)
            {
                UpdateCreateAccountCreateShapeLibraryButtonEnabledState(busy);
            }

            // During busy the button row and abort panel swap places, and focus goes to the abort
            // button so Enter or Space cancels.
            _createShapeLibraryAbortPanel.Visible = busy;
            if (busy)
            {
                ActiveControl = _createShapeLibraryAbortButton;
            }
            else if (_pageState == PageState.EmailAddress)
            {
                ActiveControl = _createAccountEmailAddressTextBox;
            }
            else if (_pageState == PageState.NewAccount)
            {
                ActiveControl = _createAccountNameTextBox;
            }
            else if (_pageState == PageState.ExistingAccount)
            {
                ActiveControl = _createAccountPasswordTextBox;
            }
            else if (_pageState == PageState.LoggedIn)
            {
                ActiveControl = _createAccountCreateShapeLibraryButton;
            }

            _createAccountCreateShapeLibraryTableLayout.ResumeLayout();
            _createShapeLibraryAccountLoginTableLayout.ResumeLayout();
            _yourGlobalOptionTableLayout.ResumeLayout();
        }

        _yourGlobalOptionTableLayout.Visible = _yourGlobalOptionRadioButton.Checked;

        if (_communityGlobalOptionRadioButton.Checked)
        {
            _refreshShapeLibrariesEditHeaderTableLayout.SuspendLayout();
            _refreshShapeLibrariesListEditTableLayout.SuspendLayout();

            _loginEmailAddressTextBox.Enabled = !busy;
            _loginPasswordTextBox.Enabled = !busy;
            _loginLostPasswordLink.Enabled = !busy;

            _loginLoginButton.Visible = !busy;
            _loginAbortPanel.Visible = busy;
            _loginAbortButton.Enabled = true;

            // The account header with its edit link appears only in list mode.
            _refreshShapeLibrariesEditHeaderTableLayout.Visible = _libraryMode == LibraryMode.LibraryList;
            _refreshShapeLibrariesEditLink.Enabled = !busy;

            // The placeholder row and busy both keep the list disabled.
            _shapeLibraryListBox.Enabled = !IsShapeLibraryListEmpty() && !busy;
            _refreshShapeLibrariesListEditTableLayout.Visible = !busy;
            if (_refreshShapeLibrariesListEditTableLayout.Visible)
            {
                UpdateRefreshShapeLibrariesAddButtonEnabledState(busy);
            }
            _refreshShapeLibrariesAbortPanel.Visible = busy;
            _refreshShapeLibrariesAbortButton.Enabled = true;

            // Busy puts focus on the abort button of the visible mode; otherwise focus goes to the
            // login email box or the list.
            if (_libraryMode == LibraryMode.Login & busy)
            {
                ActiveControl = _loginAbortButton;
            }
            else if (_libraryMode == LibraryMode.LibraryList & busy)
            {
                ActiveControl = _refreshShapeLibrariesAbortButton;
            }
            else if (_libraryMode == LibraryMode.Login)
            {
                ActiveControl = _loginEmailAddressTextBox;
            }
            else if (_libraryMode == LibraryMode.LibraryList)
            {
                ActiveControl = _shapeLibraryListBox;
            }

            _refreshShapeLibrariesListEditTableLayout.ResumeLayout();
            _refreshShapeLibrariesEditHeaderTableLayout.ResumeLayout();
        }

        // The login form and the list are mutually exclusive, decided by the library mode, and
        // both are hidden while the create section is chosen.
        _loginTableLayout.Visible = _communityGlobalOptionRadioButton.Checked && _libraryMode == LibraryMode.Login;
        _shapeLibraryListTableLayout.Visible = _communityGlobalOptionRadioButton.Checked && _libraryMode == LibraryMode.LibraryList;

        ResumeLayout();
    }

    /// <summary>
    /// Each field is checked only when visible, and all text is trimmed. In NewAccount, name "Bob",
    /// a 7-character new password and a valid email enable the button, while a 6-character password
    /// keeps it disabled. In LoggedIn every field is hidden, so only busy matters.
    /// </summary>
    private void UpdateCreateAccountCreateShapeLibraryButtonEnabledState(bool busy)
    {
        _createAccountCreateShapeLibraryButton.Enabled = !busy &&
            (!_createAccountNameTextBox.Visible || _createAccountNameTextBox.Text.Trim().Length > 0) &&
            (!_createAccountNewPasswordTextBox.Visible || _createAccountNewPasswordTextBox.Text.Trim().Length >= 7) &&
            (!_createAccountEmailAddressTextBox.Visible || Utils.IsValidEmailAddress(_createAccountEmailAddressTextBox.Text.Trim())) &&
            (_createAccountPasswordTextBox.Visible ? _createAccountPasswordTextBox.Text.Trim().Length > 0 : true);
    }

    /// <summary>
    /// Requires a selected row.
    /// </summary>
    private void UpdateRefreshShapeLibrariesAddButtonEnabledState(bool busy)
    {
        _refreshShapeLibrariesAddButton.Enabled = !busy && !(_shapeLibraryListBox.SelectedIndex < 0);
    }

    /// <summary>
    /// Counts how many trimmed characters the new password still needs to reach 7. "abcd" shows the
    /// format with 3; seven or more characters show the OK text in green. Color.Empty gives the
    /// colour back to the palette.
    /// </summary>
    private void UpdateNewPasswordState()
    {
        Int32 count = 7 - _createAccountNewPasswordTextBox.Text.Trim().Length;
        if (count <= 0)
        {
            _createAccountNewPasswordStateLabel.StateCommon.ShortText.Color1 = Color.FromArgb(50, 178, 50);
            _createAccountNewPasswordStateLabel.Text = Strings.OkButton;
            return;
        }

        _createAccountNewPasswordStateLabel.StateCommon.ShortText.Color1 = Color.Empty;
        _createAccountNewPasswordStateLabel.Text = String.Format(Strings.ConnectFillInCharactersText, count);
    }

    /// <summary>
    /// Shows a single disabled, centred row with null Tag as the placeholder. The guard keeps
    /// repeated calls from adding a second placeholder.
    /// </summary>
    private void SetAllShapeLibrariesListEmptyState()
    {
        if (!IsShapeLibraryListEmpty())
        {
            _shapeLibraryListBox.Items.Clear();
            _shapeLibraryListBox.Enabled = false;
            _shapeLibraryListBox.StateCommon.Item.Content.ShortText.Color1 = KryptonManager.CurrentGlobalPalette.GetContentShortTextColor1(PaletteContentStyle.LabelNormalControl, PaletteState.Normal);
            _shapeLibraryListBox.StateCommon.Item.Content.ShortText.TextH = PaletteRelativeAlign.Center;
            KryptonListItem emptyItem = new KryptonListItem() { ShortText = Strings.ShapeLibraryListEmpty };
            _shapeLibraryListBox.Items.Add(emptyItem);
        }
    }

    /// <summary>
    /// Removes the placeholder and restores the list's normal look; a list already holding real
    /// rows is left alone.
    /// </summary>
    private void UnsetAllShapeLibrariesListEmptyState()
    {
        if (IsShapeLibraryListEmpty())
        {
            _shapeLibraryListBox.Items.Clear();
            _shapeLibraryListBox.Enabled = true;
            _shapeLibraryListBox.StateCommon.Item.Content.ShortText.Color1 = Color.Empty;
            _shapeLibraryListBox.StateCommon.Item.Content.ShortText.TextH = PaletteRelativeAlign.Inherit;
        }
    }

    /// <summary>
    /// The placeholder is recognised as exactly one row with null Tag, because real rows always
    /// carry their library in Tag. A list with zero rows does not count as the placeholder.
    /// </summary>
    private bool IsShapeLibraryListEmpty()
    {
        return _shapeLibraryListBox.Items.Count == 1 && ((KryptonListItem)_shapeLibraryListBox.Items[0]).Tag == null;
    }

    /// <summary>
    /// A local library added or removed changes which account libraries are hidden, so the whole
    /// list is rebuilt, posted to the UI thread.
    /// </summary>
    private void Shapes_Changed(object sender, ItemEventArgs<IShapeLibrary> e)
    {
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        ControlUtils.ExecuteThreadSafeAsync(this, () =>
            {
                UpdateListItems();
            });
    }

    /// <summary>
    /// Inserts one new account library without rebuilding the list. After the hop to the UI thread
    /// the null and duplicate checks are repeated. The insert index counts the preceding account
    /// libraries that are not local. Example: account A, B, C, D with B local and D added counts A
    /// and C, so D goes at index 2 after A and C.
    /// </summary>
    private void Account_ShapeLibraries_Added(object sender, ItemEventArgs<ShapeLibraryItem> e)
    {
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        ControlUtils.ExecuteThreadSafeAsync(this, () =>
        {
            if (_account == null || _shapes == null)
            {
                return;
            }

            lock (_account.ShapeLibraries.SyncRoot)
            {
                lock (_shapes.SyncRoot)
                {
                    if (Contains(_shapes, e.Item.Id) || ShapeLibraryListHasItem(e.Item) != null)
                    {
                        return;
                    }

                    int i = 0;
                    foreach (ShapeLibraryItem item in _account.ShapeLibraries)
                    {
                        if (item == e.Item)
                        {
                            break;
                        }

                        if (!Contains(_shapes, item.Id))
                        {
                            i++;
                        }
                    }

                    // The placeholder must be removed before inserting so that the computed index
                    // counts real rows only.
                    UnsetAllShapeLibrariesListEmptyState();

                    _shapeLibraryListBox.Items.Insert(i, CreateKryptonListItem(e.Item));
                    if (_shapeLibraryListBox.SelectedIndex == -1)
                    {
                        _shapeLibraryListBox.SelectedIndex = 0;
                    }
                }
            }
        });
    }

    /// <summary>
    /// The locks are held only while the removal is posted; the row itself is removed later on the
    /// UI thread, found by reference through its Tag. Removing the last row brings back the
    /// placeholder, and otherwise a selection is kept.
    /// </summary>
    private void Account_ShapeLibraries_Removed(object sender, ItemEventArgs<ShapeLibraryItem> e)
    {
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        lock (_account.ShapeLibraries.SyncRoot)
        {
            lock (_shapes.SyncRoot)
            {
                ControlUtils.ExecuteThreadSafeAsync(this, () =>
                    {
                        KryptonListItem item = ShapeLibraryListHasItem(e.Item);
                        if (item != null)
                        {
                            _shapeLibraryListBox.Items.Remove(item);
                            if (_shapeLibraryListBox.Items.Count == 0)
                            {
                                SetAllShapeLibrariesListEmptyState();
                            }
                            else
                            {
                                if (_shapeLibraryListBox.SelectedIndex == -1)
                                {
                                    _shapeLibraryListBox.SelectedIndex = 0;
                                }
                            }
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Shows update progress in place of the refresh link and hides any earlier error. DoEvents
    /// repaints right away, since the caller may be keeping the UI thread busy.
    /// </summary>
    private void Account_ShapeLibrariesUpdateProgress(object sender, ProgressEventArgs e)
    {
        ProgressEventArgs args = e;
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        ControlUtils.ExecuteThreadSafe(this, () =>
            {
                _refreshShapeLibrariesListEditTableLayout.SuspendLayout();
                try
                {
                    _refreshShapeLibrariesLink.Visible = false;
                    _refreshShapeLibrariesUpdateErrorLabel.Visible = false;
                    _refreshShapeLibrariesStatusLabel.Text = String.Format(Strings.RefreshShapeLibraryListStatus, args.Progress);
                    _refreshShapeLibrariesStatusLabel.Visible = true;
                }
                finally
                {
                    _refreshShapeLibrariesListEditTableLayout.ResumeLayout();
                }

                Application.DoEvents();
            });
    }

    /// <summary>
    /// A finished update brings the refresh link back in place of the status text.
    /// </summary>
    private void Account_ShapeLibrariesUpdated(object sender, EventArgs e)
    {
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        ControlUtils.ExecuteThreadSafe(this, () =>
            {
                _refreshShapeLibrariesListEditTableLayout.SuspendLayout();
                try
                {
                    _refreshShapeLibrariesStatusLabel.Visible = false;
                    _refreshShapeLibrariesUpdateErrorLabel.Visible = false;
                    _refreshShapeLibrariesLink.Visible = true;
                }
                finally
                {
                    _refreshShapeLibrariesListEditTableLayout.ResumeLayout();
                }
            });
    }

    /// <summary>
    /// The list update failed. The alert label is shown below the refresh link, and the exception
    /// message goes into its hover tooltip.
    /// </summary>
    private void Account_ShapeLibraryUpdateError(object sender, ItemEventArgs<Exception> e)
    {
        ItemEventArgs<Exception> args = e;
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        ControlUtils.ExecuteThreadSafe(this, () =>
            {
                _refreshShapeLibrariesStatusLabel.Visible = false;
                _refreshShapeLibrariesUpdateErrorLabel.Visible = false;
                _refreshShapeLibrariesLink.Visible = true;
                _refreshShapeLibrariesUpdateErrorLabel.Text = Strings.UpdateFromServerFailure;
                _shapeLibrariesUpdateErrorToolTip.Body = args.Item.Message;
                _refreshShapeLibrariesUpdateErrorLabel.Visible = true;
            });
    }

    /// <summary>
    /// Credential changes, from this panel or elsewhere, re-derive the page state on the UI thread.
    /// </summary>
    private void AccountCredentials_Changed(object sender, EventArgs e)
    {
        if (!IsHandleCreated || Disposing)
        {
            return;
        }

        ControlUtils.ExecuteThreadSafe(this, () =>
            {
                UpdateLoginState();
            });
    }

    /// <summary>
    /// Both radio buttons share this handler. Unchecking the other button raises it again for that
    /// sender, which then only refreshes the layout.
    /// </summary>
    private void GlobalOption_CheckedChanged(object sender, EventArgs e)
    {
        if (sender == _yourGlobalOptionRadioButton && _yourGlobalOptionRadioButton.Checked)
        {
            _communityGlobalOptionRadioButton.Checked = false;
        }
        else if (sender == _communityGlobalOptionRadioButton && _communityGlobalOptionRadioButton.Checked)
        {
            _yourGlobalOptionRadioButton.Checked = false;
        }

        UpdateGlobalOptionEnabledState(false);
    }

    /// <summary>
    /// Wired to both login text boxes: a valid trimmed email and a trimmed password of at least 7
    /// characters enable the login button.
    /// </summary>
    private void LoginEmailAddressTextBox_TextChanged(object sender, EventArgs e)
    {
        _loginLoginButton.Enabled = Utils.IsValidEmailAddress(_loginEmailAddressTextBox.Text.Trim()) &&
            _loginPasswordTextBox.Text.Trim().Length >= 7;
    }

    private void CreateAccountInput_TextChanged(object sender, EventArgs e)
    {
        UpdateCreateAccountCreateShapeLibraryButtonEnabledState(false);
    }

    private void CreateAccountNewPasswordTextBox_TextChanged(object sender, EventArgs e)
    {
        UpdateNewPasswordState();
        UpdateCreateAccountCreateShapeLibraryButtonEnabledState(false);
    }

    /// <summary>
    /// Enter acts like the create button, but only while that button is enabled, so incomplete
    /// input is ignored.
    /// </summary>
    private void CreateAccountInput_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyData == Keys.Enter && _createAccountCreateShapeLibraryButton.Enabled)
        {
            CreateShapeLibraryButton_Click(sender, EventArgs.Empty);
            e.Handled = true;
        }
    }

    private void LoginInput_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyData == Keys.Enter && _loginLoginButton.Enabled)
        {
            LoginButton_Click(sender, EventArgs.Empty);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Starts one create-flow step. The email is captured before anything else, the panel switches
    /// to its busy layout, and the work is posted so this handler returns and the busy layout can
    /// paint first.
    /// </summary>
    private void CreateShapeLibraryButton_Click(object sender, EventArgs e)
    {
        lock (_requestsSync)
        {
            _aborted = false;
        }

        String userName = _createAccountEmailAddressTextBox.Text.Trim();

        this.Cursor = Cursors.AppStarting;
        OnOperationStarted();
        _createShapeLibraryStatusLabel.Text = String.Empty;
        UpdateGlobalOptionEnabledState(true);

        ControlUtils.ExecuteThreadSafeAsync(this, () => RunAccountAction(userName));
    }

    /// <summary>
    /// Runs the step chosen by _pageState. EmailAddress checks whether the address exists and moves
    /// to NewAccount or ExistingAccount. ExistingAccount verifies the password, stores the
    /// credentials and goes on to creation. NewAccount creates the account and library in one
    /// request, and LoggedIn creates a library only. Each request is stored in _request unless
    /// aborted, started with callbacks, and waited on by pumping messages. The finally block always
    /// clears _request and leaves the busy state.
    /// </summary>
    private void RunAccountAction(String userName)
    {
        lock (_requestsSync)
        {
            if (_aborted)
            {
                return;
            }
        }

        try
        {
            if (_pageState == PageState.EmailAddress)
            {
                AccountCheckResult accountCheckResult = null;
                IRequest<AccountCheckResult> checkAccountRequest = _account.CheckAccount(userName, null);
                // Progress is checked for abort both before and after the hop to the UI thread,
                // because an abort can land in between and its status text must not be
                // overwritten.
                checkAccountRequest.Progress += (sender2, e2) =>
                    {
                        ProgressEventArgs args = e2;
                        if (!checkAccountRequest.IsAborted)
                        {
                            ControlUtils.ExecuteThreadSafe(this, () =>
                            {
                                if (!checkAccountRequest.IsAborted)
                                {
                                    _createShapeLibraryStatusLabel.Text = String.Format(Strings.CheckAccountStatus, args.Progress);
                                }
                            });
                        }
                    };
                lock (_requestsSync)
                {
                    if (_aborted)
                    {
                        return;
                    }
                    _request = checkAccountRequest;
                }
                _createShapeLibraryStatusLabel.Text = String.Format(Strings.CheckAccountStatus, 0f);

                // Set by whichever callback runs; the success callback also leaves the result
                // behind for the lines after the wait.
                SynchronizedValue<Boolean> requestCompleted = new SynchronizedValue<Boolean>(false);
                checkAccountRequest.ExecuteAsync(
                    (result) =>
                    {
                        accountCheckResult = result;
                        requestCompleted.Value = true;
                    },
                    (exception) =>
                    {
                        HandleException(exception, Strings.CheckAccountFailure);
                        requestCompleted.Value = true;
                    });

                while (!requestCompleted.Value) // busy waiting
                {
                    Application.DoEvents(); // allow updating controls during busy waiting
                }

                // A null result means the error callback already reported the failure, so the page
                // state stays as it was.
                if (accountCheckResult != null)
                {
                    if (accountCheckResult.Exists)
                    {
                        _pageState = PageState.ExistingAccount;
                    }
                    else
                    {
                        _pageState = PageState.NewAccount;
                    }

                    // The new step's rows must be shown before returning; the finally block
                    // refreshes the layout again.
                    UpdateGlobalOptionEnabledState(false);
                    return;
                }
            }
            else
            {
                if (_pageState == PageState.ExistingAccount)
                {
                    String password = _createAccountPasswordTextBox.Text.Trim();
                    AccountCheckResult loginResult = null;
                    IRequest<AccountCheckResult> loginRequest = _account.CheckAccount(userName, password);
                    loginRequest.Progress += (sender2, e2) =>
                        {
                            ProgressEventArgs args = e2;
                            if (!loginRequest.IsAborted)
                            {
                                ControlUtils.ExecuteThreadSafe(this, () =>
                                {
                                    if (!loginRequest.IsAborted)
                                    {
                                        _createShapeLibraryStatusLabel.Text = String.Format(Strings.LoginStatus, args.Progress);
                                    }
                                });
                            }
                        };
                    lock (_requestsSync)
                    {
                        if (_aborted)
                        {
                            return;
                        }
                        _request = loginRequest;
                    }
                    _createShapeLibraryStatusLabel.Text = String.Format(Strings.LoginStatus, 0f);

                    SynchronizedValue<Boolean> loginCompleted = new SynchronizedValue<Boolean>(false);
                    loginRequest.ExecuteAsync(
                        (result) =>
                        {
                            loginResult = result;
                            loginCompleted.Value = true;
                        },
                        (exception) =>
                        {
                            HandleException(exception, Strings.LoginFailure);
                            loginCompleted.Value = true;
                        });

                    while (!loginCompleted.Value) // busy waiting
                    {
                        Application.DoEvents(); // allow updating controls during busy waiting
                    }

                    // Only an existing account with a matching password goes on. A wrong password
                    // shows an info box, while a failed request was already reported by
                    // HandleException.
                    if (loginResult != null && loginResult.Exists && loginResult.PasswordMatch)
                    {
                        // Suppresses the layout refresh triggered by the credential change, since
                        // the panel is still busy with the create request that follows.
                        _updatingAccount = true;
                        try
                        {
                            _account.Credentials.Set(userName, password);
                        }
                        finally
                        {
                            _updatingAccount = false;
                        }
                    }
                    else
                    {
                        if (loginResult != null)
                        {
                            Dialogs.ShowInfoMessageBox(this, Strings.LoginPasswordIncorrect);
                        }

                        return;
                    }
                }

                IOnlineShapeLibrary shapeLibrary = null;
                IRequest<IOnlineShapeLibrary> request;
                // NewAccount sends the trimmed name and new password together with the email;
                // ExistingAccount after login and LoggedIn call CreateShapeLibrary, which takes no
                // arguments.
                if (_pageState == PageState.NewAccount)
                {
                    request = _shapes.CreateAccountAndShapeLibrary(userName, _createAccountNameTextBox.Text.Trim(), _createAccountNewPasswordTextBox.Text.Trim());
                }
                else
                {
                    request = _shapes.CreateShapeLibrary();
                }
                request.Progress += (sender2, e2) =>
                    {
                        ProgressEventArgs args = e2;
                        if (!request.IsAborted)
                        {
                            ControlUtils.ExecuteThreadSafe(this, () =>
                            {
                                if (!request.IsAborted)
                                {
                                    _createShapeLibraryStatusLabel.Text = String.Format(Strings.CreateShapeLibraryStatus, args.Progress);
                                }
                            });
                        }
                    };
                lock (_requestsSync)
                {
                    if (_aborted)
                    {
                        return;
                    }
                    _request = request;
                }

                _createShapeLibraryStatusLabel.Text = String.Format(Strings.CreateShapeLibraryStatus, 0f);
                SynchronizedValue<Boolean> createCompleted = new SynchronizedValue<Boolean>(false);
                request.ExecuteAsync(
                    (result) =>
                    {
                        shapeLibrary = result;
                        createCompleted.Value = true;
                    },
                    (exception) =>
                    {
                        HandleException(exception, Strings.CreateShapeLibraryFailure);
                        createCompleted.Value = true;
                    });

                while (!createCompleted.Value) // busy waiting
                {
                    Application.DoEvents(); // allow updating controls during busy waiting
                }

                // A created library is announced to handlers before the success box names the
                // account.
                if (shapeLibrary != null)
                {
                    OnOnlineLibraryCreated(shapeLibrary);
                    Dialogs.ShowInfoMessageBox(this, String.Format(Strings.CreateShapeLibrarySuccess, userName));
                }
            }
        }
        finally
        {
            lock (_requestsSync)
            {
                _request = null;
            }
            UpdateGlobalOptionEnabledState(false);
            OnOperationFinished();
            this.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Same start sequence as the create button, for the login form.
    /// </summary>
    private void LoginButton_Click(object sender, EventArgs e)
    {
        lock (_requestsSync)
        {
            _aborted = false;
        }

        this.Cursor = Cursors.AppStarting;
        OnOperationStarted();
        _loginStatusLabel.Text = String.Empty;
        UpdateGlobalOptionEnabledState(true);

        ControlUtils.ExecuteThreadSafeAsync(this, () => Login());
    }

    /// <summary>
    /// Checks the login form's email and password in one request. A match stores the credentials,
    /// whose Changed event makes UpdateLoginState switch to the library list. A mismatch shows an
    /// info box, and a failed request was already reported.
    /// </summary>
    private void Login()
    {
        try
        {
            String username = _loginEmailAddressTextBox.Text.Trim();
            String password = _loginPasswordTextBox.Text.Trim();

            AccountCheckResult accountCheckResult = null;
            IRequest<AccountCheckResult> checkAccountRequest = _account.CheckAccount(username, password);
            checkAccountRequest.Progress += (sender2, e2) =>
                {
                    ProgressEventArgs args = e2;
                    if (!checkAccountRequest.IsAborted)
                    {
                        ControlUtils.ExecuteThreadSafe(this, () =>
                        {
                            if (!checkAccountRequest.IsAborted)
                            {
                                _loginStatusLabel.Text = String.Format(Strings.LoginStatus, args.Progress);
                            }
                        });
                    }
                };
            lock (_requestsSync)
            {
                if (_aborted)
                {
                    return;
                }
                _request = checkAccountRequest;
            }
            _loginStatusLabel.Text = String.Format(Strings.LoginStatus, 0f);

            SynchronizedValue<Boolean> requestCompleted = new SynchronizedValue<Boolean>(false);
            checkAccountRequest.ExecuteAsync(
                (result) =>
                {
                    accountCheckResult = result;
                    requestCompleted.Value = true;
                },
                (exception) =>
                {
                    HandleException(exception, Strings.LoginFailure);
                    requestCompleted.Value = true;
                });

            while (!requestCompleted.Value) // busy waiting
            {
                Application.DoEvents(); // allow updating controls during busy waiting
            }

            if (accountCheckResult != null && accountCheckResult.Exists && accountCheckResult.PasswordMatch)
            {
                _account.Credentials.Set(username, password);
                return;
            }

            if (accountCheckResult != null)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.LoginIncorrect);
            }
        }
        finally
        {
            lock (_requestsSync)
            {
                _request = null;
            }
            UpdateGlobalOptionEnabledState(false);
            OnOperationFinished();
            this.Cursor = Cursors.Default;
        }
    }

    private void CreateAccountLostPasswordLink_LinkClicked(object sender, EventArgs e)
    {
        Utils.Execute(String.Format(Consts.LostPasswordUrl, Uri.EscapeDataString(_createAccountEmailAddressTextBox.Text.Trim())));
    }

    private void LoginLostPasswordLink_LinkClicked(object sender, EventArgs e)
    {
        Utils.Execute(String.Format(Consts.LostPasswordUrl, Uri.EscapeDataString(_loginEmailAddressTextBox.Text.Trim())));
    }

    private void EditLink_LinkClicked(object sender, EventArgs e)
    {
        OnAccountEditRequested();
    }

    /// <summary>
    /// Returns to the email step and keeps whatever text the boxes hold.
    /// </summary>
    private void CreateAccountCancelButton_Click(object sender, EventArgs e)
    {
        _pageState = PageState.EmailAddress;
        UpdateGlobalOptionEnabledState(false);
    }

    /// <summary>
    /// All three abort buttons cancel the single current request with the abort flag false.
    /// </summary>
    private void CreateShapeLibraryAbortButton_Click(object sender, EventArgs e)
    {
        AbortRequestAsync(false);
    }

    private void LoginAbortButton_Click(object sender, EventArgs e)
    {
        AbortRequestAsync(false);
    }

    private void RefreshShapeLibrariesAbortButton_Click(object sender, EventArgs e)
    {
        AbortRequestAsync(false);
    }

    /// <summary>
    /// Keeps the add button in step with the selection.
    /// </summary>
    private void ShapeLibraryListBox_SelectedValueChanged(object sender, EventArgs e)
    {
        UpdateRefreshShapeLibrariesAddButtonEnabledState(false);
    }

    /// <summary>
    /// Downloads the selected library. The id is read from the row's Tag on the UI thread before
    /// the work is posted. The request is stored under the lock unless aborted, waited on by
    /// pumping messages, and a returned library is announced to handlers.
    /// </summary>
    private void RefreshShapeLibrariesAddButton_Click(object sender, EventArgs e)
    {
        lock (_requestsSync)
        {
            _aborted = false;
        }

        if (_shapeLibraryListBox.SelectedIndex < 0)
        {
            return;
        }

        string key = ((ShapeLibraryItem)(((KryptonListItem)_shapeLibraryListBox.SelectedItem).Tag)).Id;
        IOnlineShapeLibrary result = null;

        this.Cursor = Cursors.AppStarting;

        OnOperationStarted();
        _downloadShapeLibraryStatusLabel.Text = String.Format(Strings.DownloadShapeLibraryStatus, 0f);
        UpdateGlobalOptionEnabledState(true);

        ControlUtils.ExecuteThreadSafeAsync(this, () =>
        {
                IRequest<IOnlineShapeLibrary> request = _shapes.DownloadShapeLibrary(key);
                request.Progress += (sender2, e2) =>
                {
                    ProgressEventArgs args = e2;
                    if (!request.IsAborted)
                    {
                        ControlUtils.ExecuteThreadSafe(this, () =>
                        {
                            if (!request.IsAborted)
                            {
                                _downloadShapeLibraryStatusLabel.Text = String.Format(Strings.DownloadShapeLibraryStatus, args.Progress);
                            }
                        });
                    }
                };
                lock (_requestsSync)
                {
                    if (_aborted)
                    {
                        return;
                    }
                    _request = request;
                }

                try
                {
                    SynchronizedValue<Boolean> requestCompleted = new SynchronizedValue<Boolean>(false);
                    request.ExecuteAsync(
                        (shapeLibrary) =>
                        {
                            result = shapeLibrary;
                            requestCompleted.Value = true;
                        },
                        (exception) =>
                        {
                            HandleException(exception, Strings.DownloadShapeLibraryFailure);
                            requestCompleted.Value = true;
                        });

                    while (!requestCompleted.Value) // busy waiting
                    {
                        Application.DoEvents(); // allow updating controls during busy waiting
                    }

                    // A null result means the error callback already reported the failure.
                    if (result != null)
                    {
                        OnOnlineLibraryCreated(result);
                    }
                }
                finally
                {
                    lock (_requestsSync)
                    {
                        _request = null;
                    }
                    UpdateGlobalOptionEnabledState(false);
                    OnOperationFinished();
                    this.Cursor = Cursors.Default;
                }
        });
    }

    /// <summary>
    /// Manual refresh: the 0 % status is shown and painted with DoEvents before the update is
    /// requested, so the change appears at once. The automatic due time is left unchanged.
    /// </summary>
    private void ShapeLibrariesUpdateLink_LinkClicked(object sender, EventArgs e)
    {
        _refreshShapeLibrariesListEditTableLayout.SuspendLayout();
        try
        {
            _refreshShapeLibrariesLink.Visible = false;
            _refreshShapeLibrariesStatusLabel.Text = String.Format(Strings.RefreshShapeLibraryListStatus, 0f);
            _refreshShapeLibrariesStatusLabel.Visible = true;
        }
        finally
        {
            _refreshShapeLibrariesListEditTableLayout.ResumeLayout(true);
        }

        Application.DoEvents();
        _account.UpdateShapeLibraries(true);
    }

    /// <summary>
    /// Creates and lays out all child controls. The five sections dock to the top and are added in
    /// reverse, so they appear top to bottom as create header, create form, community header, login
    /// form and library list.
    /// </summary>
    private void InitializeComponent()
    {
        _yourGlobalOptionHeaderTableLayout = new ScalingTableLayout();
        _yourGlobalOptionRadioButton = new KryptonRadioButton();
        _createNewAccountInfoButton = new PictureBox();
        _yourGlobalOptionTableLayout = new ScalingTableLayout();
        _createAccountNewPasswordLabel = new KryptonLabel();
        _createAccountLabel = new KryptonLabel();
        _createShapeLibraryAccountLoginTableLayout = new ScalingTableLayout();
        _createShapeLibraryAccountLoginUsernameLabel = new KryptonLabel();
        _createAccountLoginEditLink = new KryptonLinkLabel();
        _createAccountEmailAddressLabel = new KryptonLabel();
        _createAccountEmailAddressPanel = new Panel();
        _createAccountEmailAddressTextBox = new KryptonTextBox();
        _createAccountNewNameHint = new AutoHeightLabel();
        _createAccountNameLabel = new KryptonLabel();
        _createAccountNamePanel = new Panel();
        _createAccountNameTextBox = new KryptonTextBox();
        _createAccountPasswordHint = new AutoHeightLabel();
        _createAccountPasswordLabel = new KryptonLabel();
        _createAccountPasswordPanel = new Panel();
        _createAccountPasswordTextBox = new KryptonTextBox();
        _createAccountLostPasswordLink = new KryptonLinkLabel();
        _createAccountCreateShapeLibraryTableLayout = new ScalingTableLayout();
        _createAccountCancelButton = new KryptonButton();
        _createAccountCreateShapeLibraryButton = new KryptonButton();
        _createShapeLibraryAbortPanel = new FlowLayoutPanel();
        _createShapeLibraryAbortButton = new KryptonButton();
        _createShapeLibraryStatusLabel = new KryptonLabel();
        _createAccountNewPasswordTableLayout = new ScalingTableLayout();
        _createAccountNewPasswordTextBox = new KryptonTextBox();
        _createAccountNewPasswordStateLabel = new KryptonLabel();
        _communityGlobalOptionHeaderTableLayout = new ScalingTableLayout();
        _communityGlobalOptionRadioButton = new KryptonRadioButton();
        _addExistingGlobalShapeLibraryInfoButton = new PictureBox();
        _loginTableLayout = new ScalingTableLayout();
        _loginHintLabel = new AutoHeightLabel();
        _loginEmailAddressLabel = new KryptonLabel();
        _loginEmailAddressPanel = new Panel();
        _loginEmailAddressTextBox = new KryptonTextBox();
        _loginPasswordLabel = new KryptonLabel();
        _loginPasswordPanel = new Panel();
        _loginPasswordTextBox = new KryptonTextBox();
        _loginLostPasswordLink = new KryptonLinkLabel();
        _loginLoginButton = new KryptonButton();
        _loginAbortPanel = new FlowLayoutPanel();
        _loginAbortButton = new KryptonButton();
        _loginStatusLabel = new KryptonLabel();
        _shapeLibraryListTableLayout = new ScalingTableLayout();
        _refreshShapeLibrariesEditHeaderTableLayout = new ScalingTableLayout();
        _refreshShapeLibrariesAccountLabel = new KryptonLabel();
        _refreshShapeLibrariesAccountLoginUsernameLabel = new KryptonLabel();
        _refreshShapeLibrariesEditLink = new KryptonLinkLabel();
        _shapeLibraryListBox = new KryptonListBox();
        _refreshShapeLibrariesListEditTableLayout = new ScalingTableLayout();
        _refreshShapeLibrariesUpdateErrorLabel = new KryptonLabel();
        _refreshShapeLibrariesStatusLabel = new KryptonLabel();
        _refreshShapeLibrariesAddButton = new KryptonButton();
        _refreshShapeLibrariesLink = new KryptonLinkLabel();
        _refreshShapeLibrariesAbortPanel = new FlowLayoutPanel();
        _refreshShapeLibrariesAbortButton = new KryptonButton();
        _downloadShapeLibraryStatusLabel = new KryptonLabel();
        _yourGlobalOptionHeaderTableLayout.SuspendLayout();
        ((ISupportInitialize)_createNewAccountInfoButton).BeginInit();
        _yourGlobalOptionTableLayout.SuspendLayout();
        _createShapeLibraryAccountLoginTableLayout.SuspendLayout();
        _createAccountEmailAddressPanel.SuspendLayout();
        _createAccountNamePanel.SuspendLayout();
        _createAccountPasswordPanel.SuspendLayout();
        _createAccountCreateShapeLibraryTableLayout.SuspendLayout();
        _createShapeLibraryAbortPanel.SuspendLayout();
        _createAccountNewPasswordTableLayout.SuspendLayout();
        _communityGlobalOptionHeaderTableLayout.SuspendLayout();
        ((ISupportInitialize)_addExistingGlobalShapeLibraryInfoButton).BeginInit();
        _loginTableLayout.SuspendLayout();
        _loginEmailAddressPanel.SuspendLayout();
        _loginPasswordPanel.SuspendLayout();
        _loginAbortPanel.SuspendLayout();
        _shapeLibraryListTableLayout.SuspendLayout();
        _refreshShapeLibrariesEditHeaderTableLayout.SuspendLayout();
        _refreshShapeLibrariesListEditTableLayout.SuspendLayout();
        _refreshShapeLibrariesAbortPanel.SuspendLayout();
        SuspendLayout();
        //
        // _yourGlobalOptionHeaderTableLayout
        //
        _yourGlobalOptionHeaderTableLayout.AutoSize = true;
        _yourGlobalOptionHeaderTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        _yourGlobalOptionHeaderTableLayout.ColumnCount = 2;
        _yourGlobalOptionHeaderTableLayout.ColumnStyles.Add(new ColumnStyle());
        _yourGlobalOptionHeaderTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _yourGlobalOptionHeaderTableLayout.Controls.Add(_yourGlobalOptionRadioButton, 0, 0);
        _yourGlobalOptionHeaderTableLayout.Controls.Add(_createNewAccountInfoButton, 1, 0);
        _yourGlobalOptionHeaderTableLayout.Dock = DockStyle.Top;
        _yourGlobalOptionHeaderTableLayout.Location = new Point(0, 0);
        _yourGlobalOptionHeaderTableLayout.Name = ResourceStringLoader.ResolveString(1602822754);
        _yourGlobalOptionHeaderTableLayout.Padding = new Padding(6, 3, 6, 0);
        _yourGlobalOptionHeaderTableLayout.RowCount = 1;
        _yourGlobalOptionHeaderTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionHeaderTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
        _yourGlobalOptionHeaderTableLayout.Size = new Size(310, 29);
        _yourGlobalOptionHeaderTableLayout.TabIndex = 1;
        //
        // _yourGlobalOptionRadioButton
        //
        _yourGlobalOptionRadioButton.Location = new Point(9, 6);
        _yourGlobalOptionRadioButton.Margin = new Padding(3, 3, 0, 3);
        _yourGlobalOptionRadioButton.Name = ResourceStringLoader.ResolveString(1602822721);
        _yourGlobalOptionRadioButton.Size = new Size(249, 20);
        _yourGlobalOptionRadioButton.StateCommon.Padding = new Padding(-1, -1, 0, -1);
        _yourGlobalOptionRadioButton.TabIndex = 2;
        _yourGlobalOptionRadioButton.Values.Text = ResourceStringLoader.ResolveString(1602822695);
        _yourGlobalOptionRadioButton.CheckedChanged += GlobalOption_CheckedChanged;
        //
        // _createNewAccountInfoButton
        //
        _createNewAccountInfoButton.Cursor = Cursors.Default;
        _createNewAccountInfoButton.Location = new Point(258, 8);
        _createNewAccountInfoButton.Margin = new Padding(0, 5, 3, 3);
        _createNewAccountInfoButton.Name = ResourceStringLoader.ResolveString(1602822673);
        _createNewAccountInfoButton.Size = new Size(16, 16);
        _createNewAccountInfoButton.SizeMode = PictureBoxSizeMode.AutoSize;
        _createNewAccountInfoButton.TabIndex = 5;
        _createNewAccountInfoButton.TabStop = false;
        //
        // _yourGlobalOptionTableLayout
        //
        _yourGlobalOptionTableLayout.AutoSize = true;
        _yourGlobalOptionTableLayout.ColumnCount = 2;
        _yourGlobalOptionTableLayout.ColumnStyles.Add(new ColumnStyle());
        _yourGlobalOptionTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountNewPasswordLabel, 0, 4);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountLabel, 0, 0);
        _yourGlobalOptionTableLayout.Controls.Add(_createShapeLibraryAccountLoginTableLayout, 1, 0);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountEmailAddressLabel, 0, 1);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountEmailAddressPanel, 1, 1);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountNewNameHint, 0, 2);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountNameLabel, 0, 3);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountNamePanel, 1, 3);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountPasswordHint, 0, 5);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountPasswordLabel, 0, 6);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountPasswordPanel, 1, 6);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountLostPasswordLink, 0, 7);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountCreateShapeLibraryTableLayout, 0, 8);
        _yourGlobalOptionTableLayout.Controls.Add(_createShapeLibraryAbortPanel, 0, 9);
        _yourGlobalOptionTableLayout.Controls.Add(_createAccountNewPasswordTableLayout, 1, 4);
        _yourGlobalOptionTableLayout.Dock = DockStyle.Top;
        _yourGlobalOptionTableLayout.Location = new Point(0, 29);
        _yourGlobalOptionTableLayout.Name = ResourceStringLoader.ResolveString(1602825724);
        _yourGlobalOptionTableLayout.Padding = new Padding(18, 3, 9, 3);
        _yourGlobalOptionTableLayout.RowCount = 10;
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.RowStyles.Add(new RowStyle());
        _yourGlobalOptionTableLayout.Size = new Size(310, 287);
        _yourGlobalOptionTableLayout.TabIndex = 3;
        //
        // _createAccountNewPasswordLabel
        //
        _createAccountNewPasswordLabel.Location = new Point(21, 124);
        _createAccountNewPasswordLabel.Name = ResourceStringLoader.ResolveString(1602825683);
        _createAccountNewPasswordLabel.Size = new Size(65, 20);
        _createAccountNewPasswordLabel.TabIndex = 15;
        _createAccountNewPasswordLabel.Values.Text = ResourceStringLoader.ResolveString(1602818725);
        _createAccountNewPasswordLabel.Visible = false;
        //
        // _createAccountLabel
        //
        _createAccountLabel.Location = new Point(21, 6);
        _createAccountLabel.Name = ResourceStringLoader.ResolveString(1602825640);
        _createAccountLabel.Size = new Size(58, 20);
        _createAccountLabel.TabIndex = 4;
        _createAccountLabel.Values.Text = ResourceStringLoader.ResolveString(1602825604);
        _createAccountLabel.Visible = false;
        //
        // _createShapeLibraryAccountLoginTableLayout
        //
        _createShapeLibraryAccountLoginTableLayout.AutoSize = true;
        _createShapeLibraryAccountLoginTableLayout.ColumnCount = 2;
        _createShapeLibraryAccountLoginTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _createShapeLibraryAccountLoginTableLayout.ColumnStyles.Add(new ColumnStyle());
        _createShapeLibraryAccountLoginTableLayout.Controls.Add(_createShapeLibraryAccountLoginUsernameLabel, 0, 0);
        _createShapeLibraryAccountLoginTableLayout.Controls.Add(_createAccountLoginEditLink, 1, 0);
        _createShapeLibraryAccountLoginTableLayout.Dock = DockStyle.Top;
        _createShapeLibraryAccountLoginTableLayout.Location = new Point(112, 3);
        _createShapeLibraryAccountLoginTableLayout.Margin = new Padding(0);
        _createShapeLibraryAccountLoginTableLayout.Name = ResourceStringLoader.ResolveString(1602825611);
        _createShapeLibraryAccountLoginTableLayout.RowCount = 1;
        _createShapeLibraryAccountLoginTableLayout.RowStyles.Add(new RowStyle());
        _createShapeLibraryAccountLoginTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
        _createShapeLibraryAccountLoginTableLayout.Size = new Size(189, 26);
        _createShapeLibraryAccountLoginTableLayout.TabIndex = 5;
        _createShapeLibraryAccountLoginTableLayout.Visible = false;
        //
        // _createShapeLibraryAccountLoginUsernameLabel
        //
        _createShapeLibraryAccountLoginUsernameLabel.AutoSize = false;
        _createShapeLibraryAccountLoginUsernameLabel.Dock = DockStyle.Fill;
        _createShapeLibraryAccountLoginUsernameLabel.Location = new Point(3, 3);
        _createShapeLibraryAccountLoginUsernameLabel.Name = ResourceStringLoader.ResolveString(1602825575);
        _createShapeLibraryAccountLoginUsernameLabel.Size = new Size(149, 20);
        _createShapeLibraryAccountLoginUsernameLabel.TabIndex = 6;
        _createShapeLibraryAccountLoginUsernameLabel.Values.Text = ResourceStringLoader.ResolveString(1602818260);
        //
        // _createAccountLoginEditLink
        //
        _createAccountLoginEditLink.Location = new Point(155, 3);
        _createAccountLoginEditLink.Margin = new Padding(0, 3, 3, 3);
        _createAccountLoginEditLink.Name = ResourceStringLoader.ResolveString(1602825543);
        _createAccountLoginEditLink.Size = new Size(31, 20);
        _createAccountLoginEditLink.TabIndex = 7;
        _createAccountLoginEditLink.Values.Text = ResourceStringLoader.ResolveString(1602825567);
        _createAccountLoginEditLink.LinkClicked += EditLink_LinkClicked;
        //
        // _createAccountEmailAddressLabel
        //
        _createAccountEmailAddressLabel.Location = new Point(21, 32);
        _createAccountEmailAddressLabel.Name = ResourceStringLoader.ResolveString(1602825506);
        _createAccountEmailAddressLabel.Size = new Size(88, 20);
        _createAccountEmailAddressLabel.TabIndex = 8;
        _createAccountEmailAddressLabel.Values.Text = ResourceStringLoader.ResolveString(1602818963);
        //
        // _createAccountEmailAddressPanel
        //
        _createAccountEmailAddressPanel.AutoSize = true;
        _createAccountEmailAddressPanel.Controls.Add(_createAccountEmailAddressTextBox);
        _createAccountEmailAddressPanel.Dock = DockStyle.Top;
        _createAccountEmailAddressPanel.Location = new Point(115, 32);
        _createAccountEmailAddressPanel.Name = ResourceStringLoader.ResolveString(1602825531);
        _createAccountEmailAddressPanel.Size = new Size(183, 20);
        _createAccountEmailAddressPanel.TabIndex = 9;
        //
        // _createAccountEmailAddressTextBox
        //
        _createAccountEmailAddressTextBox.Dock = DockStyle.Top;
        _createAccountEmailAddressTextBox.Location = new Point(0, 0);
        _createAccountEmailAddressTextBox.Margin = new Padding(0);
        _createAccountEmailAddressTextBox.MaxLength = 256;
        _createAccountEmailAddressTextBox.Name = ResourceStringLoader.ResolveString(1602825500);
        _createAccountEmailAddressTextBox.Size = new Size(183, 20);
        _createAccountEmailAddressTextBox.TabIndex = 10;
        _createAccountEmailAddressTextBox.TextChanged += CreateAccountInput_TextChanged;
        _createAccountEmailAddressTextBox.KeyDown += CreateAccountInput_KeyDown;
        //
        // _createAccountNewNameHint
        //
        _createAccountNewNameHint.BackColor = Color.Blue;
        _yourGlobalOptionTableLayout.SetColumnSpan(_createAccountNewNameHint, 2);
        _createAccountNewNameHint.Dock = DockStyle.Top;
        _createAccountNewNameHint.ForeColor = Color.FromArgb(30, 57, 91);
        _createAccountNewNameHint.Location = new Point(21, 58);
        _createAccountNewNameHint.Margin = new Padding(3);
        _createAccountNewNameHint.Name = ResourceStringLoader.ResolveString(1602825461);
        _createAccountNewNameHint.Padding = new Padding(2);
        _createAccountNewNameHint.Size = new Size(277, 34);
        _createAccountNewNameHint.Text = ResourceStringLoader.ResolveString(1602825417);
        //
        // _createAccountNameLabel
        //
        _createAccountNameLabel.Location = new Point(21, 98);
        _createAccountNameLabel.Name = ResourceStringLoader.ResolveString(1602825375);
        _createAccountNameLabel.Size = new Size(72, 20);
        _createAccountNameLabel.TabIndex = 12;
        _createAccountNameLabel.Values.Text = ResourceStringLoader.ResolveString(1602818816);
        _createAccountNameLabel.Visible = false;
        //
        // _createAccountNamePanel
        //
        _createAccountNamePanel.AutoSize = true;
        _createAccountNamePanel.Controls.Add(_createAccountNameTextBox);
        _createAccountNamePanel.Dock = DockStyle.Top;
        _createAccountNamePanel.Location = new Point(115, 98);
        _createAccountNamePanel.Name = ResourceStringLoader.ResolveString(1602825320);
        _createAccountNamePanel.Size = new Size(183, 20);
        _createAccountNamePanel.TabIndex = 13;
        _createAccountNamePanel.Visible = false;
        //
        // _createAccountNameTextBox
        //
        _createAccountNameTextBox.Dock = DockStyle.Top;
        _createAccountNameTextBox.Location = new Point(0, 0);
        _createAccountNameTextBox.Margin = new Padding(0);
        _createAccountNameTextBox.MaxLength = 100;
        _createAccountNameTextBox.Name = ResourceStringLoader.ResolveString(1602825337);
        _createAccountNameTextBox.Size = new Size(183, 20);
        _createAccountNameTextBox.TabIndex = 14;
        _createAccountNameTextBox.TextChanged += CreateAccountInput_TextChanged;
        _createAccountNameTextBox.KeyDown += CreateAccountInput_KeyDown;
        //
        // _createAccountPasswordHint
        //
        _createAccountPasswordHint.BackColor = Color.Blue;
        _yourGlobalOptionTableLayout.SetColumnSpan(_createAccountPasswordHint, 2);
        _createAccountPasswordHint.Dock = DockStyle.Top;
        _createAccountPasswordHint.ForeColor = Color.FromArgb(30, 57, 91);
        _createAccountPasswordHint.Location = new Point(21, 150);
        _createAccountPasswordHint.Margin = new Padding(3);
        _createAccountPasswordHint.Name = ResourceStringLoader.ResolveString(1602825290);
        _createAccountPasswordHint.Padding = new Padding(2);
        _createAccountPasswordHint.Size = new Size(277, 19);
        _createAccountPasswordHint.Text = ResourceStringLoader.ResolveString(1602825258);
        //
        // _createAccountPasswordLabel
        //
        _createAccountPasswordLabel.Location = new Point(21, 175);
        _createAccountPasswordLabel.Name = ResourceStringLoader.ResolveString(1602825246);
        _createAccountPasswordLabel.Size = new Size(65, 20);
        _createAccountPasswordLabel.TabIndex = 16;
        _createAccountPasswordLabel.Values.Text = ResourceStringLoader.ResolveString(1602818725);
        _createAccountPasswordLabel.Visible = false;
        //
        // _createAccountPasswordPanel
        //
        _createAccountPasswordPanel.AutoSize = true;
        _createAccountPasswordPanel.Controls.Add(_createAccountPasswordTextBox);
        _createAccountPasswordPanel.Dock = DockStyle.Top;
        _createAccountPasswordPanel.Location = new Point(115, 175);
        _createAccountPasswordPanel.Name = ResourceStringLoader.ResolveString(1602826228);
        _createAccountPasswordPanel.Size = new Size(183, 20);
        _createAccountPasswordPanel.TabIndex = 17;
        _createAccountPasswordPanel.Visible = false;
        //
        // _createAccountPasswordTextBox
        //
        _createAccountPasswordTextBox.Dock = DockStyle.Top;
        _createAccountPasswordTextBox.Location = new Point(0, 0);
        _createAccountPasswordTextBox.Margin = new Padding(0);
        _createAccountPasswordTextBox.MaxLength = 1024;
        _createAccountPasswordTextBox.Name = ResourceStringLoader.ResolveString(1602826178);
        _createAccountPasswordTextBox.PasswordChar = '●';
        _createAccountPasswordTextBox.Size = new Size(183, 20);
        _createAccountPasswordTextBox.TabIndex = 18;
        _createAccountPasswordTextBox.TextChanged += CreateAccountInput_TextChanged;
        _createAccountPasswordTextBox.KeyDown += CreateAccountInput_KeyDown;
        //
        // _createAccountLostPasswordLink
        //
        _yourGlobalOptionTableLayout.SetColumnSpan(_createAccountLostPasswordLink, 2);
        _createAccountLostPasswordLink.Dock = DockStyle.Right;
        _createAccountLostPasswordLink.Location = new Point(163, 201);
        _createAccountLostPasswordLink.Name = ResourceStringLoader.ResolveString(1602826200);
        _createAccountLostPasswordLink.Size = new Size(135, 20);
        _createAccountLostPasswordLink.TabIndex = 19;
        _createAccountLostPasswordLink.Values.Text = ResourceStringLoader.ResolveString(1602821327);
        _createAccountLostPasswordLink.Visible = false;
        _createAccountLostPasswordLink.LinkClicked += CreateAccountLostPasswordLink_LinkClicked;
        //
        // _createAccountCreateShapeLibraryTableLayout
        //
        _createAccountCreateShapeLibraryTableLayout.AutoSize = true;
        _createAccountCreateShapeLibraryTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        _createAccountCreateShapeLibraryTableLayout.ColumnCount = 2;
        _yourGlobalOptionTableLayout.SetColumnSpan(_createAccountCreateShapeLibraryTableLayout, 2);
        _createAccountCreateShapeLibraryTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _createAccountCreateShapeLibraryTableLayout.ColumnStyles.Add(new ColumnStyle());
        _createAccountCreateShapeLibraryTableLayout.Controls.Add(_createAccountCancelButton, 0, 0);
        _createAccountCreateShapeLibraryTableLayout.Controls.Add(_createAccountCreateShapeLibraryButton, 1, 0);
        _createAccountCreateShapeLibraryTableLayout.Dock = DockStyle.Top;
        _createAccountCreateShapeLibraryTableLayout.Location = new Point(18, 224);
        _createAccountCreateShapeLibraryTableLayout.Margin = new Padding(0);
        _createAccountCreateShapeLibraryTableLayout.Name = ResourceStringLoader.ResolveString(1602826163);
        _createAccountCreateShapeLibraryTableLayout.RowCount = 1;
        _createAccountCreateShapeLibraryTableLayout.RowStyles.Add(new RowStyle());
        _createAccountCreateShapeLibraryTableLayout.Size = new Size(283, 30);
        _createAccountCreateShapeLibraryTableLayout.TabIndex = 20;
        //
        // _createAccountCancelButton
        //
        _createAccountCancelButton.AutoSize = true;
        _createAccountCancelButton.Dock = DockStyle.Right;
        _createAccountCancelButton.Location = new Point(104, 3);
        _createAccountCancelButton.Name = ResourceStringLoader.ResolveString(1602826137);
        _createAccountCancelButton.Size = new Size(47, 24);
        _createAccountCancelButton.TabIndex = 21;
        _createAccountCancelButton.Values.Text = ResourceStringLoader.ResolveString(1602820678);
        _createAccountCancelButton.Visible = false;
        _createAccountCancelButton.Click += CreateAccountCancelButton_Click;
        //
        // _createAccountCreateShapeLibraryButton
        //
        _createAccountCreateShapeLibraryButton.AutoSize = true;
        _createAccountCreateShapeLibraryButton.Dock = DockStyle.Right;
        _createAccountCreateShapeLibraryButton.Enabled = false;
        _createAccountCreateShapeLibraryButton.Location = new Point(157, 3);
        _createAccountCreateShapeLibraryButton.Name = ResourceStringLoader.ResolveString(1602826104);
        _createAccountCreateShapeLibraryButton.Size = new Size(123, 24);
        _createAccountCreateShapeLibraryButton.TabIndex = 22;
        _createAccountCreateShapeLibraryButton.Values.Text = ResourceStringLoader.ResolveString(1602826079);
        _createAccountCreateShapeLibraryButton.Click += CreateShapeLibraryButton_Click;
        //
        // _createShapeLibraryAbortPanel
        //
        _createShapeLibraryAbortPanel.AutoSize = true;
        _yourGlobalOptionTableLayout.SetColumnSpan(_createShapeLibraryAbortPanel, 2);
        _createShapeLibraryAbortPanel.Controls.Add(_createShapeLibraryAbortButton);
        _createShapeLibraryAbortPanel.Controls.Add(_createShapeLibraryStatusLabel);
        _createShapeLibraryAbortPanel.Dock = DockStyle.Top;
        _createShapeLibraryAbortPanel.FlowDirection = FlowDirection.RightToLeft;
        _createShapeLibraryAbortPanel.Location = new Point(18, 254);
        _createShapeLibraryAbortPanel.Margin = new Padding(0);
        _createShapeLibraryAbortPanel.Name = ResourceStringLoader.ResolveString(1602826034);
        _createShapeLibraryAbortPanel.Size = new Size(283, 30);
        _createShapeLibraryAbortPanel.TabIndex = 23;
        _createShapeLibraryAbortPanel.Visible = false;
        _createShapeLibraryAbortPanel.WrapContents = false;
        //
        // _createShapeLibraryAbortButton
        //
        _createShapeLibraryAbortButton.AutoSize = true;
        _createShapeLibraryAbortButton.Location = new Point(239, 3);
        _createShapeLibraryAbortButton.Margin = new Padding(0, 3, 3, 3);
        _createShapeLibraryAbortButton.Name = ResourceStringLoader.ResolveString(1602826015);
        _createShapeLibraryAbortButton.Size = new Size(41, 24);
        _createShapeLibraryAbortButton.TabIndex = 25;
        _createShapeLibraryAbortButton.Values.Text = ResourceStringLoader.ResolveString(1602818639);
        _createShapeLibraryAbortButton.Click += CreateShapeLibraryAbortButton_Click;
        //
        // _createShapeLibraryStatusLabel
        //
        _createShapeLibraryStatusLabel.Dock = DockStyle.Right;
        _createShapeLibraryStatusLabel.Location = new Point(82, 3);
        _createShapeLibraryStatusLabel.Margin = new Padding(0, 3, 0, 3);
        _createShapeLibraryStatusLabel.Name = ResourceStringLoader.ResolveString(1602825979);
        _createShapeLibraryStatusLabel.Size = new Size(157, 24);
        _createShapeLibraryStatusLabel.TabIndex = 24;
        _createShapeLibraryStatusLabel.Values.Text = ResourceStringLoader.ResolveString(1602825888);
        //
        // _createAccountNewPasswordTableLayout
        //
        _createAccountNewPasswordTableLayout.AutoSize = true;
        _createAccountNewPasswordTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        _createAccountNewPasswordTableLayout.ColumnCount = 2;
        _createAccountNewPasswordTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _createAccountNewPasswordTableLayout.ColumnStyles.Add(new ColumnStyle());
        _createAccountNewPasswordTableLayout.Controls.Add(_createAccountNewPasswordTextBox, 0, 0);
        _createAccountNewPasswordTableLayout.Controls.Add(_createAccountNewPasswordStateLabel, 1, 0);
        _createAccountNewPasswordTableLayout.Dock = DockStyle.Top;
        _createAccountNewPasswordTableLayout.Location = new Point(115, 124);
        _createAccountNewPasswordTableLayout.Name = ResourceStringLoader.ResolveString(1602825858);
        _createAccountNewPasswordTableLayout.RowCount = 1;
        _createAccountNewPasswordTableLayout.RowStyles.Add(new RowStyle());
        _createAccountNewPasswordTableLayout.Size = new Size(183, 20);
        _createAccountNewPasswordTableLayout.TabIndex = 15;
        //
        // _createAccountNewPasswordTextBox
        //
        _createAccountNewPasswordTextBox.Dock = DockStyle.Top;
        _createAccountNewPasswordTextBox.Location = new Point(0, 0);
        _createAccountNewPasswordTextBox.Margin = new Padding(0);
        _createAccountNewPasswordTextBox.MaxLength = 1024;
        _createAccountNewPasswordTextBox.Name = ResourceStringLoader.ResolveString(1602825887);
        _createAccountNewPasswordTextBox.PasswordChar = '●';
        _createAccountNewPasswordTextBox.Size = new Size(164, 20);
        _createAccountNewPasswordTextBox.TabIndex = 15;
        _createAccountNewPasswordTextBox.TextChanged += CreateAccountNewPasswordTextBox_TextChanged;
        _createAccountNewPasswordTextBox.KeyDown += CreateAccountInput_KeyDown;
        //
        // _createAccountNewPasswordStateLabel
        //
        _createAccountNewPasswordStateLabel.Dock = DockStyle.Fill;
        _createAccountNewPasswordStateLabel.Enabled = false;
        _createAccountNewPasswordStateLabel.Location = new Point(167, 0);
        _createAccountNewPasswordStateLabel.Margin = new Padding(3, 0, 0, 0);
        _createAccountNewPasswordStateLabel.Name = ResourceStringLoader.ResolveString(1602825844);
        _createAccountNewPasswordStateLabel.Size = new Size(16, 20);
        _createAccountNewPasswordStateLabel.StateCommon.Padding = new Padding(0);
        _createAccountNewPasswordStateLabel.StateCommon.ShortText.TextH = PaletteRelativeAlign.Center;
        _createAccountNewPasswordStateLabel.TabIndex = 16;
        _createAccountNewPasswordStateLabel.Values.Text = ResourceStringLoader.ResolveString(1602818986);
        //
        // _communityGlobalOptionHeaderTableLayout
        //
        _communityGlobalOptionHeaderTableLayout.AutoSize = true;
        _communityGlobalOptionHeaderTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        _communityGlobalOptionHeaderTableLayout.ColumnCount = 2;
        _communityGlobalOptionHeaderTableLayout.ColumnStyles.Add(new ColumnStyle());
        _communityGlobalOptionHeaderTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _communityGlobalOptionHeaderTableLayout.Controls.Add(_communityGlobalOptionRadioButton, 0, 0);
        _communityGlobalOptionHeaderTableLayout.Controls.Add(_addExistingGlobalShapeLibraryInfoButton, 1, 0);
        _communityGlobalOptionHeaderTableLayout.Dock = DockStyle.Top;
        _communityGlobalOptionHeaderTableLayout.Location = new Point(0, 316);
        _communityGlobalOptionHeaderTableLayout.Name = ResourceStringLoader.ResolveString(1602825815);
        _communityGlobalOptionHeaderTableLayout.Padding = new Padding(6, 0, 6, 0);
        _communityGlobalOptionHeaderTableLayout.RowCount = 1;
        _communityGlobalOptionHeaderTableLayout.RowStyles.Add(new RowStyle());
        _communityGlobalOptionHeaderTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
        _communityGlobalOptionHeaderTableLayout.Size = new Size(310, 26);
        _communityGlobalOptionHeaderTableLayout.TabIndex = 50;
        //
        // _communityGlobalOptionRadioButton
        //
        _communityGlobalOptionRadioButton.Checked = true;
        _communityGlobalOptionRadioButton.Location = new Point(9, 3);
        _communityGlobalOptionRadioButton.Margin = new Padding(3, 3, 0, 3);
        _communityGlobalOptionRadioButton.Name = ResourceStringLoader.ResolveString(1602825776);
        _communityGlobalOptionRadioButton.Size = new Size(160, 20);
        _communityGlobalOptionRadioButton.StateCommon.Padding = new Padding(-1, -1, 0, -1);
        _communityGlobalOptionRadioButton.TabIndex = 51;
        _communityGlobalOptionRadioButton.Values.Text = ResourceStringLoader.ResolveString(1602825744);
        _communityGlobalOptionRadioButton.CheckedChanged += GlobalOption_CheckedChanged;
        //
        // _addExistingGlobalShapeLibraryInfoButton
        //
        _addExistingGlobalShapeLibraryInfoButton.Cursor = Cursors.Default;
        _addExistingGlobalShapeLibraryInfoButton.Location = new Point(169, 5);
        _addExistingGlobalShapeLibraryInfoButton.Margin = new Padding(0, 5, 3, 3);
        _addExistingGlobalShapeLibraryInfoButton.Name = ResourceStringLoader.ResolveString(1602824689);
        _addExistingGlobalShapeLibraryInfoButton.Size = new Size(16, 16);
        _addExistingGlobalShapeLibraryInfoButton.SizeMode = PictureBoxSizeMode.AutoSize;
        _addExistingGlobalShapeLibraryInfoButton.TabIndex = 14;
        _addExistingGlobalShapeLibraryInfoButton.TabStop = false;
        //
        // _loginTableLayout
        //
        _loginTableLayout.AutoSize = true;
        _loginTableLayout.ColumnCount = 2;
        _loginTableLayout.ColumnStyles.Add(new ColumnStyle());
        _loginTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _loginTableLayout.Controls.Add(_loginHintLabel, 0, 0);
        _loginTableLayout.Controls.Add(_loginEmailAddressLabel, 0, 1);
        _loginTableLayout.Controls.Add(_loginEmailAddressPanel, 1, 1);
        _loginTableLayout.Controls.Add(_loginPasswordLabel, 0, 2);
        _loginTableLayout.Controls.Add(_loginPasswordPanel, 1, 2);
        _loginTableLayout.Controls.Add(_loginLostPasswordLink, 0, 3);
        _loginTableLayout.Controls.Add(_loginLoginButton, 0, 4);
        _loginTableLayout.Controls.Add(_loginAbortPanel, 0, 6);
        _loginTableLayout.Dock = DockStyle.Top;
        _loginTableLayout.Location = new Point(0, 342);
        _loginTableLayout.Name = ResourceStringLoader.ResolveString(1602824670);
        _loginTableLayout.Padding = new Padding(18, 3, 9, 3);
        _loginTableLayout.RowCount = 7;
        _loginTableLayout.RowStyles.Add(new RowStyle());
        _loginTableLayout.RowStyles.Add(new RowStyle());
        _loginTableLayout.RowStyles.Add(new RowStyle());
        _loginTableLayout.RowStyles.Add(new RowStyle());
        _loginTableLayout.RowStyles.Add(new RowStyle());
        _loginTableLayout.RowStyles.Add(new RowStyle());
        _loginTableLayout.RowStyles.Add(new RowStyle());
        _loginTableLayout.Size = new Size(310, 169);
        _loginTableLayout.TabIndex = 52;
        //
        // _loginHintLabel
        //
        _loginHintLabel.BackColor = Color.Blue;
        _loginTableLayout.SetColumnSpan(_loginHintLabel, 2);
        _loginHintLabel.Dock = DockStyle.Top;
        _loginHintLabel.ForeColor = Color.FromArgb(30, 57, 91);
        _loginHintLabel.Location = new Point(21, 6);
        _loginHintLabel.Margin = new Padding(3);
        _loginHintLabel.Name = ResourceStringLoader.ResolveString(1602824580);
        _loginHintLabel.Padding = new Padding(2);
        _loginHintLabel.Size = new Size(277, 19);
        _loginHintLabel.Text = ResourceStringLoader.ResolveString(1602824600);
        //
        // _loginEmailAddressLabel
        //
        _loginEmailAddressLabel.Location = new Point(21, 31);
        _loginEmailAddressLabel.Name = ResourceStringLoader.ResolveString(1602824515);
        _loginEmailAddressLabel.Size = new Size(88, 20);
        _loginEmailAddressLabel.TabIndex = 54;
        _loginEmailAddressLabel.Values.Text = ResourceStringLoader.ResolveString(1602818963);
        //
        // _loginEmailAddressPanel
        //
        _loginEmailAddressPanel.AutoSize = true;
        _loginEmailAddressPanel.Controls.Add(_loginEmailAddressTextBox);
        _loginEmailAddressPanel.Dock = DockStyle.Top;
        _loginEmailAddressPanel.Location = new Point(115, 31);
        _loginEmailAddressPanel.Name = ResourceStringLoader.ResolveString(1602824481);
        _loginEmailAddressPanel.Size = new Size(183, 20);
        _loginEmailAddressPanel.TabIndex = 55;
        //
        // _loginEmailAddressTextBox
        //
        _loginEmailAddressTextBox.Dock = DockStyle.Top;
        _loginEmailAddressTextBox.Location = new Point(0, 0);
        _loginEmailAddressTextBox.Margin = new Padding(0);
        _loginEmailAddressTextBox.MaxLength = 256;
        _loginEmailAddressTextBox.Name = ResourceStringLoader.ResolveString(1602824455);
        _loginEmailAddressTextBox.Size = new Size(183, 20);
        _loginEmailAddressTextBox.TabIndex = 56;
        _loginEmailAddressTextBox.TextChanged += LoginEmailAddressTextBox_TextChanged;
        _loginEmailAddressTextBox.KeyDown += LoginInput_KeyDown;
        //
        // _loginPasswordLabel
        //
        _loginPasswordLabel.Location = new Point(21, 57);
        _loginPasswordLabel.Name = ResourceStringLoader.ResolveString(1602824421);
        _loginPasswordLabel.Size = new Size(65, 20);
        _loginPasswordLabel.TabIndex = 57;
        _loginPasswordLabel.Values.Text = ResourceStringLoader.ResolveString(1602818725);
        //
        // _loginPasswordPanel
        //
        _loginPasswordPanel.AutoSize = true;
        _loginPasswordPanel.Controls.Add(_loginPasswordTextBox);
        _loginPasswordPanel.Dock = DockStyle.Top;
        _loginPasswordPanel.Location = new Point(115, 57);
        _loginPasswordPanel.Name = ResourceStringLoader.ResolveString(1602824447);
        _loginPasswordPanel.Size = new Size(183, 20);
        _loginPasswordPanel.TabIndex = 58;
        //
        // _loginPasswordTextBox
        //
        _loginPasswordTextBox.Dock = DockStyle.Top;
        _loginPasswordTextBox.Location = new Point(0, 0);
        _loginPasswordTextBox.Margin = new Padding(0);
        _loginPasswordTextBox.MaxLength = 1024;
        _loginPasswordTextBox.Name = ResourceStringLoader.ResolveString(1602824401);
        _loginPasswordTextBox.PasswordChar = '●';
        _loginPasswordTextBox.Size = new Size(183, 20);
        _loginPasswordTextBox.TabIndex = 59;
        _loginPasswordTextBox.TextChanged += LoginEmailAddressTextBox_TextChanged;
        _loginPasswordTextBox.KeyDown += LoginInput_KeyDown;
        //
        // _loginLostPasswordLink
        //
        _loginTableLayout.SetColumnSpan(_loginLostPasswordLink, 2);
        _loginLostPasswordLink.Dock = DockStyle.Right;
        _loginLostPasswordLink.Location = new Point(163, 83);
        _loginLostPasswordLink.Name = ResourceStringLoader.ResolveString(1602824363);
        _loginLostPasswordLink.Size = new Size(135, 20);
        _loginLostPasswordLink.TabIndex = 60;
        _loginLostPasswordLink.Values.Text = ResourceStringLoader.ResolveString(1602821327);
        _loginLostPasswordLink.LinkClicked += LoginLostPasswordLink_LinkClicked;
        //
        // _loginLoginButton
        //
        _loginLoginButton.AutoSize = true;
        _loginTableLayout.SetColumnSpan(_loginLoginButton, 2);
        _loginLoginButton.Dock = DockStyle.Right;
        _loginLoginButton.Enabled = false;
        _loginLoginButton.Location = new Point(254, 109);
        _loginLoginButton.Name = ResourceStringLoader.ResolveString(1602824331);
        _loginLoginButton.Size = new Size(44, 24);
        _loginLoginButton.TabIndex = 61;
        _loginLoginButton.Values.Text = ResourceStringLoader.ResolveString(1602821249);
        _loginLoginButton.Click += LoginButton_Click;
        //
        // _loginAbortPanel
        //
        _loginAbortPanel.AutoSize = true;
        _loginTableLayout.SetColumnSpan(_loginAbortPanel, 2);
        _loginAbortPanel.Controls.Add(_loginAbortButton);
        _loginAbortPanel.Controls.Add(_loginStatusLabel);
        _loginAbortPanel.Dock = DockStyle.Top;
        _loginAbortPanel.FlowDirection = FlowDirection.RightToLeft;
        _loginAbortPanel.Location = new Point(18, 136);
        _loginAbortPanel.Margin = new Padding(0);
        _loginAbortPanel.Name = ResourceStringLoader.ResolveString(1602824346);
        _loginAbortPanel.Size = new Size(283, 30);
        _loginAbortPanel.TabIndex = 62;
        _loginAbortPanel.Visible = false;
        _loginAbortPanel.WrapContents = false;
        //
        // _loginAbortButton
        //
        _loginAbortButton.AutoSize = true;
        _loginAbortButton.Location = new Point(239, 3);
        _loginAbortButton.Margin = new Padding(0, 3, 3, 3);
        _loginAbortButton.Name = ResourceStringLoader.ResolveString(1602824311);
        _loginAbortButton.Size = new Size(41, 24);
        _loginAbortButton.TabIndex = 63;
        _loginAbortButton.Values.Text = ResourceStringLoader.ResolveString(1602818639);
        _loginAbortButton.Click += LoginAbortButton_Click;
        //
        // _loginStatusLabel
        //
        _loginStatusLabel.Dock = DockStyle.Right;
        _loginStatusLabel.Location = new Point(143, 3);
        _loginStatusLabel.Margin = new Padding(0, 3, 0, 3);
        _loginStatusLabel.Name = ResourceStringLoader.ResolveString(1602824259);
        _loginStatusLabel.Size = new Size(96, 24);
        _loginStatusLabel.TabIndex = 64;
        _loginStatusLabel.Values.Text = ResourceStringLoader.ResolveString(1602821162);
        //
        // _shapeLibraryListTableLayout
        //
        _shapeLibraryListTableLayout.AutoSize = true;
        _shapeLibraryListTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        _shapeLibraryListTableLayout.ColumnCount = 1;
        _shapeLibraryListTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _shapeLibraryListTableLayout.Controls.Add(_refreshShapeLibrariesEditHeaderTableLayout, 0, 0);
        _shapeLibraryListTableLayout.Controls.Add(_shapeLibraryListBox, 0, 1);
        _shapeLibraryListTableLayout.Controls.Add(_refreshShapeLibrariesListEditTableLayout, 0, 2);
        _shapeLibraryListTableLayout.Controls.Add(_refreshShapeLibrariesAbortPanel, 0, 3);
        _shapeLibraryListTableLayout.Dock = DockStyle.Top;
        _shapeLibraryListTableLayout.Location = new Point(0, 511);
        _shapeLibraryListTableLayout.Name = ResourceStringLoader.ResolveString(1602824280);
        _shapeLibraryListTableLayout.Padding = new Padding(18, 3, 9, 6);
        _shapeLibraryListTableLayout.RowCount = 4;
        _shapeLibraryListTableLayout.RowStyles.Add(new RowStyle());
        _shapeLibraryListTableLayout.RowStyles.Add(new RowStyle());
        _shapeLibraryListTableLayout.RowStyles.Add(new RowStyle());
        _shapeLibraryListTableLayout.RowStyles.Add(new RowStyle());
        _shapeLibraryListTableLayout.Size = new Size(310, 252);
        _shapeLibraryListTableLayout.TabIndex = 80;
        _shapeLibraryListTableLayout.Visible = false;
        //
        // _refreshShapeLibrariesEditHeaderTableLayout
        //
        _refreshShapeLibrariesEditHeaderTableLayout.AutoSize = true;
        _refreshShapeLibrariesEditHeaderTableLayout.ColumnCount = 3;
        _refreshShapeLibrariesEditHeaderTableLayout.ColumnStyles.Add(new ColumnStyle());
        _refreshShapeLibrariesEditHeaderTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _refreshShapeLibrariesEditHeaderTableLayout.ColumnStyles.Add(new ColumnStyle());
        _refreshShapeLibrariesEditHeaderTableLayout.Controls.Add(_refreshShapeLibrariesAccountLabel, 0, 0);
        _refreshShapeLibrariesEditHeaderTableLayout.Controls.Add(_refreshShapeLibrariesAccountLoginUsernameLabel, 1, 0);
        _refreshShapeLibrariesEditHeaderTableLayout.Controls.Add(_refreshShapeLibrariesEditLink, 2, 0);
        _refreshShapeLibrariesEditHeaderTableLayout.Dock = DockStyle.Top;
        _refreshShapeLibrariesEditHeaderTableLayout.Location = new Point(18, 3);
        _refreshShapeLibrariesEditHeaderTableLayout.Margin = new Padding(0);
        _refreshShapeLibrariesEditHeaderTableLayout.Name = ResourceStringLoader.ResolveString(1602824249);
        _refreshShapeLibrariesEditHeaderTableLayout.RowCount = 1;
        _refreshShapeLibrariesEditHeaderTableLayout.RowStyles.Add(new RowStyle());
        _refreshShapeLibrariesEditHeaderTableLayout.Size = new Size(283, 26);
        _refreshShapeLibrariesEditHeaderTableLayout.TabIndex = 81;
        _refreshShapeLibrariesEditHeaderTableLayout.Visible = false;
        //
        // _refreshShapeLibrariesAccountLabel
        //
        _refreshShapeLibrariesAccountLabel.Location = new Point(3, 3);
        _refreshShapeLibrariesAccountLabel.Name = ResourceStringLoader.ResolveString(1602824210);
        _refreshShapeLibrariesAccountLabel.Size = new Size(58, 20);
        _refreshShapeLibrariesAccountLabel.TabIndex = 82;
        _refreshShapeLibrariesAccountLabel.Values.Text = ResourceStringLoader.ResolveString(1602825604);
        //
        // _refreshShapeLibrariesAccountLoginUsernameLabel
        //
        _refreshShapeLibrariesAccountLoginUsernameLabel.AutoSize = false;
        _refreshShapeLibrariesAccountLoginUsernameLabel.Dock = DockStyle.Fill;
        _refreshShapeLibrariesAccountLoginUsernameLabel.Location = new Point(67, 3);
        _refreshShapeLibrariesAccountLoginUsernameLabel.Name = ResourceStringLoader.ResolveString(1602825195);
        _refreshShapeLibrariesAccountLoginUsernameLabel.Size = new Size(179, 20);
        _refreshShapeLibrariesAccountLoginUsernameLabel.TabIndex = 83;
        _refreshShapeLibrariesAccountLoginUsernameLabel.Values.Text = ResourceStringLoader.ResolveString(1602818260);
        //
        // _refreshShapeLibrariesEditLink
        //
        _refreshShapeLibrariesEditLink.Location = new Point(249, 3);
        _refreshShapeLibrariesEditLink.Margin = new Padding(0, 3, 3, 3);
        _refreshShapeLibrariesEditLink.Name = ResourceStringLoader.ResolveString(1602825168);
        _refreshShapeLibrariesEditLink.Size = new Size(31, 20);
        _refreshShapeLibrariesEditLink.TabIndex = 84;
        _refreshShapeLibrariesEditLink.Values.Text = ResourceStringLoader.ResolveString(1602825567);
        _refreshShapeLibrariesEditLink.LinkClicked += EditLink_LinkClicked;
        //
        // _shapeLibraryListBox
        //
        _shapeLibraryListBox.Dock = DockStyle.Top;
        _shapeLibraryListBox.Location = new Point(21, 32);
        _shapeLibraryListBox.Name = ResourceStringLoader.ResolveString(1602825141);
        _shapeLibraryListBox.Size = new Size(277, 102);
        _shapeLibraryListBox.TabIndex = 85;
        _shapeLibraryListBox.SelectedValueChanged += ShapeLibraryListBox_SelectedValueChanged;
        //
        // _refreshShapeLibrariesListEditTableLayout
        //
        _refreshShapeLibrariesListEditTableLayout.AutoSize = true;
        _refreshShapeLibrariesListEditTableLayout.ColumnCount = 2;
        _refreshShapeLibrariesListEditTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _refreshShapeLibrariesListEditTableLayout.ColumnStyles.Add(new ColumnStyle());
        _refreshShapeLibrariesListEditTableLayout.Controls.Add(_refreshShapeLibrariesUpdateErrorLabel, 0, 2);
        _refreshShapeLibrariesListEditTableLayout.Controls.Add(_refreshShapeLibrariesStatusLabel, 0, 1);
        _refreshShapeLibrariesListEditTableLayout.Controls.Add(_refreshShapeLibrariesAddButton, 1, 0);
        _refreshShapeLibrariesListEditTableLayout.Controls.Add(_refreshShapeLibrariesLink, 0, 0);
        _refreshShapeLibrariesListEditTableLayout.Dock = DockStyle.Top;
        _refreshShapeLibrariesListEditTableLayout.Location = new Point(18, 137);
        _refreshShapeLibrariesListEditTableLayout.Margin = new Padding(0);
        _refreshShapeLibrariesListEditTableLayout.Name = ResourceStringLoader.ResolveString(1602825100);
        _refreshShapeLibrariesListEditTableLayout.RowCount = 2;
        _refreshShapeLibrariesListEditTableLayout.RowStyles.Add(new RowStyle());
        _refreshShapeLibrariesListEditTableLayout.RowStyles.Add(new RowStyle());
        _refreshShapeLibrariesListEditTableLayout.RowStyles.Add(new RowStyle());
        _refreshShapeLibrariesListEditTableLayout.Size = new Size(283, 79);
        _refreshShapeLibrariesListEditTableLayout.TabIndex = 86;
        //
        // _refreshShapeLibrariesUpdateErrorLabel
        //
        _refreshShapeLibrariesListEditTableLayout.SetColumnSpan(_refreshShapeLibrariesUpdateErrorLabel, 2);
        _refreshShapeLibrariesUpdateErrorLabel.Location = new Point(0, 56);
        _refreshShapeLibrariesUpdateErrorLabel.Margin = new Padding(0, 3, 0, 3);
        _refreshShapeLibrariesUpdateErrorLabel.Name = ResourceStringLoader.ResolveString(1602825056);
        _refreshShapeLibrariesUpdateErrorLabel.Size = new Size(109, 20);
        _refreshShapeLibrariesUpdateErrorLabel.TabIndex = 90;
        _refreshShapeLibrariesUpdateErrorLabel.Values.Text = ResourceStringLoader.ResolveString(1602820381);
        _refreshShapeLibrariesUpdateErrorLabel.Visible = false;
        //
        // _refreshShapeLibrariesStatusLabel
        //
        _refreshShapeLibrariesStatusLabel.Location = new Point(0, 30);
        _refreshShapeLibrariesStatusLabel.Margin = new Padding(0, 0, 0, 3);
        _refreshShapeLibrariesStatusLabel.Name = ResourceStringLoader.ResolveString(1602825038);
        _refreshShapeLibrariesStatusLabel.Size = new Size(99, 20);
        _refreshShapeLibrariesStatusLabel.TabIndex = 89;
        _refreshShapeLibrariesStatusLabel.Values.Text = ResourceStringLoader.ResolveString(1602825013);
        _refreshShapeLibrariesStatusLabel.Visible = false;
        //
        // _refreshShapeLibrariesAddButton
        //
        _refreshShapeLibrariesAddButton.AutoSize = true;
        _refreshShapeLibrariesAddButton.Dock = DockStyle.Right;
        _refreshShapeLibrariesAddButton.Enabled = false;
        _refreshShapeLibrariesAddButton.Location = new Point(170, 3);
        _refreshShapeLibrariesAddButton.Name = ResourceStringLoader.ResolveString(1602824972);
        _refreshShapeLibrariesAddButton.Size = new Size(110, 24);
        _refreshShapeLibrariesAddButton.TabIndex = 88;
        _refreshShapeLibrariesAddButton.Values.Text = ResourceStringLoader.ResolveString(1602824941);
        _refreshShapeLibrariesAddButton.Click += RefreshShapeLibrariesAddButton_Click;
        //
        // _refreshShapeLibrariesLink
        //
        _refreshShapeLibrariesLink.Location = new Point(3, 0);
        _refreshShapeLibrariesLink.Margin = new Padding(3, 0, 3, 3);
        _refreshShapeLibrariesLink.Name = ResourceStringLoader.ResolveString(1602824901);
        _refreshShapeLibrariesLink.Size = new Size(70, 20);
        _refreshShapeLibrariesLink.TabIndex = 87;
        _refreshShapeLibrariesLink.Values.Text = ResourceStringLoader.ResolveString(1602824870);
        _refreshShapeLibrariesLink.LinkClicked += ShapeLibrariesUpdateLink_LinkClicked;
        //
        // _refreshShapeLibrariesAbortPanel
        //
        _refreshShapeLibrariesAbortPanel.AutoSize = true;
        _shapeLibraryListTableLayout.SetColumnSpan(_refreshShapeLibrariesAbortPanel, 2);
        _refreshShapeLibrariesAbortPanel.Controls.Add(_refreshShapeLibrariesAbortButton);
        _refreshShapeLibrariesAbortPanel.Controls.Add(_downloadShapeLibraryStatusLabel);
        _refreshShapeLibrariesAbortPanel.Dock = DockStyle.Top;
        _refreshShapeLibrariesAbortPanel.FlowDirection = FlowDirection.RightToLeft;
        _refreshShapeLibrariesAbortPanel.Location = new Point(18, 216);
        _refreshShapeLibrariesAbortPanel.Margin = new Padding(0);
        _refreshShapeLibrariesAbortPanel.Name = ResourceStringLoader.ResolveString(1602824881);
        _refreshShapeLibrariesAbortPanel.Size = new Size(283, 30);
        _refreshShapeLibrariesAbortPanel.TabIndex = 89;
        _refreshShapeLibrariesAbortPanel.Visible = false;
        _refreshShapeLibrariesAbortPanel.WrapContents = false;
        //
        // _refreshShapeLibrariesAbortButton
        //
        _refreshShapeLibrariesAbortButton.AutoSize = true;
        _refreshShapeLibrariesAbortButton.Location = new Point(239, 3);
        _refreshShapeLibrariesAbortButton.Margin = new Padding(0, 3, 3, 3);
        _refreshShapeLibrariesAbortButton.Name = ResourceStringLoader.ResolveString(1602824856);
        _refreshShapeLibrariesAbortButton.Size = new Size(41, 24);
        _refreshShapeLibrariesAbortButton.TabIndex = 91;
        _refreshShapeLibrariesAbortButton.Values.Text = ResourceStringLoader.ResolveString(1602818639);
        _refreshShapeLibrariesAbortButton.Click += RefreshShapeLibrariesAbortButton_Click;
        //
        // _downloadShapeLibraryStatusLabel
        //
        _downloadShapeLibraryStatusLabel.Dock = DockStyle.Right;
        _downloadShapeLibraryStatusLabel.Location = new Point(55, 3);
        _downloadShapeLibraryStatusLabel.Margin = new Padding(0, 3, 0, 3);
        _downloadShapeLibraryStatusLabel.Name = ResourceStringLoader.ResolveString(1602824774);
        _downloadShapeLibraryStatusLabel.Size = new Size(184, 24);
        _downloadShapeLibraryStatusLabel.TabIndex = 90;
        _downloadShapeLibraryStatusLabel.Values.Text = ResourceStringLoader.ResolveString(1602824749);
        //
        // ShapeLibraryPanel
        //
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.Transparent;
        Controls.Add(_shapeLibraryListTableLayout);
        Controls.Add(_loginTableLayout);
        Controls.Add(_communityGlobalOptionHeaderTableLayout);
        Controls.Add(_yourGlobalOptionTableLayout);
        Controls.Add(_yourGlobalOptionHeaderTableLayout);
        Name = ResourceStringLoader.ResolveString(1602824714);
        Size = new Size(310, 800);
        _yourGlobalOptionHeaderTableLayout.ResumeLayout(false);
        _yourGlobalOptionHeaderTableLayout.PerformLayout();
        ((ISupportInitialize)_createNewAccountInfoButton).EndInit();
        _yourGlobalOptionTableLayout.ResumeLayout(false);
        _yourGlobalOptionTableLayout.PerformLayout();
        _createShapeLibraryAccountLoginTableLayout.ResumeLayout(false);
        _createShapeLibraryAccountLoginTableLayout.PerformLayout();
        _createAccountEmailAddressPanel.ResumeLayout(false);
        _createAccountEmailAddressPanel.PerformLayout();
        _createAccountNamePanel.ResumeLayout(false);
        _createAccountNamePanel.PerformLayout();
        _createAccountPasswordPanel.ResumeLayout(false);
        _createAccountPasswordPanel.PerformLayout();
        _createAccountCreateShapeLibraryTableLayout.ResumeLayout(false);
        _createAccountCreateShapeLibraryTableLayout.PerformLayout();
        _createShapeLibraryAbortPanel.ResumeLayout(false);
        _createShapeLibraryAbortPanel.PerformLayout();
        _createAccountNewPasswordTableLayout.ResumeLayout(false);
        _createAccountNewPasswordTableLayout.PerformLayout();
        _communityGlobalOptionHeaderTableLayout.ResumeLayout(false);
        _communityGlobalOptionHeaderTableLayout.PerformLayout();
        ((ISupportInitialize)_addExistingGlobalShapeLibraryInfoButton).EndInit();
        _loginTableLayout.ResumeLayout(false);
        _loginTableLayout.PerformLayout();
        _loginEmailAddressPanel.ResumeLayout(false);
        _loginEmailAddressPanel.PerformLayout();
        _loginPasswordPanel.ResumeLayout(false);
        _loginPasswordPanel.PerformLayout();
        _loginAbortPanel.ResumeLayout(false);
        _loginAbortPanel.PerformLayout();
        _shapeLibraryListTableLayout.ResumeLayout(false);
        _shapeLibraryListTableLayout.PerformLayout();
        _refreshShapeLibrariesEditHeaderTableLayout.ResumeLayout(false);
        _refreshShapeLibrariesEditHeaderTableLayout.PerformLayout();
        _refreshShapeLibrariesListEditTableLayout.ResumeLayout(false);
        _refreshShapeLibrariesListEditTableLayout.PerformLayout();
        _refreshShapeLibrariesAbortPanel.ResumeLayout(false);
        _refreshShapeLibrariesAbortPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Public choice between the two sections, mapped one to one onto the two radio buttons.
    /// </summary>
    public enum LibrarySource
    {
        YourGlobalOption,
        CommunityGlobalOption
    }

    /// <summary>
    /// Steps of the create flow: enter an email, then fill in a new account or enter an existing
    /// account's password, or skip both once credentials are stored.
    /// </summary>
    private enum PageState
    {
        EmailAddress,
        NewAccount,
        ExistingAccount,
        LoggedIn
    }

    /// <summary>
    /// Which part of the community section is shown: the login form or the library list.
    /// </summary>
    private enum LibraryMode
    {
        Login,
        LibraryList
    }
}
