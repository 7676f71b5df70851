/*
 * Shows the libraries of a bound collection as a vertical stack of ShapeLibraryControls, or a
 * single empty-list label when the collection is empty. SetLibraries swaps the collection,
 * rebuilding a library-to-control map and moving the collection event subscriptions; Added,
 * Removed and OrderChanged events are posted to the UI thread, change the map under the
 * collection's SyncRoot and then request layout and repaint. RequiresLayout stacks the controls of
 * enabled libraries and reruns at a narrower width when a vertical scroll bar is needed. While
 * disabled, keyboard and mouse messages are dropped; key presses do type-ahead selection of
 * categories within the current library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls;

internal sealed class ShapeLibraryListPanel : ElementContainer
{
    #region Fields

    /// <summary>
    /// Win32 keyboard, mouse button, mouse move and wheel message ids; WndProc discards exactly
    /// these while the panel is disabled.
    /// </summary>
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;
    private const int WM_MOUSEMOVE = 0x0200;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;
    private const int WM_LBUTTONDBLCLK = 0x0203;
    private const int WM_RBUTTONDOWN = 0x0204;
    private const int WM_RBUTTONUP = 0x0205;
    private const int WM_RBUTTONDBLCLK = 0x0206;
    private const int WM_MBUTTONDOWN = 0x0207;
    private const int WM_MBUTTONUP = 0x0208;
    private const int WM_MBUTTONDBLCLK = 0x0209;
    private const int WM_MOUSEWHEEL = 0x020A;
    private const int WM_MOUSEHWHEEL = 0x020E;

    /// <summary>
    /// Inset of the empty-list label: it starts at Left/Top and is made Horizontal (2 + 2 = 4
    /// pixels) narrower than the layout width.
    /// </summary>
    private static readonly Padding SHAPE_LIBRARY_TEXT_PADDING = new Padding(2, 7, 2, 7);

    private ShapeLibraryListView _headerCanvasPanel;
    private IDataBound _shapeLibraryExplorer;
    private IShapeLibraryCollection _shapeLibraries;
    /// <summary>
    /// Empty-list label; it stays in AllElements permanently but joins Elements only in a layout
    /// pass that finds no libraries.
    /// </summary>
    private LabelItem _noQuickItemsVisibleAccessibleObject;
    private bool _isDisabled;
    /// <summary>
    /// Restarted on every key press; under one second elapsed means the next character extends the
    /// type-ahead prefix.
    /// </summary>
    private Stopwatch _timeFromLastKeystroke;

    /// <summary>
    /// One control per library, reused across layout passes; AddCategories and the Added/Removed
    /// handlers keep its keys in step with the collection.
    /// </summary>
    private Dictionary<IShapeLibrary, ShapeLibraryControl> _shapeLibraryControls = new Dictionary<IShapeLibrary, ShapeLibraryControl>();
    /// <summary>
    /// Id of the latest layout pass; a pass that pumps messages gives up if a newer pass has
    /// replaced this id.
    /// </summary>
    private Guid _currentArrangeId = Guid.Empty;
    private string _searchString = string.Empty;

    #endregion

    #region Constructor

    /// <summary>
    /// Both dependencies are required; the empty-list label is built from the explorer session's
    /// localizer and registered once in AllElements.
    /// </summary>
    public ShapeLibraryListPanel(ShapeLibraryListView headerCanvasPanel, IDataBound shapeLibraryExplorer)
    {
        if (headerCanvasPanel == null)
            throw new System.ArgumentNullException("headerCanvasPanel");

        if (shapeLibraryExplorer == null)
            throw new System.ArgumentNullException("shapeLibraryExplorer");

        _headerCanvasPanel = headerCanvasPanel;
        _shapeLibraryExplorer = shapeLibraryExplorer;

        _noQuickItemsVisibleAccessibleObject = new LabelItem(this, shapeLibraryExplorer.GetSession().GetLocalizer());
        AllElements.Add(_noQuickItemsVisibleAccessibleObject);
    }

    #endregion

    #region Properties

    #region ShapeLibraries

    public IShapeLibraryCollection GetLibraries()
    {
        return _shapeLibraries;
    }

    /// <summary>
    /// Assigning the same instance does nothing. Otherwise the old collection is detached under its
    /// own lock and every control is removed, then controls are created and events subscribed while
    /// holding the new collection's lock, the same lock the Added/Removed handlers take.
    /// </summary>
    public void SetLibraries(IShapeLibraryCollection value)
    {
        if (_shapeLibraries != value)
        {
            if (_shapeLibraries != null)
            {
                lock (_shapeLibraries.SyncRoot)
                {
                    // Events are detached before the controls go, so later collection changes no
                    // longer reach this panel.
                    UnsubscribeEvents();
                    foreach (IShapeLibrary shapeLibrary in _shapeLibraries)
                    {
                        RemoveShapeLibrary(shapeLibrary);
                    }
                }
            }

            _shapeLibraries = value;

            if (_shapeLibraries != null)
            {
                lock (_shapeLibraries.SyncRoot)
                {
                    AddCategories();
                    SubscribeEvents();
                }
            }

            // Null is accepted and leaves the panel without libraries; layout and repaint run
            // either way.
            PerformLayout();
            Invalidate();
        }
    }

    #endregion

    #region Disabled

    public bool IsDisabled()
    {
        return _isDisabled;
    }

    public void SetDisabled(bool value)
    {
        if (value != _isDisabled)
        {
            _isDisabled = value;
            // A disabled panel is skipped by Tab navigation; its mouse and key input is blocked
            // separately in WndProc.
            TabStop = !_isDisabled;
        }
    }

    #endregion

    #endregion

    #region Methods

    #region Overrides

    public override void PaintElements(PaintEventArgs e)
    {
        // Paint order: renderer background, then the empty-list label, then the laid-out elements
        // on top.
        _shapeLibraryExplorer.GetRenderer().FillWithBackground(e.ClipRectangle, e);
        _noQuickItemsVisibleAccessibleObject.Paint(e);
        base.PaintElements(e);
    }

    public bool HasSelectedLibrary()
    {
        // Asks each library control in turn to select its highlighted category and returns true at
        // the first that succeeds; other elements are ignored and false means none did.
        foreach (IElement element in Elements)
        {
            if (element is ShapeLibraryControl)
            {
                bool eval = ((ShapeLibraryControl)element).TrySelectHighlightedCategory();
                if (eval)
                    return eval;
            }
        }

        return false;
    }

    internal void SetStatusBarText(string text1, string text2, bool useMnemonics)
    {
        _headerCanvasPanel.SetStatusBarText(text1, text2, useMnemonics);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            UnsubscribeEvents();
            _shapeLibraryControls.Clear();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Searches for a control based on the letters/numbers being entered on the keyboard
    /// </summary>
    /// <remarks>Only the categories of the selected shape library will be searched</remarks>
    /// <param name="e">Keyboard event arguments</param>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        // Backspace clears the prefix. Any other character extends it if it comes within one
        // second of the previous key press, else starts a new prefix: 'b' then 'a' 400 ms later
        // searches "ba", while 'a' 1.5 s later searches "a".
        if (e.KeyChar != (char)Keys.Back)
        {
            if (_timeFromLastKeystroke == null || _timeFromLastKeystroke.ElapsedMilliseconds < 1000)
                _searchString += e.KeyChar;
            else
                _searchString = e.KeyChar.ToString();

            IElement sender = GetSelectedElement();
            if (sender != null)
            {
                ShapeLibraryControl shapeLibraryControl = null;
                // Focus may sit on a category or toggle button inside a library, or on the library
                // control itself; either way the search runs over that library's children.
                if (sender is CategoryButton || sender is ToggleButton)                    
                    shapeLibraryControl = sender.GetParent() as ShapeLibraryControl;                        
                else                        
                    shapeLibraryControl = sender as ShapeLibraryControl;                        

                if (shapeLibraryControl != null)
                {
                    // Picks the first category, in child order, whose name starts with the prefix
                    // under invariant-culture case-insensitive comparison; with no match the
                    // selection stays as it was.
                    IElement child = shapeLibraryControl.GetChildren().FirstOrDefault(a => a is CategoryButton && ((INamed)((CategoryButton)a).GetShapeCategory()).Name.StartsWith(_searchString, StringComparison.InvariantCultureIgnoreCase));
                    if (child != null)
                        SetSelectedElement(child);
                }
            }
        }
        else            
            _searchString = string.Empty;            

        // The timer restarts on every key, Backspace included.
        _timeFromLastKeystroke = Stopwatch.StartNew();
        base.OnKeyPress(e);
    }

    protected override void WndProc(ref Message m)
    {
        // Listed input messages are discarded before base handling; all other messages, painting
        // included, still pass through.
        if (_isDisabled)
            if (m.Msg == WM_KEYDOWN ||
                m.Msg == WM_KEYUP ||
                m.Msg == WM_MOUSEMOVE ||
                m.Msg == WM_LBUTTONDOWN ||
                m.Msg == WM_LBUTTONUP ||
                m.Msg == WM_LBUTTONDBLCLK ||
                m.Msg == WM_RBUTTONDOWN ||
                m.Msg == WM_RBUTTONUP ||
                m.Msg == WM_RBUTTONDBLCLK ||
                m.Msg == WM_MBUTTONDOWN ||
                m.Msg == WM_MBUTTONUP ||
                m.Msg == WM_MBUTTONDBLCLK ||
                m.Msg == WM_MOUSEWHEEL ||
                m.Msg == WM_MOUSEHWHEEL)
                return;
        base.WndProc(ref m);
    }

    /// <summary>
    /// Stacks controls of enabled libraries top to bottom, each as tall as its GetPixelHeight, and
    /// returns true when the layout completes. Without a collection it returns true without
    /// touching Elements.
    /// </summary>
    protected override bool RequiresLayout(Size layoutSize, Size scrollableSize)
    {
        if (_shapeLibraries == null)
            return true;

        // A layout started from within DoEvents below overwrites this id, which tells this pass to
        // give up.
        Guid mType = Guid.NewGuid();
        _currentArrangeId = mType;

        // The first attempt uses the wider of the visible and scrollable widths.
        int maxWidth = Math.Max(layoutSize.Width, scrollableSize.Width);
        bool shouldRepeat;
        do
        {
            // Elements is rebuilt from scratch on each attempt; the controls themselves persist in
            // the map.
            Elements.Clear();
            shouldRepeat = false;
            ShapeLibraryControl previousLibrary = null;
            lock (_shapeLibraries.SyncRoot)
            {
                // Empty collection: the label spans the width less padding with zero height, and
                // continue reaches the loop test with shouldRepeat false, ending the loop.
                if (_shapeLibraries.Count() == 0)
                {
                    _noQuickItemsVisibleAccessibleObject.SetLabelText(Strings.EmptyDownloadDialog);
                    _noQuickItemsVisibleAccessibleObject.Bounds = new Rectangle(SHAPE_LIBRARY_TEXT_PADDING.Left, SHAPE_LIBRARY_TEXT_PADDING.Top, maxWidth - SHAPE_LIBRARY_TEXT_PADDING.Horizontal, 0);

                    _noQuickItemsVisibleAccessibleObject.SetEnabled(true);                        
                    _noQuickItemsVisibleAccessibleObject.Redraw();

                    Elements.Add(_noQuickItemsVisibleAccessibleObject);

                    continue;
                }
                
                _noQuickItemsVisibleAccessibleObject.SetEnabled(false);

                foreach (IShapeLibrary shapeLibrary in _shapeLibraries)
                {
                    ShapeLibraryControl shapeLibraryControl;
                    // Libraries with no control in the map are skipped.
                    if (_shapeLibraryControls.TryGetValue(shapeLibrary, out shapeLibraryControl))
                    {
                        // Top is the bottom of the previous placed control, so disabled libraries
                        // leave no gap: heights 40 and 60 give tops 0 and 40.
                        shapeLibraryControl.Bounds = new Rectangle(0, previousLibrary != null ? previousLibrary.Bounds.Bottom : 0, maxWidth, shapeLibraryControl.GetPixelHeight());
                        shapeLibraryControl.Redraw();

                        // Disabled libraries still get bounds and a redraw but are not added to
                        // Elements.
                        if (shapeLibraryControl.IsEffectivelyEnabled())
                        {
                            // Only while the width equals the layout width: if this control's
                            // bottom passes the visible height, the width shrinks by a vertical
                            // scroll bar and the whole stack is redone. With a 300x200 layout and
                            // a bottom at 220, the second pass uses 300 minus the scroll bar width
                            // and cannot retrigger, since maxWidth no longer equals the layout
                            // width.
                            if (maxWidth == layoutSize.Width && shapeLibraryControl.Bounds.Bottom > layoutSize.Height - (layoutSize.Width < scrollableSize.Width ? SystemInformation.HorizontalScrollBarHeight : 0))
                            {
                                // The control extends beyond the bottom edge of the visible area --> leave room for the vertical scroll bar
                                maxWidth = layoutSize.Width - SystemInformation.VerticalScrollBarWidth;
                                shouldRepeat = true;
                                break;
                            }
                            Elements.Add(shapeLibraryControl);
                            previousLibrary = shapeLibraryControl;
                        }
                        // While IsApplyingText is set, each library yields to pending messages; if
                        // that started a newer layout, this pass returns false and leaves the
                        // newer pass's elements in place.
                        if (IsApplyingText)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            if (_currentArrangeId != mType)
                                return false;
                        }
                    }
                }
            }
        } while (shouldRepeat);

        return true;
    }

    #endregion

    #region Event handles

    /// <summary>
    /// Both subscribe and unsubscribe act on the current collection field, so SetLibraries detaches
    /// before replacing it and attaches after.
    /// </summary>
    private void SubscribeEvents()
    {
        if (_shapeLibraries != null)
        {
            _shapeLibraries.Added += HandleShapeLibrary_Added;
            _shapeLibraries.Removed += HandleShapeLibrary_Removed;
            _shapeLibraries.OrderChanged += HandleShapeLibrary_OrderChanged;
        }
    }

    private void UnsubscribeEvents()
    {
        if (_shapeLibraries != null)
        {
            _shapeLibraries.Added -= HandleShapeLibrary_Added;
            _shapeLibraries.Removed -= HandleShapeLibrary_Removed;
            _shapeLibraries.OrderChanged -= HandleShapeLibrary_OrderChanged;
        }
    }

    /// <summary>
    /// Collection events may arrive on any thread; the work is posted to the UI thread and the map
    /// is changed under SyncRoot, as in SetLibraries.
    /// </summary>
    private void HandleShapeLibrary_Added(object sender, ItemEventArgs<IShapeLibrary> e)
    {
        ControlUtils.ExecuteThreadSafeAsync(this, () =>
        {
            lock (_shapeLibraries.SyncRoot)
            {
                AddShapeLibrary(e.Item);
            }
            PerformLayout();
            Invalidate();
        });
    }

    private void HandleShapeLibrary_Removed(object sender, ItemEventArgs<IShapeLibrary> e)
    {
        ControlUtils.ExecuteThreadSafeAsync(this, () =>
        {
            lock (_shapeLibraries.SyncRoot)
            {
                RemoveShapeLibrary(e.Item);
            }
            PerformLayout();
            Invalidate();
        });
    }

    /// <summary>
    /// Reordering needs no map change, only a layout pass that walks the collection in its new
    /// order.
    /// </summary>
    private void HandleShapeLibrary_OrderChanged(object sender, System.EventArgs e)
    {
        ControlUtils.ExecuteThreadSafeAsync(this, UpdateUi);
    }

    #endregion

    #region Add, update and remove shape libraries

    /// <summary>
    /// Reconciles the map with the collection: controls are created for new libraries, then removed
    /// for libraries no longer present. ToList copies the keys so removals do not disturb the
    /// enumeration; the lock is re-entrant, so callers already holding it are fine.
    /// </summary>
    private void AddCategories()
    {
        if (_shapeLibraries != null)
        {
            lock (_shapeLibraries.SyncRoot)
            {
                foreach (IShapeLibrary shapeLibrary in _shapeLibraries)
                {
                    if (!_shapeLibraryControls.ContainsKey(shapeLibrary))
                        AddShapeLibrary(shapeLibrary);
                }
                foreach (IShapeLibrary shapeLibrary in _shapeLibraryControls.Keys.ToList())
                {
                    if (!_shapeLibraries.Contains(shapeLibrary))
                        RemoveShapeLibrary(shapeLibrary);
                }
            }
        }
    }

    /// <summary>
    /// Dictionary.Add throws if the library already has a control, so callers check the map first.
    /// The control takes the panel's current scale and font scale and is registered in the map,
    /// AllElements and the element list.
    /// </summary>
    private ShapeLibraryControl AddShapeLibrary(IShapeLibrary shapeLibrary)
    {
        ShapeLibraryControl shapeLibraryControl = new ShapeLibraryControl(this, shapeLibrary, _shapeLibraryExplorer.GetSession());
        shapeLibraryControl.SetScaleFactorSize(GetScaleFactorSize());
        shapeLibraryControl.FontSizeScaleFactor = FontSizeScaleFactor;
        _shapeLibraryControls.Add(shapeLibrary, shapeLibraryControl);
        AllElements.Add(shapeLibraryControl);
        AddElement(shapeLibraryControl);
        return shapeLibraryControl;
    }

    /// <summary>
    /// Returns false when the library has no control; otherwise the control leaves the element
    /// list, map and AllElements before FinishRemoveElement.
    /// </summary>
    private bool RemoveShapeLibrary(IShapeLibrary shapeLibrary)
    {
        ShapeLibraryControl shapeLibraryControl;
        if (_shapeLibraryControls.TryGetValue(shapeLibrary, out shapeLibraryControl))
        {
            RemoveElement(shapeLibraryControl);
            _shapeLibraryControls.Remove(shapeLibrary);
            AllElements.Remove(shapeLibraryControl);
            FinishRemoveElement(shapeLibraryControl);
            return true;
        }
        return false;
    }

    private void UpdateUi()
    {
        PerformLayout();
        Invalidate();
    }

    #endregion

    #endregion
}
