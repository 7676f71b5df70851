/*
 * Provides the base for lightweight elements that are painted inside a host WinForms control and
 * arranged as a tree of IElement parents and children. Geometry is kept in unscaled units and
 * converted to pixels through a per-element scale. Host control, screen offsets, enabled state and
 * update suspension are all resolved by walking up the parent chain. Focus is tracked by the host
 * as its active descendant: RaiseFocusMoved moves it to a focusable neighbour found by depth-first
 * traversal in FindNeighbor. When the parent reports this element removed, OnParentRemoved
 * detaches it, and from then on host-dependent calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.UI.Common.Utilities;

#region abstract class VisualElement
/// <summary>
/// Base class of the elements that are drawn inside a host control.
/// </summary>
internal abstract class VisualElement : ComponentFactory.Krypton.Toolkit.IControlWithFontSizeScaleFactor, IElement, IDisposable
{
	#region Fields
	/// <summary>
	/// Set by the constructor and cleared only by OnParentRemoved; once it is null, upward walks
	/// treat this element as a root.
	/// </summary>
	protected IElement parent;
	private bool pressed;
	/// <summary>
	/// Nesting counter: SuspendUpdates adds one, and ResumeUpdates takes one off but never goes
	/// below zero.
	/// </summary>
	private int suspendCount;
	/// <summary>
	/// Unscaled units. Pixel values are these times scale, e.g. raw width 100 at scale 1.5 gives
	/// 150 pixels.
	/// </summary>
	protected RectangleF rawBounds = new RectangleF(0f, 0f, 100f, 100f);
	protected bool enabled = true;
	private SizeF scale = new SizeF(1f, 1f);
	private float fontSizeScaleFactor = 1f;
	/// <summary>
	/// This class only reads the list; GetChildren hands out a read-only wrapper, so only
	/// subclasses can change it.
	/// </summary>
	protected List<IElement> children = new List<IElement>();
	#endregion

	#region Events
	/// <summary>
	/// Private events; outside code subscribes only through the Add/Remove methods below.
	/// </summary>
	private event EventHandler ScaleChanged;
	private event EventHandler<PaletteEventArgs> ItemAdded;
	private event EventHandler<PaletteEventArgs> FocusMoved;
	private event EventHandler<PaletteEventArgs> ItemRemoved;

	/// <summary>
	/// Occurs when the font size scale factor changes.
	/// </summary>
	public event EventHandler FontSizeScaleFactorChanged;
	#endregion

	#region Constructor
	/// <summary>
	/// Throws on a null parent. Subscribes to the parent's ItemRemoved so OnParentRemoved can
	/// detach this element later.
	/// </summary>
	public VisualElement(IElement parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602822035));
		}
		parent.AddItemRemoved(new EventHandler<PaletteEventArgs>(OnParentRemoved));
		this.parent = parent;
	}
	#endregion

	#region Abstract
	protected abstract void OnPaint(PaintEventArgs e);
	#endregion

	#region Event subscription
	public void AddScaleChanged(EventHandler handler)
	{
		ScaleChanged += handler;
	}

	public void RemoveScaleChanged(EventHandler handler)
	{
		ScaleChanged -= handler;
	}

	public void AddItemAdded(EventHandler<PaletteEventArgs> handler)
	{
		ItemAdded += handler;
	}

	public void RemoveItemAdded(EventHandler<PaletteEventArgs> handler)
	{
		ItemAdded -= handler;
	}

	public void AddFocusMoved(EventHandler<PaletteEventArgs> handler)
	{
		FocusMoved += handler;
	}

	public void RemoveFocusMoved(EventHandler<PaletteEventArgs> handler)
	{
		FocusMoved -= handler;
	}

	public void AddItemRemoved(EventHandler<PaletteEventArgs> handler)
	{
		ItemRemoved += handler;
	}

	public void RemoveItemRemoved(EventHandler<PaletteEventArgs> handler)
	{
		ItemRemoved -= handler;
	}
	#endregion

	#region Size and bounds
	public IElement GetParent()
	{
		return parent;
	}

	public int GetPixelWidth()
	{
		// Convert.ToInt32 rounds half to even: raw width 10 at scale 1.25 is 12.5, which gives 12.
		// Reading back a size that was just set can therefore differ by one pixel.
		return Convert.ToInt32(rawBounds.Width * scale.Width);
	}

	public void SetPixelWidth(int width)
	{
		ApplyWidth(width);
	}

	public int GetPixelHeight()
	{
		return Convert.ToInt32(rawBounds.Height * scale.Height);
	}

	public void SetPixelHeight(int height)
	{
		ApplyHeight(height);
	}

	public Size GetPixelSize()
	{
		return new Size(GetPixelWidth(), GetPixelHeight());
	}

	public void SetPixelSize(Size size)
	{
		ApplySize(size);
	}

	/// <summary>
	/// Gets the scaled bounds relative to the parent.
	/// </summary>
	public Rectangle Bounds
	{
		get
		{
			// Each component is scaled and rounded on its own; the position is relative to the
			// parent, not the host.
			return new Rectangle(Convert.ToInt32(rawBounds.Left * scale.Width), Convert.ToInt32(rawBounds.Top * scale.Height), GetPixelWidth(), GetPixelHeight());
		}
		set
		{
			SetBounds(value);
		}
	}

	public void SetBounds(Rectangle bounds)
	{
		ApplyBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
	}

	/// <summary>
	/// Gets the bounds in the coordinates of the host control, including its scroll position.
	/// </summary>
	public Rectangle GetDisplayBounds()
	{
		Rectangle bounds = Bounds;
		// Recursion adds each ancestor's display location, so the result is in the host's
		// coordinates.
		if (parent != null)
		{
			bounds.Offset(parent.GetDisplayBounds().Location);
		}
		// Only a parent that supplies a scroll position shifts the rectangle.
		if (parent is IScrollPositionSource)
		{
			bounds.Offset(((IScrollPositionSource)parent).AutoScrollPosition);
		}
		return bounds;
	}

	public Rectangle GetAbsoluteBounds()
	{
		// A detached element reports Rectangle.Empty. Unlike GetDisplayBounds, no scroll offset is
		// added here.
		if (parent == null)
		{
			return Rectangle.Empty;
		}
		Rectangle bounds = Bounds;
		bounds.Offset(parent.GetAbsoluteBounds().Location);
		return bounds;
	}

	public SizeF GetScale()
	{
		return scale;
	}

	public void SetScale(SizeF value)
	{
		// Events fire only on a real change. OnScaleChanged also calls OnSizeChanged because pixel
		// size depends on scale even though rawBounds stays the same.
		if (value != scale)
		{
			scale = value;
			OnScaleChanged();
		}
	}

	public float FontSizeScaleFactor
	{
		get
		{
			return fontSizeScaleFactor;
		}
		set
		{
			if (value != fontSizeScaleFactor)
			{
				fontSizeScaleFactor = value;
				OnFontSizeScaleFactorChanged();
			}
		}
	}
	#endregion

	#region Hierarchy and focus
	public IList<IElement> GetChildren()
	{
		// The wrapper reflects later changes to the list.
		return children.AsReadOnly();
	}

	public Control GetHostControl()
	{
		// Walks up until a parent that is a Control. Returns null if the chain ends first, e.g.
		// after detaching.
		if (parent is Control)
		{
			return (Control)parent;
		}
		if (parent != null)
		{
			return parent.GetHostControl();
		}
		return null;
	}

	/// <summary>
	/// The host keeps the active element. It is returned only when this element lies on its parent
	/// chain, so this element itself is never returned.
	/// </summary>
	public IElement GetFirstActiveDescendant()
	{
		IElement host = GetHostControl() as IElement;
		if (host != null)
		{
			IElement active = host.GetFirstActiveDescendant();
			if (active != null && IsDescendantOf(active))
			{
				return active;
			}
		}
		return null;
	}

	public IElement GetLastActiveDescendant()
	{
		IElement host = GetHostControl() as IElement;
		if (host != null)
		{
			IElement active = host.GetLastActiveDescendant();
			if (active != null && IsDescendantOf(active))
			{
				return active;
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing when there is no host IElement.
	/// </summary>
	public void SetActiveChild(IElement element)
	{
		IElement host = GetHostControl() as IElement;
		if (host != null)
		{
			host.SetActiveChild(element);
		}
	}

	public virtual bool IsFocusable()
	{
		return false;
	}

	public bool Focused
	{
		get
		{
			Control host = GetHostControl();
			if (host == null)
			{
				return false;
			}
			// True only when the host has focus and this element is the host's last active
			// descendant.
			return host.Focused && IsLastActiveChild();
		}
	}

	public bool IsEffectivelyEnabled()
	{
		// Enabled only if this element and every ancestor up to the root are enabled.
		if (enabled)
		{
			if (GetParent() == null)
			{
				return true;
			}
			return GetParent().IsEffectivelyEnabled();
		}
		return false;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool IsSuspended()
	{
		// True when this element or any ancestor is suspended.
		return suspendCount > 0 || parent != null && parent.IsSuspended();
	}

	protected bool IsFirstActiveChild()
	{
		IElement host = GetHostControl() as IElement;
		if (host == null)
		{
			return false;
		}
		return host.GetFirstActiveDescendant() == this;
	}

	protected bool IsLastActiveChild()
	{
		IElement host = GetHostControl() as IElement;
		if (host == null)
		{
			return false;
		}
		return host.GetLastActiveDescendant() == this;
	}

	protected bool IsPressedState()
	{
		return pressed;
	}

	protected void SetPressedState(bool value)
	{
		if (value != pressed)
		{
			pressed = value;
			OnPressedChanged();
		}
	}
	#endregion

	#region Dispose
	public virtual void Dispose()
	{
	}
	#endregion

	#region Painting
	public void Invalidate()
	{
		// Skips suspended elements and repaints only the display rectangle, and only if it
		// overlaps the host's client area.
		if (!IsSuspended())
		{
			Control host = GetHostControl();
			if (host != null)
			{
				Rectangle bounds = GetDisplayBounds();
				if (host.ClientRectangle.IntersectsWith(bounds))
				{
					host.Invalidate(bounds);
				}
			}
		}
	}

	public void Redraw()
	{
		OnRefresh();
	}

	public void Paint(PaintEventArgs e)
	{
		if (IsSuspended())
		{
			return;
		}
		// Disabled elements and elements outside the clip rectangle are not painted.
		if (!IsEffectivelyEnabled() || !e.ClipRectangle.IntersectsWith(GetDisplayBounds()))
		{
			return;
		}
		OnPaint(e);
	}
	#endregion

	#region Input
	public virtual void OnMouseMove(Point location)
	{
	}

	public virtual void OnMouseEnter()
	{
	}

	/// <summary>
	/// Leaving the element cancels a press, so a later mouse-up elsewhere cannot leave it stuck
	/// pressed.
	/// </summary>
	public virtual void OnMouseLeave()
	{
		SetPressedState(false);
	}

	public virtual void OnMouseDown(Point location, MouseButtons buttons)
	{
		// Any press that includes the left button counts. Release of any button clears the state.
		if ((buttons & MouseButtons.Left) == MouseButtons.Left)
		{
			SetPressedState(true);
		}
	}

	public virtual void OnMouseUp(Point location, MouseButtons buttons)
	{
		SetPressedState(false);
	}

	public virtual void OnMouseClick(Point location, MouseButtons buttons)
	{
	}

	public virtual void OnMouseDoubleClick(Point location, MouseButtons buttons)
	{
	}

	public virtual void OnKeyDown(Keys keyCode, Keys modifiers)
	{
	}
	#endregion

	#region Lookup
	/// <summary>
	/// First tries this element's own deepest first (or last) descendant, then moves on to siblings
	/// and ancestors' siblings. A root element has no neighbour.
	/// </summary>
	public IElement FindAdjacentElement(bool forward)
	{
		if (parent == null)
		{
			return null;
		}
		IElement result = FindNeighbor(this, false, forward);
		if (result == null)
		{
			result = FindNeighbor(this, true, forward);
		}
		return result;
	}

	/// <summary>
	/// The location is in this element's coordinates. The first child in list order that contains
	/// it wins, and the search recurses in that child's coordinates, e.g. (30,40) with a child at
	/// (10,10) is retested at (20,30). This element itself is never returned; null means no child
	/// was hit.
	/// </summary>
	public IElement HitTest(Point location)
	{
		IElement result = null;
		foreach (IElement child in children)
		{
			if (child.Bounds.Contains(location))
			{
				result = child;
				IElement nested = result.HitTest(new Point(location.X - result.Bounds.X, location.Y - result.Bounds.Y));
				if (nested != null)
				{
					result = nested;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Each matching child is followed by its own matches, with the rectangle shifted into that
	/// child's coordinates.
	/// </summary>
	public IEnumerable<IElement> GetElementsInRect(Rectangle rect, bool recursive)
	{
		List<IElement> result = new List<IElement>();
		foreach (IElement child in children)
		{
			if (child.Bounds.IntersectsWith(rect))
			{
				result.Add(child);
				if (recursive)
				{
					result.AddRange(child.GetElementsInRect(new Rectangle(rect.X - child.Bounds.X, rect.Y - child.Bounds.Y, rect.Width, rect.Height), true));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Walks up from element and is true when this element is a strict ancestor of it, so
	/// x.IsDescendantOf(x) is false. Throws on null.
	/// </summary>
	public bool IsDescendantOf(IElement element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602822086));
		}
		if (element.GetParent() == null)
		{
			return false;
		}
		if (element.GetParent() == this)
		{
			return true;
		}
		return IsDescendantOf(element.GetParent());
	}
	#endregion

	#region Update suspension
	public void SuspendUpdates()
	{
		suspendCount++;
	}

	/// <summary>
	/// Extra calls are ignored. Invalidate still does nothing while this element or an ancestor
	/// remains suspended.
	/// </summary>
	public void ResumeUpdates(bool invalidate)
	{
		if (suspendCount > 0)
		{
			suspendCount--;
			if (invalidate)
			{
				Invalidate();
			}
		}
	}
	#endregion

	#region Layout
	/// <summary>
	/// Pixels are divided by scale to get raw units, e.g. x=50 at scale 2 is stored as 25. Location
	/// and size are compared separately, so each callback fires only for the part that changed,
	/// location first.
	/// </summary>
	protected virtual void ApplyBounds(int x, int y, int width, int height)
	{
		RectangleF oldBounds = rawBounds;
		RectangleF newBounds = new RectangleF(x / scale.Width, y / scale.Height, width / scale.Width, height / scale.Height);
		if (rawBounds.X != newBounds.X || rawBounds.Y != newBounds.Y)
		{
			rawBounds.X = newBounds.X;
			rawBounds.Y = newBounds.Y;
			OnLocationChanged();
		}
		// oldBounds is used because rawBounds may already hold the new location. Width and height
		// were not touched by that step.
		if (oldBounds.Width != newBounds.Width || oldBounds.Height != newBounds.Height)
		{
			rawBounds.Width = newBounds.Width;
			rawBounds.Height = newBounds.Height;
			OnSizeChanged();
		}
	}

	protected virtual void ApplySize(Size size)
	{
		SizeF newSize = new SizeF(size.Width / scale.Width, size.Height / scale.Height);
		if (newSize.Width != rawBounds.Width || newSize.Height != rawBounds.Height)
		{
			rawBounds.Width = newSize.Width;
			rawBounds.Height = newSize.Height;
			OnSizeChanged();
		}
	}

	protected virtual void ApplyWidth(int width)
	{
		float newWidth = width / scale.Width;
		if (newWidth != rawBounds.Width)
		{
			rawBounds.Width = newWidth;
			OnSizeChanged();
		}
	}

	protected virtual void ApplyHeight(int height)
	{
		float newHeight = height / scale.Height;
		if (newHeight != rawBounds.Height)
		{
			rawBounds.Height = newHeight;
			OnSizeChanged();
		}
	}
	#endregion

	#region Threading
	protected void ExecuteOnUiThreadAsync(Action action)
	{
		// Without a host the action is not run at all; only a warning with the current stack trace
		// is logged.
		Control host = GetHostControl();
		if (host != null)
		{
			ControlUtils.ExecuteThreadSafeAsync(host, action);
			return;
		}
		Logger.Warn(ResourceStringLoader.ResolveString(1602821984), Environment.NewLine, new StackTrace().ToString().TrimEnd());
	}

	protected void ExecuteOnUiThread(Action action)
	{
		Control host = GetHostControl();
		if (host != null)
		{
			ControlUtils.ExecuteThreadSafe(host, action);
			return;
		}
		Logger.Warn(ResourceStringLoader.ResolveString(1602821893), Environment.NewLine, new StackTrace().ToString().TrimEnd());
	}
	#endregion

	#region Notifications
	/// <summary>
	/// Subscribers hear about the scale first, then the size hook runs.
	/// </summary>
	protected virtual void OnScaleChanged()
	{
		if (ScaleChanged != null)
		{
			ScaleChanged(this, EventArgs.Empty);
		}
		OnSizeChanged();
	}

	protected virtual void OnFontSizeScaleFactorChanged()
	{
		if (FontSizeScaleFactorChanged != null)
		{
			FontSizeScaleFactorChanged(this, EventArgs.Empty);
		}
	}

	protected virtual void OnRefresh()
	{
	}

	protected virtual void OnLocationChanged()
	{
	}

	protected virtual void OnSizeChanged()
	{
	}

	protected virtual void OnPressedChanged()
	{
	}

	protected void RaiseItemAdded(IElement element)
	{
		if (ItemAdded != null)
		{
			ItemAdded(this, new PaletteEventArgs(element));
		}
	}

	/// <summary>
	/// Moves the active element away from the given element when it holds the focus, then raises the focus moved notification.
	/// </summary>
	protected void RaiseFocusMoved(IElement element)
	{
		// Acts only when the host's last active descendant is element itself or lies inside
		// element's subtree.
		IElement host = GetHostControl() as IElement;
		if (host != null)
		{
			IElement active = host.GetLastActiveDescendant();
			if (active == element || active != null && element.IsDescendantOf(active))
			{
				// Searches forward from element, skipping anything inside element and anything not
				// focusable. If forward runs out, it restarts backward from element. If backward
				// also runs out, candidate is null and the host's active child is set to null.
				IElement candidate = element;
				bool forward = true;
				while (true)
				{
					candidate = candidate.FindAdjacentElement(forward);
					if (candidate == null)
					{
						if (!forward)
						{
							break;
						}
						candidate = element;
						forward = false;
						continue;
					}
					if (!element.IsDescendantOf(candidate) && candidate.IsFocusable())
					{
						break;
					}
				}
				SetActiveChild(candidate);
			}
		}
		// Raised whether or not the active element was moved.
		if (FocusMoved != null)
		{
			FocusMoved(this, new PaletteEventArgs(element));
		}
	}

	protected void RaiseItemRemoved(IElement element)
	{
		if (ItemRemoved != null)
		{
			ItemRemoved(this, new PaletteEventArgs(element));
		}
	}

	protected virtual void OnParentRemoved(object sender, PaletteEventArgs e)
	{
		// Reacts only to this element's own removal. A fresh delegate with the same target and
		// method still matches the subscription, so the unsubscribe takes effect.
		if (e.GetPalette() == this)
		{
			parent.RemoveItemRemoved(new EventHandler<PaletteEventArgs>(OnParentRemoved));
			parent = null;
		}
	}
	#endregion

	#region Traversal helper
	/// <summary>
	/// With viaParent false, returns the deepest first (forward) or last (backward) descendant, or
	/// null if there are no children. With viaParent true, it takes the next or previous sibling
	/// and descends into it; with no sibling, it repeats one level up. By induction, the result
	/// never has children. Example: P has children A and B, and B has children B1 and B2. Forward
	/// from A gives B1; backward from B1 climbs to B and gives A.
	/// </summary>
	private static IElement FindNeighbor(IElement element, bool viaParent, bool forward)
	{
		IElement result = null;
		if (viaParent)
		{
			if (element.GetParent() == null)
			{
				return null;
			}
			IList<IElement> siblings = element.GetParent().GetChildren();
			// IndexOf returns -1 for an element missing from its parent's list; the index checks
			// below then yield no sibling.
			int index = siblings.IndexOf(element);
			if (forward && index >= 0 && index < siblings.Count - 1)
			{
				result = siblings[index + 1];
			}
			else if (!forward && index > 0)
			{
				result = siblings[index - 1];
			}
			if (result != null)
			{
				IElement nested = FindNeighbor(result, false, forward);
				if (nested != null)
				{
					result = nested;
				}
			}
			else
			{
				IElement outer = FindNeighbor(element.GetParent(), true, forward);
				if (outer != null)
				{
					result = outer;
				}
			}
		}
		else if (element.GetChildren().Count > 0)
		{
			if (forward)
			{
				result = element.GetChildren().First();
			}
			else
			{
				result = element.GetChildren().Last();
			}
			IElement nested = FindNeighbor(result, false, forward);
			if (nested != null)
			{
				result = nested;
			}
		}
		return result;
	}
	#endregion

	#region Names the derived elements use
	/// <summary>
	/// Aliases used by derived elements. The visible bounds and content rectangle map onto
	/// parent-relative bounds and display bounds.
	/// </summary>
	public void SetVisibleBounds(Rectangle bounds) { SetBounds(bounds); }
	public Rectangle GetContentRectangle() { return GetDisplayBounds(); }
	protected void PerformNeedPaint() { Invalidate(); }
	protected void UpdateTokens() { Invalidate(); }
	#endregion

	#region IElement members that ElementContainer names differently
	/// <summary>
	/// The interface's GetBounds is the absolute rectangle, not the parent-relative Bounds.
	/// </summary>
	Rectangle IElement.GetBounds() { return GetAbsoluteBounds(); }
	int IElement.GetWidth() { return GetPixelWidth(); }
	void IElement.SetWidth(int value) { SetPixelWidth(value); }
	int IElement.GetHeight() { return GetPixelHeight(); }
	void IElement.SetHeight(int value) { SetPixelHeight(value); }
	Size IElement.GetSize() { return GetPixelSize(); }
	void IElement.SetSize(Size value) { SetPixelSize(value); }
	public void SetScaleFactorSize(SizeF size) { SetScale(size); }
	IElement IElement.GetParentElement() { return GetParent(); }
	IList<IElement> IElement.GetChildElements() { return GetChildren(); }
	Control IElement.GetOwnerControl() { return GetHostControl(); }
	IElement IElement.GetElementAt(Point location) { return HitTest(location); }
	IEnumerable<IElement> IElement.GetElementsIntersecting(Rectangle area, bool recurse) { return GetElementsInRect(area, recurse); }
	IElement IElement.GetNextElement(bool forward) { return FindAdjacentElement(forward); }
	/// <summary>
	/// Visibility maps onto the enabled flag, so a hidden element is neither painted nor enabled
	/// for its children.
	/// </summary>
	bool IElement.IsVisible() { return IsEffectivelyEnabled(); }
	void IElement.SetVisible(bool value) { SetEnabled(value); }
	public bool IsSelectable() { return IsFocusable(); }
	/// <summary>
	/// Layout only triggers OnRefresh; no bounds are recomputed here.
	/// </summary>
	void IElement.PerformLayout() { Redraw(); }
	void IElement.PaintElements(PaintEventArgs e) { Paint(e); }
	void IElement.HandleKeyDown(Keys keyCode, Keys modifiers) { OnKeyDown(keyCode, modifiers); }
	void IElement.HoverAt(Point location) { OnMouseMove(location); }
	void IElement.MouseEnter() { OnMouseEnter(); }
	void IElement.MouseLeave() { OnMouseLeave(); }
	void IElement.MouseDownAt(Point location, MouseButtons buttons) { OnMouseDown(location, buttons); }
	void IElement.MouseUpAt(Point location, MouseButtons buttons) { OnMouseUp(location, buttons); }
	void IElement.MouseClickAt(Point location, MouseButtons buttons) { OnMouseClick(location, buttons); }
	void IElement.MouseDoubleClickAt(Point location, MouseButtons buttons) { OnMouseDoubleClick(location, buttons); }
	#endregion
}
#endregion
