/*
 * A WinForms control that hosts a category list filling its area and a status bar laid over the
 * bottom of that list. The list is inset by one pixel when a border is drawn, and the status bar
 * is shown only while it holds text. Model and Filter pass straight through to the category list.
 * The list's item selection is turned into an ICategory and raised again as SelectionChanged. A
 * skin engine created here supplies the styles for both children and asks for repaints, and
 * Dispose releases the children and the skin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Controls;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
using Lantevex.ShapeChef.UI.Themes;
using Lantevex.ShapeChef.UI.Controls;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Properties;
using Lantevex.ShapeChef.Common.Localization;
using MarkdownSharp;
using Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm.Controls.WebBrowser;
using Lantevex.ShapeChef.Common.Utilities.PropertyEvents;

namespace Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm.Controls
{
    public class ShapeLibraryListView : System.Windows.Forms.Control
    {
        //---------------------------------------------------------------------------
        // Members

        private CategoryListControl _categoryList;
        /// <summary>
        /// Owned by this control: both children take their styles from it, and it is disposed in
        /// Dispose.
        /// </summary>
        private ISkinEngine _theme = new DefaultSkin();
        StatusBarControl _statusBarControl;
        /// <summary>
        /// When true, OnPaint draws a border and the category list is inset by one pixel on every
        /// side.
        /// </summary>
        bool _showBorder;
        /// <summary>
        /// Raised with a null category when the list's selected item is not a CategoryItem.
        /// </summary>
        public event EventHandler<Common.Utilities.ItemEventArgs<ICategory>> SelectionChanged;

        //---------------------------------------------------------------------------
        // Constructor

        public ShapeLibraryListView()
            : base()
        {
            // variable initialization
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint,
                     true);
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            // The control itself does not take focus; OnGotFocus passes any focus it gets on to
            // the category list.
            SetStyle(ControlStyles.Selectable, false);
            BackColor = SystemColors.Window;

            // A skin repaint request only invalidates this control; the children are not touched
            // here.
            _theme.RepaintRequested += this.OnSkinsChanged;

            SuspendLayout();

            _statusBarControl = new Lantevex.ShapeChef.UI.Controls.StatusBarControl(_theme.StatusBarStyle);
            // Stays hidden until SetStatusBarText gets non-empty text.
            _statusBarControl.Visible = false;
            this.Controls.Add(_statusBarControl);

            _categoryList = new CategoryListControl(this, _theme.MenuListStyle);
            // The list is positioned explicitly only here and in ShowBorder, so the anchors are
            // what keep it matching the control's size on resize.
            _categoryList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            _categoryList.SelectionChanged += this.OnCategoryListSelectionChanged;
            UpdateCategoryListSizeAndPosition();
            this.Controls.Add(_categoryList);

            ResumeLayout();
        }

        //---------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Every child is nulled after disposal, and the block is gated on _theme, so a second
            // Dispose call skips straight to the base class.
            if (disposing && _theme != null)
            {
                if (_statusBarControl != null)
                {
                    _statusBarControl.Dispose();
                    _statusBarControl = null;
                }
                if (_categoryList != null)
                {
                    _categoryList.Dispose();
                    _categoryList = null;
                }
                if (_theme != null)
                {
                    _theme.Dispose();
                    _theme = null;
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // A hidden status bar is not repositioned here; SetStatusBarText positions it before
            // showing it.
            if (_statusBarControl != null && _statusBarControl.Visible)
            {
                UpdateStatusBarSizeAndPosition();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_showBorder && _theme != null)
            {
                // The graphics state is saved and restored so that anything the border drawing
                // changes does not leak into the base painting.
                System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
                _theme.MenuListStyle.BorderEdge.DrawBorder(this, DisplayRectangle, e);
                e.Graphics.Restore(state);
            }

            base.OnPaint(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            _categoryList.Focus();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// The text is always passed to the status bar first, then a null or empty text hides the
        /// bar and any other text shows it.
        /// </summary>
        public void SetStatusBarText(string text, string details = "", bool isError = false)
        {
            _statusBarControl.SetText(text, details, null, isError);
            if (!string.IsNullOrEmpty(text))
            {
                // The bar is sized and placed before it becomes visible, so it never appears at a
                // stale position.
                this.UpdateStatusBarSizeAndPosition();
                _statusBarControl.Visible = true;
            }
            else
            {
                _statusBarControl.Visible = false;
            }
        }

        //---------------------------------------------------------------------------

        private void OnSkinsChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        //---------------------------------------------------------------------------

        public IShapeLibraryCollection Model
        {
            get { return _categoryList.CategoryCollection; }
            set { _categoryList.CategoryCollection = value; }
        }

        //---------------------------------------------------------------------------

        public string Filter
        {
            get
            {
                return _categoryList.Filter;
            }
            set
            {
                _categoryList.Filter = value;
            }
        }

        //---------------------------------------------------------------------------

        private void UpdateCategoryListSizeAndPosition()
        {
            // For example, a 200x100 control with a border puts the list at (1,1) with size
            // 198x98, which leaves a one-pixel ring for the border.
            if (_showBorder)
            {
                _categoryList.Location = new Point(1, 1);
                _categoryList.Size = new Size(Width - 2, Height - 2);
            }
            else
            {
                _categoryList.Location = new Point(0, 0);
                _categoryList.Size = new Size(Width, Height);
            }
        }

        private void UpdateStatusBarSizeAndPosition()
        {
            if (_categoryList != null)
            {
                // The width is clamped to the list's client width while the preferred height is
                // kept. For example, a preferred width of 300 over a list client width of 250
                // gives 250.
                Size preferredSize = _statusBarControl.PreferredSize;
                if (preferredSize.Width > _categoryList.ClientSize.Width)
                {
                    preferredSize.Width = _categoryList.ClientSize.Width;
                }
                _statusBarControl.Size = preferredSize;
                // Anchors the bar to the bottom-left of the list's client area. For example, a
                // list at (1,1) with a client height of 98 and a 20-pixel bar gives y = 1 + 98 -
                // 20 = 79.
                _statusBarControl.Location = new Point(
                    _categoryList.Left + _categoryList.ClientRectangle.Left,
                    _categoryList.Top + _categoryList.ClientRectangle.Bottom - _statusBarControl.Height);
                // Forces an immediate repaint, so the new size and text show before the next
                // message loop pass.
                _statusBarControl.Refresh();
            }
        }

        //---------------------------------------------------------------------------

        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                // Only a real change moves the list and repaints, so setting the same value costs
                // nothing.
                if (_showBorder != value)
                {
                    _showBorder = value;
                    UpdateCategoryListSizeAndPosition();
                    this.Invalidate();
                }
            }
        }

        //---------------------------------------------------------------------------

        public Lantevex.ShapeChef.Common.Model.ShapeLibrary.ICategory SelectedCategory
        {
            get
            {
                // The as-cast yields null for any list item that is not a category, and the
                // property then returns null.
                CategoryItem category = _categoryList.SelectedItem as CategoryItem;
                if (category != null)
                    return category.Category;
                return null;
            }
        }

        //---------------------------------------------------------------------------

        private void OnCategoryListSelectionChanged(object sender, Common.Utilities.ItemEventArgs<ICategoryListItem> e)
        {
            if (e.Item is CategoryItem)
                OnSelectionChanged(((CategoryItem)e.Item).Category);
            else
                OnSelectionChanged(null);
        }

        protected void OnSelectionChanged(ICategory category)
        {
            // Skipped when nobody has subscribed.
            if (this.SelectionChanged != null)
                this.SelectionChanged(this, new Common.Utilities.ItemEventArgs<ICategory>(category));
        }
    }
}
