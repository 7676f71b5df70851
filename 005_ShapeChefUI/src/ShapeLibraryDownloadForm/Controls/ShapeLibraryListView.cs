/*
 * Shows a gallery of shape library categories, with an optional one-pixel border and a status
 * strip laid over the gallery's bottom-left corner. A shared paint source supplies the status
 * strip's palette and the overlay used by the gallery and by border painting, and each of its
 * repaint requests invalidates this control. Selections in the gallery become SelectionChanged
 * events that carry the chosen category, or null when the selected item is not a CategoryButton.
 * The model, filter, lock state and font scale are passed through to the gallery, and font scale
 * also goes to the status strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.UI.Common.Utilities;

namespace Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls
{
    public class ShapeLibraryListView : Control, IControlWithFontSizeScaleFactor
    {
        /// <summary>
        /// The gallery and the status strip both draw from this paint source, so Dispose releases
        /// them before it releases the paint source.
        /// </summary>
        private IPaintSource _controller = new PresenterHost();
        private ShapeLibraryListPanel _gallery;
        private HeaderedTextControl _statusBar;
        private bool _showBorder;

        public ShapeLibraryListView()
        {
            // User painting with double buffering and ResizeRedraw lets the border repaint cleanly
            // on every resize. Because the control is not selectable, focus reaches the gallery
            // only through OnGotFocus.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | 
                     ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            BackColor = SystemColors.Window;

            _controller.RepaintRequested += (s, e) => Invalidate();

            // The status strip is added before the gallery. Controls added earlier sit higher in
            // the WinForms z-order, so the strip draws on top of the gallery.
            SuspendLayout();

            _statusBar = new HeaderedTextControl(_controller.GetStatusBarPalette()) { Visible = false };
            Controls.Add(_statusBar);

            _gallery = new ShapeLibraryListPanel(this, _controller.Overlay());
            // Anchoring to all four edges lets the gallery follow later resizes, while
            // UpdateGalleryLocation sets its first bounds from the current size and border
            // setting.
            _gallery.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            _gallery.AddSelected((sender, e) =>
            {
                var button = e.Item as CategoryButton;
                if (button != null)
                {
                    OnSelectionChanged(button.GetCategory());
                }
                else
                {
                    OnSelectionChanged(null);
                }
            });
            UpdateGalleryLocation();

            Controls.Add(_gallery);

            ResumeLayout();
        }


        public event EventHandler FontSizeScaleFactorChanged;

        public event EventHandler<ItemEventArgs<ICategory>> SelectionChanged;

        /// <summary>
        /// The setter compares the new value with the gallery's value. Only a real change reaches
        /// both child controls and raises FontSizeScaleFactorChanged.
        /// </summary>
        public float FontSizeScaleFactor
        {
            get { return _gallery.FontSizeScaleFactor; }
            set
            {
                if (value != _gallery.FontSizeScaleFactor)
                {
                    _gallery.FontSizeScaleFactor = value;
                    _statusBar.FontSizeScaleFactor = value;
                    OnFontSizeScaleFactorChanged();
                }
            }
        }

        public IShapeLibraryCollection Model
        {
            get { return _gallery.GetLibraries(); }
            set { _gallery.SetLibraries(value); }
        }

        public string Filter 
        {
            get { return _gallery.GetText(); }
            set { _gallery.SetText(value); }
        }

        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                if (_showBorder != value)
                {
                    _showBorder = value;
                    UpdateGalleryLocation();
                    Invalidate();
                }
            }
        }

        public bool Locked
        {
            get { return _gallery.IsDisabled(); }
            set { _gallery.SetDisabled(value); }
        }

        public ICategory SelectedCategory
        {
            get 
            {
                var button = _gallery.GetSelectedElement() as CategoryButton;
                if (button != null)
                {
                    return button.GetCategory();
                }
                return null;
            }
        }

        public bool SelectFirstVisibleCategory()
        {
            return _gallery.HasSelectedLibrary();
        }

        /// <summary>
        /// A null or empty text hides the strip. Any other text sizes the strip against the gallery
        /// before it becomes visible, so it never appears at a stale size.
        /// </summary>
        public void SetStatusBarText(string text, string details = "", bool isError = false)
        {
            _statusBar.SetContent(text, details, null, isError);

            if (!string.IsNullOrEmpty(text))
            {
                AdjustStatusBarSize();
                _statusBar.Visible = true;
            }
            else
            {
                _statusBar.Visible = false;
            }
        }

        /// <summary>
        /// The disposing branch requires a non-null paint source, and it sets that field to null at
        /// the end. A second Dispose call therefore skips the children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _controller != null)
            {
                if (_statusBar != null)
                {
                    _statusBar.Dispose();
                    _statusBar = null;
                }

                if (_gallery != null)
                {
                    _gallery.Dispose();
                    _gallery = null;
                }

                if (_controller != null)
                {
                    _controller.Dispose();
                    _controller = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Re-fitting the visible strip after each layout keeps it pinned to the gallery's bottom
        /// edge and no wider than the gallery's client area.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (_statusBar != null && _statusBar.Visible)
            {
                AdjustStatusBarSize();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_showBorder && _controller != null)
            {
                // Make sure to restore any changed state
                System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();

                _controller.Overlay().GetBorderRenderer().DrawBorder(this, DisplayRectangle, e);

                e.Graphics.Restore(state);
            }

            base.OnPaint(e);
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            _gallery.Focus();

            base.OnGotFocus(e);
        }

        protected void OnFontSizeScaleFactorChanged()
        {
            if (FontSizeScaleFactorChanged != null)
            {
                FontSizeScaleFactorChanged(this, EventArgs.Empty);
            }
        }

        protected void OnSelectionChanged(ICategory category)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new ItemEventArgs<ICategory>(category));
            }
        }

        /// <summary>
        /// With a border, a control 200×100 places the gallery at (1,1) with size 198×98, which
        /// leaves one pixel on each side for the border. Without a border, the gallery fills the
        /// whole control.
        /// </summary>
        private void UpdateGalleryLocation()
        {
            if (_showBorder)
            {
                _gallery.Location = new Point(1, 1);
                _gallery.Size = new Size(Width - 2, Height - 2);
            }
            else
            {
                _gallery.Location = new Point(0, 0);
                _gallery.Size = new Size(Width, Height);
            }
        }

        /// <summary>
        /// The strip keeps its preferred height, and its width is clamped to the gallery's client
        /// width. Example: preferred size 300×20, a gallery at top 1 and a client area of 250×98
        /// give size 250×20 at (1, 1+98−20) = (1, 79). Refresh repaints the strip at once.
        /// </summary>
        private void AdjustStatusBarSize()
        {
            if (_gallery != null)
            {
                Size size = _statusBar.PreferredSize;
                if (size.Width > _gallery.ClientSize.Width)
                {
                    size.Width = _gallery.ClientSize.Width;
                }
                _statusBar.Size = size;
                _statusBar.Location = new Point(_gallery.Left + _gallery.ClientRectangle.Left,
                    _gallery.Top + _gallery.ClientRectangle.Bottom - _statusBar.Height);
                _statusBar.Refresh();
            }
        }
    }
}
