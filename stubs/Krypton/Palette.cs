// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
// Palettes answer colour, border and font questions for a style in a state; the built-in ones derive their answers from a
// small colour scheme, KryptonPalette from its overrides and then its base palette.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class PaletteLayoutEventArgs : EventArgs
    {
        public PaletteLayoutEventArgs(bool needLayout, bool needColorTable) { NeedLayout = needLayout; NeedColorTable = needColorTable; }
        public bool NeedLayout { get; }
        public bool NeedColorTable { get; }
    }

    public interface IPalette
    {
        event EventHandler<PaletteLayoutEventArgs> PalettePaint;
        KryptonColorTable ColorTable { get; }
        IRenderer GetRenderer();
        InheritBool GetBackDraw(PaletteBackStyle style, PaletteState state);
        PaletteColorStyle GetBackColorStyle(PaletteBackStyle style, PaletteState state);
        Color GetBackColor1(PaletteBackStyle style, PaletteState state);
        Color GetBackColor2(PaletteBackStyle style, PaletteState state);
        InheritBool GetBorderDraw(PaletteBorderStyle style, PaletteState state);
        PaletteDrawBorders GetBorderDrawBorders(PaletteBorderStyle style, PaletteState state);
        Color GetBorderColor1(PaletteBorderStyle style, PaletteState state);
        int GetBorderWidth(PaletteBorderStyle style, PaletteState state);
        int GetBorderRounding(PaletteBorderStyle style, PaletteState state);
        Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state);
        Color GetContentLongTextColor1(PaletteContentStyle style, PaletteState state);
        // The customised build takes the control's font size scale factor as a third argument.
        Font GetContentShortTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor);
        Font GetContentLongTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor);
        PaletteTextHint GetContentShortTextHint(PaletteContentStyle style, PaletteState state);
    }

    public abstract class PaletteBase : Component, IPalette
    {
        private static readonly IRenderer renderer = new RenderStandard();
        private readonly Color back, alt, border, text, track, press, header;
        private readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();
        private KryptonColorTable colorTable;

        protected PaletteBase(Color back, Color alt, Color border, Color text, Color track, Color press, Color header)
        {
            this.back = back; this.alt = alt; this.border = border; this.text = text; this.track = track; this.press = press; this.header = header;
        }

        public event EventHandler<PaletteLayoutEventArgs> PalettePaint;

        protected void OnPalettePaint(PaletteLayoutEventArgs e) => PalettePaint?.Invoke(this, e);

        public virtual KryptonColorTable ColorTable => colorTable ?? (colorTable = new KryptonColorTable(this));

        public virtual IRenderer GetRenderer() => renderer;

        private static bool Flat(string name, PaletteState state) =>
            (name == "ButtonLowProfile" || name == "ButtonButtonSpec" || name == "ButtonInputControl" || name.StartsWith("Label"))
            && (state == PaletteState.Normal || state == PaletteState.Disabled);

        public virtual InheritBool GetBackDraw(PaletteBackStyle style, PaletteState state) =>
            Flat(style.ToString(), state) ? InheritBool.False : InheritBool.True;

        public virtual PaletteColorStyle GetBackColorStyle(PaletteBackStyle style, PaletteState state) => PaletteColorStyle.Solid;

        public virtual Color GetBackColor1(PaletteBackStyle style, PaletteState state)
        {
            string name = style.ToString();
            bool isChecked = CommonHelper.IsChecked(state);
            if (name.StartsWith("Button") || name.StartsWith("Tab"))
            {
                if (state == PaletteState.Disabled) return alt;
                if (state == PaletteState.Tracking || state == PaletteState.CheckedTracking) return track;
                if (state == PaletteState.Pressed || isChecked) return name.StartsWith("Tab") ? Color.White : press;
                return name.StartsWith("Tab") ? header : alt;
            }
            if (name == "ContextMenuItemHighlight") return track;
            if (name == "ContextMenuItemImageColumn") return alt;
            if (name.StartsWith("Header") || name.StartsWith("GridHeader")) return header;
            if (name.StartsWith("Panel") || name.StartsWith("Form") || name.StartsWith("Separator")) return back;
            return state == PaletteState.Disabled && name.StartsWith("InputControl") ? alt : Color.White;
        }

        public virtual Color GetBackColor2(PaletteBackStyle style, PaletteState state) => GetBackColor1(style, state);

        public virtual InheritBool GetBorderDraw(PaletteBorderStyle style, PaletteState state) =>
            Flat(style.ToString(), state) || style == PaletteBorderStyle.ContextMenuSeparator ? InheritBool.False : InheritBool.True;

        public virtual PaletteDrawBorders GetBorderDrawBorders(PaletteBorderStyle style, PaletteState state) => PaletteDrawBorders.All;

        public virtual Color GetBorderColor1(PaletteBorderStyle style, PaletteState state)
        {
            if (state == PaletteState.Disabled) return ControlPaint.Light(border);
            if (style.ToString().StartsWith("Button") && state != PaletteState.Normal) return ControlPaint.Dark(press, 0.1f);
            return border;
        }

        public virtual int GetBorderWidth(PaletteBorderStyle style, PaletteState state) => 1;

        public virtual int GetBorderRounding(PaletteBorderStyle style, PaletteState state) => style.ToString().StartsWith("Button") ? 2 : 0;

        public virtual Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state)
        {
            switch (state)
            {
                case PaletteState.Disabled: return Color.FromArgb(141, 141, 141);
                case PaletteState.LinkNotVisitedOverride: return Color.FromArgb(0, 102, 204);
                case PaletteState.LinkVisitedOverride: return Color.FromArgb(128, 0, 128);
                case PaletteState.LinkPressedOverride: return Color.FromArgb(204, 0, 0);
                default: return text;
            }
        }

        public virtual Color GetContentLongTextColor1(PaletteContentStyle style, PaletteState state) => GetContentShortTextColor1(style, state);

        public virtual Font GetContentShortTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor)
        {
            string name = style.ToString();
            FontStyle fontStyle = name.Contains("Bold") || name.StartsWith("Header") || name == "LabelSuperTip" || name == "ContextMenuHeading"
                ? FontStyle.Bold : name.Contains("Italic") ? FontStyle.Italic : FontStyle.Regular;
            return GetFont(name.Contains("Title") ? 12f : 9f, fontStyle, scaleFactor);
        }

        public virtual Font GetContentLongTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor) =>
            GetFont(9f, FontStyle.Regular, scaleFactor);

        public virtual PaletteTextHint GetContentShortTextHint(PaletteContentStyle style, PaletteState state) => PaletteTextHint.ClearTypeGridFit;

        private Font GetFont(float size, FontStyle style, float scaleFactor)
        {
            string key = size * (scaleFactor > 0 ? scaleFactor : 1f) + "/" + style;
            lock (fonts)
            {
                if (!fonts.TryGetValue(key, out Font font))
                    fonts[key] = font = new Font("Segoe UI", size * (scaleFactor > 0 ? scaleFactor : 1f), style);
                return font;
            }
        }
    }

    public class PaletteProfessionalOffice2003 : PaletteBase
    {
        public PaletteProfessionalOffice2003() : base(Color.FromArgb(195, 218, 249), Color.FromArgb(227, 239, 255), Color.FromArgb(59, 97, 156),
            Color.Black, Color.FromArgb(255, 238, 194), Color.FromArgb(254, 128, 62), Color.FromArgb(158, 190, 245)) { }
    }

    public abstract class PaletteOffice2007Base : PaletteBase
    {
        protected PaletteOffice2007Base(Color back, Color alt, Color border, Color text, Color header)
            : base(back, alt, border, text, Color.FromArgb(255, 231, 162), Color.FromArgb(251, 140, 60), header) { }
    }

    public class PaletteOffice2007Blue : PaletteOffice2007Base
    {
        public PaletteOffice2007Blue() : base(Color.FromArgb(191, 219, 255), Color.FromArgb(227, 239, 255), Color.FromArgb(101, 147, 207),
            Color.FromArgb(21, 66, 139), Color.FromArgb(141, 178, 227)) { }
    }

    public class PaletteOffice2007Silver : PaletteOffice2007Base
    {
        public PaletteOffice2007Silver() : base(Color.FromArgb(208, 212, 221), Color.FromArgb(240, 241, 242), Color.FromArgb(111, 112, 116),
            Color.FromArgb(76, 83, 92), Color.FromArgb(196, 200, 212)) { }
    }

    public class PaletteOffice2007Black : PaletteOffice2007Base
    {
        public PaletteOffice2007Black() : base(Color.FromArgb(83, 83, 83), Color.FromArgb(190, 190, 190), Color.FromArgb(76, 83, 92),
            Color.Black, Color.FromArgb(145, 145, 145)) { }
    }

    public abstract class PaletteOffice2010Base : PaletteBase
    {
        protected PaletteOffice2010Base(Color back, Color alt, Color border, Color text, Color header)
            : base(back, alt, border, text, Color.FromArgb(255, 227, 149), Color.FromArgb(253, 186, 92), header) { }
    }

    public class PaletteOffice2010Blue : PaletteOffice2010Base
    {
        public PaletteOffice2010Blue() : base(Color.FromArgb(207, 221, 238), Color.FromArgb(233, 240, 248), Color.FromArgb(160, 187, 220),
            Color.FromArgb(30, 57, 91), Color.FromArgb(187, 206, 230)) { }
    }

    public class PaletteOffice2010Silver : PaletteOffice2010Base
    {
        public PaletteOffice2010Silver() : base(Color.FromArgb(233, 237, 241), Color.FromArgb(246, 247, 248), Color.FromArgb(167, 171, 176),
            Color.FromArgb(59, 59, 59), Color.FromArgb(220, 224, 229)) { }
    }

    public class PaletteOffice2010Black : PaletteOffice2010Base
    {
        public PaletteOffice2010Black() : base(Color.FromArgb(113, 113, 113), Color.FromArgb(205, 205, 205), Color.FromArgb(70, 70, 70),
            Color.FromArgb(20, 20, 20), Color.FromArgb(160, 160, 160)) { }
    }

    // Hands every question on to the target palette (the global palette while no target is set).
    public class PaletteRedirect : IPalette
    {
        public PaletteRedirect(IPalette target) { Target = target; }
        public IPalette Target { get; set; }
        private IPalette T => Target ?? KryptonManager.CurrentGlobalPalette;
        public event EventHandler<PaletteLayoutEventArgs> PalettePaint { add => T.PalettePaint += value; remove => T.PalettePaint -= value; }
        public KryptonColorTable ColorTable => T.ColorTable;
        public IRenderer GetRenderer() => T.GetRenderer();
        public InheritBool GetBackDraw(PaletteBackStyle style, PaletteState state) => T.GetBackDraw(style, state);
        public PaletteColorStyle GetBackColorStyle(PaletteBackStyle style, PaletteState state) => T.GetBackColorStyle(style, state);
        public Color GetBackColor1(PaletteBackStyle style, PaletteState state) => T.GetBackColor1(style, state);
        public Color GetBackColor2(PaletteBackStyle style, PaletteState state) => T.GetBackColor2(style, state);
        public InheritBool GetBorderDraw(PaletteBorderStyle style, PaletteState state) => T.GetBorderDraw(style, state);
        public PaletteDrawBorders GetBorderDrawBorders(PaletteBorderStyle style, PaletteState state) => T.GetBorderDrawBorders(style, state);
        public Color GetBorderColor1(PaletteBorderStyle style, PaletteState state) => T.GetBorderColor1(style, state);
        public int GetBorderWidth(PaletteBorderStyle style, PaletteState state) => T.GetBorderWidth(style, state);
        public int GetBorderRounding(PaletteBorderStyle style, PaletteState state) => T.GetBorderRounding(style, state);
        public Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state) => T.GetContentShortTextColor1(style, state);
        public Color GetContentLongTextColor1(PaletteContentStyle style, PaletteState state) => T.GetContentLongTextColor1(style, state);
        public Font GetContentShortTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor) => T.GetContentShortTextFont(style, state, scaleFactor);
        public Font GetContentLongTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor) => T.GetContentLongTextFont(style, state, scaleFactor);
        public PaletteTextHint GetContentShortTextHint(PaletteContentStyle style, PaletteState state) => T.GetContentShortTextHint(style, state);
    }

    public interface IPaletteBack
    {
        InheritBool GetBackDraw(PaletteState state);
        PaletteColorStyle GetBackColorStyle(PaletteState state);
        Color GetBackColor1(PaletteState state);
        Color GetBackColor2(PaletteState state);
    }

    public interface IPaletteBorder
    {
        InheritBool GetBorderDraw(PaletteState state);
        PaletteDrawBorders GetBorderDrawBorders(PaletteState state);
        Color GetBorderColor1(PaletteState state);
        int GetBorderWidth(PaletteState state);
        int GetBorderRounding(PaletteState state);
    }

    public abstract class PaletteBackInherit : IPaletteBack
    {
        public abstract InheritBool GetBackDraw(PaletteState state);
        public abstract PaletteColorStyle GetBackColorStyle(PaletteState state);
        public abstract Color GetBackColor1(PaletteState state);
        public abstract Color GetBackColor2(PaletteState state);
    }

    public abstract class PaletteBorderInherit : IPaletteBorder
    {
        public abstract InheritBool GetBorderDraw(PaletteState state);
        public abstract PaletteDrawBorders GetBorderDrawBorders(PaletteState state);
        public abstract Color GetBorderColor1(PaletteState state);
        public abstract int GetBorderWidth(PaletteState state);
        public abstract int GetBorderRounding(PaletteState state);
    }

    public class PaletteBackInheritRedirect : PaletteBackInherit
    {
        private readonly PaletteRedirect redirect;
        public PaletteBackInheritRedirect(PaletteRedirect redirect) { this.redirect = redirect; }
        public PaletteBackStyle Style { get; set; }
        public override InheritBool GetBackDraw(PaletteState state) => redirect.GetBackDraw(Style, state);
        public override PaletteColorStyle GetBackColorStyle(PaletteState state) => redirect.GetBackColorStyle(Style, state);
        public override Color GetBackColor1(PaletteState state) => redirect.GetBackColor1(Style, state);
        public override Color GetBackColor2(PaletteState state) => redirect.GetBackColor2(Style, state);
    }

    public class PaletteBorderInheritRedirect : PaletteBorderInherit
    {
        private readonly PaletteRedirect redirect;
        public PaletteBorderInheritRedirect(PaletteRedirect redirect) { this.redirect = redirect; }
        public PaletteBorderStyle Style { get; set; }
        public override InheritBool GetBorderDraw(PaletteState state) => redirect.GetBorderDraw(Style, state);
        public override PaletteDrawBorders GetBorderDrawBorders(PaletteState state) => redirect.GetBorderDrawBorders(Style, state);
        public override Color GetBorderColor1(PaletteState state) => redirect.GetBorderColor1(Style, state);
        public override int GetBorderWidth(PaletteState state) => redirect.GetBorderWidth(Style, state);
        public override int GetBorderRounding(PaletteState state) => redirect.GetBorderRounding(Style, state);
    }

    public class PaletteContentInheritRedirect
    {
        private readonly PaletteRedirect redirect;
        public PaletteContentInheritRedirect(PaletteRedirect redirect) { this.redirect = redirect; }
        public PaletteContentStyle Style { get; set; }
        public Color GetContentShortTextColor1(PaletteState state) => redirect.GetContentShortTextColor1(Style, state);
        public Font GetContentShortTextFont(PaletteState state, float scaleFactor) => redirect.GetContentShortTextFont(Style, state, scaleFactor);
    }
}
