// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    // A palette made of overrides: each answer comes from the most specific override that is set, else from the base palette.
    public class KryptonPalette : Component, IPalette
    {
        private static readonly PaletteBase fallback = new PaletteOffice2010Blue();
        private IPalette basePalette;
        private PaletteMode basePaletteMode = PaletteMode.Global;
        private KryptonColorTable colorTable;

        public KryptonPalette()
        {
            ButtonStyles = Watch(new KryptonPaletteButtonStyles());
            Common = Watch(new KryptonPaletteCommon());
            ContextMenu = Watch(new KryptonPaletteContextMenu());
            ControlStyles = Watch(new KryptonPaletteControlStyles());
            HeaderStyles = Watch(new KryptonPaletteHeaderStyles());
            InputControlStyles = Watch(new KryptonPaletteInputControlStyles());
            LabelStyles = Watch(new KryptonPaletteLabelStyles());
            PanelStyles = Watch(new KryptonPalettePanelStyles());
            ToolMenuStatus = Watch(new KryptonPaletteTMS());
        }

        public event EventHandler<PaletteLayoutEventArgs> PalettePaint;

        public InheritBool AllowFormChrome { get; set; }
        public KryptonPaletteButtonStyles ButtonStyles { get; }
        public KryptonPaletteCommon Common { get; }
        public KryptonPaletteContextMenu ContextMenu { get; }
        public KryptonPaletteControlStyles ControlStyles { get; }
        public KryptonPaletteHeaderStyles HeaderStyles { get; }
        public KryptonPaletteInputControlStyles InputControlStyles { get; }
        public KryptonPaletteLabelStyles LabelStyles { get; }
        public KryptonPalettePanelStyles PanelStyles { get; }
        public KryptonPaletteTMS ToolMenuStatus { get; }

        public IPalette BasePalette
        {
            get => basePalette;
            set { basePalette = value; Repaint(true); }
        }

        public PaletteMode BasePaletteMode
        {
            get => basePaletteMode;
            set
            {
                basePaletteMode = value;
                switch (value)
                {
                    case PaletteMode.Custom: break;
                    case PaletteMode.ProfessionalOffice2003: BasePalette = new PaletteProfessionalOffice2003(); break;
                    case PaletteMode.Office2007Blue: BasePalette = new PaletteOffice2007Blue(); break;
                    case PaletteMode.Office2007Silver: BasePalette = new PaletteOffice2007Silver(); break;
                    case PaletteMode.Office2007Black: BasePalette = new PaletteOffice2007Black(); break;
                    case PaletteMode.Office2010Silver: BasePalette = new PaletteOffice2010Silver(); break;
                    case PaletteMode.Office2010Black: BasePalette = new PaletteOffice2010Black(); break;
                    default: BasePalette = null; break;
                }
            }
        }

        internal IPalette Base => basePalette ?? fallback;

        public KryptonColorTable ColorTable => colorTable ?? (colorTable = new KryptonColorTable(this));

        public IRenderer GetRenderer() => Base.GetRenderer();

        private T Watch<T>(T storage) where T : Storage
        {
            storage.Changed += (s, e) => Repaint(false);
            return storage;
        }

        private void Repaint(bool colorTable) => PalettePaint?.Invoke(this, new PaletteLayoutEventArgs(true, colorTable));

        private IEnumerable<PaletteTriple> Triples(string name, PaletteState state)
        {
            KryptonPaletteStates<PaletteTriple> own = null, common = null;
            if (name.StartsWith("Button"))
            {
                common = ButtonStyles.ButtonCommon;
                own = name == "ButtonCustom1" ? ButtonStyles.ButtonCustom1 : name == "ButtonAlternate" ? ButtonStyles.ButtonAlternate
                    : name == "ButtonInputControl" ? ButtonStyles.ButtonInputControl : null;
            }
            else if (name.StartsWith("Control"))
            {
                common = ControlStyles.ControlCommon;
                own = name == "ControlCustom1" ? ControlStyles.ControlCustom1 : null;
            }
            else if (name.StartsWith("InputControl"))
                common = InputControlStyles.InputControlCommon;
            else if (name.StartsWith("Header"))
            {
                common = HeaderStyles.HeaderCommon;
                own = name == "HeaderDockActive" ? HeaderStyles.HeaderDockActive : null;
            }
            IEnumerable<PaletteTriple> chain = Enumerable.Empty<PaletteTriple>();
            if (own != null) chain = chain.Concat(own.Chain(state));
            if (common != null) chain = chain.Concat(common.Chain(state));
            PaletteTriple menu = name == "ContextMenuOuter" ? ContextMenu.StateCommon.ControlOuter
                : name == "ContextMenuItemImageColumn" ? ContextMenu.StateCommon.ItemImageColumn
                : name == "ContextMenuSeparator" ? ContextMenu.StateCommon.Separator : null;
            if (menu != null) chain = chain.Append(menu);
            // Link states answer from their own overrides, then from the base palette.
            return CommonHelper.IsLinkState(state) ? chain : chain.Concat(Common.Chain(state));
        }

        private IEnumerable<PaletteBack> Backs(PaletteBackStyle style, PaletteState state)
        {
            IEnumerable<PaletteBack> chain = Triples(style.ToString(), state).Select(t => t.Back);
            return style == PaletteBackStyle.PanelClient ? PanelStyles.PanelClient.Chain(state).Concat(chain) : chain;
        }

        private IEnumerable<PaletteBorder> Borders(PaletteBorderStyle style, PaletteState state) =>
            Triples(style.ToString(), state).Select(t => t.Border);

        private IEnumerable<PaletteContent> Contents(PaletteContentStyle style, PaletteState state)
        {
            IEnumerable<PaletteContent> chain = Triples(style.ToString(), state).Select(t => t.Content);
            KryptonPaletteStates<PaletteContent> label = style == PaletteContentStyle.LabelSuperTip ? LabelStyles.LabelSuperTip
                : style == PaletteContentStyle.LabelTitleControl ? LabelStyles.LabelTitleControl : null;
            return label != null ? label.Chain(state).Concat(chain) : chain;
        }

        private static T Find<S, T>(IEnumerable<S> chain, Func<S, T> get, Func<T, bool> isSet, Func<T> fallback)
        {
            foreach (S item in chain)
            {
                T value = get(item);
                if (isSet(value)) return value;
            }
            return fallback();
        }

        private static bool Set(Color c) => !c.IsEmpty;

        public InheritBool GetBackDraw(PaletteBackStyle style, PaletteState state) =>
            Find(Backs(style, state), b => b.Draw, v => v != InheritBool.Inherit, () => Base.GetBackDraw(style, state));
        public PaletteColorStyle GetBackColorStyle(PaletteBackStyle style, PaletteState state) =>
            Find(Backs(style, state), b => b.ColorStyle, v => v != PaletteColorStyle.Inherit, () => Base.GetBackColorStyle(style, state));
        public Color GetBackColor1(PaletteBackStyle style, PaletteState state) =>
            Find(Backs(style, state), b => b.Color1, Set, () => Base.GetBackColor1(style, state));
        public Color GetBackColor2(PaletteBackStyle style, PaletteState state) =>
            Find(Backs(style, state), b => b.Color2, Set, () => GetBackColorStyle(style, state) <= PaletteColorStyle.Switch90
                ? GetBackColor1(style, state) : Base.GetBackColor2(style, state));
        public InheritBool GetBorderDraw(PaletteBorderStyle style, PaletteState state) =>
            Find(Borders(style, state), b => b.Draw, v => v != InheritBool.Inherit, () => Base.GetBorderDraw(style, state));
        public PaletteDrawBorders GetBorderDrawBorders(PaletteBorderStyle style, PaletteState state) =>
            Find(Borders(style, state), b => b.DrawBorders, v => v != PaletteDrawBorders.Inherit, () => Base.GetBorderDrawBorders(style, state));
        public Color GetBorderColor1(PaletteBorderStyle style, PaletteState state) =>
            Find(Borders(style, state), b => b.Color1, Set, () => Base.GetBorderColor1(style, state));
        public int GetBorderWidth(PaletteBorderStyle style, PaletteState state) =>
            Find(Borders(style, state), b => b.Width, v => v >= 0, () => Base.GetBorderWidth(style, state));
        public int GetBorderRounding(PaletteBorderStyle style, PaletteState state) =>
            Find(Borders(style, state), b => b.Rounding, v => v >= 0, () => Base.GetBorderRounding(style, state));
        public Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state) =>
            Find(Contents(style, state), c => c.ShortText.Color1, Set, () => Base.GetContentShortTextColor1(style, state));
        public Color GetContentLongTextColor1(PaletteContentStyle style, PaletteState state) =>
            Find(Contents(style, state), c => c.LongText.Color1, Set, () => Base.GetContentLongTextColor1(style, state));
        public Font GetContentShortTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor) =>
            CommonHelper.ScaleFont(Find(Contents(style, state), c => c.ShortText.Font, f => f != null, () => null), scaleFactor)
            ?? Base.GetContentShortTextFont(style, state, scaleFactor);
        public Font GetContentLongTextFont(PaletteContentStyle style, PaletteState state, float scaleFactor) =>
            CommonHelper.ScaleFont(Find(Contents(style, state), c => c.LongText.Font, f => f != null, () => null), scaleFactor)
            ?? Base.GetContentLongTextFont(style, state, scaleFactor);
        public PaletteTextHint GetContentShortTextHint(PaletteContentStyle style, PaletteState state) => Base.GetContentShortTextHint(style, state);
    }

    public class KryptonPaletteButtonStyles : Storage
    {
        public KryptonPaletteButtonStyles()
        {
            ButtonCommon = Child(new KryptonPaletteStates<PaletteTriple>()); ButtonAlternate = Child(new KryptonPaletteStates<PaletteTriple>());
            ButtonInputControl = Child(new KryptonPaletteStates<PaletteTriple>()); ButtonCustom1 = Child(new KryptonPaletteStates<PaletteTriple>());
        }
        public KryptonPaletteStates<PaletteTriple> ButtonCommon { get; }
        public KryptonPaletteStates<PaletteTriple> ButtonAlternate { get; }
        public KryptonPaletteStates<PaletteTriple> ButtonInputControl { get; }
        public KryptonPaletteStates<PaletteTriple> ButtonCustom1 { get; }
    }

    // StateDisabled applies to the disabled state, StateOthers to every other state, StateCommon to all.
    public class KryptonPaletteCommon : Storage
    {
        public KryptonPaletteCommon() { StateCommon = Child(new PaletteTriple()); StateDisabled = Child(new PaletteTriple()); StateOthers = Child(new PaletteTriple()); }
        public PaletteTriple StateCommon { get; }
        public PaletteTriple StateDisabled { get; }
        public PaletteTriple StateOthers { get; }
        internal IEnumerable<PaletteTriple> Chain(PaletteState state)
        {
            yield return state == PaletteState.Disabled ? StateDisabled : StateOthers;
            yield return StateCommon;
        }
    }

    public class KryptonPaletteContextMenu : Storage
    {
        public KryptonPaletteContextMenu() { StateCommon = Child(new KryptonPaletteContextMenuState()); }
        public KryptonPaletteContextMenuState StateCommon { get; }
    }

    public class KryptonPaletteContextMenuState : Storage
    {
        public KryptonPaletteContextMenuState() { ControlOuter = Child(new PaletteTriple()); ItemImageColumn = Child(new PaletteTriple()); Separator = Child(new PaletteTriple()); }
        public PaletteTriple ControlOuter { get; }
        public PaletteTriple ItemImageColumn { get; }
        public PaletteTriple Separator { get; }
    }

    public class KryptonPaletteControlStyles : Storage
    {
        public KryptonPaletteControlStyles() { ControlCommon = Child(new KryptonPaletteStates<PaletteTriple>()); ControlCustom1 = Child(new KryptonPaletteStates<PaletteTriple>()); }
        public KryptonPaletteStates<PaletteTriple> ControlCommon { get; }
        public KryptonPaletteStates<PaletteTriple> ControlCustom1 { get; }
    }

    public class KryptonPaletteHeaderStyles : Storage
    {
        public KryptonPaletteHeaderStyles() { HeaderCommon = Child(new KryptonPaletteStates<PaletteTriple>()); HeaderDockActive = Child(new KryptonPaletteStates<PaletteTriple>()); }
        public KryptonPaletteStates<PaletteTriple> HeaderCommon { get; }
        public KryptonPaletteStates<PaletteTriple> HeaderDockActive { get; }
    }

    public class KryptonPaletteInputControlStyles : Storage
    {
        public KryptonPaletteInputControlStyles() { InputControlCommon = Child(new KryptonPaletteStates<PaletteTriple>()); }
        public KryptonPaletteStates<PaletteTriple> InputControlCommon { get; }
    }

    public class KryptonPaletteLabelStyles : Storage
    {
        public KryptonPaletteLabelStyles() { LabelSuperTip = Child(new KryptonPaletteStates<PaletteContent>()); LabelTitleControl = Child(new KryptonPaletteStates<PaletteContent>()); }
        public KryptonPaletteStates<PaletteContent> LabelSuperTip { get; }
        public KryptonPaletteStates<PaletteContent> LabelTitleControl { get; }
    }

    public class KryptonPalettePanelStyles : Storage
    {
        public KryptonPalettePanelStyles() { PanelClient = Child(new KryptonPaletteStates<PaletteBack>()); }
        public KryptonPaletteStates<PaletteBack> PanelClient { get; }
    }

    public class KryptonPaletteTMS : Storage
    {
        public KryptonPaletteTMS() { Menu = Child(new KryptonPaletteTMSMenu()); }
        public KryptonPaletteTMSMenu Menu { get; }
    }

    public class KryptonPaletteTMSMenu : Storage
    {
        private Color begin, middle, end, border, text;
        public Color ImageMarginGradientBegin { get => begin; set => Set(ref begin, value); }
        public Color ImageMarginGradientMiddle { get => middle; set => Set(ref middle, value); }
        public Color ImageMarginGradientEnd { get => end; set => Set(ref end, value); }
        public Color MenuBorder { get => border; set => Set(ref border, value); }
        public Color MenuItemText { get => text; set => Set(ref text, value); }
    }

    // Menu colours for tool strips: a KryptonPalette's ToolMenuStatus overrides first, then its base palette's table,
    // else colours taken from the palette's context menu styles.
    public class KryptonColorTable : ProfessionalColorTable
    {
        protected Dictionary<float, Font> fonts = new Dictionary<float, Font>();

        public KryptonColorTable(IPalette palette)
        {
            Palette = palette;
            UseSystemColors = false;
        }

        public IPalette Palette { get; }

        private KryptonPaletteTMSMenu Menu => (Palette as KryptonPalette)?.ToolMenuStatus.Menu;

        private Color Pick(Func<KryptonPaletteTMSMenu, Color> custom, Func<KryptonColorTable, Color> inner, Func<Color> own)
        {
            Color value = Menu != null && custom != null ? custom(Menu) : Color.Empty;
            if (!value.IsEmpty) return value;
            return Palette is KryptonPalette palette ? inner(palette.Base.ColorTable) : own();
        }

        public override Color MenuBorder => Pick(m => m.MenuBorder, t => t.MenuBorder,
            () => Palette.GetBorderColor1(PaletteBorderStyle.ContextMenuOuter, PaletteState.Normal));
        public override Color MenuItemBorder => Pick(null, t => t.MenuItemBorder,
            () => Palette.GetBorderColor1(PaletteBorderStyle.ContextMenuItemHighlight, PaletteState.Tracking));
        public override Color MenuItemSelected => Pick(null, t => t.MenuItemSelected,
            () => Palette.GetBackColor1(PaletteBackStyle.ContextMenuItemHighlight, PaletteState.Tracking));
        public override Color SeparatorDark => Pick(null, t => t.SeparatorDark,
            () => Palette.GetBorderColor1(PaletteBorderStyle.ContextMenuSeparator, PaletteState.Normal));
        public override Color ToolStripDropDownBackground => Pick(null, t => t.ToolStripDropDownBackground,
            () => Palette.GetBackColor1(PaletteBackStyle.ContextMenuOuter, PaletteState.Normal));
        public override Color ImageMarginGradientBegin => Pick(m => m.ImageMarginGradientBegin, t => t.ImageMarginGradientBegin, ImageColumn);
        public override Color ImageMarginGradientMiddle => Pick(m => m.ImageMarginGradientMiddle, t => t.ImageMarginGradientMiddle, ImageColumn);
        public override Color ImageMarginGradientEnd => Pick(m => m.ImageMarginGradientEnd, t => t.ImageMarginGradientEnd, ImageColumn);
        public virtual Color MenuItemText => Pick(m => m.MenuItemText, t => t.MenuItemText,
            () => Palette.GetContentShortTextColor1(PaletteContentStyle.ContextMenuItemTextStandard, PaletteState.Normal));

        private Color ImageColumn() => Palette.GetBackColor1(PaletteBackStyle.ContextMenuItemImageColumn, PaletteState.Normal);

        // The menu font for a scale factor (customised build); fonts are kept in the fonts cache.
        protected internal virtual Font GetFont(float scaleFactor)
        {
            if (Palette is KryptonPalette palette) return palette.Base.ColorTable.GetFont(scaleFactor);
            if (!fonts.TryGetValue(scaleFactor, out Font font))
                fonts.Add(scaleFactor, font = new Font(SystemFonts.MenuFont.FontFamily, SystemFonts.MenuFont.SizeInPoints * scaleFactor));
            return font;
        }
    }

    // Draws tool strip menus with a palette's colour table, its item text colour and its menu font.
    public class KryptonProfessionalRenderer : ToolStripProfessionalRenderer
    {
        private readonly KryptonColorTable table;

        public KryptonProfessionalRenderer(KryptonColorTable table) : base(table) { this.table = table; }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            if (e.Item.IsOnDropDown)
            {
                if (e.Item.Enabled) e.TextColor = table.MenuItemText;
                e.TextFont = table.GetFont(e.TextFont.SizeInPoints / SystemFonts.MenuFont.SizeInPoints);
            }
            base.OnRenderItemText(e);
        }
    }

    public sealed class KryptonManager : Component
    {
        private static readonly IPalette defaultPalette = new PaletteOffice2010Blue();
        private static IPalette globalPalette;

        public static event EventHandler GlobalPaletteChanged;

        public static IPalette CurrentGlobalPalette => globalPalette ?? defaultPalette;

        // Makes a palette the global one: tool strips are drawn with it and every Krypton control follows it.
        public IPalette GlobalPalette
        {
            get => globalPalette;
            set
            {
                if (globalPalette == value) return;
                globalPalette = value;
                ToolStripManager.Renderer = new KryptonProfessionalRenderer(CurrentGlobalPalette.ColorTable);
                GlobalPaletteChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
