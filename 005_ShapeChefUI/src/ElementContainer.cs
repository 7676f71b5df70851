using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Utilities;

/// <summary>
/// A scrollable control that hosts a set of elements, tracks the hot and the selected
/// element and forwards mouse and keyboard input to them.
/// </summary>
internal abstract class ElementContainer : ScrollableControl, IControlWithFontSizeScaleFactor, IScrollPositionSource, IElement {
    /// <summary>
    /// Contains all the elements of the container, including nested ones. Used for hit testing.
    /// </summary>
    protected List<IElement> AllElements = new List<IElement>();
    /// <summary>
    /// Contains the root elements (first level of nesting).
    /// </summary>
    protected List<IElement> Elements = new List<IElement>();
    /// <summary>
    /// The element under the mouse.
    /// </summary>
    protected IElement HotElement;
    /// <summary>
    /// The currently selected element.
    /// </summary>
    protected IElement SelectedElement;
    /// <summary>
    /// The element to select after a removal has finished.
    /// </summary>
    /// <remarks>Used internally by RemoveElement</remarks>
    private IElement pendingSelection;
    /// <summary> See <see cref="IsSuspended"/>. </summary>
    private int suspendCount = 0;
    /// <summary>
    /// The text that is split into tokens.
    /// </summary>
    private string text = string.Empty;
    /// <summary>
    /// The parsed tokens
    /// </summary>
    private List<string> tokens = new List<string>();
    protected bool IsApplyingText;
    protected Point LastScrollPosition = Point.Empty;
    /// <summary>
    /// size scale factor
    /// </summary>
    private SizeF scaleFactorSize = new SizeF(1.0f, 1.0f);
    /// <summary>
    /// font size scale factor
    /// </summary>
    private float fontSizeScaleFactor = 1.0f;
    private ChildMouseRouter mouseRouter;
    private EventHandler sizeScaleChanged;
    private EventHandler<PaletteEventArgs> elementAdded;
    private EventHandler<PaletteEventArgs> elementRemoving;
    private EventHandler<PaletteEventArgs> elementRemoved;
    private EventHandler tokensChanged;
    private EventHandler<ItemEventArgs<IElement>> selecting;
    private EventHandler<ItemEventArgs<IElement>> selected;
    protected abstract bool RequiresLayout(Size size, Size minSize);
    public ElementContainer() {
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        this.DoubleBuffered = true;
        this.SetStyle(ControlStyles.ResizeRedraw, true);
        mouseRouter = new ChildMouseRouter(this);
        Application.AddMessageFilter(mouseRouter);
    }

    public void AddSizeScaleChanged(EventHandler handler) {
        this.sizeScaleChanged += handler;
    }

    public void RemoveSizeScaleChanged(EventHandler handler) {
        this.sizeScaleChanged -= handler;
    }

    /// <summary>
    /// Occurs when the font size scale factor has changed.
    /// </summary>
    public event EventHandler FontSizeScaleFactorChanged;

    /// <summary>
    /// Adds a handler that is called when an element has been added.
    /// </summary>
    public void AddElementAdded(EventHandler<PaletteEventArgs> handler) {
        this.elementAdded += handler;
    }

    public void RemoveElementAdded(EventHandler<PaletteEventArgs> handler) {
        this.elementAdded -= handler;
    }

    /// <summary>
    /// Adds a handler that is called before an element is removed.
    /// </summary>
    public void AddElementRemoving(EventHandler<PaletteEventArgs> handler) {
        this.elementRemoving += handler;
    }

    public void RemoveElementRemoving(EventHandler<PaletteEventArgs> handler) {
        this.elementRemoving -= handler;
    }

    /// <summary>
    /// Adds a handler that is called when an element has been removed.
    /// </summary>
    public void AddElementRemoved(EventHandler<PaletteEventArgs> handler) {
        this.elementRemoved += handler;
    }

    public void RemoveElementRemoved(EventHandler<PaletteEventArgs> handler) {
        this.elementRemoved -= handler;
    }

    /// <summary>
    /// Adds a handler that is called when the parsed tokens have changed.
    /// </summary>
    public void AddTokensChanged(EventHandler handler) {
        this.tokensChanged += handler;
    }

    public void RemoveTokensChanged(EventHandler handler) {
        this.tokensChanged -= handler;
    }

    /// <summary>
    /// Adds a handler that is called before an element becomes the selected element.
    /// </summary>
    public void AddSelecting(EventHandler<ItemEventArgs<IElement>> handler) {
        this.selecting += handler;
    }

    public void RemoveSelecting(EventHandler<ItemEventArgs<IElement>> handler) {
        this.selecting -= handler;
    }

    /// <summary>
    /// Adds a handler that is called after an element has become the selected element.
    /// </summary>
    public void AddSelected(EventHandler<ItemEventArgs<IElement>> handler) {
        this.selected += handler;
    }

    public void RemoveSelected(EventHandler<ItemEventArgs<IElement>> handler) {
        this.selected -= handler;
    }

    public IElement GetParentElement() {
        return null;
    }

    Point IScrollPositionSource.AutoScrollPosition {
        get {
            return this.AutoScrollPosition;
        }
    }

    /// <summary>
    /// Gets the size and location of the container in its own coordinates.
    /// </summary>
    public Rectangle GetDisplayBounds() {
        return this.GetBounds();
    }

    /// <summary>
    /// Gets the size and location of the container in its own coordinates.
    /// </summary>
    public Rectangle GetBounds() {
        return new Rectangle(Point.Empty, this.Size);
    }

    /// <summary>
    /// The size scale factor
    /// </summary>
    public SizeF GetScaleFactorSize() {
        return this.scaleFactorSize;
    }

    public void SetScaleFactorSize(SizeF size) {
        if (size != this.scaleFactorSize) {
            this.scaleFactorSize = size;
            this.RaiseSizeScaleChanged();
        }
    }

    /// <summary>
    /// The font size scale factor
    /// </summary>
    public float FontSizeScaleFactor {
        get { return this.fontSizeScaleFactor; }
        set {
            if (value != this.fontSizeScaleFactor) {
                this.fontSizeScaleFactor = value;
                this.RaiseFontSizeScaleFactorChanged();
            }
        }
    }

    /// <summary>
    /// The root elements of the container
    /// </summary>
    public IList<IElement> GetChildElements() {
        return this.Elements.AsReadOnly();
    }

    /// <summary>
    /// Gets the owning control
    /// </summary>
    public Control GetOwnerControl() {
        return null;
    }

    /// <summary>
    /// Contains the element under the mouse
    /// </summary>
    public IElement GetHotElement() {
        if (this.HotElement == null || this.HotElement.GetOwnerControl() != this) {
            return null;
        }
        return this.HotElement;
    }

    /// <summary>
    /// Handles setting the new hot element
    /// </summary>
    /// <param name="element"></param>
    protected void SetHotElement(IElement element) {
        if (this.HotElement != element) {
            if (this.HotElement != null) {
                this.HotElement.MouseLeave();
            }
            this.HotElement = element;
            if (this.HotElement != null) {
                this.HotElement.MouseEnter();
            }
        }
    }

    /// <summary>
    /// Contains the currently selected element
    /// </summary>
    public virtual IElement GetSelectedElement() {
        if (this.SelectedElement == null || this.SelectedElement.GetOwnerControl() != this) {
            return null;
        }
        return this.SelectedElement;
    }

    public virtual void SetSelectedElement(IElement element) {
        if (this.SelectedElement != element) {
            if (element == null || element.GetOwnerControl() == this && element.IsSelectable()) {
                this.OnSelecting(element);
                IElement previous = this.SelectedElement;
                this.SelectedElement = element;
                if (this.SelectedElement != null) {
                    this.ScrollIntoView(this.SelectedElement);
                }
                if (previous != null) {
                    previous.Invalidate();
                }
                if (this.GetSelectedElement() != null) {
                    this.SelectedElement.Invalidate();
                }
                this.OnSelected(element);
            }
        }
    }

    /// <summary>
    /// Check if updates are suspended.
    /// </summary>
    /// <remarks>Derived classes can use this to skip work while updates are suspended.
    /// <see cref="ResumeLayout(bool)"/> should be called after the updates.</remarks>
    public bool IsSuspended() {
        return this.suspendCount > 0;
    }

    public virtual void PaintElements(PaintEventArgs e) {
        if (this.IsSuspended()) {
            return;
        }

        foreach (IElement element in this.Elements.ToArray()) {
            element.PaintElements(e);
        }
    }

    public void HoverAt(Point location) {
    }

    public new void MouseEnter() {
    }

    public new void MouseLeave() {
    }

    public void MouseDownAt(Point location, MouseButtons buttons) {
    }

    public void MouseUpAt(Point location, MouseButtons buttons) {
    }

    public void MouseClickAt(Point location, MouseButtons buttons) {
    }

    public void MouseDoubleClickAt(Point location, MouseButtons buttons) {
    }

    public void HandleKeyDown(Keys keyCode, Keys modifiers) {
    }

    /// <summary>
    /// Retrieves the element following this one.
    /// </summary>
    public IElement GetNextElement(bool forward) {
        return null;
    }

    /// <summary>
    /// Find an element at a certain location
    /// </summary>
    public IElement GetElementAt(Point location) {
        IElement found = null;

        // check the hot element first, it may overlap other elements
        IElement hot = this.GetHotElement();
        if (hot != null && hot.IsVisible()) {
            if (hot.GetBounds().Contains(location)) {
                found = hot;
            }
        }
        if (found == null) {
            foreach (IElement element in this.AllElements) {
                if (element != null && element.IsVisible()) {
                    if (element.Bounds.Contains(location)) {
                        found = element;
                        break;
                    }
                }

            }
        }
        if (found != null) {
            // convert the point to local coordinates, relative to the element occupying the space
            Rectangle bounds = found.GetBounds();
            IElement child = found.GetElementAt(new Point(location.X - bounds.X, location.Y - bounds.Y));
            if (child != null) {
                found = child;
            }
        }
        return found;
    }

    /// <summary>
    /// Find all the elements that intersect an area.
    /// </summary>
    /// <param name="recurse">True if nested elements should also be checked.</param>
    /// <returns>The elements found, never null.</returns>
    public IEnumerable<IElement> GetElementsIntersecting(Rectangle area, bool recurse) {
        List<IElement> result = new List<IElement>();

        foreach (IElement element in this.Elements) {
            if (element.Bounds.IntersectsWith(area)) {
                result.Add(element);
                if (recurse) {
                    result.AddRange(element.GetElementsIntersecting(
                      new Rectangle(area.X - element.Bounds.X, area.Y - element.Bounds.Y, area.Width, area.Height), true));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Check if the given element is nested somewhere below this container.
    /// </summary>
    /// <param name="element">The element to check for.</param>
    /// <returns></returns>
    public bool IsDescendantOf(IElement element) {
        if (element == null) {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602822086));
        }
        if (element.GetParentElement() == null) return false;
        if (element.GetParentElement() == this) return true;

        return this.IsDescendantOf(element.GetParentElement());
    }

    /// <summary>
    /// Disable updates. Call <see cref="ResumeLayout(bool)"/> to re-enable.
    /// </summary>
    /// <remarks>This implementation allows nested disables of updates.</remarks>
    public new void SuspendLayout() {
        this.suspendCount++;
    }

    /// <summary>
    /// Re-enable execution of updates.
    /// </summary>
    public new void ResumeLayout(bool invalidate) {
        if (this.suspendCount > 0) {
            this.suspendCount--;
            if (invalidate) { this.Invalidate(); }
        }
    }

    /// <summary>
    /// Contains the text that is split into tokens.
    /// </summary>
    public string GetText() {
        return this.text;
    }
    public void SetText(string value) {
        if (this.text != value) {
            this.text = value;
            this.tokens = ElementContainer.ParseTokens(this.text);
            this.RaiseTokensChanged();
            this.IsApplyingText = true;
            try {
                if (this.RequiresLayout(this.Size, this.AutoScrollMinSize)) {
                    this.PerformLayout();
                    this.Invalidate();
                }
            } finally {
                this.IsApplyingText = false;
            }
        }
    }

    /// <summary>
    /// The parsed tokens
    /// </summary>
    public IList<string> GetTokens() {
        return this.tokens.AsReadOnly();
    }

    /// <summary>
    /// This will scroll within control to place a specific element in view
    /// </summary>
    public void ScrollIntoView(IElement element) {
        if (element != null) {
            // check if the element is already displayed, and if not, try to position within view
            Rectangle view = this.ClientRectangle;
            view.Offset(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);

            Rectangle bounds = element.GetBounds();
            if (!bounds.IsEmpty && !view.Contains(bounds)) {
                Point position = bounds.Location;
                if (bounds.Top < view.Top) {
                    position.Y = bounds.Top;
                } else if (bounds.Bottom > view.Bottom) {
                    // try to place the element on the bottom of the screen but not scroll past the element if it can't all appear
                    position.Y = Math.Min(bounds.Bottom - view.Height, bounds.Top);
                }
                if (bounds.Left < view.Left) {
                    position.X = bounds.Left;
                } else if (bounds.Right > view.Right) {
                    position.X = Math.Min(bounds.Right - view.Width, bounds.Left);
                }

                this.AutoScrollPosition = position;
            }
        }
    }

    /// <summary>
    /// Selects the next or previous selectable element.
    /// </summary>
    public bool MoveFocus(bool forward) {
        IElement next = null;
        IElement current = this.GetSelectedElement();
        if (current != null) {
            next = current.GetNextElement(forward);
        } else if (this.Elements.Count > 0) {
            next = this.Elements.First().GetNextElement(forward);
        }
        while (next != null && !next.IsSelectable()) {
            next = next.GetNextElement(forward);
        }
        if (next != null) {
            this.SetSelectedElement(next);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Select first element
    /// </summary>
    internal bool SelectFirst() {

        IElement first = this.Elements.FirstOrDefault();
        if (first != null) {
            while (first.GetChildElements().Count > 0) {
                first = first.GetChildElements().First();
            }

            IElement candidate = first;
            while (!candidate.IsSelectable()) {
                candidate = candidate.GetNextElement(true);
                if (candidate == null || candidate == first) break;
            }
            if (candidate != null && candidate.IsSelectable()) {
                this.SetSelectedElement(candidate);
                return true;
            }
        }
        return false;
    }

    #region internal functions

    #region window event handlers

    protected override void Dispose(bool disposing) {
        if (disposing) {
            Application.RemoveMessageFilter(this.mouseRouter);
            this.Elements.Clear();
            foreach (IElement element in this.AllElements) {
                ((IDisposable)element).Dispose();
            }
            this.AllElements.Clear();
        }
        base.Dispose(disposing);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
        if (factor.Width != 1f || factor.Height != 1f) {
            this.scaleFactorSize = new SizeF(this.scaleFactorSize.Width * factor.Width, this.scaleFactorSize.Height * factor.Height);
            this.RaiseSizeScaleChanged();
        }

        base.ScaleControl(factor, specified);
    }

    protected override bool ProcessDialogKey(Keys keyData) {
        if (this.Focused) {
            if (keyData == Keys.Tab || keyData == Keys.Right) {
                if (this.MoveFocus(true)) { return true; }
            } else if (keyData == (Keys.Tab | Keys.Shift) || keyData == Keys.Left) {
                if (this.MoveFocus(false)) { return true; }
            } else if (keyData == Keys.Down) {
                if (this.NavigateTo(NavigationDirection.Down)) { return true; }
            } else if (keyData == Keys.Up) {
                if (this.NavigateTo(NavigationDirection.Up)) { return true; }
            } else if (keyData == Keys.PageDown) {
                if (this.NavigateTo(NavigationDirection.PageDown)) { return true; }
            } else if (keyData == Keys.PageUp) {
                if (this.NavigateTo(NavigationDirection.PageUp)) { return true; }
            } else if (keyData == Keys.Home) {
                if (this.SelectFirst()) { return true; }
            } else if (keyData == Keys.End) {
                if (this.SelectLast()) { return true; }
            }
        }
        return base.ProcessDialogKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e) {
        IElement current = this.GetSelectedElement();
        if (current != null) {
            current.HandleKeyDown(e.KeyCode, e.Modifiers);
        }
        base.OnKeyDown(e);
    }

    protected override void OnLayout(LayoutEventArgs e) {
        if (!this.IsDisposed && !this.Disposing) {
            if (e.AffectedControl == this || e.AffectedControl == null) {
                if (!this.RequiresLayout(this.Size, this.AutoScrollMinSize)) {
                    return;
                }
                this.AutoScrollPosition = new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);
                this.AutoScrollMinSize = new Size(150, this.Elements.Count > 0 ? this.Elements.Last().Bounds.Bottom : this.Height);
            }
        }
        base.OnLayout(e);
    }

    protected override void OnPaint(PaintEventArgs e) {
        if (this.AutoScrollPosition != this.LastScrollPosition) {
            // scrolling moves the content under the mouse, so update the hot element
            Point mouse = this.PointToClient(Control.MousePosition);
            if (this.ClientRectangle.Contains(mouse)) {
                this.OnMouseMove(new MouseEventArgs(Control.MouseButtons, 1, mouse.X, mouse.Y, 0));
            }
            this.LastScrollPosition = this.AutoScrollPosition;
        }

        e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
        e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;

        GraphicsState state = e.Graphics.Save();
        this.PaintElements(e);

        e.Graphics.Restore(state);
        base.OnPaint(e);
    }

    protected override void OnMouseMove(MouseEventArgs e) {
        // reverse any scroll movement
        Point location = new Point(e.Location.X - this.AutoScrollPosition.X, e.Location.Y - this.AutoScrollPosition.Y);

        if (e.Button == MouseButtons.None) {
            this.SetHotElement(this.GetElementAt(location));
        }

        IElement hot = this.GetHotElement();
        if (hot != null) {
            hot.HoverAt(new Point(location.X - hot.Bounds.X, location.Y - hot.Bounds.Y));
        }

        base.OnMouseMove(e);
    }

    protected override void OnMouseDown(MouseEventArgs e) {
        // reverse any scroll movement
        Point location = new Point(e.Location.X - this.AutoScrollPosition.X, e.Location.Y - this.AutoScrollPosition.Y);
        IElement element = this.GetElementAt(location);

        // pass it to the element
        this.SetHotElement(element);
        if (element != null) {
            this.SetSelectedElement(element);
            element.MouseDownAt(new Point(location.X - element.Bounds.X, location.Y - element.Bounds.Y), e.Button);
        }
        this.Focus();
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e) {
        IElement hot = this.GetHotElement();
        if (hot != null) {
            // reverse any scroll movement
            Point location = new Point(e.Location.X - this.AutoScrollPosition.X, e.Location.Y - this.AutoScrollPosition.Y);
            hot.MouseUpAt(new Point(location.X - hot.Bounds.X, location.Y - hot.Bounds.Y), e.Button);
        }

        base.OnMouseUp(e);
    }

    protected override void OnMouseClick(MouseEventArgs e) {
        // reverse any scroll movement
        Point location = new Point(e.Location.X - this.AutoScrollPosition.X, e.Location.Y - this.AutoScrollPosition.Y);
        IElement hot = this.GetHotElement();
        if (hot != null) {
            hot.MouseClickAt(new Point(location.X - hot.Bounds.X, location.Y - hot.Bounds.Y), e.Button);
        }

        base.OnMouseClick(e);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e) {
        // reverse any scroll movement
        Point location = new Point(e.Location.X - this.AutoScrollPosition.X, e.Location.Y - this.AutoScrollPosition.Y);
        IElement hot = this.GetHotElement();
        if (hot != null) {
            hot.MouseDoubleClickAt(new Point(location.X - hot.Bounds.X, location.Y - hot.Bounds.Y), e.Button);
        }

        base.OnMouseDoubleClick(e);
    }

    protected override void OnMouseLeave(EventArgs e) {
        this.SetHotElement(null);

        base.OnMouseLeave(e);
    }

    protected override void OnGotFocus(EventArgs e) {
        IElement current = this.GetSelectedElement();
        if (current != null) {
            current.Invalidate();
        } else {
            this.SelectFirst();
        }
        base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e) {
        IElement current = this.GetSelectedElement();
        if (current != null) {
            current.Invalidate();
        }
        base.OnLostFocus(e);
    }

    #endregion // window event handlers

    /// <summary>
    /// Removes all elements.
    /// </summary>
    protected void ClearElements() {
        for (int i = this.AllElements.Count - 1; i >= 0; i--)
        {
            IElement element = this.AllElements[i];
            this.RemoveElement(element);

            this.AllElements.RemoveAt(i);
            this.Elements.Remove(element);
            this.FinishRemoveElement(element);
        }
    }

    /// <summary>
    /// Select last element
    /// </summary>
    protected bool SelectLast() {

        IElement last = this.Elements.LastOrDefault();
        if (last != null) {
            while (last.GetChildElements().Count > 0) {
                last = last.GetChildElements().Last();
            }

            this.SetSelectedElement(last);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Selects the nearest selectable element in the given direction.
    /// </summary>
    protected bool NavigateTo(NavigationDirection direction) {
        IElement current = this.GetSelectedElement();
        if (current != null) {
            Point probe;
            switch (direction) {
                case NavigationDirection.Down:
                    probe = new Point(current.GetBounds().X + 10, current.GetBounds().Bottom + 10);
                    break;
                case NavigationDirection.Up:
                    probe = new Point(current.GetBounds().X + 10, current.GetBounds().Top - 10);
                    break;
                case NavigationDirection.PageDown:
                    probe = new Point(current.GetBounds().X + 10,
                      Math.Min(current.GetBounds().Top + this.ClientSize.Height, this.AutoScrollMinSize.Height - 10));
                    break;
                case NavigationDirection.PageUp:
                    probe = new Point(current.GetBounds().X + 10, Math.Max(current.GetBounds().Bottom - this.ClientSize.Height, 10));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(ResourceStringLoader.ResolveString(1602822100));
            }

            IElement target = null;
            while ((target == null || !target.IsSelectable()) && probe.X >= 0 &&
                 probe.X <= Math.Max(this.AutoScrollMinSize.Width, this.Width) &&
                 probe.Y >= 0 && probe.Y <= Math.Max(this.AutoScrollMinSize.Height, this.Height)) {
                target = this.GetElementAt(probe);
                if (target == null || !target.IsSelectable()) {
                    if (direction == NavigationDirection.Down || direction == NavigationDirection.PageDown) {
                        probe.Y += 10;
                    } else if (direction == NavigationDirection.Up || direction == NavigationDirection.PageUp) {
                        probe.Y -= 10;
                    } else {
                        throw new ArgumentOutOfRangeException(ResourceStringLoader.ResolveString(1602822064));
                    }
                }
            }
            if (target != null && target.IsSelectable() && current != target) {
                this.SetSelectedElement(target);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Passes the size scale factor to all elements and raises the size scale change.
    /// </summary>
    protected void RaiseSizeScaleChanged() {
        foreach (IElement element in this.AllElements) {
            element.SetScaleFactorSize(this.scaleFactorSize);
        }

        if (this.sizeScaleChanged != null) {
            this.sizeScaleChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Passes the font size scale factor to all elements and child controls.
    /// </summary>
    protected void RaiseFontSizeScaleFactorChanged() {
        foreach (IElement element in this.AllElements) {
            ((IControlWithFontSizeScaleFactor)element).FontSizeScaleFactor = this.fontSizeScaleFactor;
        }

        foreach (Control control in this.Controls) {
            IControlWithFontSizeScaleFactor scalable = control as IControlWithFontSizeScaleFactor;
            if (scalable != null) {
                scalable.FontSizeScaleFactor = this.fontSizeScaleFactor;
            }
        }

        if (this.FontSizeScaleFactorChanged != null) {
            this.FontSizeScaleFactorChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Applies the scale factors to a new element and raises the element added notification.
    /// </summary>
    protected void AddElement(IElement element) {
        element.SetScaleFactorSize(this.scaleFactorSize);
        ((IControlWithFontSizeScaleFactor)element).FontSizeScaleFactor = this.fontSizeScaleFactor;
        if (this.elementAdded != null) {
            this.elementAdded(this, new PaletteEventArgs(element));
        }
    }

    /// <summary>
    /// Moves the selection away from an element that is about to be removed.
    /// </summary>
    protected void RemoveElement(IElement element) {
        if (this.SelectedElement == element || (this.SelectedElement != null && element.IsDescendantOf(this.SelectedElement))) {
            // get the next selectable element
            IElement next = element;
            bool forward = true;
            while (true) {
                next = next.GetNextElement(forward);
                if (next == null) {
                    if (forward) {
                        next = element;
                        forward = false;
                        continue;
                    } else {
                        this.SetSelectedElement(null);
                        break;
                    }
                } else if (!element.IsDescendantOf(next) && next.IsSelectable()) {
                    break;
                }
            }
            if (next != null) {
                this.SetSelectedElement(null);
                this.pendingSelection = next;
            }
        }

        if (this.elementRemoving != null) {
            this.elementRemoving(this, new PaletteEventArgs(element));
        }
    }

    /// <summary>
    /// Restores the selection after an element has been removed.
    /// </summary>
    protected void FinishRemoveElement(IElement element) {
        if (this.pendingSelection != null)
        {
            this.RequiresLayout(this.Size, this.AutoScrollMinSize); // update scrollbars
            this.SetSelectedElement(this.pendingSelection);
            this.pendingSelection = null;
        }
        if (this.elementRemoved != null) {
            this.elementRemoved(this, new PaletteEventArgs(element));
        }
    }

    /// <summary>
    /// Raises the tokens changed notification.
    /// </summary>
    protected void RaiseTokensChanged() {
        if (this.tokensChanged != null) { this.tokensChanged(this, EventArgs.Empty); }
    }

    protected virtual void OnSelecting(IElement element) {
        if (this.selecting != null) { this.selecting(this, new ItemEventArgs<IElement>(element)); }
    }

    protected virtual void OnSelected(IElement element) {
        if (this.selected != null) { this.selected(this, new ItemEventArgs<IElement>(element)); }
    }

    private static List<string> ParseTokens(string value) {
        List<char> separators = new List<char>() { ' ', '\t' };
        List<string> result = new List<string>();
        bool inQuote = false;
        char quoteChar = '\"';
        StringBuilder current = new StringBuilder();

        foreach (char c in value) {
            if (c == '"' || c == '\'') {
                if (!inQuote) {
                    quoteChar = c;
                    inQuote = true;
                    continue;
                } else {
                    if (c == quoteChar) {
                        inQuote = false;
                        continue;
                    }
                }
            }
            if (separators.Contains(c) && !inQuote) {
                string token = current.ToString().Trim().ToLowerInvariant();
                if (token != string.Empty) {
                    if (!result.Contains(token)) result.Add(token);
                }
                current = new StringBuilder();
            } else {
                current.Append(c);
            }
        }

        string last = current.ToString().Trim().ToLowerInvariant();
        if (last != string.Empty) {
            if (!result.Contains(last)) result.Add(last);
        }

        return result;
    }

    #endregion

    int IElement.GetWidth() {
        return this.Width;
    }
    void IElement.SetWidth(int value) {
        this.Width = value;
    }
    int IElement.GetHeight() {
        return this.Height;
    }
    void IElement.SetHeight(int value) {
        this.Height = value;
    }
    Size IElement.GetSize() {
        return this.Size;
    }
    void IElement.SetSize(Size value) {
        this.Size = value;
    }
    void IElement.SetBounds(Rectangle value) {
        this.Bounds = value;
    }
    bool IElement.IsSelectable() {
        return this.CanSelect;
    }
    bool IElement.IsVisible() {
        return this.Visible;
    }

    void IElement.SetVisible(bool value) {
        this.Visible = value;
    }
    void IElement.Invalidate() {
        this.Invalidate();
    }
    void IElement.PerformLayout() {
        this.PerformLayout();
    }

    // IElement members that VisualElement names differently
    Rectangle IElement.GetAbsoluteBounds() { return this.GetBounds(); }
    IElement IElement.GetParent() { return this.GetParentElement(); }
    IList<IElement> IElement.GetChildren() { return this.GetChildElements(); }
    Control IElement.GetHostControl() { return this.GetOwnerControl(); }
    IElement IElement.HitTest(Point location) { return this.GetElementAt(location); }
    IEnumerable<IElement> IElement.GetElementsInRect(Rectangle rect, bool recursive) { return this.GetElementsIntersecting(rect, recursive); }
    IElement IElement.FindAdjacentElement(bool forward) { return this.GetNextElement(forward); }
    IElement IElement.GetFirstActiveDescendant() { return this.GetHotElement(); }
    IElement IElement.GetLastActiveDescendant() { return this.GetSelectedElement(); }
    void IElement.SetActiveChild(IElement element) { this.SetSelectedElement(element); }
    bool IElement.IsFocusable() { return this.CanFocus; }
    bool IElement.IsEffectivelyEnabled() { return this.Enabled; }
    void IElement.AddItemRemoved(EventHandler<PaletteEventArgs> handler) { this.AddElementRemoved(handler); }
    void IElement.RemoveItemRemoved(EventHandler<PaletteEventArgs> handler) { this.RemoveElementRemoved(handler); }
}
