/*
 * A dialog for downloading shape categories: it lists online shape libraries on the left and shows
 * the selected category in a browser pane on the right. Setting SourceModel passes the collection
 * to the list at once only if it is null, already loading or already loaded. Otherwise the first
 * paint or Shown event calls LoadModel, which loads the collection, loads each library, checks
 * online libraries for updates and then gives the model to the list. The browser's add action
 * calls DownloadCategory, which needs TargetModel set, shows a progress overlay and pumps messages
 * until the request ends, then raises CategoryDownload. Closing the form aborts any running
 * download.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.Common.Archive;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.Resources;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser;

namespace Lantevex.QuataTor.UI.ShapeLibraryDownloadForm
{
  public class ShapeLibraryDownloadForm : AutoScalableForm
  {
    /// <summary>
    /// Running product of every scale factor passed to ScaleControl, starting at 1×1; for example,
    /// factors of 1.25 and then 1.2 leave a width of 1.5.
    /// </summary>
    private SizeF myCurrentScaleFactor = new SizeF(1, 1);

    private IOnlineShapeLibraryCollection mySourceModel;
    /// <summary>
    /// Set only while DownloadCategory is running and cleared in its finally block, so
    /// AbortDownload does nothing when no download is in progress.
    /// </summary>
    private IRequest<ICategory> myCurrentDownloadRequest;
    /// <summary>
    /// Backing delegate for the CategoryDownload event; it stays null while there are no
    /// subscribers, which OnCategoryDownload checks.
    /// </summary>
    private EventHandler<ItemEventArgs<ICategory>> myCategoryDownload;

    private IShapeLibrary myTargetModel;

    private IContainer components;
    private KryptonSplitContainer myBackground;
    private SearchTextBox2 mySearchBox;
    private ShapeLibraryListView myShapeLibraryList;
    private KryptonBorderEdge myBottomEdge;
    private KryptonBorderEdge myRightEdge;
    private KryptonBorderEdge myLeftEdge;
    private KryptonBorderEdge myTopEdge;
    private KryptonPanel myButtonPanel;
    private FlowLayoutPanel myButtonFlowPanel;
    private KryptonButton myCloseButton;
    private KryptonPanel myMainPanel;
    private CategoryWebBrowser myBrowser;
    private KryptonGroup myOverlayPanel;
    private FlowLayoutPanel myButtonGroup;
    private KryptonButton myShowButton;
    private KryptonButton myContinueBrowsingButton;
    private KryptonButton myAbortButton;
    private KryptonWrapLabel myOverlayLabel;
    private KryptonButton myRetryButton;
    private ScalingTableLayout myLibraryTable;
    private ScalingTableLayout myOverlayTable;

    public event EventHandler<ItemEventArgs<ICategory>> CategoryDownload
    {
      add { myCategoryDownload = (EventHandler<ItemEventArgs<ICategory>>)Delegate.Combine(myCategoryDownload, value); }
      remove { myCategoryDownload = (EventHandler<ItemEventArgs<ICategory>>)Delegate.Remove(myCategoryDownload, value); }
    }

    public ShapeLibraryDownloadForm()
    {
      InitializeComponent();
      InitializeStrings();

      ActiveControl = myMainPanel;

      // Selection changes are posted to the UI thread. They hide any download overlay before the
      // browser switches to the newly selected category.
      myShapeLibraryList.SelectionChanged += (sender, e) =>
      {
        ControlUtils.ExecuteThreadSafeAsync(this, () =>
        {
          Application.DoEvents();
          SetStatusBarVisible(false);
          myBrowser.SetCategory(e.Item);
        });
      };

      myBackground.PerformLayout();
    }

    public IOnlineShapeLibraryCollection SourceModel
    {
      get { return mySourceModel; }
      set
      {
        mySourceModel = value;

        // An unloaded collection is held back from the list; LoadModel starts loading it and
        // assigns it to the list only after every library has been processed.
        if (mySourceModel == null ||
            mySourceModel.IsLoading || mySourceModel.IsLoaded)
        {
          myShapeLibraryList.Model = mySourceModel;
        }
      }
    }

    public IShapeLibrary TargetModel
    {
      get { return myTargetModel; }
      set { myTargetModel = value; }
    }

    protected override void InitImageResources(float scaleFactor)
    {
      // The null check skips the swap when the button does not exist yet. The old image is
      // disposed only after the new one is assigned, so the button never holds a disposed image.
      if (myAbortButton != null)
      {
        Image oldImage = myAbortButton.Values.Image;

        myAbortButton.Values.Image = Resources.Resources.DuplicateCategoryFromShapeLibrary(scaleFactor);

        if (oldImage != null)
        {
          oldImage.Dispose();
        }
      }

      base.InitImageResources(scaleFactor);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // Runs on every paint, but the guard in LoadModel makes every call after the first do
      // nothing.
      LoadModel();

      // The constructor gives focus to the main panel; on paint, focus moves to the list. The
      // exact type comparison does not match subclasses of KryptonPanel.
      if (ActiveControl != null && ActiveControl.GetType() == typeof(KryptonPanel))
      {
        ActiveControl = myShapeLibraryList;
      }

      base.OnPaint(e);
    }

    // The form is covered by its panels; where it gets no paint message (Mono) the model is loaded when it is shown.
    protected override void OnShown(EventArgs e)
    {
      LoadModel();

      base.OnShown(e);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      myCurrentScaleFactor = new SizeF(myCurrentScaleFactor.Width * factor.Width, myCurrentScaleFactor.Height * factor.Height);

      // The left panel is fixed, so its width is scaled by hand before the base scaling runs; for
      // example, 257 × 1.5 = 385.5 rounds to 386.
      myBackground.SplitterDistance = (int)Math.Round(myBackground.SplitterDistance * factor.Width);

      base.ScaleControl(factor, specified);
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Ctrl+F jumps to the search box; returning true marks the key as handled so it goes no
      // further.
      if (keyData == (Keys.F | Keys.Control))
      {
        mySearchBox.Focus();
        return true;
      }
      else
      {
        return base.ProcessDialogKey(keyData);
      }
    }

    protected void OnCategoryDownload(ICategory category)
    {
      if (myCategoryDownload != null)
      {
        myCategoryDownload(this, new ItemEventArgs<ICategory>(category));
      }
    }

    private static IEnumerable<Control> GetControlRecursive(Control control)
    {
      IEnumerable<Control> controls = control.Controls.Cast<Control>();
      // Returns all deeper descendants first and the direct children last; the control passed in
      // is not included. The sequence is lazy and is evaluated only when enumerated.
      return controls.SelectMany(ctrl => GetControlRecursive(ctrl)).Concat(controls);
    }

    private void InitializeStrings()
    {
      Text = Strings.DownloadShapesDialogTitle;

      mySearchBox.DefaultText = Strings.DownloadShapesSearchBox;

      myAbortButton.Text = Strings.AbortButton;
      myShowButton.Text = Strings.DownloadShapesShowButton;
      myContinueBrowsingButton.Text = Strings.DownloadShapesContinueBrowsingButton;
      myRetryButton.Text = Strings.ContinueButton;
      myCloseButton.Text = Strings.CloseButton;
    }

    private void AbortDownload()
    {
      if (myCurrentDownloadRequest != null)
      {
        myCurrentDownloadRequest.Abort(true);
      }
    }

    private void SetStatusBarVisible(bool visible)
    {
      if (visible)
      {
        AlignStatusBar();
      }

      myOverlayPanel.Visible = visible;
    }

    private void SetStatusBarProgress(double progress)
    {
      // A progress report is never an error, so the text keeps the default colour.
      SetStatusBarText(string.Format(Strings.DownloadShapesStatus, progress), false);
    }

    private void LoadModel()
    {
      IOnlineShapeLibraryCollection sourceModel = SourceModel;
      // Loading starts only once; a collection that is already loading or loaded is left alone.
      if (sourceModel != null && !sourceModel.IsLoading && !sourceModel.IsLoaded)
      {
        // The callbacks can run off the UI thread, so every UI update goes through ControlUtils.
        // The completion callback then loads each library synchronously inside the callback.
        sourceModel.LoadAsync(
            progress => ControlUtils.ExecuteThreadSafeAsync(
                this,
                () => myShapeLibraryList.SetStatusBarText(string.Format(Strings.LoadShapeLibraryListStatus, progress), string.Empty, false)),
            () =>
            {
              try
              {
                ControlUtils.ExecuteThreadSafeAsync(this, () => myShapeLibraryList.SetStatusBarText(string.Empty, string.Empty, false));

                // An empty collection gets a default library entry named after the application, so
                // the list always has at least one entry.
                if (sourceModel.Count() == 0)
                {
                  sourceModel.AddShapeLibrary(
                      string.Format(Strings.DownloadShapeLibraryName, Consts.AppName),
                      Consts.QuataTorShapesFileName);
                }

                foreach (IShapeLibrary shapeLibrary in sourceModel)
                {
                  IShapeLibrary library = shapeLibrary;

                  IOnlineShapeLibrary onlineLibrary = library as IOnlineShapeLibrary;
                  try
                  {
                    // The suspension is lifted in the finally block below, even when loading or
                    // the update check throws.
                    if (onlineLibrary != null)
                    {
                      // Suspend update for performancee
                      onlineLibrary.SuspendUpdate();
                    }

                    IRequest request = library.Load();
                    request.Progress +=
                        (localSender, localEventArgs) =>
                        {
                          ProgressEventArgs args = localEventArgs;
                          ControlUtils.ExecuteThreadSafe(this, () => myShapeLibraryList.SetStatusBarText(string.Format(Strings.LoadShapeLibraryStatus, library.Name, args.Progress), string.Empty, false));
                        };
                    // The update check runs only after a successful load. A failed library is
                    // logged and reported, and the loop moves on to the next library.
                    bool success = false;

                    try
                    {
                      request.Execute();
                      success = true;
                    }
                    catch (Exception ex)
                    {
                      Logger.Error(@"Failed to load shape library {0}.", ex, library.Name);
                      ControlUtils.ExecuteThreadSafeAsync(
                          this,
                          () =>
                          {
                            // Only WebApiException messages are shown as detail; other failures
                            // show just the library-name text.
                            string message = ex is WebApiException
                                ? ex.Message
                                : string.Empty;
                            myShapeLibraryList.SetStatusBarText(
                                string.Format(Strings.LoadShapeLibraryFailure, library.Name),
                                message,
                                true);
                          });
                    }

                    if (success && onlineLibrary != null)
                    {
                      try
                      {
                        RequestWithProgressManager request2 = new RequestWithProgressManager(
                            onlineLibrary.Update(false));
                        request2.Progress += (localSender, localEventArgs) =>
                        {
                          ProgressEventArgs args = localEventArgs;
                          ControlUtils.ExecuteThreadSafe(
                              this,
                              () => myShapeLibraryList.SetStatusBarText(string.Format(Strings.UpdateFromServerStatus, args.Progress), string.Empty, false));
                        };
                        request2.Execute();
                        // Clears the update progress text after the update succeeds.
                        ControlUtils.ExecuteThreadSafe(this, () => myShapeLibraryList.SetStatusBarText(string.Empty, string.Empty, false));
                      }
                      catch (Exception ex)
                      {
                        if (ex is WebApiConnectionException)
                        {
                          // Connection failures log only the first line of the exception text,
                          // without the stack trace. The split count of 2 stops at the first
                          // newline, so "X: timeout" followed by a newline and stack frames
                          // becomes "X: timeout".
                          string firstLine = ArrayHelper.FirstElementOrDefault(ex.ToString().Split(new[] { Environment.NewLine }, 2, StringSplitOptions.None));
                          Logger.Error(@"Check for shape library updates of {0} failed: {1}", library.Name, firstLine);
                        }
                        else
                        {
                          Logger.Error(@"Check for shape library updates of {0} failed.", ex, library.Name);
                        }

                        ControlUtils.ExecuteThreadSafeAsync(
                            this,
                            () =>
                            {
                              string message = string.Empty;
                              if (ex is WebApiException)
                              {
                                message = ex.Message;
                              }
                              else if (ex is FasooDrmException)
                              {
                                // For this exception type, the detail is a localized notice built
                                // with the application name.
                                message = string.Format(Strings.FasooDrmDetected, Consts.AppName);
                              }

                              myShapeLibraryList.SetStatusBarText(
                                  Strings.UpdateFromServerFailure, message, true);
                            });
                      }
                    }
                  }
                  finally
                  {
                    if (onlineLibrary != null)
                    {
                      onlineLibrary.ResumeUpdate();
                    }
                  }
                }

                // The list gets the model only after every library has been loaded and checked,
                // and focus then moves to the list.
                ControlUtils.ExecuteThreadSafe(
                    this,
                    () =>
                    {
                      myShapeLibraryList.Model = sourceModel;
                      myShapeLibraryList.Focus();
                    });
              }
              catch (Exception ex)
              {
                Logger.Error(@"Failed to load shape libraries.", ex);

                string message = string.Empty;
                // Catches failures outside the per-library handlers; for the same exception type,
                // the notice is added on a new line.
                if (ex is FasooDrmException)
                {
                  message = message + Environment.NewLine + string.Format(Strings.FasooDrmDetected, Consts.AppName);
                }

                ControlUtils.ExecuteThreadSafeAsync(this, () => myShapeLibraryList.SetStatusBarText(Strings.LoadShapeLibraryListFailure, message, true));
              }
            },
            ex =>
            {
              // Error callback for the collection load itself; no libraries have been processed at
              // this point.
              Logger.Error(@"Failed to load model.", ex);
              ControlUtils.ExecuteThreadSafeAsync(this, () => myShapeLibraryList.SetStatusBarText(Strings.LoadShapeLibraryListFailure, string.Empty, true));
            });
      }
    }

    private void DownloadCategory(ICategory category)
    {
      // Only online libraries can be downloaded from; any other library throws before the UI
      // changes.
      IOnlineShapeLibrary onlineLibrary = category.ShapeLibrary as IOnlineShapeLibrary;
      if (onlineLibrary == null)
      {
        throw new ArgumentException(@"Unexpected shape library.");
      }

      if (TargetModel == null)
      {
        throw new InvalidOperationException(@"The target library is not set.");
      }

      bool forceOverwrite = false;
      // If a category with the same name exists, Yes overwrites it, No downloads with
      // forceOverwrite false, and Cancel returns before anything is shown.
      if (TargetModel.Categories.FirstOrDefault(existing => existing.Name == category.Name) != null)
      {
        DialogResult question = Dialogs.ShowQuestionMessageBox(
            this,
            string.Format(Strings.OverwriteCategoryQuestion, category.Name),
            MessageBoxButtons.YesNoCancel);
        if (question == DialogResult.Cancel)
        {
          return;
        }

        if (question == DialogResult.Yes)

        {
          forceOverwrite = true;
        }
      }

      // Puts the overlay in its downloading state, where only the abort button is visible.
      myButtonGroup.Visible = false;
      myRetryButton.Visible = false;
      myAbortButton.Visible = true;

      SetStatusBarProgress(0);
      SetStatusBarVisible(true);

      // Set when the download fails, so a late progress update does not replace the error text.
      SynchronizedValue<bool> done = new SynchronizedValue<bool>(false);

      IRequest<ICategory> request = onlineLibrary.DownloadRootCategory(category, TargetModel, forceOverwrite);
      request.Progress +=
          (localSender, localEventArgs) =>
          {
            // Checked again inside the posted action because it may run after an abort or failure
            // has happened.
            if (!request.IsAborted)
            {
              ControlUtils.ExecuteThreadSafeAsync(this, () =>
              {
                ProgressEventArgs args = localEventArgs;
                if (!request.IsAborted && !done.Value)
                {
                  SetStatusBarProgress(args.Progress);
                }
              });
            }
          };
      // Stored so the abort button and closing the form can abort this request.
      myCurrentDownloadRequest = request;
      // The list is locked so the selection cannot change mid-download; the finally block unlocks
      // it.
      myShapeLibraryList.Locked = true;

      ControlUtils.SetCursorRecursive(this, Cursors.AppStarting, true);
      try
      {
        // Set by every completion path; the loop below waits on it.
        SynchronizedValue<bool> finished = new SynchronizedValue<bool>(false);

        request.ExecuteAsync(
            downloaded =>
            {
              ControlUtils.ExecuteThreadSafeAsync(
                  this,
                  () =>
                  {
                    // On success, subscribers are notified first, then the success text and the
                    // Show/Continue buttons appear, with Show selected.
                    OnCategoryDownload(downloaded);
                    SetStatusBarText(Strings.DownloadShapesSuccess, false);
                    myAbortButton.Visible = false;
                    myButtonGroup.Visible = true;

                    myShowButton.Select();
                  });

              finished.Value = true;
            },
            ex =>
            {
              // An abort is not reported as an error; the overlay just closes.
              if (ex is RequestAbortedException)
              {
                ControlUtils.ExecuteThreadSafeAsync(this, () => SetStatusBarVisible(false));
                finished.Value = true;
              }
              else
              {
                done.Value = true;
                Logger.Error("Failed to download category {0}.", ex);

                ControlUtils.ExecuteThreadSafeAsync(
                    this,
                    () =>
                    {
                      // Example: the failure text, two newlines, then the exception message; an
                      // empty message adds nothing.
                      string message = string.Concat(Strings.DownloadShapesFailure,
                          !string.IsNullOrEmpty(ex.Message) ? Environment.NewLine + Environment.NewLine + ex.Message
                              : string.Empty);
                      SetStatusBarText(message, true);
                      myAbortButton.Visible = false;
                      myRetryButton.Visible = true;

                      ActiveControl = myRetryButton;
                    });

                finished.Value = true;
              }
            });

        // Blocks the caller while still pumping messages, so the abort button and progress updates
        // keep working until a callback sets finished.
        while (!finished.Value)
        {
          Application.DoEvents();
        }
      }
      finally
      {
        // Runs even if starting the request throws, so the cursor, the lock and the stored request
        // are always reset.
        myCurrentDownloadRequest = null;
        ControlUtils.SetCursorRecursive(this, Cursors.Default, true);
        myShapeLibraryList.Locked = false;
      }
    }

    private void SetStatusBarText(string statusText, bool error)
    {
      // Color.Empty clears the alert colour so normal text uses the default styling.
      myOverlayLabel.StateCommon.TextColor = error ? ThemeColors.GetAlertColor() : Color.Empty;
      myOverlayLabel.Text = statusText;
    }

    private void AlignStatusBar()
    {
      // Centres the table in its parent; for example, a 671×497 parent with a 207×126 table gives
      // (232, 185). Negative offsets are clamped to 0, and the maximum size stops the table
      // outgrowing the parent.
      myOverlayTable.Location =
          new Point(
              Math.Max((myOverlayTable.Parent.Width - myOverlayTable.Width) / 2, 0),
              Math.Max((myOverlayTable.Parent.Height - myOverlayTable.Height) / 2, 0));
      myOverlayTable.MaximumSize = myOverlayTable.Parent.Size;
    }

    private void OnSearchTextKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        // Enter is handled, and focus moves to the list, only when a visible category was actually
        // selected.
        if (e.Handled = myShapeLibraryList.SelectFirstVisibleCategory())
        {
          myShapeLibraryList.Focus();
        }
      }
      else if (e.KeyCode == Keys.Escape && mySearchBox.Text == string.Empty)
      {
        myShapeLibraryList.Focus();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Handler for "Continue browsing": it hides the overlay so the browser is visible again.
    /// </summary>
    private void OnNavigatedBackToList(object sender, EventArgs e)
    {
      SetStatusBarVisible(false);
    }

    /// <summary>
    /// Handler for the retry button, which also just hides the overlay after a failed download.
    /// </summary>
    private void OnNavigatedHome(object sender, EventArgs e)
    {
      SetStatusBarVisible(false);
    }

    private void OnAbortDownload(object sender, EventArgs e)
    {
      // Shows the cancel status and hides the button to stop repeated clicks. The abort callback
      // in DownloadCategory then hides the overlay.
      myOverlayLabel.Text = Strings.CancelDownloadStatus;
      myAbortButton.Visible = false;

      AbortDownload();
    }

    private void OnStatusBarSizeChange(object sender, EventArgs e)
    {
      AlignStatusBar();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree. The overlay panel is added to the right pane before the browser, so
    /// it sits in front of the browser when visible and is hidden by default. Typing in the search
    /// box sets the list filter. The browser's add action downloads the selected category only if
    /// it is an online one. The Show button closes the dialog with OK, and the Close button is the
    /// cancel button. Closing the form aborts any download and hides the overlay.
    /// </summary>
    private void InitializeComponent()
    {
      myBackground = new KryptonSplitContainer();
      myLibraryTable = new ScalingTableLayout();
      mySearchBox = new SearchTextBox2();
      myShapeLibraryList = new ShapeLibraryListView();
      myOverlayPanel = new KryptonGroup();
      myOverlayTable = new ScalingTableLayout();
      myOverlayLabel = new KryptonWrapLabel();
      myAbortButton = new KryptonButton();
      myButtonGroup = new FlowLayoutPanel();
      myShowButton = new KryptonButton();
      myContinueBrowsingButton = new KryptonButton();
      myRetryButton = new KryptonButton();
      myBrowser = new CategoryWebBrowser();
      myBottomEdge = new KryptonBorderEdge();
      myRightEdge = new KryptonBorderEdge();
      myLeftEdge = new KryptonBorderEdge();
      myTopEdge = new KryptonBorderEdge();
      myButtonPanel = new KryptonPanel();
      myButtonFlowPanel = new FlowLayoutPanel();
      myCloseButton = new KryptonButton();
      myMainPanel = new KryptonPanel();
      ((ISupportInitialize)myBackground).BeginInit();
      ((ISupportInitialize)myBackground.Panel1).BeginInit();
      myBackground.Panel1.SuspendLayout();
      ((ISupportInitialize)myBackground.Panel2).BeginInit();
      myBackground.Panel2.SuspendLayout();
      myBackground.SuspendLayout();
      myLibraryTable.SuspendLayout();
      ((ISupportInitialize)myOverlayPanel).BeginInit();
      ((ISupportInitialize)myOverlayPanel.Panel).BeginInit();
      myOverlayPanel.Panel.SuspendLayout();
      myOverlayPanel.SuspendLayout();
      myOverlayTable.SuspendLayout();
      myButtonGroup.SuspendLayout();
      ((ISupportInitialize)myButtonPanel).BeginInit();
      myButtonPanel.SuspendLayout();
      myButtonFlowPanel.SuspendLayout();
      ((ISupportInitialize)myMainPanel).BeginInit();
      myMainPanel.SuspendLayout();
      SuspendLayout();
      // 
      // myBackground
      // 
      myBackground.Cursor = Cursors.Default;
      myBackground.Dock = DockStyle.Fill;
      myBackground.FixedPanel = FixedPanel.Panel1;
      myBackground.Location = new Point(3, 3);
      myBackground.Name = "myBackground";
      myBackground.Panel1.Controls.Add(myLibraryTable);
      myBackground.Panel1.Padding = new Padding(3, 3, 0, 3);
      myBackground.Panel1MinSize = 100;
      myBackground.Panel2.Controls.Add(myOverlayPanel);
      myBackground.Panel2.Controls.Add(myBrowser);
      myBackground.Panel2.Controls.Add(myBottomEdge);
      myBackground.Panel2.Controls.Add(myRightEdge);
      myBackground.Panel2.Controls.Add(myLeftEdge);
      myBackground.Panel2.Controls.Add(myTopEdge);
      myBackground.Panel2.Padding = new Padding(0, 3, 3, 3);
      myBackground.Panel2MinSize = 200;
      myBackground.Size = new Size(938, 505);
      myBackground.SplitterDistance = 257;
      myBackground.TabIndex = 1;
      // 
      // myLibraryTable
      // 
      myLibraryTable.BackColor = Color.Transparent;
      myLibraryTable.ColumnCount = 1;
      myLibraryTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      myLibraryTable.Controls.Add(mySearchBox, 0, 0);
      myLibraryTable.Controls.Add(myShapeLibraryList, 0, 1);
      myLibraryTable.Dock = DockStyle.Fill;
      myLibraryTable.Location = new Point(3, 3);
      myLibraryTable.Name = "myLibraryTable";
      myLibraryTable.RowCount = 2;
      myLibraryTable.RowStyles.Add(new RowStyle());
      myLibraryTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      myLibraryTable.Size = new Size(254, 499);
      myLibraryTable.TabIndex = 2;
      // 
      // mySearchBox
      // 
      mySearchBox.DefaultText = "Search";
      mySearchBox.Dock = DockStyle.Top;
      mySearchBox.Location = new Point(0, 0);
      mySearchBox.Margin = new Padding(0);
      mySearchBox.Name = "mySearchBox";
      mySearchBox.Size = new Size(254, 21);
      mySearchBox.TabIndex = 3;
      mySearchBox.TextChanged += (sender, e) => myShapeLibraryList.Filter = mySearchBox.Text;
      mySearchBox.KeyDown += OnSearchTextKeyDown;
      // 
      // myShapeLibraryList
      // 
      myShapeLibraryList.BackColor = SystemColors.Window;
      myShapeLibraryList.Dock = DockStyle.Fill;
      myShapeLibraryList.Filter = string.Empty;
      myShapeLibraryList.Location = new Point(0, 24);
      myShapeLibraryList.Margin = new Padding(0, 3, 0, 0);
      myShapeLibraryList.Model = null;
      myShapeLibraryList.Name = "myShapeLibraryList";
      myShapeLibraryList.ShowBorder = true;
      myShapeLibraryList.Size = new Size(254, 475);
      myShapeLibraryList.TabIndex = 4;
      myShapeLibraryList.Text = "ShapeLibraryListView";
      // 
      // myOverlayPanel
      // 
      myOverlayPanel.Dock = DockStyle.Fill;
      myOverlayPanel.Location = new Point(1, 4);
      myOverlayPanel.Margin = new Padding(0);
      myOverlayPanel.Name = "myOverlayPanel";
      myOverlayPanel.Panel.Controls.Add(myOverlayTable);
      myOverlayPanel.Panel.SizeChanged += (sender, e) => AlignStatusBar();
      myOverlayPanel.Size = new Size(671, 497);
      myOverlayPanel.StateCommon.Border.Draw = InheritBool.False;
      myOverlayPanel.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
      myOverlayPanel.TabIndex = 5;
      myOverlayPanel.Visible = false;
      // 
      // myOverlayTable
      // 
      myOverlayTable.AutoSize = true;
      myOverlayTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myOverlayTable.BackColor = Color.Transparent;
      myOverlayTable.ColumnCount = 1;
      myOverlayTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      myOverlayTable.Controls.Add(myOverlayLabel, 0, 0);
      myOverlayTable.Controls.Add(myAbortButton, 0, 1);
      myOverlayTable.Controls.Add(myButtonGroup, 0, 2);
      myOverlayTable.Controls.Add(myRetryButton, 0, 3);
      myOverlayTable.Location = new Point(204, 153);
      myOverlayTable.Name = "myOverlayTable";
      myOverlayTable.RowCount = 4;
      myOverlayTable.RowStyles.Add(new RowStyle());
      myOverlayTable.RowStyles.Add(new RowStyle());
      myOverlayTable.RowStyles.Add(new RowStyle());
      myOverlayTable.RowStyles.Add(new RowStyle());
      myOverlayTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      myOverlayTable.Size = new Size(207, 126);
      myOverlayTable.TabIndex = 7;
      myOverlayTable.SizeChanged += OnStatusBarSizeChange;
      // 
      // myOverlayLabel
      // 
      myOverlayLabel.Anchor = AnchorStyles.None;
      myOverlayLabel.ForeColor = Color.FromArgb(30, 57, 91);
      myOverlayLabel.Location = new Point(27, 3);
      myOverlayLabel.Margin = new Padding(3, 3, 3, 12);
      myOverlayLabel.Name = "myOverlayLabel";
      myOverlayLabel.Padding = new Padding(3);
      myOverlayLabel.Size = new Size(153, 21);
      myOverlayLabel.Text = "Status";
      myOverlayLabel.TextAlign = ContentAlignment.TopCenter;
      // 
      // myAbortButton
      // 
      myAbortButton.Anchor = AnchorStyles.None;
      myAbortButton.AutoSize = true;
      myAbortButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myAbortButton.Location = new Point(83, 39);
      myAbortButton.Name = "myAbortButton";
      myAbortButton.Size = new Size(41, 24);
      myAbortButton.TabIndex = 8;
      myAbortButton.Values.Text = "Abort";
      myAbortButton.Click += OnAbortDownload;
      // 
      // myButtonGroup
      // 
      myButtonGroup.Anchor = AnchorStyles.None;
      myButtonGroup.AutoSize = true;
      myButtonGroup.Controls.Add(myShowButton);
      myButtonGroup.Controls.Add(myContinueBrowsingButton);
      myButtonGroup.Location = new Point(0, 66);
      myButtonGroup.Margin = new Padding(0);
      myButtonGroup.Name = "myButtonGroup";
      myButtonGroup.Size = new Size(207, 30);
      myButtonGroup.TabIndex = 9;
      myButtonGroup.Visible = false;
      myButtonGroup.WrapContents = false;
      // 
      // myShowButton
      // 
      myShowButton.Anchor = AnchorStyles.None;
      myShowButton.AutoSize = true;
      myShowButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myShowButton.Location = new Point(3, 3);
      myShowButton.Name = "myShowButton";
      myShowButton.Size = new Size(82, 24);
      myShowButton.TabIndex = 10;
      myShowButton.Values.Text = "Show shapes";
      myShowButton.Click += (sender, e) => DialogResult = DialogResult.OK;
      // 
      // myContinueBrowsingButton
      // 
      myContinueBrowsingButton.Anchor = AnchorStyles.None;
      myContinueBrowsingButton.AutoSize = true;
      myContinueBrowsingButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myContinueBrowsingButton.Location = new Point(91, 3);
      myContinueBrowsingButton.Name = "myContinueBrowsingButton";
      myContinueBrowsingButton.Size = new Size(113, 24);
      myContinueBrowsingButton.TabIndex = 11;
      myContinueBrowsingButton.Values.Text = "Continue browsing";
      myContinueBrowsingButton.Click += OnNavigatedBackToList;
      // 
      // myRetryButton
      // 
      myRetryButton.Anchor = AnchorStyles.None;
      myRetryButton.AutoSize = true;
      myRetryButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myRetryButton.Location = new Point(73, 99);
      myRetryButton.Name = "myRetryButton";
      myRetryButton.Size = new Size(60, 24);
      myRetryButton.TabIndex = 12;
      myRetryButton.Values.Text = "Continue";
      myRetryButton.Visible = false;
      myRetryButton.Click += OnNavigatedHome;
      // 
      // myBrowser
      // 
      myBrowser.AllowWebBrowserDrop = false;
      myBrowser.Dock = DockStyle.Fill;
      myBrowser.IsWebBrowserContextMenuEnabled = false;
      myBrowser.Location = new Point(1, 4);
      myBrowser.Margin = new Padding(0);
      myBrowser.MinimumSize = new Size(20, 20);
      myBrowser.SetCategory(null);
      myBrowser.Name = "myBrowser";
      myBrowser.ScriptErrorsSuppressed = true;
      myBrowser.Size = new Size(671, 497);
      myBrowser.TabIndex = 6;
      myBrowser.WebBrowserShortcutsEnabled = false;
      myBrowser.AddActionRequested((sender, e) =>
      {
        IOnlineCategory selectedCategory = myShapeLibraryList.SelectedCategory as IOnlineCategory;
        if (selectedCategory != null)
        {
          DownloadCategory(selectedCategory);
        }
      });
      // 
      // myBottomEdge
      // 
      myBottomEdge.BorderStyle = (PaletteBorderStyle)34;
      myBottomEdge.Dock = DockStyle.Bottom;
      myBottomEdge.Location = new Point(1, 501);
      myBottomEdge.Name = "myBottomEdge";
      myBottomEdge.Size = new Size(671, 1);
      myBottomEdge.Text = "BorderEdge";
      // 
      // myRightEdge
      // 
      myRightEdge.BorderStyle = (PaletteBorderStyle)34;
      myRightEdge.Dock = DockStyle.Right;
      myRightEdge.Location = new Point(672, 4);
      myRightEdge.Name = "myRightEdge";
      myRightEdge.Orientation = Orientation.Vertical;
      myRightEdge.Size = new Size(1, 498);
      myRightEdge.Text = "BorderEdge";
      // 
      // myLeftEdge
      // 
      myLeftEdge.BorderStyle = (PaletteBorderStyle)34;
      myLeftEdge.Dock = DockStyle.Left;
      myLeftEdge.Location = new Point(0, 4);
      myLeftEdge.Name = "myLeftEdge";
      myLeftEdge.Orientation = Orientation.Vertical;
      myLeftEdge.Size = new Size(1, 498);
      myLeftEdge.Text = "BorderEdge";
      // 
      // myTopEdge
      // 
      myTopEdge.BorderStyle = (PaletteBorderStyle)34;
      myTopEdge.Dock = DockStyle.Top;
      myTopEdge.Location = new Point(0, 3);
      myTopEdge.Name = "myTopEdge";
      myTopEdge.Size = new Size(673, 1);
      myTopEdge.Text = "BorderEdge";
      // 
      // myButtonPanel
      // 
      myButtonPanel.AutoSize = true;
      myButtonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myButtonPanel.Controls.Add(myButtonFlowPanel);
      myButtonPanel.Dock = DockStyle.Bottom;
      myButtonPanel.Location = new Point(3, 508);
      myButtonPanel.Name = "myButtonPanel";
      myButtonPanel.Size = new Size(938, 30);
      myButtonPanel.TabIndex = 13;
      // 
      // myButtonFlowPanel
      // 
      myButtonFlowPanel.AutoSize = true;
      myButtonFlowPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myButtonFlowPanel.BackColor = Color.Transparent;
      myButtonFlowPanel.Controls.Add(myCloseButton);
      myButtonFlowPanel.Dock = DockStyle.Fill;
      myButtonFlowPanel.FlowDirection = FlowDirection.RightToLeft;
      myButtonFlowPanel.Location = new Point(0, 0);
      myButtonFlowPanel.Name = "myButtonFlowPanel";
      myButtonFlowPanel.Size = new Size(938, 30);
      myButtonFlowPanel.TabIndex = 14;
      // 
      // myCloseButton
      // 
      myCloseButton.AutoSize = true;
      myCloseButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      myCloseButton.DialogResult = DialogResult.Cancel;
      myCloseButton.Location = new Point(885, 3);
      myCloseButton.Name = "myCloseButton";
      myCloseButton.Size = new Size(50, 24);
      myCloseButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
      myCloseButton.TabIndex = 15;
      myCloseButton.Values.Text = "Close";
      // 
      // myMainPanel
      // 
      myMainPanel.Controls.Add(myBackground);
      myMainPanel.Controls.Add(myButtonPanel);
      myMainPanel.Dock = DockStyle.Fill;
      myMainPanel.Location = new Point(0, 0);
      myMainPanel.Name = "myMainPanel";
      myMainPanel.Padding = new Padding(3);
      myMainPanel.Size = new Size(944, 541);
      myMainPanel.TabIndex = 0;
      // 
      // ShapeLibraryDownloadForm
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = myCloseButton;
      ClientSize = new Size(944, 541);
      Controls.Add(myMainPanel);
      MinimumSize = new Size(600, 400);
      Name = "ShapeLibraryDownloadForm";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterScreen;
      Text = "Download Shapes";
      FormClosed += (sender, e) =>
      {
        AbortDownload();
        SetStatusBarVisible(false);
      };
      ((ISupportInitialize)myBackground.Panel1).EndInit();
      myBackground.Panel1.ResumeLayout(false);
      ((ISupportInitialize)myBackground.Panel2).EndInit();
      myBackground.Panel2.ResumeLayout(false);
      myBackground.Panel2.PerformLayout();
      ((ISupportInitialize)myBackground).EndInit();
      myBackground.ResumeLayout(false);
      myLibraryTable.ResumeLayout(false);
      myLibraryTable.PerformLayout();
      ((ISupportInitialize)myOverlayPanel.Panel).EndInit();
      myOverlayPanel.Panel.ResumeLayout(false);
      myOverlayPanel.Panel.PerformLayout();
      ((ISupportInitialize)myOverlayPanel).EndInit();
      myOverlayPanel.ResumeLayout(false);
      myOverlayTable.ResumeLayout(false);
      myOverlayTable.PerformLayout();
      myButtonGroup.ResumeLayout(false);
      myButtonGroup.PerformLayout();
      ((ISupportInitialize)myButtonPanel).EndInit();
      myButtonPanel.ResumeLayout(false);
      myButtonPanel.PerformLayout();
      myButtonFlowPanel.ResumeLayout(false);
      myButtonFlowPanel.PerformLayout();
      ((ISupportInitialize)myMainPanel).EndInit();
      myMainPanel.ResumeLayout(false);
      myMainPanel.PerformLayout();
      ResumeLayout(false);
    }
  }
}
