/*
 * A toggle element whose checked state flips on a left-button click or release, or on Return or
 * Space. All painting is handed to the IButtonPainter given at construction. Every state change
 * goes through UpdateChecked, which ignores unchanged values, requests a repaint and then raises
 * the toggled handlers. Their FlagEventArgs carry true for user input and false for SetChecked.
 * repaintOnChange gates the hover and press repaints and the keyboard toggle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using Lantevex.QuataTor.Common.Utilities;

internal sealed class ToggleButton : VisualElement
{
	protected bool isHighlighted;
	private IButtonPainter painter;
	private int _orientation;
	/// <summary>
	/// The handler list is changed only through the compare-exchange loops below.
	/// </summary>
	private EventHandler<FlagEventArgs> toggledHandler;
	protected string caption = "";
	protected bool isChecked = true;
	private bool allowToggle = true;
	private bool repaintOnChange = true;
	public ToggleButton(IElement palette, IButtonPainter rawRenderer, int orientation = 0)
		: base(palette)
	{
		if (rawRenderer == null) throw new ArgumentNullException("rawRenderer");

		this.painter = rawRenderer;
		this._orientation = orientation;
		// Initial bounds are 100 wide and as tall as the painter prefers.
		this.rawBounds = new RectangleF(0, 0, 100, rawRenderer.GetPreferredHeight());
	}
    public void AddToggledHandler(EventHandler<FlagEventArgs> value)
    {
        // Lock-free add: read the list, combine, and swap only if the field still holds the value
        // read; otherwise retry, so concurrent adds or removes don't overwrite each other.
        EventHandler<FlagEventArgs> eventHandler = this.toggledHandler;
        EventHandler<FlagEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
			EventHandler<FlagEventArgs> value2 = (EventHandler<FlagEventArgs>)Delegate.Combine(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref this.toggledHandler, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }
    public void RemoveToggledHandler(EventHandler<FlagEventArgs> value)
    {
        EventHandler<FlagEventArgs> eventHandler = this.toggledHandler;
        EventHandler<FlagEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
			// Same retry loop as the add; removing a handler that isn't registered leaves the list
			// unchanged.
			EventHandler<FlagEventArgs> value2 = (EventHandler<FlagEventArgs>)Delegate.Remove(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref this.toggledHandler, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }
	public override bool IsFocusable()
	{
		// The button takes focus only while toggling is allowed and it is effectively enabled.
		return allowToggle && IsEffectivelyEnabled();
	}
	public bool GetAllowToggle()
	{
		return allowToggle;
	}
	public void SetAllowToggle(bool value)
	{
		// No repaint is requested here; a change takes effect on the next input.
		allowToggle = value;
	}
	public string GetCaption()
	{
		return caption;
	}
	public void SetCaption(string value)
	{
		// Setting the same caption skips the repaint.
		if (caption == value)
			return;
		caption = value;
		PerformNeedPaint();
	}
	public bool GetChecked()
	{
        return isChecked;
	}
	public void SetChecked(bool value)
	{
		// Programmatic changes pass allowExecuting = false, so handlers can tell them from user
		// toggles.
		UpdateChecked(value, false);
	}
	public bool GetRepaintOnChange()
	{
		return repaintOnChange;
	}
	public void SetRepaintOnChange(bool value)
	{
		if (repaintOnChange == value)
			return;
		repaintOnChange = value;
		PerformNeedPaint();
	}
	public override void OnMouseEnter()
	{
		if (repaintOnChange)
			PerformNeedPaint();
		base.OnMouseEnter();
	}
	public override void OnMouseLeave()
	{
		if (repaintOnChange)
			PerformNeedPaint();
		base.OnMouseLeave();
	}
	public override void OnMouseClick(Point pt, MouseButtons button)
	{
		// Only the left button toggles, and only while allowToggle is set.
		if (((button & MouseButtons.Left) == MouseButtons.Left) && allowToggle)
			UpdateChecked(!isChecked, true);
		base.OnMouseClick(pt, button);
	}
	public override void OnMouseUp(Point pt, MouseButtons button)
	{
		// Forwarding the release to OnMouseClick makes a left-button release toggle the state.
		OnMouseClick(pt, button);
		base.OnMouseUp(pt, button);
	}
	public override void OnKeyDown(Keys keyData, Keys key)
	{
		// Return or Space toggles only when repaintOnChange is set.
		if ((keyData == Keys.Return) || (keyData == Keys.Space))
		{
			if (repaintOnChange)
				UpdateChecked(!isChecked, true);
		}
		base.OnKeyDown(keyData, key);
	}
	public void BeginHighlight()
	{
		// Highlight is independent of the checked state and is passed to the painter on the next
		// paint.
		isHighlighted = true;
		PerformNeedPaint();
	}
	public void EndHighlight()
	{
		isHighlighted = false;
		PerformNeedPaint();
	}
	protected override void OnPaint(PaintEventArgs e)
	{
		// Every paint passes the full current state to the painter; the button keeps no drawing
		// state of its own.
		painter.PaintButton(GetHostControl(), GetDisplayBounds(), e, caption, isChecked, IsPressedState(), IsFirstActiveChild(), Focused, repaintOnChange, isHighlighted, _orientation, GetScale(), FontSizeScaleFactor);
	}
	protected override void OnPressedChanged()
	{
		if (repaintOnChange)
			PerformNeedPaint();
		base.OnPressedChanged();
	}
	protected void OnToggled(bool allowExecuting)
	{
		if (toggledHandler != null)
			toggledHandler(this, new FlagEventArgs(allowExecuting));
	}
	private void UpdateChecked(bool value, bool allowExecuting)
	{
		// Returning early on an unchanged value means handlers fire only on a real change.
		if (isChecked == value)
			return;
		isChecked = value;
		PerformNeedPaint();
		OnToggled(allowExecuting);
	}
}
