// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    // A Windows Forms TextBox inside a palette-drawn border, with button specs at its right end.
    public class KryptonTextBox : Control, IControlWithFontSizeScaleFactor
    {
        private readonly PaletteView view;
        private float scale = 1f;

        public KryptonTextBox()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable, false);
            TextBox = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
            TextBox.TextChanged += (s, e) => OnTextChanged(e);
            TextBox.KeyDown += (s, e) => OnKeyDown(e);
            TextBox.KeyPress += (s, e) => OnKeyPress(e);
            TextBox.KeyUp += (s, e) => OnKeyUp(e);
            TextBox.GotFocus += (s, e) => OnGotFocus(e);
            TextBox.LostFocus += (s, e) => OnLostFocus(e);
            Controls.Add(TextBox);
            StateCommon = new PaletteTriple();
            StateCommon.Changed += (s, e) => UpdateStyle();
            ButtonSpecs = new ButtonSpecCollection<ButtonSpecAny>();
            ButtonSpecs.Changed += (s, e) => ButtonSpecView.Show(this, ButtonSpecs, null);
            view = new PaletteView(s => new[] { StateCommon }, PaletteBackStyle.InputControlStandalone,
                                   PaletteBorderStyle.InputControlStandalone, PaletteContentStyle.InputControlStandalone);
            KryptonControls.FollowPalette(this, UpdateStyle);
            Width = 100;
            UpdateStyle();
        }

        public event EventHandler FontSizeScaleFactorChanged;

        public TextBox TextBox { get; }
        public PaletteTriple StateCommon { get; }
        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs { get; }

        public float FontSizeScaleFactor
        {
            get => scale;
            set { if (scale == value) return; scale = value; UpdateStyle(); FontSizeScaleFactorChanged?.Invoke(this, EventArgs.Empty); }
        }

        public override string Text { get => TextBox.Text; set => TextBox.Text = value; }
        public override bool Focused => TextBox.Focused;
        public bool AcceptsReturn { get => TextBox.AcceptsReturn; set => TextBox.AcceptsReturn = value; }
        public int MaxLength { get => TextBox.MaxLength; set => TextBox.MaxLength = value; }
        public char PasswordChar { get => TextBox.PasswordChar; set => TextBox.PasswordChar = value; }
        public bool ReadOnly { get => TextBox.ReadOnly; set { TextBox.ReadOnly = value; UpdateStyle(); } }
        public ScrollBars ScrollBars { get => TextBox.ScrollBars; set => TextBox.ScrollBars = value; }
        public int SelectionStart { get => TextBox.SelectionStart; set => TextBox.SelectionStart = value; }

        public bool Multiline
        {
            get => TextBox.Multiline;
            set { TextBox.Multiline = value; UpdateStyle(); }
        }

        public new bool Focus() => TextBox.Focus();
        public void SelectAll() => TextBox.SelectAll();
        public void Clear() => TextBox.Clear();

        protected override void Select(bool directed, bool forward) => TextBox.Select();

        // a click on the border around the text goes to the text, as in the toolkit
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); TextBox.Focus(); }

        private int BorderWidth => view.GetBorderDraw(PaletteState.Normal) == InheritBool.True ? Math.Max(1, view.GetBorderWidth(PaletteState.Normal)) : 0;

        private int PreferredHeight => TextBox.PreferredHeight + 2 * BorderWidth + 4;

        private void UpdateStyle()
        {
            PaletteState state = Enabled && !TextBox.ReadOnly ? PaletteState.Normal : PaletteState.Disabled;
            TextBox.Font = view.InputFont(state, scale);
            TextBox.ForeColor = view.InputColor(state);
            TextBox.BackColor = view.GetBackDraw(state) == InheritBool.False ? Parent?.BackColor ?? SystemColors.Window : view.GetBackColor1(state);
            int border = BorderWidth;
            Padding = new Padding(border + 2, border + 2, border + 1, border + 2);
            if (!Multiline) Height = PreferredHeight;
            Invalidate();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (TextBox != null && !TextBox.Multiline) height = PreferredHeight;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateStyle(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaletteState state = Enabled && !TextBox.ReadOnly ? PaletteState.Normal : PaletteState.Disabled;
            e.Graphics.Clear(TextBox.BackColor);
            if (view.GetBorderDraw(state) == InheritBool.True)
                view.Paint(this, e.Graphics, ClientRectangle, state);
        }
    }

    public class KryptonComboBox : ComboBox, ISupportInitialize
    {
        public KryptonComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            StateCommon = new PaletteListState();
            StateCommon.Changed += (s, e) => UpdateStyle();
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public PaletteListState StateCommon { get; }

        public void BeginInit() { }
        public void EndInit() { }

        private void UpdateStyle()
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            PaletteState state = Enabled ? PaletteState.Normal : PaletteState.Disabled;
            Font = StateCommon.Item.Content.ShortText.Font ?? palette.GetContentShortTextFont(PaletteContentStyle.InputControlStandalone, state, 1f);
            ForeColor = palette.GetContentShortTextColor1(PaletteContentStyle.InputControlStandalone, state);
            BackColor = palette.GetBackColor1(PaletteBackStyle.InputControlStandalone, state);
            ItemHeight = Font.Height + 2;
            Invalidate();
        }

        // Items are drawn in the palette's colours; PaletteTextHotkeyPrefix None or No shows '&' as it is.
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0) return;
            PaletteTextHotkeyPrefix prefix = StateCommon.Item.Content.ShortText.Prefix;
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                        | (prefix == PaletteTextHotkeyPrefix.None || prefix == PaletteTextHotkeyPrefix.No ? TextFormatFlags.NoPrefix
                           : prefix == PaletteTextHotkeyPrefix.Hide ? TextFormatFlags.HidePrefix : 0);
            Color color = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText
                : !StateCommon.Item.Content.ShortText.Color1.IsEmpty ? StateCommon.Item.Content.ShortText.Color1 : ForeColor;
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, color, flags);
            e.DrawFocusRectangle();
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateStyle(); }
    }

    public class KryptonListItem : Storage
    {
        private string shortText = "", longText = "";
        private Image image;
        public string ShortText { get => shortText; set => Set(ref shortText, value ?? ""); }
        public string LongText { get => longText; set => Set(ref longText, value ?? ""); }
        public Image Image { get => image; set => Set(ref image, value); }
        public object Tag { get; set; }
        public override string ToString() => ShortText;
    }

    // A list box drawing KryptonListItems (image, short text and long text below it) in the palette's colours.
    public class KryptonListBox : ListBox
    {
        private readonly HashSet<KryptonListItem> watched = new HashSet<KryptonListItem>();

        public KryptonListBox()
        {
            DrawMode = DrawMode.OwnerDrawVariable;
            IntegralHeight = false;
            StateCommon = new PaletteListState();
            StateCommon.Changed += (s, e) => UpdateStyle();
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        public PaletteListState StateCommon { get; }

        private void UpdateStyle()
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            Font = palette.GetContentShortTextFont(PaletteContentStyle.ButtonListItem, PaletteState.Normal, 1f);
            BackColor = palette.GetBackColor1(PaletteBackStyle.InputControlStandalone, PaletteState.Normal);
            Invalidate();
        }

        private Size TextSize(Graphics g, KryptonListItem item)
        {
            Size shortSize = TextRenderer.MeasureText(g, item.ShortText, Font);
            Size longSize = string.IsNullOrEmpty(item.LongText) ? Size.Empty : TextRenderer.MeasureText(g, item.LongText, Font);
            return new Size(Math.Max(shortSize.Width, longSize.Width), shortSize.Height + longSize.Height);
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            if (e.Index < 0 || e.Index >= Items.Count) return;
            var item = Items[e.Index] as KryptonListItem;
            int textHeight = item != null ? TextSize(e.Graphics, item).Height : Font.Height;
            e.ItemHeight = Math.Max(textHeight, item?.Image?.Height ?? 0) + 6;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count) return;
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            bool selected = (e.State & DrawItemState.Selected) != 0;
            PaletteState state = !Enabled ? PaletteState.Disabled : selected ? PaletteState.CheckedNormal : PaletteState.Normal;
            using (var brush = new SolidBrush(selected ? palette.GetBackColor1(PaletteBackStyle.ButtonListItem, state) : BackColor))
                e.Graphics.FillRectangle(brush, e.Bounds);
            object entry = Items[e.Index];
            var item = entry as KryptonListItem ?? new KryptonListItem { ShortText = GetItemText(entry) };
            if (entry is KryptonListItem listItem && watched.Add(listItem)) listItem.Changed += (s, a) => Invalidate();
            PaletteContentText text = StateCommon.Item.Content.ShortText;
            Color color = !text.Color1.IsEmpty ? text.Color1 : palette.GetContentShortTextColor1(PaletteContentStyle.ButtonListItem, state);
            Rectangle bounds = Rectangle.Inflate(e.Bounds, -3, -3);
            if (item.Image != null)
            {
                e.Graphics.DrawImage(item.Image, bounds.Left, bounds.Top + (bounds.Height - item.Image.Height) / 2, item.Image.Width, item.Image.Height);
                bounds = new Rectangle(bounds.Left + item.Image.Width + 4, bounds.Top, bounds.Width - item.Image.Width - 4, bounds.Height);
            }
            Size size = TextSize(e.Graphics, item);
            int x = text.TextH == PaletteRelativeAlign.Center ? bounds.Left + (bounds.Width - size.Width) / 2
                : text.TextH == PaletteRelativeAlign.Far ? bounds.Right - size.Width : bounds.Left;
            int y = bounds.Top + (bounds.Height - size.Height) / 2;
            TextRenderer.DrawText(e.Graphics, item.ShortText, Font, new Point(x, y), color, TextFormatFlags.NoPrefix);
            if (!string.IsNullOrEmpty(item.LongText))
                TextRenderer.DrawText(e.Graphics, item.LongText, Font, new Point(x, y + TextRenderer.MeasureText(item.ShortText, Font).Height),
                                      palette.GetContentLongTextColor1(PaletteContentStyle.ButtonListItem, PaletteState.Disabled), TextFormatFlags.NoPrefix);
            if ((e.State & DrawItemState.Focus) != 0) e.DrawFocusRectangle();
        }
    }

    public class KryptonNumericUpDown : NumericUpDown
    {
        public KryptonNumericUpDown()
        {
            KryptonControls.FollowPalette(this, UpdateStyle);
            UpdateStyle();
        }

        private void UpdateStyle()
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            PaletteState state = Enabled ? PaletteState.Normal : PaletteState.Disabled;
            Font = palette.GetContentShortTextFont(PaletteContentStyle.InputControlStandalone, state, 1f);
            ForeColor = palette.GetContentShortTextColor1(PaletteContentStyle.InputControlStandalone, state);
            BackColor = palette.GetBackColor1(PaletteBackStyle.InputControlStandalone, state);
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateStyle(); }
    }
}
