/*
 * Shows one shape library as a title button above a vertical stack of buttons, one per public,
 * free category, filtered by the host's search tokens. The constructor builds the buttons in
 * _categories and subscribes to library and category events. Handlers move work onto the UI
 * thread, add or remove buttons, then ask the host to lay out and repaint. OnRefresh rebuilds the
 * children only while the refresh flag is set, and stops partway if the search tokens change.
 * Online libraries also report update start, progress, end and errors to the owning panel's status
 * bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.QuataTor.Data.Common.Archive;

namespace Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls
{
    /// <summary>
    /// A control that displays information about a shape library.
    /// </summary>
    internal sealed class ShapeLibraryControl : VisualElement
    {
        /// <summary>
        /// Left and right 2, top and bottom 7; positions the empty-library label and pads the
        /// control's bottom when that label is the last item.
        /// </summary>
        private static readonly Padding titleMargin = new Padding(2, 7, 2, 7);

        /// <summary>
        /// Lock used by GetRefreshPending and SetRefreshPending around _invalidate.
        /// </summary>
        private readonly object _invalidateSyncRoot = new object();
        /// <summary>
        /// Refresh flag: while it is false, OnRefresh only clears _contentChanged and returns.
        /// </summary>
        private bool _invalidate;

        private ToggleButton _title;
        private LabelItem _emptyLibraryLabel;
        /// <summary>
        /// Set by OnSearchTokensChanged and cleared at the start of OnRefresh; the category loop
        /// checks it to abandon a layout pass that is already stale.
        /// </summary>
        private bool _contentChanged;
        private ControlFactory _configuration;
        private IShapeLibrary _shapeLibrary;

        /// <summary>
        /// Holds one button per public, free category; OnRefresh picks which of them become
        /// children, but OnPaint paints every entry.
        /// </summary>
        private Dictionary<ICategory, CategoryButton> _categories = new Dictionary<ICategory, CategoryButton>();

        /// <summary>
        /// Initializes a new instance of <see cref="ShapeLibraryControl"/>.
        /// </summary>
        /// <param name="owner">The container that owns the shape library control.</param>
        /// <param name="shapeLibrary">The shape library that the control displays.</param>
        /// <param name="configuration">The configuration used by the control.</param>
        public ShapeLibraryControl(ShapeLibraryListPanel owner, IShapeLibrary shapeLibrary, ControlFactory configuration)
            : base(owner)
        {
            // Both arguments are required: the library is read at once to build buttons and the
            // configuration supplies every style.
            if (shapeLibrary == null)
            {
                throw new ArgumentNullException("shapeLibrary");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // Must come before RebuildCategoryButtons, which reads the library through
            // GetShapeLibrary.
            SetShapeLibrary(shapeLibrary);
            // Set before RebuildCategoryButtons runs, because AddCategoryButton takes the button
            // style from it.
            _configuration = configuration;

            // Starting size only; OnRefresh recomputes the height from the last laid-out item.
            SetBounds(new Rectangle(0, 0, 300, 500));

            // The title shows the library name and is set not to toggle.
            _title = new ToggleButton(this, configuration.GetTitleStyle(), 0);
            _title.SetAllowToggle(false);
            _title.SetRepaintOnChange(false);
            _title.SetCaption(shapeLibrary.Name);

            _emptyLibraryLabel = new LabelItem(this, configuration.GetEmptyLabelStyle());

            // Building the buttons and subscribing both happen under the library's SyncRoot, the
            // same lock that OnRefresh, Dispose and the property handler take around category
            // access.
            lock (shapeLibrary.SyncRoot)
            {
                // Add controls for shape categories.
                RebuildCategoryButtons();

                // Listen to related events.
                shapeLibrary.NameChanged += OnShapeLibraryNameChanged;
                shapeLibrary.CategoryAdded += OnShapeLibraryCategoryAdded;
                shapeLibrary.CategoryRemoved += OnShapeLibraryCategoryRemoved;
                shapeLibrary.CategoryOrderChanged += OnShapeLibraryCategoryOrderChanged;

                // Only online libraries raise update events, so those handlers are attached only
                // for them.
                if (shapeLibrary is IOnlineShapeLibrary)
                {
                    ((IOnlineShapeLibrary)shapeLibrary).UpdateStart += OnOnlineShapeLibraryUpdateStart;
                    ((IOnlineShapeLibrary)shapeLibrary).UpdateProgress += OnOnlineShapeLibraryUpdateProgress;
                    ((IOnlineShapeLibrary)shapeLibrary).UpdateEnd += OnOnlineShapeLibraryUpdateEnd;
                    ((IOnlineShapeLibrary)shapeLibrary).UpdateError += OnOnlineShapeLibraryUpdateError;
                }
            }

            // When the host is not an ElementContainer, no token handler is attached and
            // GetSearchTerms returns an empty list, so every category passes the filter.
            var container = GetHostControl() as ElementContainer;

            if (container != null)
            {
                container.AddTokensChanged(OnSearchTokensChanged);
            }

            // Ensures the first OnRefresh lays out the title and buttons.
            SetRefreshPending(true);
        }

        /// <summary>
        /// Gets the shape library that the control displays.
        /// </summary>
        public IShapeLibrary GetShapeLibrary()
        {
            return _shapeLibrary;
        }

        private void SetShapeLibrary(IShapeLibrary shapeLibrary)
        {
            _shapeLibrary = shapeLibrary;
        }

        /// <summary>
        /// Scans children in layout order, title first and then the visible buttons, and activates
        /// the first selectable CategoryButton; returns false when none is visible, such as an
        /// empty or fully filtered library.
        /// </summary>
        public bool TrySelectHighlightedCategory()
        {
            foreach (IElement item in children)
            {
                var categoryControl = item as CategoryButton;

                if (categoryControl != null && categoryControl.IsSelectable())
                {
                    // Select category.
                    SetActiveChild(categoryControl);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the text of the search box.
        /// </summary>
        protected string GetSearchText()
        {
            // OnRefresh uses the text to decide whether a library with no matching buttons is
            // disabled.
            var container = GetHostControl() as ElementContainer;

            if (container != null)
                return container.GetText();

            return string.Empty;
        }

        /// <summary>
        /// Gets the words of the search box.
        /// </summary>
        protected IList<string> GetSearchTerms()
        {
            // An empty list makes SatisfyFilter accept every category.
            var container = GetHostControl() as ElementContainer;

            if (container != null)
                return container.GetTokens();

            return new List<string>();
        }

        /// <summary>
        /// Gets a value that shows whether the children of this control should be regenerated.
        /// This is thread-safe.
        /// </summary>
        protected bool GetRefreshPending()
        {
            lock (_invalidateSyncRoot)
            {
                return _invalidate;
            }
        }

        /// <summary>
        /// Sets a value that shows whether the children of this control should be regenerated.
        /// This is thread-safe.
        /// </summary>
        protected void SetRefreshPending(bool value)
        {
            lock (_invalidateSyncRoot)
            {
                _invalidate = value;
            }
        }

        /// <summary>
        /// Detaches the handlers attached in the constructor and by RebuildCategoryButtons, under
        /// the same lock. Property handlers are removed only from categories still in the library;
        /// OnShapeLibraryCategoryRemoved detaches removed ones. The search-token handler is
        /// detached in OnParentRemoved.
        /// </summary>
        public override void Dispose()
        {
            if (GetShapeLibrary() != null)
            {
                lock (GetShapeLibrary().SyncRoot)
                {
                    GetShapeLibrary().NameChanged -= OnShapeLibraryNameChanged;
                    GetShapeLibrary().CategoryAdded -= OnShapeLibraryCategoryAdded;
                    GetShapeLibrary().CategoryRemoved -= OnShapeLibraryCategoryRemoved;
                    GetShapeLibrary().CategoryOrderChanged -= OnShapeLibraryCategoryOrderChanged;

                    foreach (var category in GetShapeLibrary().Categories)
                    {
                        category.PropertiesChanged -= OnCategoryPropertiesChanged;
                    }

                    if (GetShapeLibrary() is IOnlineShapeLibrary)
                    {
                        ((IOnlineShapeLibrary)GetShapeLibrary()).UpdateStart -= OnOnlineShapeLibraryUpdateStart;
                        ((IOnlineShapeLibrary)GetShapeLibrary()).UpdateProgress -= OnOnlineShapeLibraryUpdateProgress;
                        ((IOnlineShapeLibrary)GetShapeLibrary()).UpdateEnd -= OnOnlineShapeLibraryUpdateEnd;
                        ((IOnlineShapeLibrary)GetShapeLibrary()).UpdateError -= OnOnlineShapeLibraryUpdateError;
                    }
                }
            }

            base.Dispose();
        }

        protected override void OnParentRemoved(object sender, PaletteEventArgs e)
        {
            // Acts only when the event's palette is this control itself, and then unhooks the
            // search-token handler from the host container.
            if (ReferenceEquals(e.GetPalette(), this))
            {
                var container = GetHostControl() as ElementContainer;

                if (container != null)
                {
                    container.RemoveTokensChanged(OnSearchTokensChanged);
                }
            }

            base.OnParentRemoved(sender, e);
        }

        protected override void OnRefresh()
        {
            // Cleared first, so only a token change during this pass can stop it.
            _contentChanged = false;

            // Without a pending refresh, base.OnRefresh is not reached either.
            if (!_invalidate)
                return;

            if (_title == null)
                return;

            // Children are rebuilt from scratch on each pass; lastItem below tracks the bottom
            // edge for stacking each next item.
            children.Clear();

            _title.SetBounds(new Rectangle(0, 0, GetPixelWidth(), _title.GetPixelHeight()));

            _title.SetEnabled(true);

            children.Add(_title);

            VisualElement lastItem = _title;

            lock (GetShapeLibrary().SyncRoot)
            {
                // Only public, free categories are listed.
                var shapes = GetShapeLibrary().Categories.Where(category => category.IsPublic && !category.IsPaid);

                if (shapes.Count() == 0)
                {
                    _emptyLibraryLabel.SetLabelText(Strings.EmptyDownloadDialog);

                    // With a title ending at y=30, the label is placed at x=2, y=37, with width
                    // GetPixelWidth() minus 4.
                    _emptyLibraryLabel.SetBounds(new Rectangle(
                        titleMargin.Left,
                        _title.Bounds.Bottom + titleMargin.Top,
                        GetPixelWidth() - titleMargin.Horizontal,
                        0));

                    _emptyLibraryLabel.SetEnabled(true);

                    _emptyLibraryLabel.Redraw();

                    children.Add(_emptyLibraryLabel);

                    lastItem = _emptyLibraryLabel;
                }
                else
                {
                    // The label stays owned and is still painted by OnPaint, but is disabled when
                    // there are categories.
                    _emptyLibraryLabel.SetEnabled(false);
                }

                foreach (var shape in shapes)
                {
                    CategoryButton categoryButton;
                    // Eligible categories with no entry in _categories are skipped.
                    if (_categories.TryGetValue(shape, out categoryButton))
                    {
                        if (SatisfyFilter(categoryButton.GetCategory()))
                        {
                            categoryButton.SetBounds(new Rectangle(0, lastItem.Bounds.Bottom, GetPixelWidth(), categoryButton.GetPixelHeight()));
                            categoryButton.Redraw();
                            categoryButton.SetEnabled(true);

                            children.Add(categoryButton);

                            lastItem = categoryButton;
                        }
                        else
                        {
                            // Filtered-out buttons stay in _categories but are left out of
                            // children and disabled.
                            categoryButton.SetEnabled(false);
                        }

                        // If user changed the filter to something and the regeneration is required again, stop the current task.
                        if (_contentChanged)
                            return;
                    }
                }
            }

            // Height is the last item's bottom plus 1 for a button, or plus titleMargin.Bottom + 2
            // = 9 for the empty label. A label ending at 60 gives 69; if every category is
            // filtered out, the title's bottom is used as is.
            SetBounds(new Rectangle(
                Bounds.X,
                Bounds.Y,
                Bounds.Width,
                lastItem.Bounds.Bottom + (lastItem is CategoryButton ? 1 : 0) + (lastItem is LabelItem ? titleMargin.Bottom + 2 : 0)));

            // With search text entered, the control is disabled when no button is last, meaning no
            // match or an empty library.
            if (!string.IsNullOrEmpty(GetSearchText()) && lastItem is CategoryButton == false)
                SetEnabled(false);
            else
                SetEnabled(true);

            // Cleared only after a full pass; an abandoned pass returns before this line.
            SetRefreshPending(false);

            base.OnRefresh();
        }

        /// <summary>
        /// Draws the content of the control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the title, the label and every owned button, whether or not the last pass
            // made it a child.
            _title.Paint(e);
            _emptyLibraryLabel.Paint(e);

            foreach (var categoryControl in _categories.Select(kvp => kvp.Value))
            {
                categoryControl.Paint(e);
            }
        }

        protected override void OnSizeChanged()
        {
            // Button widths come from GetPixelWidth, so a resize needs a new layout.
            SetRefreshPending(true);

            base.OnSizeChanged();
        }

        protected override void OnScaleChanged()
        {
            // Scale goes to every owned element, including buttons hidden by the filter, so they
            // match when shown again.
            _emptyLibraryLabel.SetScale(GetScale());
            _title.SetScale(GetScale());

            foreach (var item in _categories)
            {
                item.Value.SetScale(GetScale());
            }

            base.OnScaleChanged();
        }

        protected override void OnFontSizeScaleFactorChanged()
        {
            // Like OnScaleChanged, the factor is pushed to hidden buttons as well.
            _title.FontSizeScaleFactor = FontSizeScaleFactor;
            _emptyLibraryLabel.FontSizeScaleFactor = FontSizeScaleFactor;

            foreach (var item in _categories)
            {
                item.Value.FontSizeScaleFactor = FontSizeScaleFactor;
            }

            base.OnFontSizeScaleFactorChanged();
        }

        /// <summary>
        /// Adds controls for current shape categories.
        /// </summary>
        protected void RebuildCategoryButtons()
        {
            // Remove the existing child controls.
            while (_categories.Count > 0)
            {
                // Takes any remaining entry on each pass. Focus-moved is raised before the entry
                // leaves _categories and item-removed after, the same order as
                // RemoveCategoryButton.
                KeyValuePair<ICategory, CategoryButton> item = _categories.First();

                RaiseFocusMoved(item.Value);

                _categories.Remove(item.Key);

                RaiseItemRemoved(item.Value);

                SetRefreshPending(true);
            }

            // Locked so the category list cannot change while it is enumerated.
            lock (GetShapeLibrary().SyncRoot)
            {
                foreach (var category in GetShapeLibrary().Categories)
                {
                    if (category.IsPublic && !category.IsPaid)
                        AddCategoryButton(category);

                    // Every category is subscribed, including private or paid ones, so a later
                    // property change can give it a button.
                    category.PropertiesChanged += OnCategoryPropertiesChanged;
                }
            }
        }

        /// <summary>
        /// Adds a child control for a shape category.
        /// </summary>
        /// <remarks>
        /// If a control for the shape category already exists, returns the existing control instead.
        /// </remarks>
        /// <returns>Returns the added or existing control.</returns>
        protected CategoryButton AddCategoryButton(ICategory category)
        {
            // Calling this again for the same category returns the existing button and raises
            // nothing.
            CategoryButton categoryControl = null;

            if (!_categories.TryGetValue(category, out categoryControl))
            {
                categoryControl = new CategoryButton(this, category, _configuration.GetCategoryButtonStyle());

                // A new button takes the current scale and font factor so it matches its siblings;
                // OnRefresh gives it bounds later.
                categoryControl.SetScale(GetScale());

                categoryControl.FontSizeScaleFactor = FontSizeScaleFactor;

                _categories.Add(category, categoryControl);

                RaiseItemAdded(categoryControl);

                // A new button is not visible until the next OnRefresh pass lays it out.
                SetRefreshPending(true);
            }

            return categoryControl;
        }

        /// <summary>
        /// Removes a child control for a shape category.
        /// </summary>
        /// <returns>Returns true if removed; otherwise false.</returns>
        protected bool RemoveCategoryButton(ICategory category)
        {
            CategoryButton categoryControl;

            // Returns false without raising events when the category has no button, for instance
            // because it was never eligible.
            if (_categories.TryGetValue(category, out categoryControl))
            {
                RaiseFocusMoved(categoryControl);

                _categories.Remove(category);

                RaiseItemRemoved(categoryControl);

                SetRefreshPending(true);

                return true;
            }

            return false;
        }

        #region Filters
        /// <summary>
        /// Every search word must be a substring of the lowercased name or of one comma-separated
        /// tag, trimmed and lowercased. With name "Arrows" and tags "flow, Process", the words
        /// "arr" and "proc" both match, but adding "box" fails. Words are compared as GetTokens
        /// returns them, without lowercasing here.
        /// </summary>
        private bool SatisfyFilter(ICategory category)
        {
            IList<string> words = GetSearchTerms();

            if (words.Count > 0)
            {
                var categoryName = category.Name.ToLowerInvariant();

                // An empty Tags string splits into one empty tag, which contains no non-empty
                // word.
                var tags = category.Tags
                  .Split(new char[] { ',' })
                  .Select(item => item.Trim().ToLowerInvariant());

                foreach (var word in words)
                {
                    bool find = false;

                    if (categoryName.Contains(word))
                    {
                        find = true;
                    }
                    else
                    {
                        foreach (var tag in tags)
                        {
                            if (tag.Contains(word))
                            {
                                find = true;
                                break;
                            }
                        }

                        if (find == false)
                            return false;
                    }
                }

                return true;
            }

            return true;
        }
        #endregion

        #region Shape Library Event Handlers
        private void OnShapeLibraryNameChanged(object sender, EventArgs e)
        {
            // Only the caption changes, so no re-layout is requested.
            ExecuteOnUiThreadAsync(() =>
            {
                _title.SetCaption(GetShapeLibrary().Name);
            });
        }

        private void OnShapeLibraryCategoryAdded(object sender, ItemEventArgs<ICategory> e)
        {
            // May be raised off the UI thread, so creating the button and laying out are queued to
            // the UI thread.
            if (e.Item.IsPublic && !e.Item.IsPaid)
            {
                ExecuteOnUiThreadAsync(() =>
                {
                    AddCategoryButton(e.Item);

                    RegenerateControls();
                });
            }

            // Subscribed whether or not the category gets a button, as in RebuildCategoryButtons,
            // so a later change to its properties is noticed.
            e.Item.PropertiesChanged += OnCategoryPropertiesChanged;
        }

        private void OnShapeLibraryCategoryRemoved(object sender, ItemEventArgs<ICategory> e)
        {
            // Detached at once, on the raising thread; button removal follows on the UI thread.
            e.Item.PropertiesChanged -= OnCategoryPropertiesChanged;

            ExecuteOnUiThreadAsync(() =>
            {
                if (RemoveCategoryButton(e.Item))
                {
                    // A layout is requested only when a button was actually removed.
                    RegenerateControls();
                }
            });
        }

        private void OnShapeLibraryCategoryOrderChanged(object sender, EventArgs e)
        {
            // No button changes, so the flag is set here; OnRefresh walks Categories in library
            // order, which shows the new order.
            SetRefreshPending(true);

            ExecuteOnUiThread(RegenerateControls);
        }

        private void OnOnlineShapeLibraryUpdateStart(object sender, EventArgs e)
        {
            // Runs synchronously and sets 0 progress; DoEvents pumps pending messages so the
            // status bar can repaint before the update goes on.
            ExecuteOnUiThread(() =>
            {
                ((ShapeLibraryListPanel)parent).SetStatusBarText(string.Format(Strings.UpdateFromServerStatus, 0f), string.Empty, false);

                Application.DoEvents();
            });
        }

        private void OnOnlineShapeLibraryUpdateProgress(object sender, ProgressEventArgs e)
        {
            ExecuteOnUiThreadAsync(() =>
            {
                ((ShapeLibraryListPanel)parent).SetStatusBarText(string.Format(Strings.UpdateFromServerStatus, e.Progress), string.Empty, false);
            });
        }

        /// <summary>
        /// Handles only a true result: selects the panel's first element if none is selected and
        /// clears the status text.
        /// </summary>
        private void OnOnlineShapeLibraryUpdateEnd(object sender, ItemEventArgs<bool> e)
        {
            if (e.Item == true)
            {
                ExecuteOnUiThread(() =>
                {
                    var dialog = (ShapeLibraryListPanel)parent;
                    if (dialog.GetSelectedElement() == null)
                        dialog.SelectFirst();

                    dialog.SetStatusBarText(string.Empty, string.Empty, false);

                    Application.DoEvents();
                });
            }
        }

        private void OnOnlineShapeLibraryUpdateError(object sender, ItemEventArgs<Exception> e)
        {
            // The event arguments are held in a local that the queued lambda reads on the UI
            // thread.
            var exception = e;

            ExecuteOnUiThreadAsync(() =>
            {
                string errorMessage;

                var webApiServerException = exception.Item as WebApiServerException;
                // A server error for an invalid password on a restricted category gets its own
                // message; any other failure gets the general one.
                if (webApiServerException != null && webApiServerException.Error == WebApiServerError.InvalidPasswordForRestrictedCategory)
                {
                    errorMessage = Strings.UpdateFromServerFailureInvalidPassword;
                }
                else
                {
                    errorMessage = Strings.UpdateFromServerFailure;
                }

                // The description is the exception text for WebApiException, the DRM message
                // filled with the app name for FasooDrmException, and empty otherwise; the last
                // argument passed to SetStatusBarText is true.
                string description = string.Empty;
                if (exception.Item is WebApiException)
                {
                    description = exception.Item.Message;
                }
                else if (exception.Item is FasooDrmException)
                {
                    description = string.Format(Strings.FasooDrmDetected, Consts.AppName);
                }

                ((ShapeLibraryListPanel)parent).SetStatusBarText(errorMessage, description, true);
            });
        }
        #endregion

        private void OnCategoryPropertiesChanged(object sender, PropertiesChangedEventArgs<CategoryProperty> e)
        {
            // Only RequiredPassword and IsPaid changes are handled; other property changes are
            // ignored.
            if (e.Properties.Contains(CategoryProperty.RequiredPassword) || e.Properties.Contains(CategoryProperty.IsPaid))
            {
                ExecuteOnUiThreadAsync(() =>
                {
                    lock (GetShapeLibrary().SyncRoot)
                    {
                        var category = sender as ICategory;
                        if (category != null)
                        {
                            // Re-checks eligibility and adds or removes the button; both calls do
                            // nothing when the button is already in the wanted state.
                            if (category.IsPublic && !category.IsPaid)
                                AddCategoryButton(category);
                            else
                                RemoveCategoryButton(category);
                        }

                        RegenerateControls();
                    }
                });
            }
        }

        private void OnSearchTokensChanged(object sender, EventArgs e)
        {
            // Does not request a layout itself; it marks the content stale so a running OnRefresh
            // stops and the next one redoes the layout.
            SetRefreshPending(true);

            _contentChanged = true;
        }

        #region RefreshContent
        private void RegenerateControls()
        {
            // Only asks the host to lay out and repaint; the refresh flag must already be set, by
            // AddCategoryButton, RemoveCategoryButton or the caller, for OnRefresh to rebuild the
            // children.
            GetHostControl().PerformLayout();
            GetHostControl().Invalidate();
        }
        #endregion
    }
}
