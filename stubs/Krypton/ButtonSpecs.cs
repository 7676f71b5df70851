// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
// Button specs describe small image buttons that headers, text boxes and navigator bars show at their right end.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class ButtonImageStates : Storage
    {
        private Image imageDisabled;
        public Image ImageDisabled { get => imageDisabled; set => Set(ref imageDisabled, value); }
    }

    public abstract class ButtonSpec : Storage
    {
        private Image image;
        private ButtonEnabled enabled = ButtonEnabled.True;
        private bool visible = true;
        private PaletteButtonStyle style;

        protected ButtonSpec() { ImageStates = Child(new ButtonImageStates()); }

        public event EventHandler Click;

        public Image Image { get => image; set => Set(ref image, value); }
        public ButtonImageStates ImageStates { get; }
        public ButtonEnabled Enabled { get => enabled; set => Set(ref enabled, value); }
        public bool Visible { get => visible; set => Set(ref visible, value); }
        public PaletteButtonStyle Style { get => style; set => Set(ref style, value); }
        private string toolTipTitle, toolTipBody;
        public string ToolTipTitle { get => toolTipTitle; set => Set(ref toolTipTitle, value); }
        public string ToolTipBody { get => toolTipBody; set => Set(ref toolTipBody, value); }
        public LabelStyle ToolTipStyle { get; set; } = LabelStyle.SuperTip;
        public string UniqueName { get; set; } = Guid.NewGuid().ToString();

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ButtonSpecAny : ButtonSpec
    {
    }

    public class ButtonSpecCollection<T> : Collection<T> where T : ButtonSpec
    {
        internal event EventHandler Changed;

        public void AddRange(T[] specs)
        {
            foreach (T spec in specs) Items.Add(spec);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    // The small button that shows one button spec, docked at the right of its host.
    internal sealed class ButtonSpecView : Control
    {
        private readonly PaletteView view;
        private readonly bool allowToolTips;
        private ToolTip toolTip;
        private bool tracking, pressed;

        private ButtonSpecView(ButtonSpec spec, bool toolTips)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Selectable, false);
            BackColor = Color.Transparent;
            Spec = spec;
            Dock = DockStyle.Right;
            view = new PaletteView(s => Enumerable.Empty<PaletteTriple>(), PaletteBackStyle.ButtonButtonSpec, PaletteBorderStyle.ButtonButtonSpec, PaletteContentStyle.ButtonButtonSpec);
            allowToolTips = toolTips;
            spec.Changed += SpecChanged;
            SpecChanged(null, EventArgs.Empty);
        }

        public ButtonSpec Spec { get; }

        // Replaces the button spec views of a host by views of the given specs; the first spec ends up leftmost.
        public static void Show<T>(Control host, IEnumerable<T> specs, Func<bool> toolTips) where T : ButtonSpec
        {
            foreach (ButtonSpecView old in host.Controls.OfType<ButtonSpecView>().ToList())
            {
                host.Controls.Remove(old);
                old.Dispose();
            }
            foreach (T spec in specs)
                host.Controls.Add(new ButtonSpecView(spec, toolTips != null && toolTips()));
        }

        private void SpecChanged(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            Visible = Spec.Visible;
            Padding padding = Parent is KryptonHeader header ? header.ButtonPadding : new Padding(2);
            Size image = Spec.Image?.Size ?? new Size(16, 16);
            Width = image.Width + padding.Horizontal;
            view.BackStyle = Spec.Style == PaletteButtonStyle.LowProfile ? PaletteBackStyle.ButtonLowProfile : PaletteBackStyle.ButtonButtonSpec;
            view.BorderStyle = Spec.Style == PaletteButtonStyle.LowProfile ? PaletteBorderStyle.ButtonLowProfile : PaletteBorderStyle.ButtonButtonSpec;
            if (allowToolTips && !string.IsNullOrEmpty(Spec.ToolTipTitle + Spec.ToolTipBody))
            {
                toolTip = toolTip ?? new ToolTip();
                toolTip.ToolTipTitle = Spec.ToolTipTitle ?? "";
                toolTip.SetToolTip(this, Spec.ToolTipBody ?? "");
            }
            Invalidate();
        }

        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); SpecChanged(null, e); }

        private bool SpecEnabled => Spec.Enabled != ButtonEnabled.False && (Parent == null || Parent.Enabled);

        protected override void OnMouseEnter(EventArgs e) { tracking = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { tracking = pressed = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = e.Button == MouseButtons.Left; Invalidate(); base.OnMouseDown(e); }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool click = pressed && ClientRectangle.Contains(e.Location) && SpecEnabled;
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
            if (click) Spec.PerformClick();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaletteState state = !SpecEnabled ? PaletteState.Disabled : pressed ? PaletteState.Pressed : tracking ? PaletteState.Tracking : PaletteState.Normal;
            view.Paint(this, e.Graphics, ClientRectangle, state);
            Image image = Spec.Image;
            if (image == null) return;
            var rect = new Rectangle((Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
            if (state != PaletteState.Disabled) e.Graphics.DrawImage(image, rect);
            else if (Spec.ImageStates.ImageDisabled != null) e.Graphics.DrawImage(Spec.ImageStates.ImageDisabled, rect);
            else ControlPaint.DrawImageDisabled(e.Graphics, image, rect.X, rect.Y, Color.Transparent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Spec.Changed -= SpecChanged;
                toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
