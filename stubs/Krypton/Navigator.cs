// Stand-in for the Krypton toolkit (Navigator): only the members ShapeChef calls.
// A bar of tabs (or check buttons) for the visible pages plus button specs, above the selected page.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Navigator
{
    public class TabMovedEventArgs : EventArgs
    {
        public TabMovedEventArgs(KryptonPage page, int index) { Page = page; Index = index; }
        public KryptonPage Page { get; }
        public int Index { get; }
    }

    public class ButtonSpecNavigator : ButtonSpec
    {
    }

    public class PaletteNavigatorBar : Storage
    {
        private int edgeInside = -1, edgeOutside = -1, gap = -1;
        public int ButtonEdgeInside { get => edgeInside; set => Set(ref edgeInside, value); }
        public int ButtonEdgeOutside { get => edgeOutside; set => Set(ref edgeOutside, value); }
        public int CheckButtonGap { get => gap; set => Set(ref gap, value); }
    }

    public class PaletteNavigator : Storage
    {
        public PaletteNavigator()
        {
            Bar = Child(new PaletteNavigatorBar()); Panel = Child(new PaletteBack());
            Tab = Child(new PaletteTriple()); CheckButton = Child(new PaletteTriple());
        }
        public PaletteNavigatorBar Bar { get; }
        public PaletteBack Panel { get; }
        public PaletteTriple Tab { get; }
        public PaletteTriple CheckButton { get; }
    }

    public class NavigatorBar : Storage
    {
        private TabStyle tabStyle = TabStyle.HighProfile;
        private TabBorderStyle tabBorderStyle = TabBorderStyle.RoundedOutsizeMedium;
        public TabStyle TabStyle { get => tabStyle; set => Set(ref tabStyle, value); }
        public TabBorderStyle TabBorderStyle { get => tabBorderStyle; set => Set(ref tabBorderStyle, value); }
    }

    public class NavigatorButton : Storage
    {
        private ButtonDisplayLogic logic = ButtonDisplayLogic.Context;
        private ButtonDisplay closeDisplay = ButtonDisplay.Logic;
        private DirectionButtonAction nextAction = DirectionButtonAction.ModeAppropriateAction, previousAction = DirectionButtonAction.ModeAppropriateAction;

        public NavigatorButton()
        {
            NextButton = Child(new ButtonSpecNavigator());
            PreviousButton = Child(new ButtonSpecNavigator());
            ButtonSpecs = new ButtonSpecCollection<ButtonSpecNavigator>();
            ButtonSpecs.Changed += (s, e) => OnChanged();
        }

        public ButtonSpecCollection<ButtonSpecNavigator> ButtonSpecs { get; }
        public ButtonSpecNavigator NextButton { get; }
        public ButtonSpecNavigator PreviousButton { get; }
        public ButtonDisplayLogic ButtonDisplayLogic { get => logic; set => Set(ref logic, value); }
        public ButtonDisplay CloseButtonDisplay { get => closeDisplay; set => Set(ref closeDisplay, value); }
        public DirectionButtonAction NextButtonAction { get => nextAction; set => Set(ref nextAction, value); }
        public DirectionButtonAction PreviousButtonAction { get => previousAction; set => Set(ref previousAction, value); }
    }

    public class NavigatorGroup : Storage
    {
        private PaletteBorderStyle groupBorderStyle = PaletteBorderStyle.ControlClient;
        public PaletteBorderStyle GroupBorderStyle { get => groupBorderStyle; set => Set(ref groupBorderStyle, value); }
    }

    public class NavigatorToolTips : Storage
    {
        private bool allow;
        public bool AllowButtonSpecToolTips { get => allow; set => Set(ref allow, value); }
    }

    public class KryptonPageCollection : Collection<KryptonPage>
    {
        internal event EventHandler Changed;

        public void AddRange(KryptonPage[] pages)
        {
            foreach (KryptonPage page in pages) Items.Add(page);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, KryptonPage item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void SetItem(int index, KryptonPage item) { base.SetItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    // A page of a navigator. Visible (kept in LastVisibleSet) says whether its tab shows; only the selected page is placed in the navigator.
    public class KryptonPage : Panel, ISupportInitialize
    {
        private bool lastVisibleSet = true;

        public KryptonPage() { Size = new Size(150, 50); }

        internal KryptonNavigator Owner { get; set; }
        public string ToolTipTitle { get; set; }
        public string UniqueName { get; set; } = Guid.NewGuid().ToString();
        public int Flags { get; set; }
        public Size AutoHiddenSlideSize { get; set; }

        public bool LastVisibleSet
        {
            get => lastVisibleSet;
            set { lastVisibleSet = value; Owner?.UpdatePages(); }
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value);
            LastVisibleSet = value;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Owner?.UpdatePages();
        }
    }

    public class KryptonNavigator : Control, ISupportInitialize, IControlWithFontSizeScaleFactor
    {
        private readonly NavigatorTabBar bar;
        private readonly Panel client;
        private KryptonPage selected;
        private int tabCount;
        private float scale = 1f;

        public KryptonNavigator()
        {
            Pages = new KryptonPageCollection();
            Pages.Changed += (s, e) => SyncPages();
            Bar = new NavigatorBar();
            Button = new NavigatorButton();
            Group = new NavigatorGroup();
            ToolTips = new NavigatorToolTips();
            StateCommon = new PaletteNavigator();
            StateSelected = new PaletteNavigator();
            StateTracking = new PaletteNavigator();
            OverrideFocus = new PaletteNavigator();
            Button.NextButton.Click += (s, e) => PerformNextAction();
            Button.PreviousButton.Click += (s, e) => PerformPreviousAction();
            client = new Panel { Dock = DockStyle.Fill };
            client.Paint += PaintClient;
            bar = new NavigatorTabBar(this) { Dock = DockStyle.Top };
            Controls.Add(client);
            Controls.Add(bar);
            Button.Changed += (s, e) => UpdateButtons();
            ToolTips.Changed += (s, e) => UpdateButtons();
            foreach (Storage storage in new Storage[] { Bar, Group, StateCommon, StateSelected, StateTracking, OverrideFocus })
                storage.Changed += (s, e) => UpdateStyle();
            KryptonControls.FollowPalette(this, UpdateStyle);
            Size = new Size(250, 150);
            UpdateButtons();
            UpdateStyle();
        }

        public event EventHandler SelectedPageChanged;
        public event EventHandler TabCountChanged;
        public event EventHandler<TabMovedEventArgs> TabMoved;
        public event EventHandler FontSizeScaleFactorChanged;

        public KryptonPageCollection Pages { get; }
        public NavigatorBar Bar { get; }
        public NavigatorButton Button { get; }
        public NavigatorGroup Group { get; }
        public NavigatorToolTips ToolTips { get; }
        public PaletteNavigator StateCommon { get; }
        public PaletteNavigator StateSelected { get; }
        public PaletteNavigator StateTracking { get; }
        public PaletteNavigator OverrideFocus { get; }
        public bool AllowPageReorder { get; set; } = true;

        private NavigatorMode mode = NavigatorMode.BarTabGroup;
        public NavigatorMode NavigatorMode
        {
            get => mode;
            set { mode = value; UpdateStyle(); }
        }

        public float FontSizeScaleFactor
        {
            get => scale;
            set
            {
                if (scale == value) return;
                scale = value;
                KryptonControls.ScaleChildren(client, value);
                UpdateStyle();
                FontSizeScaleFactorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public KryptonPage SelectedPage
        {
            get => selected;
            set
            {
                if (value == selected || value != null && (!Pages.Contains(value) || !value.LastVisibleSet)) return;
                selected = value;
                UpdatePages();
                SelectedPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int SelectedIndex
        {
            get => selected == null ? -1 : Pages.IndexOf(selected);
            set { if (value >= 0 && value < Pages.Count) SelectedPage = Pages[value]; }
        }

        internal List<KryptonPage> VisiblePages => Pages.Where(p => p.LastVisibleSet).ToList();
        internal bool CheckButtons => mode >= NavigatorMode.BarCheckButtonGroupOutside;
        internal float Scale => scale;

        public void BeginInit() { }
        public void EndInit() { }

        public void PerformNextAction() { if (Button.NextButtonAction != DirectionButtonAction.None) Step(1); }
        public void PerformPreviousAction() { if (Button.PreviousButtonAction != DirectionButtonAction.None) Step(-1); }

        internal void Step(int delta)
        {
            List<KryptonPage> visible = VisiblePages;
            int index = visible.IndexOf(selected) + delta;
            if (index >= 0 && index < visible.Count) SelectedPage = visible[index];
        }

        private void SyncPages()
        {
            foreach (KryptonPage page in client.Controls.OfType<KryptonPage>().Where(p => !Pages.Contains(p)).ToList())
                client.Controls.Remove(page);
            foreach (KryptonPage page in Pages.Where(p => p.Owner != this))
            {
                page.Owner = this;
                page.Dock = DockStyle.Fill;
                if (scale != 1f) KryptonControls.ScaleChildren(page, scale);
            }
            UpdatePages();
        }

        // Keeps a visible page selected, places only the selected page and reports changes of the tab count and the selection.
        internal void UpdatePages()
        {
            List<KryptonPage> visible = VisiblePages;
            KryptonPage old = selected;
            if (selected != null && !visible.Contains(selected)) selected = null;
            if (selected == null) selected = visible.FirstOrDefault();
            foreach (KryptonPage page in client.Controls.OfType<KryptonPage>().Where(p => p != selected).ToList())
                client.Controls.Remove(page);
            if (selected != null && selected.Parent != client) client.Controls.Add(selected);
            bar.Invalidate();
            if (visible.Count != tabCount)
            {
                tabCount = visible.Count;
                TabCountChanged?.Invoke(this, EventArgs.Empty);
            }
            if (old != selected) SelectedPageChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (KryptonPage page in Pages.ToList()) page.Dispose();
            base.Dispose(disposing);
        }

        private void UpdateButtons()
        {
            bool nextPrevious = Button.ButtonDisplayLogic == ButtonDisplayLogic.NextPrevious || Button.ButtonDisplayLogic == ButtonDisplayLogic.ContextNextPrevious;
            IEnumerable<ButtonSpec> specs = nextPrevious ? new ButtonSpec[] { Button.PreviousButton, Button.NextButton } : new ButtonSpec[0];
            ButtonSpecView.Show(bar, specs.Concat(Button.ButtonSpecs), () => ToolTips.AllowButtonSpecToolTips);
            bar.Invalidate();
        }

        private void UpdateStyle()
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            client.BackColor = StateCommon.Panel.Draw == InheritBool.False ? Color.Transparent
                : !StateCommon.Panel.Color1.IsEmpty ? StateCommon.Panel.Color1 : palette.GetBackColor1(PaletteBackStyle.PanelClient, PaletteState.Normal);
            int border = palette.GetBorderDraw(Group.GroupBorderStyle, PaletteState.Normal) == InheritBool.True ? 1 : 0;
            client.Padding = new Padding(border);
            int edge = StateCommon.Bar.ButtonEdgeOutside;
            bar.Padding = new Padding(0, 0, edge >= 0 ? edge : 2, 0);
            bar.Height = bar.PreferredBarHeight;
            bar.Invalidate();
            client.Invalidate();
        }

        private void PaintClient(object sender, PaintEventArgs e)
        {
            IPalette palette = KryptonManager.CurrentGlobalPalette;
            if (palette.GetBorderDraw(Group.GroupBorderStyle, PaletteState.Normal) != InheritBool.True) return;
            using (var pen = new Pen(palette.GetBorderColor1(Group.GroupBorderStyle, PaletteState.Normal)))
                e.Graphics.DrawRectangle(pen, 0, 0, client.Width - 1, client.Height - 1);
        }
    }

    // The strip of tabs or check buttons above the pages; the button spec views are docked at its right.
    internal sealed class NavigatorTabBar : Control
    {
        private readonly KryptonNavigator owner;
        private readonly PaletteView view;
        private KryptonPage hot;
        private int offset;

        public NavigatorTabBar(KryptonNavigator owner)
        {
            this.owner = owner;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            view = new PaletteView(Overrides, PaletteBackStyle.TabHighProfile, PaletteBorderStyle.TabHighProfile, PaletteContentStyle.TabHighProfile);
        }

        private PaletteState focusState;

        private IEnumerable<PaletteTriple> Overrides(PaletteState state)
        {
            Func<PaletteNavigator, PaletteTriple> part = p => owner.CheckButtons ? p.CheckButton : p.Tab;
            if (focusState == PaletteState.FocusOverride) yield return part(owner.OverrideFocus);
            if (CommonHelper.IsChecked(state)) yield return part(owner.StateSelected);
            if (state == PaletteState.Tracking || state == PaletteState.CheckedTracking) yield return part(owner.StateTracking);
            yield return part(owner.StateCommon);
        }

        private void UseStyles()
        {
            if (owner.CheckButtons)
            {
                view.BackStyle = PaletteBackStyle.ButtonStandalone;
                view.BorderStyle = PaletteBorderStyle.ButtonStandalone;
                view.ContentStyle = PaletteContentStyle.ButtonStandalone;
                return;
            }
            string name = "Tab" + (owner.Bar.TabStyle > TabStyle.Custom1 ? TabStyle.Custom1 : owner.Bar.TabStyle);
            view.BackStyle = (PaletteBackStyle)Enum.Parse(typeof(PaletteBackStyle), name);
            view.BorderStyle = (PaletteBorderStyle)Enum.Parse(typeof(PaletteBorderStyle), name);
            view.ContentStyle = (PaletteContentStyle)Enum.Parse(typeof(PaletteContentStyle), name);
        }

        private static readonly Padding DefaultPadding = new Padding(6, 3, 6, 3);

        internal int PreferredBarHeight
        {
            get
            {
                UseStyles();
                Padding padding = view.ContentPadding(PaletteState.Normal, DefaultPadding);
                int text = Math.Max(view.TextFont(PaletteState.Normal, owner.Scale).Height, view.TextFont(PaletteState.CheckedNormal, owner.Scale).Height);
                return text + padding.Vertical + 4;
            }
        }

        private PaletteState StateOf(KryptonPage page)
        {
            if (!owner.Enabled) return PaletteState.Disabled;
            if (page == owner.SelectedPage) return page == hot ? PaletteState.CheckedTracking : PaletteState.CheckedNormal;
            return page == hot ? PaletteState.Tracking : PaletteState.Normal;
        }

        // The tab rectangles of the visible pages, scrolled so that the selected tab is inside the tab area.
        private List<KeyValuePair<KryptonPage, Rectangle>> Layout()
        {
            UseStyles();
            var tabs = new List<KeyValuePair<KryptonPage, Rectangle>>();
            int gap = owner.StateCommon.Bar.CheckButtonGap >= 0 ? owner.StateCommon.Bar.CheckButtonGap : owner.CheckButtons ? 2 : 1;
            int x = 0;
            foreach (KryptonPage page in owner.VisiblePages)
            {
                PaletteState state = StateOf(page);
                Padding padding = view.ContentPadding(state, DefaultPadding);
                int width = TextRenderer.MeasureText(page.Text ?? "", view.TextFont(state, owner.Scale)).Width + padding.Horizontal;
                tabs.Add(new KeyValuePair<KryptonPage, Rectangle>(page, new Rectangle(x, 2, width, Height - 2)));
                x += width + gap;
            }
            int area = TabAreaWidth;
            Rectangle current = tabs.FirstOrDefault(t => t.Key == owner.SelectedPage).Value;
            if (current.Right - offset > area) offset = current.Right - area;
            if (current.Left < offset) offset = current.Left;
            if (x - gap - offset < area) offset = Math.Max(0, x - gap - area);
            return tabs.Select(t => new KeyValuePair<KryptonPage, Rectangle>(t.Key, new Rectangle(t.Value.X - offset, t.Value.Y, t.Value.Width, t.Value.Height))).ToList();
        }

        private int TabAreaWidth
        {
            get
            {
                int edge = owner.StateCommon.Bar.ButtonEdgeInside >= 0 ? owner.StateCommon.Bar.ButtonEdgeInside : 2;
                int right = Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Left).DefaultIfEmpty(Width - Padding.Right).Min();
                return Math.Max(0, right - edge);
            }
        }

        private KryptonPage PageAt(Point point) => Layout().FirstOrDefault(t => t.Value.Contains(point) && point.X < TabAreaWidth).Key;

        protected override void OnPaint(PaintEventArgs e)
        {
            // the bar shows what is behind the navigator: its first opaque ancestor (Mono gives a control under a
            // transparent one the default colour, not the colour that shows through)
            Control back = Parent?.Parent;
            while (back != null && back.BackColor.A != 255) back = back.Parent;
            e.Graphics.Clear(back?.BackColor ?? SystemColors.Control);
            e.Graphics.SetClip(new Rectangle(0, 0, TabAreaWidth, Height));
            foreach (KeyValuePair<KryptonPage, Rectangle> tab in Layout())
            {
                PaletteState state = StateOf(tab.Key);
                focusState = Focused && tab.Key == owner.SelectedPage ? PaletteState.FocusOverride : PaletteState.Normal;
                view.Paint(this, e.Graphics, tab.Value, state);
                Padding padding = view.ContentPadding(state, DefaultPadding);
                var textRect = new Rectangle(tab.Value.Left + padding.Left, tab.Value.Top + padding.Top, tab.Value.Width - padding.Horizontal, tab.Value.Height - padding.Vertical);
                TextRenderer.DrawText(e.Graphics, tab.Key.Text, view.TextFont(state, owner.Scale), textRect, view.TextColor(state),
                                      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
                if (focusState == PaletteState.FocusOverride && view.DrawFocus(state) == InheritBool.True)
                    ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(tab.Value, -2, -2));
                focusState = PaletteState.Normal;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            KryptonPage page = PageAt(e.Location);
            if (page != hot) { hot = page; Invalidate(); }
        }

        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); hot = null; Invalidate(); }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            KryptonPage page = PageAt(e.Location);
            if (page == null) return;
            Focus();
            owner.SelectedPage = page;
            if (e.Button == MouseButtons.Right && page.ContextMenuStrip != null) page.ContextMenuStrip.Show(this, e.Location);
        }

        protected override bool IsInputKey(Keys keyData) => keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Left) owner.Step(-1);
            else if (e.KeyCode == Keys.Right) owner.Step(1);
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
