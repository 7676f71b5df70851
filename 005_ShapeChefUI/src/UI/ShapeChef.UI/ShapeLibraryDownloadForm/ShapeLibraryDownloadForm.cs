/*
 * Lets the user browse an online collection of shape libraries, preview a selected category in an
 * embedded browser and download that category into a target library. The first paint starts
 * loading the collection; once it loads, each library loads on its own. Progress and errors from
 * these loads go to the list view's status bar, posted to the UI thread with BeginInvoke. A
 * download shows an overlay with a status label and Abort, Show shapes, Continue browsing and
 * Retry buttons. It pumps messages until the request ends, and on success raises CategoryDownload.
 * TargetModel must be set before a download starts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.ShapeChef.Common.Localization;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Online;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Logging;
using Lantevex.ShapeChef.Common.Utilities.Requests;
using Lantevex.ShapeChef.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.ShapeChef.UI.Resources;

namespace Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm
{
    public partial class ShapeLibraryDownloadForm : Form
    {
        #region Private fields

        /// <summary>
        /// The download in progress. It is set only while Download runs and cleared in its finally
        /// block, so AbortDownload does nothing when no download is active.
        /// </summary>
        IRequest<ICategory> request;

        /// <summary>
        /// Backing delegate for the CategoryDownload event, invoked by OnCategoryDownload.
        /// </summary>
        EventHandler<ItemEventArgs<ICategory>> categoryDownload;

        /// <summary>
        /// Library that downloaded categories are written into. Download throws if this is null.
        /// </summary>
        IShapeLibrary targetModel;

        #endregion

        #region Constructors

        public ShapeLibraryDownloadForm()
        {
            // The designer texts are placeholders; InitializeTexts overwrites them with localized
            // strings after the controls exist.
            this.InitializeComponent();
            this.abortButton.Values.Image = Resources.Resources.cancel16;
            this.InitializeTexts();
            this.ActiveControl = this.mainPanel;
            // Picking a category in the list hides the overlay and shows that category in the
            // browser pane.
            this.shapeLibraryListView.SelectionChanged += this.OnSelectionChanged;
        }

        #endregion

        #region Events

        public event EventHandler<ItemEventArgs<ICategory>> CategoryDownload
        {
            add { this.categoryDownload += value; }
            remove { this.categoryDownload -= value; }
        }

        #endregion

        #region Public properties

        public IOnlineShapeLibraryCollection SourceModel
        {
            // Returns null when the list view's model is unset or is not an online collection,
            // which stops OnPaint from starting a load.
            get { return this.shapeLibraryListView.Model as IOnlineShapeLibraryCollection; }
            set { this.shapeLibraryListView.Model = value; }
        }

        public IShapeLibrary TargetModel
        {
            get { return this.targetModel; }
            set { this.targetModel = value; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Loading is lazy and starts on a paint. The IsLoading and IsLoaded checks keep repaints
        /// from starting another load while one runs or after it finishes. A successful collection
        /// load then starts the per-library loads.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var sourceModel = this.SourceModel;
            if (sourceModel != null && !sourceModel.IsLoading && !sourceModel.IsLoaded)
            {
                sourceModel.LoadAsync(this.OnCollectionLoadProgress, () => this.LoadShapeLibraries(sourceModel), this.OnCollectionLoadFailure);
            }
            base.OnPaint(e);
        }

        protected void OnCategoryDownload(ICategory category)
        {
            // Raised on the UI thread after a successful download, with the processed category the
            // request returned.
            if (this.categoryDownload != null)
            {
                this.categoryDownload(this, new ItemEventArgs<ICategory>(category));
            }
        }

        #endregion

        #region Private methods

        private void InitializeTexts()
        {
            this.Text = Strings.DownloadShapesDialogTitle;
            this.searchPanel.DefaultText = Strings.DownloadShapesSearchBox;
            this.abortButton.Text = Strings.AbortButton;
            this.continueButton.Text = Strings.DownloadShapesShowButton;
            this.continueBrowsingButton.Text = Strings.DownloadShapesContinueBrowsingButton;
            this.retryButton.Text = Strings.ContinueButton;
            this.closeButton.Text = Strings.CloseButton;
        }

        /// <summary>
        /// Clears the status bar, then starts one asynchronous load per library. remainingLibraries
        /// counts successful completions, and each success decrements it under its lock. With three
        /// libraries and three successes it goes 3, 2, 1, 0, and the list view gets focus. A failed
        /// library never decrements the counter, so focus moves only when every library succeeds.
        /// </summary>
        private void LoadShapeLibraries(IOnlineShapeLibraryCollection collection)
        {
            if (this.IsHandleCreated && !this.Disposing)
            {
                this.BeginInvoke(new MethodInvoker(() => this.shapeLibraryListView.SetStatusBarText(String.Empty, String.Empty, false)));
            }
            var remainingLibraries = new SynchronizedValue<int>(collection.Count());
            foreach (var shapeLibrary in collection)
            {
                var library = shapeLibrary;
                library.LoadAsync(progress =>
                {
                    // BeginInvoke needs a window handle, so updates are skipped before the handle
                    // exists or while the form is disposing. Every callback in this form uses the
                    // same guard.
                    if (this.IsHandleCreated && !this.Disposing)
                    {
                        this.BeginInvoke(new MethodInvoker(() => this.shapeLibraryListView.SetStatusBarText(String.Format(Strings.LoadShapeLibraryStatus, library.Name, progress), String.Empty, false)));
                    }
                }, () =>
                {
                    if (this.IsHandleCreated && !this.Disposing)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.shapeLibraryListView.SetStatusBarText(String.Empty, String.Empty, false);
                            lock (remainingLibraries.LockToken)
                            {
                                remainingLibraries.Value = remainingLibraries.Value - 1;
                            }
                            if (remainingLibraries.Value == 0) this.shapeLibraryListView.Focus();
                        }));
                    }
                }, e =>
                {
                    Logger.Error("Could not load shape library {0}.", e, library.Name);
                    if (this.IsHandleCreated && !this.Disposing)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            // Only WebApiException messages are shown as details; other errors
                            // show just the generic failure text and are only logged.
                            var details = e is WebApiException ? e.Message : String.Empty;
                            this.shapeLibraryListView.SetStatusBarText(String.Format(Strings.LoadShapeLibraryFailure, library.Name), details, true);
                        }));
                    }
                });
            }
        }

        private void OnCollectionLoadProgress(double progress)
        {
            if (this.IsHandleCreated && !this.Disposing)
            {
                this.BeginInvoke(new MethodInvoker(() => this.shapeLibraryListView.SetStatusBarText(String.Format(Strings.LoadShapeLibraryListStatus, progress), String.Empty, false)));
            }
        }

        private void OnCollectionLoadFailure(Exception exception)
        {
            Logger.Error("Could not load shape library list.", exception);
            if (this.IsHandleCreated && !this.Disposing)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    var details = exception is WebApiException ? exception.Message : String.Empty;
                    this.shapeLibraryListView.SetStatusBarText(Strings.LoadShapeLibraryListFailure, details, true);
                }));
            }
        }

        private void AbortDownload()
        {
            if (this.request != null) this.request.Abort();
        }

        /// <summary>
        /// The buttons are re-centred before the overlay appears so they match the current pane
        /// size.
        /// </summary>
        private void SetContentPanelVisibility(bool visible)
        {
            if (visible) this.RepositionCloseButton();
            this.closePanel.Visible = visible;
        }

        private void SetDownloadText(double progress)
        {
            this.SetDownloadText(String.Format(Strings.DownloadShapesStatus, progress), false);
        }

        /// <summary>
        /// Throws ArgumentException if the category's library is not an online library, and
        /// InvalidOperationException if no target is set. It then resets the overlay to the
        /// downloading state, starts the request and blocks in a message-pump loop until a callback
        /// sets requestFinished. The overlay stays responsive during that loop, so Abort clicks and
        /// closing the form can still reach AbortDownload.
        /// </summary>
        private void Download(ICategory category)
        {
            var onlineShapeLibrary = category.ShapeLibrary as IOnlineShapeLibrary;
            if (onlineShapeLibrary == null) throw new ArgumentException("Category list does not implement necessary methods to download category.");
            if (this.TargetModel == null) throw new InvalidOperationException("Target model was not set.");
            // Set up UI
            this.continuePanel.Visible = false;
            this.retryButton.Visible = false;
            this.abortButton.Visible = true;
            this.SetDownloadText(0);
            this.SetContentPanelVisibility(true);
            var categoryDownloadRequest = onlineShapeLibrary.DownloadRootCategory(category, this.TargetModel);
            // Progress events are turned into status text on the UI thread.
            categoryDownloadRequest.Progress += (sender, e) =>
            {
                if (this.IsHandleCreated && !this.Disposing)
                {
                    this.BeginInvoke(new MethodInvoker(() => this.SetDownloadText(e.Progress)));
                }
            };
            this.request = categoryDownloadRequest;
            this.SetCursor(Cursors.AppStarting, true);
            try
            {
                var requestFinished = new SynchronizedValue<bool>(false);
                categoryDownloadRequest.ExecuteAsync(processedCategory =>
                {
                    // success
                    // call onsuccess
                    if (this.IsHandleCreated && !this.Disposing)
                    {
                        // On success the overlay swaps Abort for the Show shapes and Continue
                        // browsing buttons, and Show shapes is selected so Enter accepts.
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.OnCategoryDownload(processedCategory);
                            this.SetDownloadText(Strings.DownloadShapesSuccess, false);
                            this.abortButton.Visible = false;
                            this.continuePanel.Visible = true;
                            this.continueButton.Select();
                        }));
                    }
                    requestFinished.Value = true;
                }, e =>
                {
                    // An abort, whether from the Abort button or from closing the form, just hides
                    // the overlay; it is not logged or shown as an error.
                    if (e is RequestAbortedException)
                    {
                        if (this.IsHandleCreated && !this.Disposing)
                        {
                            this.BeginInvoke(new MethodInvoker(() => { this.SetContentPanelVisibility(false); }));
                        }
                        requestFinished.Value = true;
                        return;
                    }
                    // log
                    Logger.Error("Could not download category.", e);
                    // call onfailure
                    if (this.IsHandleCreated && !this.Disposing)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            // The failure text is followed by a blank line and the exception
                            // message, unless that message is empty.
                            var message = Strings.DownloadShapesFailure + (!String.IsNullOrEmpty(e.Message) ? Environment.NewLine + Environment.NewLine + e.Message : String.Empty);
                            // fail
                            this.SetDownloadText(message, true);
                            this.abortButton.Visible = false;
                            this.retryButton.Visible = true;
                            this.ActiveControl = this.retryButton;
                        }));
                    }
                    requestFinished.Value = true;
                });
                // Application.DoEvents processes queued UI messages, including the callbacks
                // posted above, while the request runs. Without it the loop would freeze the
                // window until the download finished.
                while (!requestFinished.Value)
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                // Runs on every exit, including exceptions, so the cursor is restored and no
                // finished request is left for AbortDownload.
                this.request = null;
                this.SetCursor(Cursors.Default, true);
            }
        }

        private void SetDownloadText(string text, bool isError)
        {
            // Color.Empty removes the error colour so normal status text uses the default colour.
            this.downloadStateLabel.StateCommon.TextColor = isError ? CommonColors.Error : Color.Empty;
            this.downloadStateLabel.Text = text;
        }

        /// <summary>
        /// Centres the button table inside its parent, clamping at zero so it never moves off the
        /// top-left. With a 630x457 parent and a 207x126 table the location is (211, 165). Limiting
        /// MaximumSize to the parent keeps the auto-sized table from growing past it. The designer
        /// also calls this whenever the parent or the table changes size.
        /// </summary>
        private void RepositionCloseButton()
        {
            this.downloadButtonsTableLayoutPanel.Location = new Point(Math.Max((this.downloadButtonsTableLayoutPanel.Parent.Width - this.downloadButtonsTableLayoutPanel.Width) / 2, 0), Math.Max((this.downloadButtonsTableLayoutPanel.Parent.Height - this.downloadButtonsTableLayoutPanel.Height) / 2, 0));
            this.downloadButtonsTableLayoutPanel.MaximumSize = this.downloadButtonsTableLayoutPanel.Parent.Size;
        }

        private void OnSelectionChanged(object sender, ItemEventArgs<ICategory> e)
        {
            this.SetContentPanelVisibility(false);
            this.categoryWebBrowser.Model = e.Item;
        }

        private void OnSearchTextChanged(object sender, EventArgs e)
        {
            this.shapeLibraryListView.Filter = this.searchPanel.Text;
        }

        /// <summary>
        /// Triggered by the browser's download link. Selections that are not online categories are
        /// ignored.
        /// </summary>
        private void OnDownloadButtonClick(object sender, EventArgs e)
        {
            if (!(this.shapeLibraryListView.SelectedCategory is IOnlineCategory onlineCategory)) return;
            this.Download(onlineCategory);
        }

        private void OnContinueButtonClick(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown as a modal dialog.
            this.DialogResult = DialogResult.OK;
        }

        private void OnAbortButtonClick(object sender, EventArgs e)
        {
            // The overlay stays open showing a cancelling message until the aborted request's
            // failure callback hides it.
            this.downloadStateLabel.Text = Strings.CancelDownloadStatus;
            this.abortButton.Visible = false;
            this.AbortDownload();
        }

        #endregion
    }
}
