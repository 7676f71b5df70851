using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// An element drawn inside a host control, or the host control itself (<see cref="ElementContainer"/>).
/// </summary>
/// <remarks>
/// <see cref="ElementContainer"/> and <see cref="VisualElement"/> name several members differently;
/// both names are part of the interface and each class maps the other's name onto its own member.
/// </remarks>
internal interface IElement
{
    Rectangle Bounds { get; }
    Rectangle GetBounds();
    Rectangle GetDisplayBounds();
    Rectangle GetAbsoluteBounds();
    int GetWidth();
    void SetWidth(int value);
    int GetHeight();
    void SetHeight(int value);
    Size GetSize();
    void SetSize(Size value);
    void SetBounds(Rectangle value);
    void SetScaleFactorSize(SizeF size);

    IElement GetParent();
    IElement GetParentElement();
    IList<IElement> GetChildren();
    IList<IElement> GetChildElements();
    Control GetHostControl();
    Control GetOwnerControl();
    IElement GetElementAt(Point location);
    IElement HitTest(Point location);
    IEnumerable<IElement> GetElementsInRect(Rectangle rect, bool recursive);
    IEnumerable<IElement> GetElementsIntersecting(Rectangle area, bool recurse);
    IElement GetNextElement(bool forward);
    IElement FindAdjacentElement(bool forward);
    IElement GetFirstActiveDescendant();
    IElement GetLastActiveDescendant();
    void SetActiveChild(IElement element);
    bool IsDescendantOf(IElement element);

    bool IsVisible();
    void SetVisible(bool value);
    bool IsSelectable();
    bool IsFocusable();
    bool IsSuspended();
    bool IsEffectivelyEnabled();

    void Invalidate();
    void PerformLayout();
    void PaintElements(PaintEventArgs e);
    void HandleKeyDown(Keys keyCode, Keys modifiers);
    void HoverAt(Point location);
    void MouseEnter();
    void MouseLeave();
    void MouseDownAt(Point location, MouseButtons buttons);
    void MouseUpAt(Point location, MouseButtons buttons);
    void MouseClickAt(Point location, MouseButtons buttons);
    void MouseDoubleClickAt(Point location, MouseButtons buttons);

    void AddItemRemoved(EventHandler<PaletteEventArgs> handler);
    void RemoveItemRemoved(EventHandler<PaletteEventArgs> handler);
}
