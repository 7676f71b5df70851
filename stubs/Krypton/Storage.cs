// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
// Value holders for palette overrides. An unset value is Color.Empty, null, -1 or Inherit; every change is reported upwards.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public abstract class Storage
    {
        internal event EventHandler Changed;

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        protected void Set<T>(ref T field, T value)
        {
            // Like the toolkit, a font is kept by reference: an equal new font replaces one that its caller may dispose.
            if (field is Font ? ReferenceEquals(field, value) : Equals(field, value)) return;
            field = value;
            OnChanged();
        }

        protected T Child<T>(T child) where T : Storage
        {
            child.Changed += (s, e) => OnChanged();
            return child;
        }
    }

    public class PaletteBack : Storage
    {
        private Color color1, color2;
        private PaletteColorStyle colorStyle;
        private InheritBool draw;
        public Color Color1 { get => color1; set => Set(ref color1, value); }
        public Color Color2 { get => color2; set => Set(ref color2, value); }
        public PaletteColorStyle ColorStyle { get => colorStyle; set => Set(ref colorStyle, value); }
        public InheritBool Draw { get => draw; set => Set(ref draw, value); }
    }

    public class PaletteBorder : Storage
    {
        private Color color1;
        private PaletteColorStyle colorStyle;
        private InheritBool draw;
        private PaletteDrawBorders drawBorders = PaletteDrawBorders.Inherit;
        private int rounding = -1, width = -1;
        public Color Color1 { get => color1; set => Set(ref color1, value); }
        public PaletteColorStyle ColorStyle { get => colorStyle; set => Set(ref colorStyle, value); }
        public InheritBool Draw { get => draw; set => Set(ref draw, value); }
        public PaletteDrawBorders DrawBorders { get => drawBorders; set => Set(ref drawBorders, value); }
        public int Rounding { get => rounding; set => Set(ref rounding, value); }
        public int Width { get => width; set => Set(ref width, value); }
    }

    public class PaletteContentText : Storage
    {
        private Color color1;
        private Font font;
        private PaletteRelativeAlign textH = PaletteRelativeAlign.Inherit;
        private PaletteTextHotkeyPrefix prefix;
        public Color Color1 { get => color1; set => Set(ref color1, value); }
        public Font Font { get => font; set => Set(ref font, value); }
        public PaletteRelativeAlign TextH { get => textH; set => Set(ref textH, value); }
        public PaletteTextHotkeyPrefix Prefix { get => prefix; set => Set(ref prefix, value); }
    }

    public class PaletteContent : Storage
    {
        private Padding padding = CommonHelper.InheritPadding;
        private int adjacentGap = -1;
        private InheritBool draw, drawFocus;
        private Color color1;
        private Font font;
        public PaletteContent() { ShortText = Child(new PaletteContentText()); LongText = Child(new PaletteContentText()); }
        public PaletteContentText ShortText { get; }
        public PaletteContentText LongText { get; }
        public Padding Padding { get => padding; set => Set(ref padding, value); }
        public int AdjacentGap { get => adjacentGap; set => Set(ref adjacentGap, value); }
        public InheritBool Draw { get => draw; set => Set(ref draw, value); }
        public InheritBool DrawFocus { get => drawFocus; set => Set(ref drawFocus, value); }
        // Colour and font of the text in input controls.
        public Color Color1 { get => color1; set => Set(ref color1, value); }
        public Font Font { get => font; set => Set(ref font, value); }
    }

    public class PaletteTriple : Storage
    {
        public PaletteTriple() { Back = Child(new PaletteBack()); Border = Child(new PaletteBorder()); Content = Child(new PaletteContent()); }
        public PaletteBack Back { get; }
        public PaletteBorder Border { get; }
        public PaletteContent Content { get; }
    }

    public class PaletteTripleMetric : PaletteTriple
    {
        private int buttonEdgeInset = -1;
        private Padding buttonPadding = CommonHelper.InheritPadding;
        public int ButtonEdgeInset { get => buttonEdgeInset; set => Set(ref buttonEdgeInset, value); }
        public Padding ButtonPadding { get => buttonPadding; set => Set(ref buttonPadding, value); }
    }

    public class PaletteListState : PaletteTriple
    {
        public PaletteListState() { Item = Child(new PaletteTriple()); }
        public PaletteTriple Item { get; }
    }

    public class PaletteWrapLabel : Storage
    {
        private Color textColor;
        private Font font;
        public Color TextColor { get => textColor; set => Set(ref textColor, value); }
        public Font Font { get => font; set => Set(ref font, value); }
    }

    // The state overrides of one style of a KryptonPalette, looked up from the most specific to StateCommon.
    public class KryptonPaletteStates<T> : Storage where T : Storage, new()
    {
        public KryptonPaletteStates()
        {
            OverrideDefault = Child(new T()); OverrideNotVisited = Child(new T()); OverridePressed = Child(new T());
            StateCommon = Child(new T()); StateNormal = Child(new T()); StateDisabled = Child(new T());
            StateTracking = Child(new T()); StatePressed = Child(new T());
            StateCheckedNormal = Child(new T()); StateCheckedTracking = Child(new T()); StateCheckedPressed = Child(new T());
        }
        public T OverrideDefault { get; }
        public T OverrideNotVisited { get; }
        public T OverridePressed { get; }
        public T StateCommon { get; }
        public T StateNormal { get; }
        public T StateDisabled { get; }
        public T StateTracking { get; }
        public T StatePressed { get; }
        public T StateCheckedNormal { get; }
        public T StateCheckedTracking { get; }
        public T StateCheckedPressed { get; }

        internal IEnumerable<T> Chain(PaletteState state)
        {
            switch (state)
            {
                case PaletteState.Disabled: yield return StateDisabled; break;
                case PaletteState.Normal: yield return StateNormal; break;
                case PaletteState.Tracking: yield return StateTracking; break;
                case PaletteState.Pressed: yield return StatePressed; break;
                case PaletteState.CheckedNormal: yield return StateCheckedNormal; break;
                case PaletteState.CheckedTracking: yield return StateCheckedTracking; break;
                case PaletteState.CheckedPressed: yield return StateCheckedPressed; break;
                case PaletteState.NormalDefaultOverride: yield return OverrideDefault; yield return StateNormal; break;
                case PaletteState.LinkNotVisitedOverride: yield return OverrideNotVisited; break;
                case PaletteState.LinkPressedOverride: yield return OverridePressed; break;
            }
            if (!CommonHelper.IsLinkState(state)) yield return StateCommon;
        }
    }
}
