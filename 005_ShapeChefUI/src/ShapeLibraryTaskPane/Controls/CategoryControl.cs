/*
 * Shows one category of a shape library as a section that can be expanded or collapsed. The
 * section holds a toggle header, an optional empty-category message, nested CategoryControls and a
 * wrapped grid of ShapeButtons. Two maps link model items to the child controls this control owns;
 * RebuildChildren fills them, and model event handlers keep them in step through
 * ExecuteOnUiThreadAsync. Layout is lazy: SetNeedsLayout(true) marks this control and each
 * enclosing CategoryControl dirty, and OnRefresh rebuilds the visible children list and the height
 * only while dirty. Search terms from a hosting CategoryContainer filter shapes by name, tag or
 * ancestor category name, and a section with no match disables itself.
 */
namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    using Lantevex.QuataTor.Common.Localization;
    using Lantevex.QuataTor.Common.Model.ShapeLibrary;
    using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
    using Lantevex.QuataTor.Common.Utilities;
    using Lantevex.QuataTor.Common.Utilities.Logging;
    using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    internal sealed class CategoryControl : VisualElement
    {
        /// <summary>
        /// Insets around the empty-category message: 2 px left and right, 7 px top and bottom, so
        /// Horizontal is 4 and Bottom is 7 in the layout math.
        /// </summary>
        private static readonly Padding Padding = new Padding(2,7,2,7);

        /// <summary>
        /// Dirty flag, guarded by _invalidateLock; true means the next OnRefresh must rebuild
        /// children and height.
        /// </summary>
        private bool _invalid;
        private ToggleButton _button;
        private LabelItem _emptyCategoryMessage;
        /// <summary>
        /// Set by OnSearchStarted and cleared at the start of OnRefresh; the OnRefresh loops return
        /// as soon as it is set, leaving the dirty flag on so a later pass redoes the work.
        /// </summary>
        private bool _early;
        private IDividerPainter _shapeButtonMetrics;
        /// <summary>
        /// Toggled by BeginHighlight/EndHighlight; while true and expanded, OnPaint draws the
        /// button-space grid over this control.
        /// </summary>
        private bool _hasShapeGrid;
        private ICategory _category;
        private readonly object _invalidateLock = new object();
        /// <summary>
        /// Holds a control for every model subcategory, shown or not; entries are disposed on
        /// removal and in Dispose.
        /// </summary>
        private Dictionary<ICategory, CategoryControl> _categoryCategoryControlMap = new Dictionary<ICategory, CategoryControl>();
        /// <summary>
        /// Holds a button for every model shape, shown or not; filtered-out buttons stay here, only
        /// disabled.
        /// </summary>
        private Dictionary<IShape, ShapeButton> _shapeShapeButtonMap = new Dictionary<IShape, ShapeButton>();

        /// <summary>
        /// The order matters: the category is stored before anything reads GetCategory, the metrics
        /// before RebuildChildren passes them to child controls, and the header before
        /// RebuildChildren sets its checked state. Child creation and event subscription happen
        /// while holding the category's SyncRoot. Search events are hooked only when the host is a
        /// CategoryContainer.
        /// </summary>
        public CategoryControl(IElement parent, ICategory category, IDividerPainter shapeButtonMetrics)
            : base(parent) {
            if (category == null) throw new ArgumentNullException("category");
            if (shapeButtonMetrics == null) throw new ArgumentNullException("shapeButtonMetrics");

            SetCategory(category);

            _shapeButtonMetrics = shapeButtonMetrics;
           
            // Initial size of 300 by 500 pixels; OnRefresh replaces the height once layout runs.
            SetBounds(new Rectangle(0,0,300,500));

            // The header's indent is taken at scale 1, not the current scale.
            _button = new ToggleButton(this, shapeButtonMetrics.GetFont(), shapeButtonMetrics.GetImageIndent(new SizeF(1, 1)));
            _button.SetCaption(category.Name);
            _button.AddToggledHandler(OnChildControlClick);
            _emptyCategoryMessage = new LabelItem(this, shapeButtonMetrics.GetMessageFont());
            
            // init lists
            lock (category.SyncRoot)
            {
                RebuildChildren();
                RegisterTreeWatchers();
            }
            // With any other host, no search handlers are attached and the filter text reads as
            // empty.
            CategoryContainer container = GetHostControl() as CategoryContainer;
            if (container != null)
            {
                container.AddTokensChanged(OnSearchStarted);
                container.AddModeChangedHandler(OnSearchEnded);
            }
            SetNeedsLayout(true);
        }

        /// <summary>
        /// Gets associated category.
        /// </summary>
        public ICategory GetCategory() {
            return _category;
        }

        private void SetCategory(ICategory category) {
            _category = category;
        }

        public ToggleButton GetHeader() {
            return _button;
        }

        internal bool IsHeaderExpanded()
        {
            return _button.GetChecked();
        }

        /// <summary>
        /// Acts only when the header state differs. If the model flag also differs it is written to
        /// the model, and no relayout happens here; if the model already holds the value, only the
        /// header changed, so layout is marked dirty and the host is asked to lay out and repaint.
        /// </summary>
        internal void SetExpanded(bool value)
        {
            if (value != _button.GetChecked())
            {
                _button.SetChecked(value);

                if (GetCategory().IsExpanded != value)
                {
                    GetCategory().IsExpanded = value;
                }
                else
                {
                    SetNeedsLayout(true);

                    GetHostControl().PerformLayout();
                    GetHostControl().Invalidate();
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the model first so later events do not reach disposed children. It
        /// then disposes the header, the message and every child in both maps, nested categories
        /// included.
        /// </summary>
        public override void Dispose() {
            UnRegisterTreeWatchers();
            _button.Dispose();
            _emptyCategoryMessage.Dispose();
            foreach (KeyValuePair<ICategory, CategoryControl> itemControl in _categoryCategoryControlMap) {
                itemControl.Value.Dispose();
            }
            foreach (KeyValuePair<IShape, ShapeButton> itemControl in _shapeShapeButtonMap) {
                itemControl.Value.Dispose();
            }
            
            base.Dispose();
        }

        /// <summary>
        /// Looks only at direct subcategories; returns null when no control exists for the
        /// category.
        /// </summary>
        public CategoryControl FindCategoryControl(ICategory category) {
            CategoryControl result = null;
            _categoryCategoryControlMap.TryGetValue(category, out result);
            return result;
        }

        /// <summary>
        /// Looks only at shapes directly in this category; returns null when none is found.
        /// </summary>
        public ShapeButton FindShapeButton(IShape shape) {
            ShapeButton button = null;
            _shapeShapeButtonMap.TryGetValue(shape, out button);
            return button;
        }

        public void BeginHighlight() {
            _hasShapeGrid = true;
            Invalidate();
        }

        public void EndHighlight() {
            _hasShapeGrid = false;
            Invalidate();
        }

        /// <summary>
        /// Walks the laid-out children in order (header, message, subcategories, shapes) and
        /// recurses into subcategories first. The first focusable shape button becomes the active
        /// child. Children left out by OnRefresh are not searched.
        /// </summary>
        internal bool SelectFirstMatch()
        {
            foreach (IElement control in children)
            {
                if (control is CategoryControl)
                {
                    CategoryControl categoryControl = (CategoryControl) control;
                    bool matchedSearch = categoryControl.SelectFirstMatch();

                    while (matchedSearch)
                    {
                        return matchedSearch;
                    }
                }
                if (control is ShapeButton)
                {
                    ShapeButton shapeButton = (ShapeButton) control;
                    if (shapeButton.IsFocusable())
                    {
                        SetActiveChild(shapeButton);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Read under the same lock that SetNeedsLayout writes under.
        /// </summary>
        protected bool GetNeedsLayout() {
            object sync = _invalidateLock;
            lock (sync) {
                return _invalid;
            }
        }

        /// <summary>
        /// Only true propagates upward: a shape added in a grandchild marks the grandchild, the
        /// child and this control dirty, so every ancestor recomputes its height. Clearing the flag
        /// affects this control alone.
        /// </summary>
        protected void SetNeedsLayout(bool value) {
            object sync = _invalidateLock;
            lock (sync) {
                _invalid = value;
            }
            if (value) {
                CategoryControl parentCategory = parent as CategoryControl;
                if (parentCategory != null) {
                    parentCategory.SetNeedsLayout(true);
                }
            }
        }

        /// <summary>
        /// Empty when the host is not a CategoryContainer, which OnRefresh treats as no filter.
        /// </summary>
        protected string GetFilterText() {
            Control parent = GetHostControl();
            if (parent is CategoryContainer) {
                return ((CategoryContainer)parent).GetText();
            }
            return string.Empty;
        }


        /// <summary>
        /// An empty list makes both IsMatch overloads accept everything.
        /// </summary>
        protected IList<string> GetFilterTerms() {
            Control parent = GetHostControl();
            if (parent is CategoryContainer) {
                return ((CategoryContainer)parent).GetTokens();
            }
            return new List<string>();
        }

        /// <summary>
        /// Reacts only when the removed palette is this control, undoing the search subscriptions
        /// made in the constructor.
        /// </summary>
        protected override void OnParentRemoved(object sender, PaletteEventArgs e) {
            if (ReferenceEquals(e.GetPalette(), this)) {
                CategoryContainer parent = GetHostControl() as CategoryContainer;
                if (parent != null) {
                    parent.RemoveTokensChanged(OnSearchStarted);
                    parent.RemoveModeChangedHandler(OnSearchEnded);
                }
            }
            base.OnParentRemoved(sender, e);
        }

        protected override void OnRefresh() {
            // Cleared first so that a search start arriving during this pass can abandon it.
            _early = false;

            if (!GetNeedsLayout()) {
                return;
            }
            // Guards against running after the header or message is gone.
            if (_button == null || _emptyCategoryMessage == null) {
                // we're being disposed, deal with this later
                return;
            }

            bool matchedSearch = false;

            // The visible list is rebuilt from scratch on every pass. The header always comes
            // first, spans the full width and sits at y 0.
            children.Clear();
            _button.SetBounds(new Rectangle(0, 0, GetPixelWidth(), _button.GetPixelHeight()));
            _button.SetEnabled(true);
            children.Add(_button);

            // Tracks the last placed element; each next position is derived from its Bounds.
            IElement current = _button;

            if (_button.GetChecked()) {
                lock (GetCategory().SyncRoot) {
                    // Empty means no subcategories and no shapes. Read-only categories get the
                    // default text, and others get the add-shape hint.
                    if (GetCategory().Categories.Count() == 0 && GetCategory().Shapes.Count() == 0) {
                        // add empty category notification
                        if (GetCategory().IsReadOnly) {
                            _emptyCategoryMessage.SetLabelText(Strings.EmptyCategoryMessageDefault);
                        }
                        else {
                            _emptyCategoryMessage.SetLabelText(Strings.EmptyCategoryMessageAddShape);
                        }
                        // With a width of 300 and an indent of 20, the message sits at x 22 and y
                        // header-bottom + 7, and is 276 wide.
                        _emptyCategoryMessage.SetBounds(new Rectangle(_shapeButtonMetrics.GetImageIndent(GetScale()) + Padding.Left, current.Bounds.Bottom + Padding.Top, GetPixelWidth() - _shapeButtonMetrics.GetImageIndent(GetScale()) - Padding.Horizontal, 0));
                        _emptyCategoryMessage.Redraw();
                        _emptyCategoryMessage.SetEnabled(true);
                        children.Add(_emptyCategoryMessage);
                        current = _emptyCategoryMessage;
                    }
                    else {
                        _emptyCategoryMessage.SetEnabled(false);
                    }

                    // add categories
                    IEnumerable<ICategory> categories = GetCategory().Categories;
                    // Subcategories stack vertically at the image indent and keep their own
                    // heights. Only enabled ones are added; a child disables itself in its own
                    // OnRefresh when a search finds nothing in it. Any added child counts as a
                    // match.
                    foreach (ICategory itemCategory in categories) {
                        CategoryControl categoryControl = null;
                        if (_categoryCategoryControlMap.TryGetValue(itemCategory, out categoryControl)) {
                            categoryControl.SetBounds(new Rectangle(_shapeButtonMetrics.GetImageIndent(GetScale()), current.Bounds.Bottom, GetPixelWidth() - _shapeButtonMetrics.GetImageIndent(GetScale()), categoryControl.GetPixelHeight()));
                            categoryControl.Redraw();
                            if (categoryControl.enabled) {
                                children.Add(categoryControl);
                                current = categoryControl;
                                matchedSearch = true;
                            }
                            // A search started mid-pass abandons layout here; the dirty flag stays
                            // set.
                            if (_early) {
                                return;
                            }
                        }
                    }
                    if (_shapeShapeButtonMap.Count > 0) {
                        // add shapes
                        Size shapeSize = _shapeButtonMetrics.GetShapeButtonMetrics().GetImageSize(GetCategory().ShowShapeNames, GetCategory().ShapeIconSize, GetScale());

                        // Column count: (width − indent − 1) / (cell + 1), at least 1. Width 300,
                        // indent 20 and a 64 px cell give 279 / 65 = 4 columns.
                        int pageWidth = Math.Max((GetPixelWidth() - _shapeButtonMetrics.GetImageIndent(GetScale()) - 1) / (shapeSize.Width + 1), 1);
                        int actualWidth = shapeSize.Width;
                        // With names shown and room to spare, cells stretch to fill the row:
                        // (int)(279 / 4f) − 1 = 69 − 1 = 68 px wide.
                        if (GetCategory().ShowShapeNames && GetPixelWidth() - _shapeButtonMetrics.GetImageIndent(GetScale()) > actualWidth + 2)
                        {
                            actualWidth = (int) ((GetPixelWidth() - _shapeButtonMetrics.GetImageIndent(GetScale()) - 1)/(float) pageWidth)
                                          - 1;
                        }
                        Point nextPosition = new Point();
                        foreach (IShape itemShape in GetCategory().Shapes) {
                            ShapeButton shapeButton = null;
                            if (_shapeShapeButtonMap.TryGetValue(itemShape, out shapeButton)) {
                                if (IsMatch(shapeButton.GetShape())) {
                                    // Shapes go one pixel right of the previous element. Past
                                    // width − 1 they wrap to indent + 1, one pixel below it. The
                                    // header, message and subcategories all end at or near the
                                    // right edge, so the first shape always starts a new row.
                                    nextPosition.X = current.Bounds.Right + 1;
                                    if (nextPosition.X + actualWidth > GetPixelWidth() - 1) {
                                        // Adds 2 px before the first row only when there is no
                                        // divider, the row is the first one (Y still 0), and the
                                        // previous element is neither the header nor a collapsed
                                        // subcategory.
                                        int extraTop = _shapeButtonMetrics.GetDividerHeight(GetScale()) == 0 && nextPosition.Y == 0
                                            && _shapeButtonMetrics.GetDividerHeight(GetScale()) == 0 && !(current is ToggleButton) && (!(current is CategoryControl) || ((CategoryControl)current).IsHeaderExpanded()) ? 2 : 0;
                                        nextPosition.X = _shapeButtonMetrics.GetImageIndent(GetScale()) + 1;
                                        nextPosition.Y = current.Bounds.Bottom + 1 + extraTop;
                                    }
                                    shapeButton.SetBounds(new Rectangle(nextPosition.X, nextPosition.Y, actualWidth, shapeSize.Height));
                                    shapeButton.SetEnabled(true);
                                    children.Add(shapeButton);
                                    current = shapeButton;
                                    matchedSearch = true;
                                }
                                else {
                                    // Shapes that fail the filter stay in the map but are disabled
                                    // and left out of the visible list.
                                    shapeButton.SetEnabled(false);
                                }
                                if (_early) {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else {
                // Collapsed: every child is disabled. Subcategories get their flag set directly,
                // bypassing the lock and the upward propagation, so they lay out again when this
                // section reopens.
                _emptyCategoryMessage.SetEnabled(false);
                foreach (CategoryControl categoryControl in _categoryCategoryControlMap.Select((e) => e.Value)) {
                    categoryControl.SetEnabled(false);
                    categoryControl._invalid = true;
                    if (_early) {
                        return;
                    }
                }
                foreach (ShapeButton shapeButton in _shapeShapeButtonMap.Select((e) => e.Value)) {
                    shapeButton.SetEnabled(false);
                    if (_early) {
                        return;
                    }
                }
                // The match is taken from the model, so a collapsed section stays visible when any
                // of its contents match the search.
                matchedSearch = IsMatch();
            }
            // Height is the last element's bottom, plus the divider height unless that element is
            // the header, plus 2 after a shape row or 9 after the message. A message ending at 60
            // with a 1 px divider gives 70; a collapsed section is just the header's height.
            SetBounds(new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, current.Bounds.Bottom + (current is ToggleButton ? 0 : _shapeButtonMetrics.GetDividerHeight(GetScale())) + (current is ShapeButton ? 2 : 0) + (current is LabelItem ? Padding.Bottom + 2 : 0)));

            // With search text present and nothing matched, this control disables itself, so its
            // parent leaves it out.
            if (!string.IsNullOrEmpty(GetFilterText()) && !matchedSearch) {
                SetEnabled(false);
            }
            else {
                SetEnabled(true);
            }

            // Cleared only after a full pass; every early return above keeps the control dirty.
            SetNeedsLayout(false);

            base.OnRefresh();
        }

        /// <summary>
        /// The header, the message, the button space and the grid each paint in their own try
        /// block, with errors logged under the category name; child controls are painted without
        /// one.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if (_button == null || _emptyCategoryMessage == null) {
                // we're being disposed, deal with this later
                return;
            }
            try
            {
                _button.Paint(e);
            }
            catch (Exception ex)
            {
                Logger.Error("Error painting category button", ex, GetCategory() != null ? GetCategory().Name : "[null]");

            }

            if (_button.GetChecked()) {
                try
                {
                    _emptyCategoryMessage.Paint(e);
                }
                catch (Exception ex)
                {
                    Logger.Error("Error painting empty category button", ex, GetCategory() != null ? GetCategory().Name : "[null]");
                }
                // The area below the header, painted through the metrics only when the clip
                // rectangle reaches it.
                Rectangle remainingButtonSpace = new Rectangle(GetDisplayBounds().Left, _button.GetDisplayBounds().Bottom, GetPixelWidth(), GetPixelHeight() - _button.GetPixelHeight());
                if (e.ClipRectangle.IntersectsWith(remainingButtonSpace)) {
                    try
                    {
                        _shapeButtonMetrics.PaintButtonSpace(remainingButtonSpace, GetScale(), e);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error painting remaining button space", ex, GetCategory() != null ? GetCategory().Name : "[null]");
                    }
                }

                // categories
                foreach (CategoryControl itemControl in _categoryCategoryControlMap.Select((e1) => e1.Value)) {
                    itemControl.Paint(e);
                }
                // shapes
                foreach (ShapeButton itemControl in _shapeShapeButtonMap.Select((e1) => e1.Value)) {
                    itemControl.Paint(e);
                }
                if (_hasShapeGrid) {
                    // draw grid
                    try
                    {
                        _shapeButtonMetrics.GetButtonPainter().PaintButtonSpaceDebugGrid(GetDisplayBounds(), e);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error painting button space grid", ex, GetCategory() != null ? GetCategory().Name : "[null]");
                    }
                }
            }
        }

        /// <summary>
        /// A new width can change the column count and row wrapping, so layout must be redone.
        /// </summary>
        protected override void OnSizeChanged() {
            SetNeedsLayout(true);
            base.OnSizeChanged();
        }

        /// <summary>
        /// Pushes scale to every owned element, hidden ones included, so they are already correct
        /// when shown.
        /// </summary>
        protected override void OnScaleChanged() {
            _button.SetScale(GetScale());
            _emptyCategoryMessage.SetScale(GetScale());
            foreach (KeyValuePair<ICategory, CategoryControl> itemControl in _categoryCategoryControlMap) {
                itemControl.Value.SetScale(GetScale());
            }
            foreach (KeyValuePair<IShape, ShapeButton> itemShape in _shapeShapeButtonMap) {
                itemShape.Value.SetScale(GetScale());
            }
            base.OnScaleChanged();
        }

        /// <summary>
        /// Like OnScaleChanged, covers hidden children as well.
        /// </summary>
        protected override void OnFontSizeScaleFactorChanged() {
            _button.FontSizeScaleFactor = FontSizeScaleFactor;
            _emptyCategoryMessage.FontSizeScaleFactor = FontSizeScaleFactor;
            foreach (KeyValuePair<ICategory, CategoryControl> itemCategory in _categoryCategoryControlMap) {
                itemCategory.Value.FontSizeScaleFactor = FontSizeScaleFactor;
            }
            foreach (KeyValuePair<IShape, ShapeButton> itemShape in _shapeShapeButtonMap) {
                itemShape.Value.FontSizeScaleFactor = FontSizeScaleFactor;
            }
            base.OnFontSizeScaleFactorChanged();
        }

        /// <summary>
        /// First brings the header in line with the model's expanded flag. Each existing child is
        /// then torn down in a fixed order: focus moves off it, it leaves the map, removal is
        /// raised, then it is disposed. Finally controls are recreated in model order. The
        /// constructor calls this while already holding SyncRoot, and a C# lock is re-entrant on
        /// the same thread.
        /// </summary>
        protected void RebuildChildren() {
            _button.SetChecked(GetCategory().IsExpanded);

            // remove the current structure
            while (_categoryCategoryControlMap.Count > 0) {
                KeyValuePair<ICategory, CategoryControl> itemCategory = _categoryCategoryControlMap.First();
                RaiseFocusMoved(itemCategory.Value);
                _categoryCategoryControlMap.Remove(itemCategory.Key);
                RaiseItemRemoved(itemCategory.Value);
                itemCategory.Value.Dispose();
                SetNeedsLayout(true);
            }
            while (_shapeShapeButtonMap.Count > 0) {
                KeyValuePair<IShape, ShapeButton> itemShape = _shapeShapeButtonMap.First();
                RaiseFocusMoved(itemShape.Value);
                _shapeShapeButtonMap.Remove(itemShape.Key);
                RaiseItemRemoved(itemShape.Value);
                itemShape.Value.Dispose();
                SetNeedsLayout(true);
            }
            lock (GetCategory().SyncRoot) {
                // add categories
                foreach (ICategory itemCategory in GetCategory().Categories) {
                    AddCategoryControl(itemCategory);
                }
                // add shapes
                foreach (IShape itemShape in GetCategory().Shapes) {
                    AddShapeButton(itemShape);
                }
            }
        }

        /// <summary>
        /// The new child shares the metrics and inherits the current scale and font factor.
        /// Dictionary.Add throws ArgumentException if the category is already mapped.
        /// </summary>
        protected CategoryControl AddCategoryControl(ICategory category) {
            CategoryControl control = new CategoryControl(this, category, _shapeButtonMetrics);
            control.SetScale(GetScale());
            control.FontSizeScaleFactor = FontSizeScaleFactor;
            _categoryCategoryControlMap.Add(category, control);
            RaiseItemAdded(control);
            SetNeedsLayout(true);
            return control;
        }

        /// <summary>
        /// Returns false for an unknown category; otherwise it uses the same teardown order as
        /// RebuildChildren.
        /// </summary>
        protected bool RemoveCategoryControl(ICategory category) {
            CategoryControl control;
            if (_categoryCategoryControlMap.TryGetValue(category, out control)) {
                RaiseFocusMoved(control);
                _categoryCategoryControlMap.Remove(category);
                RaiseItemRemoved(control);
                control.Dispose();
                SetNeedsLayout(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Buttons get the shape-button metrics from the divider painter. A duplicate shape throws,
        /// as with categories.
        /// </summary>
        protected ShapeButton AddShapeButton(IShape shape) {
            ShapeButton shapeButton = new ShapeButton(this, shape, _shapeButtonMetrics.GetShapeButtonMetrics());
            shapeButton.SetScale(GetScale());
            shapeButton.FontSizeScaleFactor = FontSizeScaleFactor;
            _shapeShapeButtonMap.Add(shape, shapeButton);
            RaiseItemAdded(shapeButton);
            SetNeedsLayout(true);
            return shapeButton;
        }

        /// <summary>
        /// Returns false when the shape has no button.
        /// </summary>
        protected bool RemoveShapeButton(IShape shape) {
            ShapeButton shapeButton;
            if (_shapeShapeButtonMap.TryGetValue(shape, out shapeButton)) {
                RaiseFocusMoved(shapeButton);
                _shapeShapeButtonMap.Remove(shape);
                RaiseItemRemoved(shapeButton);
                shapeButton.Dispose();
                SetNeedsLayout(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shape order changes share the category-order handler because both only need a relayout.
        /// The library hook is skipped when the category has no ShapeLibrary.
        /// </summary>
        private void RegisterTreeWatchers() {
            // register for changes
            GetCategory().NameChanged += OnCategoryNameChanged;
            GetCategory().PropertiesChanged += OnCategoryPropertiesChanged;
            GetCategory().CategoryAdded += OnCategoryAdded;
            GetCategory().CategoryRemoved += OnCategoryRemoved;
            GetCategory().CategoryOrderChanged += OnCategoryOrderChanged;
            GetCategory().ShapeAdded += OnShapeAdded;
            GetCategory().ShapeRemoved += OnShapeRemoved;
            GetCategory().ShapeOrderChanged += OnCategoryOrderChanged;
            GetCategory().IsExpandedChanged += OnIsExpandedChanged;
            if (GetCategory().ShapeLibrary != null) {
                GetCategory().ShapeLibrary.PropertiesChanged += OnShapeLibraryPropertiesChanged;
            }
        }

        /// <summary>
        /// Mirrors RegisterTreeWatchers handler for handler.
        /// </summary>
        private void UnRegisterTreeWatchers() {
            // unregister from changes
            GetCategory().NameChanged -= OnCategoryNameChanged;
            GetCategory().PropertiesChanged -= OnCategoryPropertiesChanged;
            GetCategory().CategoryAdded -= OnCategoryAdded;
            GetCategory().CategoryRemoved -= OnCategoryRemoved;
            GetCategory().CategoryOrderChanged -= OnCategoryOrderChanged;
            GetCategory().ShapeAdded -= OnShapeAdded;
            GetCategory().ShapeRemoved -= OnShapeRemoved;
            GetCategory().ShapeOrderChanged -= OnCategoryOrderChanged;
            GetCategory().IsExpandedChanged -= OnIsExpandedChanged;
            if (GetCategory().ShapeLibrary != null) {
                GetCategory().ShapeLibrary.PropertiesChanged -= OnShapeLibraryPropertiesChanged;
            }
        }

        /// <summary>
        /// Model-based check used for collapsed sections, whose children are not laid out. It
        /// recurses through mapped subcategories and tests mapped shapes, returning on the first
        /// hit.
        /// </summary>
        private bool IsMatch() {
            if (GetFilterTerms().Count == 0) {
                return true;
            }

            lock (GetCategory().SyncRoot) {
                foreach (ICategory itemCategory in GetCategory().Categories) {
                    CategoryControl categoryControl = null;
                    if (_categoryCategoryControlMap.TryGetValue(itemCategory, out categoryControl)) {
                        if (categoryControl.IsMatch()) {
                            return true;
                        }
                    }
                }
                foreach (IShape itemShape in GetCategory().Shapes) {
                    ShapeButton shapeButton = null;
                    if (_shapeShapeButtonMap.TryGetValue(itemShape, out shapeButton)) {
                        if (IsMatch(itemShape)) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Every token must appear as a substring of the lower-cased name, of any trimmed,
        /// lower-cased comma-separated tag, or of the name of the shape's category or any ancestor.
        /// Tokens are compared as given. For example, the tokens "arr" and "blue" against the shape
        /// "Arrow Right" with tags "Blue, flow" match via the name and the tag.
        /// </summary>
        private bool IsMatch(IShape shape) {
            IList<string> searchTokens = GetFilterTerms();
            if (searchTokens.Count > 0) {
                string name = shape.Name.ToLowerInvariant();
                IEnumerable<string> tags = shape.Tags.Split(',').Select((e) => e.Trim().ToLowerInvariant());
                List<string> categories = new List<string>();
                for (ICategory category = shape.Category; category != null; category = category.ParentCategory) {
                    categories.Add(category.Name.ToLowerInvariant());
                }
                foreach (string itemSearch in searchTokens) {
                    bool matchWord = false;
                    if (name.Contains(itemSearch)) {
                        matchWord = true;
                    }
                    else {
                        foreach (string itemTag in tags) {
                            if (itemTag.Contains(itemSearch)) {
                                matchWord = true;
                                break;
                            }
                        }
                        if (!matchWord) {
                            foreach (string category in categories) {
                                if (category.Contains(itemSearch)) {
                                    matchWord = true;
                                    break;
                                }
                            }
                            if (!matchWord) {
                                return false; // this token did not match
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Header toggle handler: copies the state to the model, then relayouts. When the section
        /// is now expanded and the event flag is set, a host implementing IScrollPositionSource
        /// scrolls this section into view.
        /// </summary>
        private void OnChildControlClick(object sender, FlagEventArgs e) {
            GetCategory().IsExpanded = _button.GetChecked();
            SetNeedsLayout(true);
            
            GetHostControl().PerformLayout();
            GetHostControl().Invalidate();

            if (_button.GetChecked() && e.GetFlag()) {
                IScrollPositionSource container = GetHostControl() as IScrollPositionSource;
                if (container != null) {
                    container.ScrollIntoView(this);
                }
            }
        }

        /// <summary>
        /// Caption updates, like the other model handlers below, are deferred through
        /// ExecuteOnUiThreadAsync.
        /// </summary>
        private void OnCategoryNameChanged(object sender, EventArgs e) {
            ExecuteOnUiThreadAsync(() => _button.SetCaption(GetCategory().Name));
        }

        /// <summary>
        /// Only properties that change cell size matter. The dirty flag is set at once, and host
        /// layout is deferred.
        /// </summary>
        private void OnCategoryPropertiesChanged(object sender, PropertiesChangedEventArgs<CategoryProperty> e) {
            if (e.Properties.Contains(CategoryProperty.ShowShapeNames) || e.Properties.Contains(CategoryProperty.ShapeIconSize)) {
                SetNeedsLayout(true);
                ExecuteOnUiThreadAsync(InvokeLayoutChanged);
            }
        }

        /// <summary>
        /// Children are placed in model order during OnRefresh, so marking dirty is enough; the
        /// maps stay as they are.
        /// </summary>
        private void OnCategoryOrderChanged(object sender, EventArgs e) {
            SetNeedsLayout(true);
            ExecuteOnUiThreadAsync(() => {
                
                GetHostControl().PerformLayout();
                GetHostControl().Invalidate();
            });
        }

        /// <summary>
        /// Syncs the header only; relayout follows from the header's toggle handling or a later
        /// refresh.
        /// </summary>
        private void OnIsExpandedChanged(object sender, EventArgs e) {
            ExecuteOnUiThreadAsync(() => _button.SetChecked(GetCategory().IsExpanded));
        }

        /// <summary>
        /// Map changes and host layout run together inside the deferred action; AddCategoryControl
        /// marks the control dirty.
        /// </summary>
        private void OnCategoryAdded(object sender, ItemEventArgs<ICategory> e) {
            ExecuteOnUiThreadAsync(() => {
                AddCategoryControl(e.Item);
                
                GetHostControl().PerformLayout();
                GetHostControl().Invalidate();
            });
        }

        private void OnCategoryRemoved(object sender, ItemEventArgs<ICategory> e) {
            ExecuteOnUiThreadAsync(() => {
                RemoveCategoryControl(e.Item);
                
                GetHostControl().PerformLayout();
                GetHostControl().Invalidate();
            });
        }

        private void OnShapeAdded(object sender, ItemEventArgs<IShape> e) {
            ExecuteOnUiThreadAsync(() => {
                AddShapeButton(e.Item);
                
                GetHostControl().PerformLayout();
                GetHostControl().Invalidate();
            });
        }

        /// <summary>
        /// The removed item is captured before deferring, and the removal then relayouts the host.
        /// </summary>
        private void OnShapeRemoved(object sender, ItemEventArgs<IShape> e) {
            IShape shape = e.Item;
            ExecuteOnUiThreadAsync(() => {
                RemoveShapeButton(shape);
                
                GetHostControl().PerformLayout();
                GetHostControl().Invalidate();
            });
        }

        /// <summary>
        /// Any library property change triggers a full relayout.
        /// </summary>
        private void OnShapeLibraryPropertiesChanged(object sender, PropertiesChangedEventArgs<ShapeLibraryProperty> e) {
            SetNeedsLayout(true);
            ExecuteOnUiThreadAsync(() => {
                
                GetHostControl().PerformLayout();
                GetHostControl().Invalidate();
            });
        }

        /// <summary>
        /// With search text, the header is forced open with its handler detached, so the model's
        /// expanded flag is not overwritten; the finally block reattaches the handler even if
        /// SetChecked throws. With empty text, the model state returns. Setting _early makes a
        /// running OnRefresh pass stop.
        /// </summary>
        private void OnSearchStarted(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(GetFilterText())) {
                _button.RemoveToggledHandler(OnChildControlClick);
                try {
                    _button.SetChecked(true);
                }
                finally {
                    _button.AddToggledHandler(OnChildControlClick);
                }
            }
            else {
                _button.SetChecked(GetCategory().IsExpanded);
            }
            SetNeedsLayout(true);
            _early = true;
        }

        /// <summary>
        /// Marks dirty only; the next refresh reapplies the model state and the filter.
        /// </summary>
        private void OnSearchEnded(object sender, EventArgs e) {
            SetNeedsLayout(true);
        }

        private void InvokeLayoutChanged()
        {
            GetHostControl().PerformLayout();
            GetHostControl().Invalidate();
        }
    }
}
