// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
// The controls are Windows Forms controls that take their colours and fonts from the global palette and their overrides.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    // Addition of the product's customised build: controls whose palette fonts follow a font size scale factor.
    public interface IControlWithFontSizeScaleFactor
    {
        float FontSizeScaleFactor { get; set; }
        event EventHandler FontSizeScaleFactorChanged;
    }

    internal static class KryptonControls
    {
        // Calls update whenever the global palette is replaced or repaints, until the control is disposed.
        public static void FollowPalette(Control control, Action update)
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            EventHandler<PaletteLayoutEventArgs> paint = (s, e) => update();
            EventHandler replaced = (s, e) =>
            {
                palette.PalettePaint -= paint;
                palette = KryptonManager.CurrentGlobalPalette;
                palette.PalettePaint += paint;
                update();
            };
            palette.PalettePaint += paint;
            KryptonManager.GlobalPaletteChanged += replaced;
            control.Disposed += (s, e) => { KryptonManager.GlobalPaletteChanged -= replaced; palette.PalettePaint -= paint; };
        }

        // Hands a scale factor on to the children as ShapeChef's ControlUtils does: scalable children take it, others pass it on.
        public static void ScaleChildren(Control parent, float scaleFactor)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is IControlWithFontSizeScaleFactor scalable) scalable.FontSizeScaleFactor = scaleFactor;
                else ScaleChildren(child, scaleFactor);
            }
        }

        // Font, colour and padding of a check box or radio button: StateCommon's values, else the palette's for normal labels.
        public static void ApplyLabelLook(Control control, PaletteContent content)
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            PaletteState state = control.Enabled ? PaletteState.Normal : PaletteState.Disabled;
            control.Font = content.ShortText.Font ?? palette.GetContentShortTextFont(PaletteContentStyle.LabelNormalControl, state, 1f);
            control.ForeColor = !content.ShortText.Color1.IsEmpty ? content.ShortText.Color1 : palette.GetContentShortTextColor1(PaletteContentStyle.LabelNormalControl, state);
            control.Padding = content.Padding.Left >= 0 ? content.Padding : Padding.Empty;
        }

        public static PaletteContentStyle ContentStyle(LabelStyle style) =>
            style == LabelStyle.AlternateControl ? PaletteContentStyle.LabelNormalPanel
                : (PaletteContentStyle)Enum.Parse(typeof(PaletteContentStyle), "Label" + style);

        public static ContentAlignment Align(PaletteRelativeAlign align, ContentAlignment fallback) =>
            align == PaletteRelativeAlign.Near ? ContentAlignment.MiddleLeft : align == PaletteRelativeAlign.Center ? ContentAlignment.MiddleCenter
                : align == PaletteRelativeAlign.Far ? ContentAlignment.MiddleRight : fallback;

        public static PaletteView LabelView(Func<PaletteState, IEnumerable<PaletteContent>> contents, LabelStyle style) =>
            new PaletteView(s => Enumerable.Empty<PaletteTriple>(), PaletteBackStyle.PanelClient, PaletteBorderStyle.ControlClient, ContentStyle(style), contents);
    }

    public class LabelValues : Storage
    {
        private readonly Control owner;
        private Image image;
        internal LabelValues(Control owner) { this.owner = owner; }
        public string Text { get => owner.Text; set => owner.Text = value; }
        public Image Image { get => image; set => Set(ref image, value); }
    }

    public class ButtonValues : LabelValues
    {
        internal ButtonValues(Control owner) : base(owner) { }
    }

    // The base of KryptonButton here (a Windows Forms button painted from the palette).
    public abstract class VisualSimpleBase : Button
    {
    }

    public class KryptonButton : VisualSimpleBase, IControlWithFontSizeScaleFactor
    {
        private readonly PaletteView view;
        private float scale = 1f;
        private bool tracking, pressed, isDefault;

        public KryptonButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            TextImageRelation = TextImageRelation.ImageBeforeText;
            Values = new ButtonValues(this);
            StateCommon = new PaletteTriple();
            Values.Changed += (s, e) => UpdateStyle();
            StateCommon.Changed += (s, e) => UpdateStyle();
            view = new PaletteView(s => new[] { StateCommon }, PaletteBackStyle.ButtonStandalone, PaletteBorderStyle.ButtonStandalone, PaletteContentStyle.ButtonStandalone);
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public event EventHandler FontSizeScaleFactorChanged;

        public ButtonValues Values { get; }
        public PaletteTriple StateCommon { get; }

        public float FontSizeScaleFactor
        {
            get => scale;
            set { if (scale == value) return; scale = value; UpdateStyle(); FontSizeScaleFactorChanged?.Invoke(this, EventArgs.Empty); }
        }

        private PaletteState State => !Enabled ? PaletteState.Disabled : pressed ? PaletteState.Pressed : tracking ? PaletteState.Tracking
            : isDefault ? PaletteState.NormalDefaultOverride : PaletteState.Normal;

        private void UpdateStyle()
        {
            Font = view.TextFont(PaletteState.Normal, scale);
            Padding = view.ContentPadding(PaletteState.Normal, new Padding(2));
            Image = Values.Image;
            Invalidate();
        }

        public override void NotifyDefault(bool value) { isDefault = value; base.NotifyDefault(value); Invalidate(); }
        protected override void OnMouseEnter(EventArgs e) { tracking = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { tracking = pressed = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = e.Button == MouseButtons.Left; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaletteState state = State;
            if (Parent != null) e.Graphics.Clear(Parent.BackColor.A == 255 ? Parent.BackColor : SystemColors.Control);
            view.Paint(this, e.Graphics, ClientRectangle, state);
            Rectangle content = new Rectangle(Padding.Left + 2, Padding.Top, Width - Padding.Horizontal - 4, Height - Padding.Vertical);
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | (ShowKeyboardCues ? 0 : TextFormatFlags.HidePrefix);
            Size textSize = string.IsNullOrEmpty(Text) ? Size.Empty : TextRenderer.MeasureText(e.Graphics, Text, Font, content.Size, flags);
            int imageWidth = Image != null ? Image.Width + (textSize.Width > 0 ? 3 : 0) : 0;
            int x = content.Left + Math.Max(0, (content.Width - imageWidth - textSize.Width) / 2);
            if (Image != null)
            {
                var imageRect = new Rectangle(x, content.Top + (content.Height - Image.Height) / 2, Image.Width, Image.Height);
                if (Enabled) e.Graphics.DrawImage(Image, imageRect);
                else ControlPaint.DrawImageDisabled(e.Graphics, Image, imageRect.X, imageRect.Y, Color.Transparent);
            }
            if (textSize.Width > 0)
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(x + imageWidth, content.Top, content.Right - x - imageWidth, content.Height),
                                      view.TextColor(state), flags);
            if (Focused && ShowFocusCues && view.DrawFocus(state) == InheritBool.True)
                ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(ClientRectangle, -3, -3));
        }
    }

    public class KryptonLabel : Label, IControlWithFontSizeScaleFactor
    {
        private LabelStyle labelStyle = LabelStyle.NormalControl;
        private float scale = 1f;

        public KryptonLabel()
        {
            AutoSize = true;
            BackColor = Color.Transparent;
            Values = new LabelValues(this);
            StateCommon = new PaletteContent();
            Values.Changed += (s, e) => UpdateStyle();
            StateCommon.Changed += (s, e) => UpdateStyle();
            View = KryptonControls.LabelView(Contents, labelStyle);
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public event EventHandler FontSizeScaleFactorChanged;

        public LabelValues Values { get; }
        public PaletteContent StateCommon { get; }
        internal PaletteView View { get; }

        public LabelStyle LabelStyle
        {
            get => labelStyle;
            set { labelStyle = value; View.ContentStyle = KryptonControls.ContentStyle(value); UpdateStyle(); }
        }

        public float FontSizeScaleFactor
        {
            get => scale;
            set { if (scale == value) return; scale = value; UpdateStyle(); FontSizeScaleFactorChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal virtual PaletteState State => Enabled ? PaletteState.Normal : PaletteState.Disabled;

        internal virtual IEnumerable<PaletteContent> Contents(PaletteState state) => new[] { StateCommon };

        internal virtual Font StyleFont(Font font) => font;

        internal void UpdateStyle()
        {
            PaletteState state = State;
            Font = StyleFont(View.TextFont(state, scale));
            ForeColor = View.TextColor(state);
            TextAlign = KryptonControls.Align(StateCommon.ShortText.TextH, ContentAlignment.MiddleLeft);
            Padding padding = View.ContentPadding(state, new Padding(1));
            Image = Values.Image;
            ImageAlign = ContentAlignment.MiddleLeft;
            if (Image != null)
                padding.Left += Image.Width + (StateCommon.AdjacentGap >= 0 ? StateCommon.AdjacentGap : 3);
            Padding = padding;
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateStyle(); }
    }

    public class KryptonLinkLabel : KryptonLabel
    {
        private KryptonLinkBehavior linkBehavior = KryptonLinkBehavior.AlwaysUnderline;
        private bool tracking, pressed;
        private Font underlined;

        public KryptonLinkLabel()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
            Cursor = Cursors.Hand;
            OverrideFocus = new PaletteContent();
            OverrideNotVisited = new PaletteContent();
            OverridePressed = new PaletteContent();
            OverrideFocus.Changed += (s, e) => Invalidate();
            OverrideNotVisited.Changed += (s, e) => UpdateStyle();
            OverridePressed.Changed += (s, e) => UpdateStyle();
            UpdateStyle();
        }

        public event EventHandler LinkClicked;

        public PaletteContent OverrideFocus { get; }
        public PaletteContent OverrideNotVisited { get; }
        public PaletteContent OverridePressed { get; }

        public KryptonLinkBehavior LinkBehavior
        {
            get => linkBehavior;
            set { linkBehavior = value; UpdateStyle(); }
        }

        internal override PaletteState State => !Enabled ? PaletteState.Disabled : pressed ? PaletteState.LinkPressedOverride : PaletteState.LinkNotVisitedOverride;

        internal override IEnumerable<PaletteContent> Contents(PaletteState state)
        {
            if (OverridePressed == null) return base.Contents(state);
            if (state == PaletteState.LinkPressedOverride) return new[] { OverridePressed, StateCommon };
            return state == PaletteState.LinkNotVisitedOverride ? new[] { OverrideNotVisited, StateCommon } : base.Contents(state);
        }

        internal override Font StyleFont(Font font)
        {
            bool underline = linkBehavior == KryptonLinkBehavior.AlwaysUnderline || linkBehavior == KryptonLinkBehavior.HoverUnderline && tracking;
            if (!underline) return font;
            if (underlined == null || underlined.Size != font.Size || underlined.FontFamily.Name != font.FontFamily.Name || underlined.Style != (font.Style | FontStyle.Underline))
                underlined = new Font(font, font.Style | FontStyle.Underline);
            return underlined;
        }

        protected override void OnMouseEnter(EventArgs e) { tracking = true; UpdateStyle(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { tracking = pressed = false; UpdateStyle(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = e.Button == MouseButtons.Left; UpdateStyle(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; UpdateStyle(); base.OnMouseUp(e); }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space) OnClick(EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            LinkClicked?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Focused && ShowFocusCues && OverrideFocus.DrawFocus != InheritBool.False)
                ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);
        }
    }

    // A word-wrapping label; colour, font and background always come from the palette and StateCommon.
    public class KryptonWrapLabel : Label, IControlWithFontSizeScaleFactor
    {
        private float scale = 1f;

        public KryptonWrapLabel()
        {
            AutoSize = true;
            base.BackColor = Color.Transparent;
            StateCommon = new PaletteWrapLabel();
            StateCommon.Changed += (s, e) => UpdateStyle();
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public event EventHandler FontSizeScaleFactorChanged;

        public PaletteWrapLabel StateCommon { get; }

        public float FontSizeScaleFactor
        {
            get => scale;
            set
            {
                if (scale == value) return;
                scale = value;
                UpdateStyle();
                OnFontSizeScaleFactorChanged();
            }
        }

        public override Color BackColor { get => base.BackColor; set { } }
        public override Color ForeColor { get => base.ForeColor; set { } }
        public override Font Font { get => base.Font; set { } }

        protected virtual void OnFontSizeScaleFactorChanged() => FontSizeScaleFactorChanged?.Invoke(this, EventArgs.Empty);

        private void UpdateStyle()
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            PaletteState state = Enabled ? PaletteState.Normal : PaletteState.Disabled;
            base.Font = CommonHelper.ScaleFont(StateCommon.Font, scale) ?? palette.GetContentShortTextFont(PaletteContentStyle.LabelNormalControl, state, scale);
            base.ForeColor = !StateCommon.TextColor.IsEmpty ? StateCommon.TextColor : palette.GetContentShortTextColor1(PaletteContentStyle.LabelNormalControl, state);
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateStyle(); }
    }

    public class KryptonCheckBox : CheckBox
    {
        public KryptonCheckBox()
        {
            AutoSize = true;
            BackColor = Color.Transparent;
            Values = new LabelValues(this);
            StateCommon = new PaletteContent();
            StateCommon.Changed += (s, e) => UpdateStyle();
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public LabelValues Values { get; }
        public PaletteContent StateCommon { get; }

        private void UpdateStyle() => KryptonControls.ApplyLabelLook(this, StateCommon);

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateStyle(); }
    }

    public class KryptonRadioButton : RadioButton
    {
        public KryptonRadioButton()
        {
            AutoSize = true;
            BackColor = Color.Transparent;
            Values = new LabelValues(this);
            StateCommon = new PaletteContent();
            StateCommon.Changed += (s, e) => UpdateStyle();
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public LabelValues Values { get; }
        public PaletteContent StateCommon { get; }

        private void UpdateStyle() => KryptonControls.ApplyLabelLook(this, StateCommon);

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateStyle(); }
    }

    // A panel filled with the palette's background for its PanelBackStyle (or StateCommon's colour).
    public class KryptonPanel : Panel, ISupportInitialize, IControlWithFontSizeScaleFactor
    {
        private PaletteBackStyle backStyle = PaletteBackStyle.PanelClient;
        private float scale = 1f;

        public KryptonPanel()
        {
            StateCommon = new PaletteBack();
            StateCommon.Changed += (s, e) => UpdateStyle();
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public event EventHandler FontSizeScaleFactorChanged;

        public PaletteBack StateCommon { get; }

        public PaletteBackStyle PanelBackStyle
        {
            get => backStyle;
            set { backStyle = value; UpdateStyle(); }
        }

        public float FontSizeScaleFactor
        {
            get => scale;
            set
            {
                if (scale == value) return;
                scale = value;
                KryptonControls.ScaleChildren(this, value);
                FontSizeScaleFactorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        private void UpdateStyle()
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            InheritBool draw = StateCommon.Draw != InheritBool.Inherit ? StateCommon.Draw : palette.GetBackDraw(backStyle, PaletteState.Normal);
            BackColor = draw == InheritBool.False ? Color.Transparent
                : !StateCommon.Color1.IsEmpty ? StateCommon.Color1 : palette.GetBackColor1(backStyle, PaletteState.Normal);
        }
    }

    public class KryptonGroupPanel : KryptonPanel
    {
        public KryptonGroupPanel() { PanelBackStyle = PaletteBackStyle.ControlClient; }
    }

    // A bordered group whose contents go into Panel.
    public class KryptonGroup : Panel, ISupportInitialize, IControlWithFontSizeScaleFactor
    {
        private readonly PaletteView view;
        private float scale = 1f;

        public KryptonGroup()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            Panel = new KryptonGroupPanel { Dock = DockStyle.Fill };
            Controls.Add(Panel);
            StateCommon = new PaletteTriple();
            StateCommon.Changed += (s, e) => UpdateStyle();
            view = new PaletteView(s => new[] { StateCommon }, PaletteBackStyle.ControlClient, PaletteBorderStyle.ControlClient, PaletteContentStyle.LabelNormalControl);
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public event EventHandler FontSizeScaleFactorChanged;

        public KryptonGroupPanel Panel { get; }
        public PaletteTriple StateCommon { get; }

        public float FontSizeScaleFactor
        {
            get => scale;
            set
            {
                if (scale == value) return;
                scale = value;
                Panel.FontSizeScaleFactor = value;
                FontSizeScaleFactorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // An AutoSize group takes its panel's contents and its border (the panel fills it, which the layout of its parent skips).
        public override Size GetPreferredSize(Size proposedSize) => Panel.GetPreferredSize(proposedSize - Padding.Size) + Padding.Size;

        // The panel fills the group even while the group's layout is suspended, as Krypton lays it out itself.
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Panel.Bounds = DisplayRectangle;
        }

        public void BeginInit() { }
        public void EndInit() { }

        private void UpdateStyle()
        {
            bool border = view.GetBorderDraw(PaletteState.Normal) == InheritBool.True;
            PaletteDrawBorders sides = view.GetBorderDrawBorders(PaletteState.Normal);
            int width = border ? Math.Max(1, view.GetBorderWidth(PaletteState.Normal)) : 0;
            Padding = new Padding((sides & PaletteDrawBorders.Left) != 0 ? width : 0, (sides & PaletteDrawBorders.Top) != 0 ? width : 0,
                                  (sides & PaletteDrawBorders.Right) != 0 ? width : 0, (sides & PaletteDrawBorders.Bottom) != 0 ? width : 0);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            view.Paint(this, e.Graphics, ClientRectangle, Enabled ? PaletteState.Normal : PaletteState.Disabled);
            base.OnPaint(e);
        }
    }

    // A split container whose two sides are Krypton panels (filling the Windows Forms splitter panels).
    public class KryptonSplitContainer : SplitContainer
    {
        public KryptonSplitContainer()
        {
            Panel1 = new KryptonSplitterPanel { Dock = DockStyle.Fill };
            Panel2 = new KryptonSplitterPanel { Dock = DockStyle.Fill };
            base.Panel1.Controls.Add(Panel1);
            base.Panel2.Controls.Add(Panel2);
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public new KryptonSplitterPanel Panel1 { get; }
        public new KryptonSplitterPanel Panel2 { get; }

        private void UpdateStyle() => BackColor = KryptonManager.CurrentGlobalPalette.GetBorderColor1(PaletteBorderStyle.ControlClient, PaletteState.Normal);
    }

    public class KryptonSplitterPanel : KryptonPanel
    {
    }

    // A line in the palette's border colour.
    public class KryptonBorderEdge : Control
    {
        private PaletteBorderStyle borderStyle = PaletteBorderStyle.ControlClient;
        private Orientation orientation = Orientation.Horizontal;

        public KryptonBorderEdge()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable, false);
            Size = new Size(50, 1);
            KryptonControls.FollowPalette(this, Invalidate);
        }

        public PaletteBorderStyle BorderStyle { get => borderStyle; set { borderStyle = value; Invalidate(); } }
        public Orientation Orientation { get => orientation; set { orientation = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(KryptonManager.CurrentGlobalPalette.GetBorderColor1(borderStyle, Enabled ? PaletteState.Normal : PaletteState.Disabled)))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }

    // A header strip with its text on the left and its button specs on the right.
    public class KryptonHeader : Control
    {
        private readonly PaletteView view;

        public KryptonHeader()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            StateCommon = new PaletteTripleMetric();
            StateCommon.Changed += (s, e) => UpdateStyle();
            ButtonSpecs = new ButtonSpecCollection<ButtonSpecAny>();
            ButtonSpecs.Changed += (s, e) => ButtonSpecView.Show(this, ButtonSpecs, null);
            view = new PaletteView(s => new[] { StateCommon }, PaletteBackStyle.HeaderPrimary, PaletteBorderStyle.HeaderPrimary, PaletteContentStyle.HeaderPrimary);
            Size = new Size(150, 30);
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public PaletteTripleMetric StateCommon { get; }
        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs { get; }

        private void UpdateStyle()
        {
            int inset = StateCommon.ButtonEdgeInset >= 0 ? StateCommon.ButtonEdgeInset : 2;
            Padding = new Padding(inset, 0, inset, 0);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaletteState state = Enabled ? PaletteState.Normal : PaletteState.Disabled;
            view.Paint(this, e.Graphics, ClientRectangle, state);
            if (view.ContentDraw(state) == InheritBool.True)
                TextRenderer.DrawText(e.Graphics, Text, view.TextFont(state, 1f), Rectangle.Inflate(ClientRectangle, -4, 0), view.TextColor(state),
                                      TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        internal Padding ButtonPadding => StateCommon.ButtonPadding.Left >= 0 ? StateCommon.ButtonPadding : new Padding(2);
    }
}
