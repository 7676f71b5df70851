namespace Lantevex.ShapeChef.AddIn.TaskPane
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Microsoft.Office.Interop.PowerPoint;
    using Lantevex.ShapeChef.Common;
    using Lantevex.ShapeChef.Common.Localization;
    using Lantevex.ShapeChef.Common.Model.Licensing;
    using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
    using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Local;
    using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Online;
    using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Properties;
    using Lantevex.ShapeChef.Common.Utilities;
    using Lantevex.ShapeChef.Common.Utilities.Logging;
    using Lantevex.ShapeChef.Core.Account;
    using Lantevex.ShapeChef.UI.Common.Utilities;
    using Lantevex.ShapeChef.UI.ShapeLibraryTaskPane;
    using Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls;
    using Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.DragDrop;

    /// <summary>
    ///   This control will be hosted in the Custom Task Pane.
    ///   The UserControl must have ComVisible set to true.
    /// </summary>
    [ComVisible(true), ProgId("ShapeChef.ShapeLibraryTaskPane")]
    public partial class TaskPaneContainer : UserControl
    {
        #region Fields

        private DocumentWindow _activeDocumentWindow;
        private IntPtr _activeDocumentWindowPtr = IntPtr.Zero;
        /// <summary>
        /// A scale factor where 1 means 100% zoom.
        /// </summary>
        private float _zoomFactor = 1;

        #endregion

        #region Constructors

        /// <summary>
        ///   Default constructor.
        /// </summary>
        public TaskPaneContainer()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        ///   Event that is raised when this task pane is activated.
        /// </summary>
        public event EventHandler Activated;

        /// <summary>
        ///   Event that is raised when <see cref="CanAddShape" /> changes.
        /// </summary>
        public event EventHandler CanAddShapeChanged;

        /// <summary>
        ///   Event that is raised when <see cref="CanImportShapes" /> changes.
        /// </summary>
        public event EventHandler CanImportShapesChanged;

        /// <summary>
        ///   Event that is raised when <see cref="CanAddUser" /> changes.
        /// </summary>
        public event EventHandler CanAddUserChanged;

        /// <summary>
        ///   Event that is raised when a message indicating expired trial should be shown
        /// </summary>
        public event EventHandler ShowExpiredTrialMessage;

        /// <summary>
        ///   Event that is raised when the "edit account" button is clicked.
        /// </summary>
        public event EventHandler EditAccountClick;

        #endregion

        #region Properties

        /// <summary>
        ///   Gets/sets the local shape libraries to be shown.
        /// </summary>
        public ILocalShapeLibraryCollection LocalShapeLibraries
        {
            // These properties pass straight through to the hosted pane control, which holds the
            // state.
            get { return taskPaneContainerUI.LocalShapeLibraries; }
            set { taskPaneContainerUI.LocalShapeLibraries = value; }
        }

        /// <summary>
        ///   Gets/sets the online shape libraries to be shown.
        /// </summary>
        public IOnlineShapeLibraryCollection OnlineShapeLibraries
        {
            get { return taskPaneContainerUI.OnlineShapeLibraries; }
            set { taskPaneContainerUI.OnlineShapeLibraries = value; }
        }

        /// <summary>
        ///   Gets/sets the download shape libraries to be shown.
        /// </summary>
        public IOnlineShapeLibraryCollection DownloadShapeLibraries
        {
            get { return taskPaneContainerUI.DownloadShapeLibraries; }
            set { taskPaneContainerUI.DownloadShapeLibraries = value; }
        }

        /// <summary>
        ///   Gets/sets the account manager instance (<see cref="IAccountManager" />) to be used for account management.
        /// </summary>
        public IAccountManager AccountManager
        {
            get { return taskPaneContainerUI.AccountManager; }
            set { taskPaneContainerUI.AccountManager = value; }
        }

        /// <summary>
        ///   Gets/sets the application's license state.
        /// </summary>
        public AppLicenseState LicenseState
        {
            get { return taskPaneContainerUI.LicenseState; }
            set { taskPaneContainerUI.LicenseState = value; }
        }

        /// <summary>
        ///   Gets/sets the number of trial days left.
        /// </summary>
        public byte TrialDaysLeft
        {
            get { return taskPaneContainerUI.TrialDaysLeft; }
            set { taskPaneContainerUI.TrialDaysLeft = value; }
        }

        /// <summary>
        ///   Gets whether it's possible to add a shape to the current user shape library.
        /// </summary>
        public bool CanAddShape
        {
            get { return taskPaneContainerUI.CanAddShape; }
        }

        /// <summary>
        ///   Gets whether it's possible to import shapes to the current user shape library.
        /// </summary>
        public bool CanImportShapes
        {
            get { return taskPaneContainerUI.CanImportShapes; }
        }

        /// <summary>
        ///   Gets whether it's possible to add a user shape library.
        /// </summary>
        public bool CanAddUser
        {
            get { return taskPaneContainerUI.CanAddUser; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///   Adds a new item to the online shape library list, if possible.
        /// </summary>
        public void AddOnlineShapeLibrary()
        {
            taskPaneContainerUI.AddOnlineShapeLibrary();
        }

        /// <summary>
        ///   Adds a new shape to the current user shape library, if possible.
        /// </summary>
        public void AddShape()
        {
            // A shape can only be added from a selection on a slide; otherwise the user is told to
            // select a shape.
            if (AddInUtils.IsSelectionOnSlide())
            {
                taskPaneContainerUI.AddShape();
            }
            else
            {
                Dialogs.ShowInfoMessageBox(this, AppBase.SelectShape);
            }
        }

        /// <summary>
        ///   Imports shapes to the current user library, if possible.
        /// </summary>
        public void ImportShapes()
        {
            taskPaneContainerUI.ImportShapes();
        }

        /// <summary>
        ///   Adds a user shape library, if possible.
        /// </summary>
        public void AddUser()
        {
            taskPaneContainerUI.AddUser();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        ///   Overridden.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // WM_MOUSEACTIVATE is answered here and never passed to the base procedure. A result
            // of 1 tells Windows to activate the window, and the Activated event lets the host
            // react to a click into the pane.
            const int WM_MOUSEACTIVATE = 0x0021;

            if (m.Msg == WM_MOUSEACTIVATE)
            {
                m.Result = new IntPtr(1);
                // Raised after the result is set, so handlers run while the message is being
                // answered.
                OnActivated();
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        ///   Raises the <see cref="Activated" /> event.
        /// </summary>
        protected void OnActivated()
        {
            if (Activated != null)
            {
                Activated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///   Raises the <see cref="CanAddShapeChanged" /> event.
        /// </summary>
        protected void OnCanAddShape()
        {
            if (CanAddShapeChanged != null)
            {
                CanAddShapeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///   Raises the <see cref="CanImportShapesChanged" /> event.
        /// </summary>
        protected void OnCanImportShapesChanged()
        {
            if (CanImportShapesChanged != null)
            {
                CanImportShapesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///   Raises the <see cref="CanAddUserChanged" /> event.
        /// </summary>
        protected void OnCanAddUserChanged()
        {
            if (CanAddUserChanged != null)
            {
                CanAddUserChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///   Raises the <see cref="ShowExpiredTrialMessage" /> event.
        /// </summary>
        protected void OnShowExpiredTrialMessage()
        {
            if (ShowExpiredTrialMessage != null)
            {
                ShowExpiredTrialMessage(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///   Raises the <see cref="EditAccountClick" /> event.
        /// </summary>
        protected void OnEditAccountClick()
        {
            if (EditAccountClick != null)
            {
                EditAccountClick(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///   Determines the document active at the current mouse position and the corresponding zoom, if any.
        /// </summary>
        private void DetermineActiveDocumentWindow()
        {
            // The document window is found from the cursor's screen position, since during a drag
            // the pointer can be over any PowerPoint window, not only the active one.
            Point locationScreen = Cursor.Position;
            IntPtr docWindowPtr = NativeMethods.WindowFromPoint(new NativeMethods.POINT(locationScreen.X, locationScreen.Y));

            // The COM window is resolved only when the handle under the cursor changes, so
            // repeated drag events over the same window reuse the cached object and zoom.
            if (docWindowPtr != _activeDocumentWindowPtr)
            {
                if (_activeDocumentWindow != null)
                {
                    // The old COM reference is released before being replaced; both branches below
                    // overwrite the field, so nothing else releases it.
                    Marshal.ReleaseComObject(_activeDocumentWindow);
                }

                if (docWindowPtr != IntPtr.Zero && AddInUtils.IsDocumentWindow(docWindowPtr))
                {
                    _activeDocumentWindow = AddInUtils.GetActiveDocumentWindowThreadSafe(docWindowPtr);
                    // The handle is stored even when no COM window could be resolved, so the
                    // lookup is not retried until the cursor moves to another window.
                    _activeDocumentWindowPtr = docWindowPtr;
                    if (_activeDocumentWindow != null)
                    {
                        // The zoom is a percentage and is turned into a scale factor, e.g. 150
                        // becomes 1.5.
                        _zoomFactor = AddInUtils.GetActiveWindowZoom(_activeDocumentWindow) / 100f;
                    }
                    else
                    {
                        _zoomFactor = 1;
                    }
                }
                else
                {
                    // Any other window under the cursor leaves no drop target and resets the zoom
                    // to 1, meaning 100%.
                    _activeDocumentWindow = null;
                    _activeDocumentWindowPtr = IntPtr.Zero;
                    _zoomFactor = 1;
                }
            }
        }

        private void taskPaneContainerUI_EnablingAddOrUpdateShape(object sender, CancelEventArgs e)
        {
            // Adding or updating a shape is only enabled while the selection is on a slide.
            e.Cancel = !AddInUtils.IsSelectionOnSlide();
        }

        private void taskPaneContainerUI_ShapeDataRequested(object sender, ShapeDataRequestedEventArgs e)
        {
            string shapeDataFormat = string.Empty;
            bool shapeDataRequestFailed = false;

            ShapeRange selection = AddInUtils.GetSelectedShapeRange();
            if (selection != null)
            {
                try
                {
                    // The selection is copied so its data can be read back from the clipboard;
                    // this replaces the user's clipboard contents.
                    selection.Copy();
                    e.Data = ClipboardUtils.GetClipboardDataForShapeLibrary(out shapeDataFormat);
                    if (e.Data == null)
                    {
                        shapeDataRequestFailed = true;
                        Logger.Error(ErrorMessages.Clipboard_CouldNotRetrieveShapeData);
                    }
                }
                finally
                {
                    // Released in finally so the COM reference is freed even if copying or reading
                    // the clipboard throws.
                    Marshal.ReleaseComObject(selection);
                }
            }
            else
            {
                shapeDataRequestFailed = true;
                Logger.Error(ErrorMessages.Clipboard_CouldNotRetrieveSelection);
            }

            // The screenshot is only taken when shape data was retrieved, and the format is only
            // set then; otherwise it stays empty.
            if (e.Data != null)
            {
                e.DataFormat = shapeDataFormat;
                e.Screenshot = ClipboardUtils.GetScreenshotForShapeLibrary();

                if (e.Screenshot == null)
                {
                    Logger.Error(ErrorMessages.Clipboard_CouldNotRetrieveScreenshot);
                    shapeDataRequestFailed = true;
                }
            }

            // Any failure, whether selection, data or screenshot, ends in one error box.
            if (shapeDataRequestFailed)
            {
                Dialogs.ShowErrorMessageBox(Strings.GetShapeDataFailure, string.Empty);
            }
        }

        private void taskPaneContainerUI_ShapeDragStart(object sender, DragStartEventArgs e)
        {
            // The temporary zoom is a percentage, e.g. 100 gives a default scale of 1.0.
            e.DefaultZoom = AddInUtils.GetTempZoom() / 100f;
        }

        private void taskPaneContainerUI_ShapeDragging(object sender, DraggingEventArgs e)
        {
            // Only copy and move drags can drop; any other effect refuses the drop without looking
            // up a window.
            if (e.DragDropEffect == DragDropEffects.Copy ||
                e.DragDropEffect == DragDropEffects.Move)
            {
                DetermineActiveDocumentWindow();

                // A drop is possible only over a resolved PowerPoint document window; the zoom is
                // passed only in that case.
                e.CanDrop = (_activeDocumentWindow != null);
                if (e.CanDrop)
                {
                    e.Zoom = _zoomFactor;
                }
            }
            else
            {
                e.CanDrop = false;
            }
        }

        private void taskPaneContainerUI_ShapeDrop(object sender, ShapeDropEventArgs e)
        {
            bool shapeInserted = false;

            // The window cached by the last drag event is the drop target; with none, nothing is
            // inserted.
            if (_activeDocumentWindow != null)
            {
                if (e.ShapeData != null)
                {
                    // The target window is activated first so the pasted shape lands in that
                    // document.
                    AddInUtils.ActivateDocumentWindow(_activeDocumentWindow);

                    bool dropPositionKnown = false;
                    PointF slidePosition = PointF.Empty;
                    try
                    {
                        slidePosition = AddInUtils.ScreenToSlidePosition(_activeDocumentWindow, e.DropPosition);
                        dropPositionKnown = true;
                    }
                    catch (COMException ex)
                    {
                        Logger.Error(ErrorMessages.DragDrop_CouldNotDetermineDropPosition, ex);
                    }

                    if (dropPositionKnown)
                    {
                        AddInUtils.PasteShapeAt(e.ShapeData, e.ShapeDataFormat, _activeDocumentWindow, slidePosition, PasteAnchor.Center, this);
                    }
                    else
                    {
                        AddInUtils.PasteShape(e.ShapeData, e.ShapeDataFormat, this);
                    }

                    shapeInserted = true;
                }

                // The cached window is released and cleared after every drop, and the handle is
                // reset below, so the next drag resolves the window again.
                Marshal.ReleaseComObject(_activeDocumentWindow);
                _activeDocumentWindow = null;
            }

            _activeDocumentWindowPtr = IntPtr.Zero;

            // The shape is inserted even with an expired trial; the message is shown afterwards,
            // and only when something was inserted.
            if (shapeInserted && LicenseState == AppLicenseState.TrialExpired)
            {
                OnShowExpiredTrialMessage();
            }
        }

        private void taskPaneContainerUI_ShapeDoubleClick(object sender, ItemEventArgs<IShape> e)
        {
            // A double-click pastes the shape's stored data without a drop position.
            Stream shapeData = e.Item.GetProperty<Stream>(ShapeProperty.Data).Execute();
            AddInUtils.PasteShape(shapeData, e.Item.DataFormat, this);

            // As with a drop, the paste is not blocked by an expired trial; only the message
            // follows.
            if (LicenseState == AppLicenseState.TrialExpired)
            {
                OnShowExpiredTrialMessage();
            }
        }

        private void taskPaneContainerUI_OrderLinkClick(object sender, EventArgs e)
        {
            Utils.Execute(Consts.BuyLicenseUrl);
        }

        private void taskPaneContainerUI_CanAddShapeChanged(object sender, EventArgs e)
        {
            // The pane control's events are forwarded so the host can update its commands from
            // this container alone.
            OnCanAddShape();
        }

        private void taskPaneContainerUI_CanImportShapesChanged(object sender, EventArgs e)
        {
            OnCanImportShapesChanged();
        }

        private void taskPaneContainerUI_CanAddUserChanged(object sender, EventArgs e)
        {
            OnCanAddUserChanged();
        }

        private void taskPaneContainerUI_ShowExpiredTrialMessage(object sender, EventArgs e)
        {
            OnShowExpiredTrialMessage();
        }

        private void taskPaneContainerUI_EditAccountClick(object sender, EventArgs e)
        {
            OnEditAccountClick();
        }

        #endregion
    }
}
