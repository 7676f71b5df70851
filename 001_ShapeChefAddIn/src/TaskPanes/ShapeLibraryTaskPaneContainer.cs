/*
 * Hosts the shape library pane inside a COM-visible WinForms user control and connects it to
 * PowerPoint. The inner taskPane raises requests, such as copying the selected shapes, dragging,
 * dropping and double-clicking. The handlers here answer them through PptUtils and the clipboard,
 * and the container re-raises the pane's capability-changed events for outside listeners. During a
 * drag, UpdateMouseover keeps documentWindow, its handle and its zoom matched to the window under
 * the cursor; OnShapeDrop then pastes into that window and releases it. DPI is read when the
 * handle is created and can be changed later through SetDpi, and both paths go through Scale.
 */
using Microsoft.Office.Interop.PowerPoint;
using Lantevex.QuataTor.AddIn.Ppt;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Native;
using Lantevex.QuataTor.Core.Account;
using Lantevex.QuataTor.Core.Licensing.TrialNoteShape;
using Lantevex.QuataTor.Core.Settings;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.DragDrop;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;

namespace Lantevex.QuataTor.AddIn.TaskPanes
{
    /// <summary>
    /// Exposes the control to COM under this ProgId, so a COM host can create it by that name
    /// rather than by .NET type.
    /// </summary>
    [ProgId("ShapeChef.ShapeLibraryTaskPane"), ComVisible(true)]
    public class ShapeLibraryTaskPaneContainer : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Handle of the window last resolved under the cursor while dragging. UpdateMouseover
        /// compares against it so it only looks up the document window again when the cursor moves
        /// to a different window. OnShapeDrop sets it back to zero after every drop.
        /// </summary>
        private IntPtr shapeInfoControlHandle = IntPtr.Zero;
        /// <summary>
        /// COM reference to the document window under the cursor, owned by this control. It is
        /// released when the cursor moves to another window and again after a drop, and it is null
        /// when the cursor is not over an Office document window.
        /// </summary>
        private DocumentWindow documentWindow = null;
        /// <summary>
        /// Zoom of documentWindow as a fraction, not a percent: a window at 75% is stored as 0.75.
        /// It falls back to 1 when no window is resolved.
        /// </summary>
        private float documentWindowZoom = 1;

        /// <summary>
        /// Lazily loaded by LoadTrialNoteShape on the first paste that needs it, then reused for
        /// later pastes and disposed in Dispose.
        /// </summary>
        private Stream trialNoteShapeData = null;
        private string trialNoteShapeDataFormat = string.Empty;

        /// <summary>
        /// Only read when pasting, to decide whether the proofing language is overwritten. When it
        /// is null, that option is treated as false.
        /// </summary>
        private SettingsManager settings = null;

        /// <summary>
        /// Stays Empty until OnHandleCreated measures it. While it is Empty, SetDpi does nothing.
        /// </summary>
        private SizeF screenDpi = SizeF.Empty;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the task pane is activated.
        /// </summary>
        public event EventHandler Activated = null;

        /// <summary>
        /// Occurs when whether a shape can be added is changed.
        /// </summary>
        public event EventHandler CanAddShapeChanged = null;

        /// <summary>
        /// Occurs when whether shapes can be downloaded is changed.
        /// </summary>
        public event EventHandler CanDownloadShapesChanged = null;

        /// <summary>
        /// Occurs when whether shapes can be imported is changed.
        /// </summary>
        public event EventHandler CanImportShapesChanged = null;

        /// <summary>
        /// Occurs when whether a user can be added is changed.
        /// </summary>
        public event EventHandler CanAddUserChanged = null;

        /// <summary>
        /// Occurs when the full version is required to use the shape libraries.
        /// </summary>
        public event EventHandler ShowFullVersionRequiredMessage = null;

        /// <summary>
        /// Occurs when the Edit Account button is clicked.
        /// </summary>
        public event EventHandler EditAccountClick = null;

        /// <summary>
        /// Occurs when the download panels expand/collapse state is changed.
        /// </summary>
        public event EventHandler DownloadPanelsExpandedChanged = null;

        /// <summary>
        /// Occurs before the specified shape range is copied.
        /// </summary>
        public event EventHandler<ItemEventArgs<ShapeRange>> ShapesCopying = null;

        /// <summary>
        /// Occurs after the shape range is copied.
        /// </summary>
        public event EventHandler ShapesCopied = null;

        /// <summary>
        /// Occurs before the specified shape is copied.
        /// </summary>
        public event EventHandler<ItemEventArgs<Shape>> ShapeCopying = null;

        /// <summary>
        /// Occurs after the single shape is copied.
        /// </summary>
        public event EventHandler ShapeCopied = null;

        /// <summary>
        /// Occurs when the new shape is pasted.
        /// </summary>
        public event EventHandler ShapePasted = null;

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Gets or sets the local shape libraries.
        /// </summary>
        public ILocalShapeLibraryCollection LocalShapeLibraries
        {
            // Like most properties below, this forwards straight to the inner taskPane, so the
            // value lives there and the container holds no copy.
            get { return taskPane.LocalShapeLibraries; }
            set { taskPane.LocalShapeLibraries = value; }
        }

        /// <summary>
        /// Gets or sets the online shape libraries.
        /// </summary>
        public IOnlineShapeLibraryCollection OnlineShapeLibraries
        {
            get { return taskPane.OnlineShapeLibraries; }
            set { taskPane.OnlineShapeLibraries = value; }
        }

        /// <summary>
        /// Gets or sets the download shape libraries to append to the Download panel.
        /// </summary>
        public IOnlineShapeLibraryCollection DownloadShapeLibraries
        {
            get { return taskPane.DownloadShapeLibraries; }
            set { taskPane.DownloadShapeLibraries = value; }
        }

        /// <summary>
        /// Gets or sets whether the Office version is Office 2021 Visual Refresh.
        /// </summary>
        public bool IsOffice2021VisualRefresh
        {
            get { return taskPane.IsOffice2021VisualRefresh; }
            set { taskPane.IsOffice2021VisualRefresh = value; }
        }

        /// <summary>
        /// Gets or sets whether the Task Pane is floating.
        /// </summary>
        public bool IsFloating
        {
            get { return taskPane.IsFloating; }
            set { taskPane.IsFloating = value; }
        }

        /// <summary>
        /// Gets or sets the account manager.
        /// </summary>
        public IAccountManager AccountManager
        {
            get { return taskPane.AccountManager; }
            set { taskPane.AccountManager = value; }
        }

        /// <summary>
        /// Gets or sets the settings manager.
        /// </summary>
        public SettingsManager SettingsManager
        {
            // Unlike the neighbouring properties, this value is stored in the container itself,
            // because only the paste paths here use it.
            get { return settings; }
            set { settings = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the task pane is activated.
        /// </summary>
        public bool IsActivated
        {
            get { return taskPane.IsActivated; }
            set { taskPane.IsActivated = value; }
        }

        /// <summary>
        /// Gets a value indicating whether a shape can be added.
        /// </summary>
        public bool CanAddShape
        {
            // Read-only here. Changes to it are announced through CanAddShapeChanged, which the
            // container relays from the inner pane.
            get { return taskPane.CanAddShape; }
        }

        /// <summary>
        /// Gets a value indicating whether shapes can be downloaded.
        /// </summary>
        public bool CanDownloadShapes
        {
            get { return taskPane.CanDownloadShapes; }
        }

        /// <summary>
        /// Gets a value indicating whether shapes can be imported.
        /// </summary>
        public bool CanImportShapes
        {
            get { return taskPane.CanImportShapes; }
        }

        /// <summary>
        /// Gets a value indicating whether a user can be added.
        /// </summary>
        public bool CanAddUser
        {
            get { return taskPane.CanAddUser; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether download panels are expanded.
        /// </summary>
        public bool DownloadPanelsExpanded
        {
            get { return taskPane.DownloadPanelsExpanded; }
            set { taskPane.DownloadPanelsExpanded = value; }
        }

        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public string ClientId
        {
            get { return taskPane.ClientId; }
            set { taskPane.ClientId = value; }
        }

        /// <summary>
        /// Gets the display scale factors for the width and height of the shape item image.
        /// </summary>
        public SizeF ScaleFactor
        {
            get { return taskPane.ScaleFactor; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ShapeLibraryTaskPaneContainer class.
        /// </summary>
        public ShapeLibraryTaskPaneContainer()
        {
            // The hash code is logged so this creation can be matched with the disposing entry
            // written by Dispose for the same instance.
            try
            {
                Logger.Verbose(Strings.ShapeLibraryTaskPaneCreated, GetHashCode());
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.ShapeLibraryTaskPaneInitializeFailure, ex);

                // Rethrows after logging so the host still sees the construction failure instead
                // of getting a half-built control.
                throw;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new online shape library.
        /// </summary>
        public void AddOnlineShapeLibrary()
        {
            taskPane.AddOnlineShapeLibrary();
        }

        /// <summary>
        /// Adds a shape in the selected shape library.
        /// </summary>
        public void AddShape()
        {
            bool canAddShape;

            // A failure while checking the PowerPoint selection is treated the same as having no
            // selection, so the user gets the selection-required message instead of an exception.
            try
            {
                canAddShape = PptUtils.HasSelectedShapes();
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.ValidateOKButtonFailure, ex);
                canAddShape = false;
            }

            if (canAddShape)
            {
                taskPane.AddShape();
            }
            else
            {
                Dialogs.ShowInfoMessageBox(this, Strings.ShapeSelectionRequired);
            }
        }

        /// <summary>
        /// Downloads the selected library or the all libraries.
        /// </summary>
        public void DownloadShapes()
        {
            taskPane.DownloadShapes();
        }

        /// <summary>
        /// Imports shapes from the selected files.
        /// </summary>
        public void ImportShapes()
        {
            // Creating a WinForms Control installs the WinForms synchronization context on this
            // thread if none is set yet, so the context captured below is not null.
            new Control().Dispose();

            SynchronizationContext currentContext = SynchronizationContext.Current;

            // The two factories build readers for a single file and for several files. Each reader
            // receives the captured UI context, so its work can be posted back to this thread.
            taskPane.ImportShapes(
                (filePath => new PowerPointShapeReader(filePath, currentContext)),
                (filePaths => new MultiFileImportReader(filePaths, currentContext)));
        }

        /// <summary>
        /// Adds a user in the selected online shape library.
        /// </summary>
        public void AddUser()
        {
            taskPane.AddUser();
        }

        /// <summary>
        /// Apply DPI settings.
        /// </summary>
        /// <param name="dpiX">The DPI setting in the horizontal direction.</param>
        /// <param name="dpiY">The DPI setting in the vertical direction.</param>
        public void SetDpi(float dpiX, float dpiY)
        {
            // Rescales by the ratio of the new DPI to the last known DPI. For example, going from
            // 96 to 144 gives a factor of 1.5 on both axes, and the font factor uses the width
            // ratio. The new DPI is stored before scaling so the next call compares against it.
            if (this.screenDpi != SizeF.Empty)
            {
                SizeF dpiScaleFactor = new SizeF(dpiX / this.screenDpi.Width, dpiY / this.screenDpi.Height);
                float fontSizeScaleFactor = dpiScaleFactor.Width;

                this.screenDpi = new SizeF(dpiX, dpiY);

                this.Scale(dpiScaleFactor, fontSizeScaleFactor);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes any data associated with the control that still needs to be initialized.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Base handling runs first because CreateGraphics and Handle below need the window
            // handle to exist.
            base.OnHandleCreated(e);

            try
            {
                // The Graphics DPI is the baseline. If reading it fails, only a warning is logged
                // and screenDpi keeps its previous value.
                using (Graphics g = this.CreateGraphics())
                {
                    this.screenDpi = new SizeF(g.DpiX, g.DpiY);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(Strings.GetScreenDpiFailure, ex);
            }

            // On Windows 10 or later the per-window DPI can differ from the Graphics DPI. For
            // example, a Graphics DPI of 96 and a window DPI of 120 give a factor of 1.25. Scale
            // is called only when either axis differs from 1, and the window DPI becomes the new
            // baseline for SetDpi.
            if (Environment.OSVersion.Version.Major >= 10)
            {
                // Windows 10 or later
                SizeF term = Utils.GetWindowDpi(Handle);
                SizeF dpiScaleFactor = new SizeF(term.Width / screenDpi.Width, term.Height / screenDpi.Height);
                this.screenDpi = term;

                if (dpiScaleFactor.Width != 1 || dpiScaleFactor.Height != 1)
                {
                    this.Scale(dpiScaleFactor, dpiScaleFactor.Width);
                }
            }
        }

        /// <summary>
        /// Intercepts mouse activation so that clicking into the pane raises Activated; every other
        /// message goes to the default handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_MOUSEACTIVATE = 0x21;

            switch (m.Msg)
            {
                case WM_MOUSEACTIVATE:
                    {
                        // A result of 1 is MA_ACTIVATE, which tells Windows to activate the window
                        // and keep the click. The message is not passed to the base handler.
                        m.Result = new IntPtr(1);
                        OnActivated();
                        break;
                    }
                default:
                    {
                        base.WndProc(ref m);
                        break;
                    }
            }
        }

        /// <summary>
        /// Calls that change only the size are ignored, so the host cannot resize the control that
        /// way. Any call that also specifies location or other bounds goes through unchanged.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (specified != BoundsSpecified.Size)
            {
                base.SetBoundsCore(x, y, width, height, specified);
            }
        }

        /// <summary>
        /// The font factor is multiplied into the pane's existing value, so repeated DPI changes
        /// add up: 1.5 followed by 0.5 leaves 0.75 of the original. Child controls are scaled with
        /// layout suspended so that layout runs once, at the end.
        /// </summary>
        protected void Scale(SizeF factor, float fontSizeScaleFactor)
        {
            taskPane.FontSizeScaleFactor *= fontSizeScaleFactor;

            SuspendLayout();

            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].Scale(factor);
            }

            ResumeLayout();
        }

        /// <summary>
        /// Every On... raiser below follows the same pattern: it checks for subscribers before
        /// invoking, so raising an event with no handlers does nothing.
        /// </summary>
        protected void OnActivated()
        {
            if (Activated != null)
            {
                Activated(this, EventArgs.Empty);
            }
        }

        protected void OnCanAddShape()
        {
            if (CanAddShapeChanged != null)
            {
                CanAddShapeChanged(this, EventArgs.Empty);
            }
        }

        protected void OnCanImportShapesChanged()
        {
            if (CanImportShapesChanged != null)
            {
                CanImportShapesChanged(this, EventArgs.Empty);
            }
        }

        protected void OnCanDownloadShapesChanged()
        {
            if (CanDownloadShapesChanged != null)
            {
                CanDownloadShapesChanged(this, EventArgs.Empty);
            }
        }

        protected void OnCanAddUserChanged()
        {
            if (CanAddUserChanged != null)
            {
                CanAddUserChanged(this, EventArgs.Empty);
            }
        }

        protected void OnShowFullVersionRequiredMessage()
        {
            if (ShowFullVersionRequiredMessage != null)
            {
                ShowFullVersionRequiredMessage(this, EventArgs.Empty);
            }
        }

        protected void OnEditAccountClick()
        {
            if (EditAccountClick != null)
            {
                EditAccountClick(this, EventArgs.Empty);
            }
        }

        protected void OnDownloadPanelsExpandedChanged()
        {
            if (DownloadPanelsExpandedChanged != null)
            {
                DownloadPanelsExpandedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The shape range goes to listeners before the copy, so they can act on the exact shapes
        /// about to be placed on the clipboard.
        /// </summary>
        protected void OnShapesCopying(ShapeRange shapeRange)
        {
            if (ShapesCopying != null)
            {
                ShapesCopying(this, new ItemEventArgs<ShapeRange>(shapeRange));
            }
        }

        protected void OnShapesCopied()
        {
            if (ShapesCopied != null)
            {
                ShapesCopied(this, EventArgs.Empty);
            }
        }

        protected void OnShapeCopying(Shape shape)
        {
            if (ShapeCopying != null)
            {
                ShapeCopying(this, new ItemEventArgs<Shape>(shape));
            }
        }

        protected void OnShapeCopied()
        {
            if (ShapeCopied != null)
            {
                ShapeCopied(this, EventArgs.Empty);
            }
        }

        protected void OnShapePasted()
        {
            if (ShapePasted != null)
            {
                ShapePasted(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called on every drag step. The window under the cursor is looked up again only when its
        /// handle differs from the cached one. The old document window is released before it is
        /// replaced, and a non-Office window or no window resets the handle to zero and the zoom to
        /// 1.
        /// </summary>
        private void UpdateMouseover()
        {
            Point cursorPosition = Cursor.Position;
            IntPtr handle = NativeMethods.WindowFromPoint(new NativeMethods.POINT(cursorPosition.X, cursorPosition.Y));

            if (handle != shapeInfoControlHandle)
            {
                if (documentWindow != null)
                {
                    ComObjects.Release(documentWindow);
                }

                if (handle != IntPtr.Zero && PptUtils.IsOfficeWindowClass(handle))
                {
                    documentWindow = PptUtils.GetWindowFromHandle(handle);
                    shapeInfoControlHandle = handle;

                    if (documentWindow != null)
                    {
                        // PptUtils returns the zoom as a percent, so dividing by 100 turns 100
                        // into 1.0 and 150 into 1.5.
                        documentWindowZoom = PptUtils.GetWindowZoomLevel(documentWindow) / 100f;
                    }
                    else
                    {
                        documentWindowZoom = 1;
                    }
                }
                else
                {
                    documentWindow = null;
                    shapeInfoControlHandle = IntPtr.Zero;
                    documentWindowZoom = 1;
                }
            }
        }

        /// <summary>
        /// Loads the trial note shape once. A failure is logged and leaves the field null, so the
        /// next call tries again and the paste callers skip pasting while it is null.
        /// </summary>
        private void LoadTrialNoteShape()
        {
            if (trialNoteShapeData == null)
            {
                try
                {
                    trialNoteShapeData = TrialNoteShapeFactory.GetTrialNoteShapeData(out trialNoteShapeDataFormat);
                }
                catch (Exception ex)
                {
                    Logger.Error(Strings.GetTrialShapeDataFailure, ex);
                }
            }
        }

        /// <summary>
        /// Collects one item for each selected shape, each with its own clipboard data, position,
        /// name and screenshot. If any shape fails, every stream and screenshot already collected
        /// is disposed, the list is cleared and one error box is shown, so the caller gets either
        /// all the items or none.
        /// </summary>
        private void OnShapesDataRequested(object sender, ShapesDataRequestedEventArgs e)
        {
            bool failure = false;

            ShapeRange shapeRange = PptUtils.GetSelectedShapes();

            if (shapeRange != null)
            {
                try
                {
                    // Holding Ctrl while the request is made means the shape positions are not
                    // recorded.
                    bool keepAspectRatio = ((Control.ModifierKeys & Keys.Control) == Keys.Control);

                    // COM shape ranges are indexed from 1, so the loop runs from 1 to Count
                    // inclusive, and Count is read once.
                    for (int i = 1, to = shapeRange.Count; i <= to; i++)
                    {
                        Shape shape = shapeRange[i];

                        if (shape != null)
                        {
                            ShapeDataRequestedEventArgs args = new ShapeDataRequestedEventArgs();
                            string dataFormat = string.Empty;

                            try
                            {
                                // The copying and copied events bracket each shape's copy, and the
                                // finally makes sure the copied event is raised even when Copy
                                // throws.
                                OnShapeCopying(shape);
                                try
                                {
                                    shape.Copy();
                                }
                                finally
                                {
                                    OnShapeCopied();
                                }

                                // Pending window messages are processed before the clipboard is
                                // read back, after the shape has been copied to it.
                                System.Windows.Forms.Application.DoEvents();

                                // A missing clipboard payload stops the whole loop and sets
                                // failure, which triggers the cleanup further down.
                                args.Data = ClipboardHelper.GetShapeData(out dataFormat);
                                if (args.Data == null)
                                {
                                    Logger.Error(Strings.GetShapeDataFailureInClipboard);
                                    failure = true;
                                    break;
                                }

                                if (!keepAspectRatio)
                                {
                                    try
                                    {
                                        // Failing to read the position or name only logs an error.
                                        // The item is still added without that value.
                                        args.Position = new PointF(shape.Left, shape.Top);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Error(Strings.GetShapeDataPositionFailure, ex);
                                    }
                                }

                                try
                                {
                                    args.Name = shape.Name;
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(Strings.GetShapeDataNameFailure, ex);
                                }
                            }
                            finally
                            {
                                // The COM reference for each shape is released in finally, whether
                                // or not copying succeeded.
                                ComObjects.Release(shape);
                            }

                            args.DataFormat = dataFormat;

                            // The screenshot is read from the clipboard after the shape is copied.
                            // If it is missing, this shape's data stream has not been added to
                            // e.Items yet, so the cleanup loop does not dispose it.
                            args.Screenshot = ClipboardHelper.GetScreenshot();
                            if (args.Screenshot == null)
                            {
                                Logger.Error(Strings.GetShapeScreenshotFailureInClipboard);
                                failure = true;
                                break;
                            }

                            e.Items.Add(args);
                        }
                    }
                }
                finally
                {
                    ComObjects.Release(shapeRange);
                }
            }
            else
            {
                failure = true;
                Logger.Error(Strings.GetShapeDataFailureNoShape);
            }

            // Runs for every kind of failure: no selection, missing clipboard data or a missing
            // screenshot.
            if (failure)
            {
                foreach (ShapeDataRequestedEventArgs item in e.Items)
                {
                    if (item.Data != null)
                    {
                        item.Data.Dispose();
                        item.Data = null;
                    }

                    if (item.Screenshot != null)
                    {
                        item.Screenshot.Dispose();
                        item.Screenshot = null;
                    }
                }

                e.Items.Clear();

                Dialogs.ShowErrorMessageBox(Strings.GetShapeDataFailure, string.Empty);
            }
        }

        /// <summary>
        /// Pastes the dropped shape into the document window resolved during the drag. When the
        /// shape is not available, the trial note shape is pasted instead. Whatever happens, the
        /// cached window is released and the handle is reset, so the next drag resolves it again.
        /// </summary>
        private void OnShapeDrop(object sender, ShapeDropEventArgs e)
        {
            try
            {
                if (documentWindow != null)
                {
                    // Goes ahead either for an unavailable shape, which will be replaced by the
                    // trial note, or for an available shape that actually has data.
                    if (!e.IsAvailable || e.Shape.Data != null)
                    {
                        PptUtils.ActivateSecondPane(documentWindow);

                        bool isPositioned = false;
                        PointF dropPosition = PointF.Empty;

                        // When the screen point cannot be converted to slide coordinates, the
                        // paste still happens, but it goes to the active window without a
                        // position.
                        try
                        {
                            dropPosition = PptUtils.ConvertScreenToSlidePoint(documentWindow, e.DropPosition);
                            isPositioned = true;
                        }
                        catch (COMException ex)
                        {
                            Logger.Error(Strings.GetDropPositionFailure, ex);
                        }

                        Stream shapeData;
                        string shapeDataFormat;
                        string editShapeName;
                        if (e.IsAvailable)
                        {
                            shapeData = e.Shape.Data;
                            shapeDataFormat = e.Shape.DataFormat;
                            editShapeName = e.Shape.EditShapeName;
                        }
                        else
                        {
                            LoadTrialNoteShape();

                            shapeData = trialNoteShapeData;
                            shapeDataFormat = trialNoteShapeDataFormat;
                            editShapeName = string.Empty;
                        }

                        if (shapeData != null)
                        {
                            bool pasted = false;
                            // A null settings manager means the proofing language is not
                            // overwritten.
                            bool overwriteProofingLanguage = (settings != null ? settings.OverwriteProofingLanguage : false);

                            if (isPositioned)
                            {
                                // The shape is centered on the drop point in the window it was
                                // dropped on.
                                pasted = PptUtils.PasteShapeIntoWindow(shapeData, shapeDataFormat, documentWindow, dropPosition, PasteMode.Center,
                                    false, overwriteProofingLanguage, editShapeName, this);
                            }
                            else
                            {
                                pasted = PptUtils.PasteShapeIntoActiveWindow(shapeData, shapeDataFormat, overwriteProofingLanguage, editShapeName, this);
                            }

                            if (pasted)
                            {
                                OnShapePasted();
                            }
                        }
                    }

                    // The window is released here only on the branch where one was resolved; on
                    // the other branch it is already null.
                    ComObjects.Release(documentWindow);
                    documentWindow = null;
                }
                else
                {
                    Logger.Verbose(Strings.DropPositionOutsidePresentationWindow);
                }

                shapeInfoControlHandle = IntPtr.Zero;
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.ShapeDropFailure, ex);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Cancels, and so disables, adding or updating a shape when nothing is selected in
        /// PowerPoint or when the selection check throws.
        /// </summary>
        private void taskPane_EnablingAddOrUpdateShape(object sender, CancelEventArgs e)
        {
            try
            {
                e.Cancel = !PptUtils.HasSelectedShapes();
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.ValidateOKButtonFailure, ex);
                e.Cancel = true;
            }
        }

        private void taskPane_ShowingAddShapes(object sender, CancelEventArgs e)
        {
            // The add-shapes option is shown only when Shift is held and more than one shape is
            // selected; otherwise the event is cancelled.
            e.Cancel = (Control.ModifierKeys & Keys.Shift) != Keys.Shift || !PptUtils.HasMultipleSelectedShapes();
        }

        private void taskPane_EnablingAddShapeToSlide(object sender, CancelEventArgs e)
        {
            e.Cancel = !PptUtils.IsWindowEditable();
        }

        /// <summary>
        /// Copies the whole selection as one item, unlike OnShapesDataRequested, which copies shape
        /// by shape. The position is skipped when Ctrl is held, and a name is set only for a single
        /// shape.
        /// </summary>
        private void taskPane_ShapeDataRequested(object sender, ShapeDataRequestedEventArgs e)
        {
            string dataFormat = string.Empty;
            bool failure = false;

            ShapeRange shapeRange = PptUtils.GetSelectedShapes();
            if (shapeRange != null)
            {
                try
                {
                    // The copying and copied events bracket the range copy, and the finally raises
                    // the copied event even if Copy throws.
                    OnShapesCopying(shapeRange);
                    try
                    {
                        shapeRange.Copy();
                    }
                    finally
                    {
                        OnShapesCopied();
                    }

                    // Pending messages are processed before the clipboard is read back.
                    System.Windows.Forms.Application.DoEvents();

                    e.Data = ClipboardHelper.GetShapeData(out dataFormat);

                    if (e.Data == null)
                    {
                        failure = true;
                        Logger.Error(Strings.GetShapeDataFailureInClipboard);
                    }
                    else
                    {
                        if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
                        {
                            try
                            {
                                e.Position = new PointF(shapeRange.Left, shapeRange.Top);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(Strings.GetShapeDataPositionFailure, ex);
                            }
                        }

                        try
                        {
                            // A name is taken only when exactly one shape is selected. Reading it
                            // can throw, which is logged as the shape having no name.
                            if (shapeRange.Count == 1)
                            {
                                e.Name = shapeRange.Name;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Shape does not have the name.
                            Logger.Error(Strings.GetShapeDataNameFailure, ex);
                        }
                    }
                }
                finally
                {
                    ComObjects.Release(shapeRange);
                }
            }
            else
            {
                failure = true;
                Logger.Error(Strings.GetShapeDataFailureNoShapeInPresentaiton);
            }

            // The format and screenshot are filled in only when data was obtained. A missing
            // screenshot is reported as a failure.
            if (e.Data != null)
            {
                e.DataFormat = dataFormat;

                e.Screenshot = ClipboardHelper.GetScreenshot();
                if (e.Screenshot == null)
                {
                    Logger.Error(Strings.GetShapeScreenshotFailureInClipboard);
                    failure = true;
                }
            }

            // Every failure path ends in the same error box.
            if (failure)
            {
                Dialogs.ShowErrorMessageBox(Strings.GetShapeDataFailure, string.Empty);
            }
        }

        private void taskPane_ShapeDragStart(object sender, DragStartEventArgs e)
        {
            try
            {
                // The default zoom is given as a fraction, for example 0.5 for 50%. On failure the
                // drag keeps whatever default the event args already held.
                e.DefaultZoom = PptUtils.GetZoomLevel() / 100f;
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.GetZoomFailure, ex);
            }
        }

        private void taskPane_ShapeDragging(object sender, DraggingEventArgs e)
        {
            // Dropping is possible only for copy or move effects, and only while the cursor is
            // over a resolved document window. That window's zoom is then passed back so the drag
            // preview matches it.
            if ((e.DragDropEffect == DragDropEffects.Copy) || (e.DragDropEffect == DragDropEffects.Move))
            {
                try
                {
                    this.UpdateMouseover();

                    e.CanDrop = (documentWindow != null);
                    if (e.CanDrop)
                    {
                        e.Zoom = documentWindowZoom;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(Strings.GetDocumentWindowFailure, ex);
                }
            }
            else
            {
                e.CanDrop = false;
            }
        }

        /// <summary>
        /// Pastes the shape without a drag. When the shape is not available, the trial note shape
        /// is used, just as on drop.
        /// </summary>
        private void taskPane_ShapeDoubleClick(object sender, ShapeDoubleClickEventArgs e)
        {
            try
            {
                Stream shapeData;
                string shapeDataFormat;
                string editShapeName;

                if (e.IsAvailable)
                {
                    shapeData = e.Shape.Data;
                    shapeDataFormat = e.Shape.DataFormat;
                    editShapeName = e.Shape.EditShapeName;
                }
                else
                {
                    LoadTrialNoteShape();

                    shapeData = trialNoteShapeData;
                    shapeDataFormat = trialNoteShapeDataFormat;
                    editShapeName = string.Empty;
                }

                if (shapeData != null)
                {
                    bool pasted = false;
                    bool overwriteProofingLanguage = (settings != null ? settings.OverwriteProofingLanguage : false);

                    // A stored position puts the shape's top-left corner back at the point it was
                    // captured from. Without one, the shape goes into the active window.
                    if (e.Shape.Position.HasValue)
                    {
                        pasted = PptUtils.PasteShapeAtPoint(shapeData, shapeDataFormat, e.Shape.Position.Value, PasteMode.TopLeft, true, overwriteProofingLanguage, editShapeName, this);
                    }
                    else
                    {
                        pasted = PptUtils.PasteShapeIntoActiveWindow(shapeData, shapeDataFormat, overwriteProofingLanguage, editShapeName, this);
                    }

                    if (pasted)
                    {
                        OnShapePasted();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.ShapeDropFailure, ex);
            }
        }

        private void taskPane_OrderLinkClick(object sender, EventArgs e)
        {
            // Passes the license purchase address from Consts to Utils.Execute.
            Utils.Execute(Consts.BuyLicenseUrl);
        }

        /// <summary>
        /// These handlers relay the inner pane's capability and state events, so listeners on the
        /// container receive them with the container as sender.
        /// </summary>
        private void taskPane_CanAddShapeChanged(object sender, EventArgs e)
        {
            OnCanAddShape();
        }

        private void taskPane_CanDownloadShapesChanged(object sender, EventArgs e)
        {
            OnCanDownloadShapesChanged();
        }

        private void taskPane_CanImportShapesChanged(object sender, EventArgs e)
        {
            OnCanImportShapesChanged();
        }

        private void taskPane_CanAddUserChanged(object sender, EventArgs e)
        {
            OnCanAddUserChanged();
        }

        private void taskPane_ShowFullVersionRequiredMessage(object sender, EventArgs e)
        {
            OnShowFullVersionRequiredMessage();
        }

        private void taskPane_EditAccountClick(object sender, EventArgs e)
        {
            OnEditAccountClick();
        }

        private void taskPane_DownloadPanelsExpandedChanged(object sender, EventArgs e)
        {
            OnDownloadPanelsExpandedChanged();
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases the unmanaged and optionally the managed resources used by the ShapeLibraryTaskPaneContainer object.
        /// </summary>
        /// <param name="disposing">Whether to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing is true, which includes the trial note
            // stream that LoadTrialNoteShape may have loaded.
            if (disposing)
            {
                Logger.Verbose(Strings.ShapeLibraryTaskPaneDisposing, this.GetHashCode());

                if (components != null)
                {
                    components.Dispose();
                }

                if (trialNoteShapeData != null)
                {
                    trialNoteShapeData.Dispose();
                }
            }

            // Always called last so the base control frees its own resources, whether or not
            // disposing is true.
            base.Dispose(disposing);
        }

        #endregion
        
        #region Component Designer generated code

        /// <summary>
        /// Designer-managed components container, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The inner library pane. Nearly all public properties forward to it, and
        /// InitializeComponent wires all of its events to the handlers above.
        /// </summary>
        private ShapeLibraryTaskPane taskPane;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.taskPane = new ShapeLibraryTaskPane();
            this.SuspendLayout();

            // 
            // taskPane
            // 
            this.taskPane.AccountManager = null;
            this.taskPane.BackColor = SystemColors.Control;
            this.taskPane.ClientId = null;
            this.taskPane.Dock = DockStyle.Fill;
            this.taskPane.DownloadPanelsExpanded = true;
            this.taskPane.DownloadShapeLibraries = null;
            this.taskPane.IsActivated = false;
            this.taskPane.LocalShapeLibraries = null;
            this.taskPane.Location = new Point(0, 0);
            this.taskPane.Name = "taskPane";
            this.taskPane.OnlineShapeLibraries = null;
            this.taskPane.Size = new Size(320, 600);
            this.taskPane.TabIndex = 0;
            this.taskPane.EnablingAddOrUpdateShape += new System.ComponentModel.CancelEventHandler(this.taskPane_EnablingAddOrUpdateShape);
            this.taskPane.ShowingAddShapes += new System.ComponentModel.CancelEventHandler(this.taskPane_ShowingAddShapes);
            this.taskPane.EnablingAddShapeToSlide += new System.ComponentModel.CancelEventHandler(this.taskPane_EnablingAddShapeToSlide);
            this.taskPane.ShapeDataRequested += new EventHandler<ShapeDataRequestedEventArgs>(this.taskPane_ShapeDataRequested);
            this.taskPane.ShapesDataRequested += new EventHandler<ShapesDataRequestedEventArgs>(this.OnShapesDataRequested);
            this.taskPane.ShapeDragStart += new EventHandler<DragStartEventArgs>(this.taskPane_ShapeDragStart);
            this.taskPane.ShapeDragging += new EventHandler<DraggingEventArgs>(this.taskPane_ShapeDragging);
            this.taskPane.ShapeDrop += new EventHandler<ShapeDropEventArgs>(this.OnShapeDrop);
            this.taskPane.ShapeDoubleClick += new EventHandler<ShapeDoubleClickEventArgs>(this.taskPane_ShapeDoubleClick);
            this.taskPane.OrderLinkClick += new EventHandler(this.taskPane_OrderLinkClick);
            this.taskPane.CanAddShapeChanged += new EventHandler(this.taskPane_CanAddShapeChanged);
            this.taskPane.CanDownloadShapesChanged += new EventHandler(this.taskPane_CanDownloadShapesChanged);
            this.taskPane.CanImportShapesChanged += new EventHandler(this.taskPane_CanImportShapesChanged);
            this.taskPane.CanAddUserChanged += new EventHandler(this.taskPane_CanAddUserChanged);
            this.taskPane.ShowFullVersionRequiredMessage += new EventHandler(this.taskPane_ShowFullVersionRequiredMessage);
            this.taskPane.EditAccountClick += new EventHandler(this.taskPane_EditAccountClick);
            this.taskPane.DownloadPanelsExpandedChanged += new EventHandler(this.taskPane_DownloadPanelsExpandedChanged);
            // 
            // ShapeLibraryTaskPaneContainer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.taskPane);
            this.Name = "ShapeLibraryTaskPaneContainer";
            this.Size = new Size(320, 600);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
