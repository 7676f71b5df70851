// Stand-in for the Krypton toolkit (ComponentFactory.Krypton.Toolkit/Navigator): only the members ShapeChef calls.
// Enumerations keep the toolkit's order, because the product casts integers to some of them.
using System;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum InheritBool { Inherit, True, False }

    public enum VisualOrientation { Top, Bottom, Left, Right }

    public enum PaletteRelativeAlign { Near, Center, Far, Inherit }

    public enum PaletteTextHint { Inherit, AntiAlias, AntiAliasGridFit, ClearTypeGridFit, SingleBitPerPixel, SingleBitPerPixelGridFit, SystemDefault }

    // No is an addition of the product's customised build; like None it turns hotkey prefixes off.
    public enum PaletteTextHotkeyPrefix { Inherit, None, Hide, Show, No }

    /// <summary>
    /// Only the first four members are declared; the toolkit's PaletteButtonStyle goes on with
    /// styles such as ButtonSpec, Form and Custom1.
    /// </summary>
    public enum PaletteButtonStyle { Inherit, Standalone, Alternate, LowProfile }

    public enum ButtonEnabled { Container, True, False }

    public enum KryptonLinkBehavior { AlwaysUnderline, HoverUnderline, NeverUnderline }

    public enum TabStyle { HighProfile, StandardProfile, LowProfile, OneNote, Dock, DockAutoHidden, Custom1, Custom2, Custom3 }

    public enum TabBorderStyle
    {
        SquareEqualSmall, SquareEqualMedium, SquareEqualLarge, SquareOutsizeSmall, SquareOutsizeMedium, SquareOutsizeLarge,
        RoundedEqualSmall, RoundedEqualMedium, RoundedEqualLarge, RoundedOutsizeSmall, RoundedOutsizeMedium, RoundedOutsizeLarge
    }

    public enum PaletteMode
    {
        Global, ProfessionalSystem, ProfessionalOffice2003, Office2007Blue, Office2007Silver, Office2007Black,
        Office2010Blue, Office2010Silver, Office2010Black, SparkleBlue, SparkleOrange, SparklePurple, Custom
    }

    public enum PaletteColorStyle
    {
        Inherit, Solid, SolidInside, SolidAllLine, SolidTopLine, SolidBottomLine, SolidLeftLine, SolidRightLine, Dashed,
        Switch25, Switch33, Switch50, Switch90, Linear, LinearShadow, Rounded, Rounding2, Rounding3, Rounding4, Rounding5, Sigma
    }

    /// <summary>
    /// Only None, the single edges, All and Inherit are named here, while the toolkit also names
    /// combinations such as TopBottom and LeftRight; combined edges still work as flags.
    /// </summary>
    [Flags]
    public enum PaletteDrawBorders { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8, All = 15, Inherit = 256 }

    [Flags]
    public enum PaletteState
    {
        Normal = 0x1, Disabled = 0x2, Tracking = 0x4, Pressed = 0x8,
        CheckedNormal = 0x101, CheckedTracking = 0x104, CheckedPressed = 0x108,
        Override = 0x100000, FocusOverride = 0x100001, NormalDefaultOverride = 0x100002,
        LinkVisitedOverride = 0x100004, LinkNotVisitedOverride = 0x100008, LinkPressedOverride = 0x100010
    }

    // AlternateControl is an addition of the product's customised build.
    public enum LabelStyle
    {
        NormalControl, BoldControl, ItalicControl, TitleControl, NormalPanel, BoldPanel, ItalicPanel, TitlePanel,
        GroupBoxCaption, ToolTip, SuperTip, KeyTip, Custom1, Custom2, Custom3, AlternateControl
    }

    public enum PaletteBackStyle
    {
        ButtonStandalone, ButtonAlternate, ButtonLowProfile, ButtonButtonSpec, ButtonBreadCrumb, ButtonCalendarDay, ButtonCluster,
        ButtonGallery, ButtonNavigatorStack, ButtonNavigatorOverflow, ButtonNavigatorMini, ButtonInputControl, ButtonListItem,
        ButtonForm, ButtonFormClose, ButtonCommand, ButtonCustom1, ButtonCustom2, ButtonCustom3,
        ControlClient, ControlAlternate, ControlGroupBox, ControlToolTip, ControlRibbon, ControlRibbonAppMenu, ControlCustom1,
        ContextMenuOuter, ContextMenuInner, ContextMenuHeading, ContextMenuSeparator, ContextMenuItemSplit, ContextMenuItemImage,
        ContextMenuItemImageColumn, ContextMenuItemHighlight,
        InputControlStandalone, InputControlRibbon, InputControlCustom1,
        GridBackgroundList, GridBackgroundSheet, GridBackgroundCustom1, GridHeaderColumnList, GridHeaderColumnSheet,
        GridHeaderColumnCustom1, GridHeaderRowList, GridHeaderRowSheet, GridHeaderRowCustom1, GridDataCellList, GridDataCellSheet,
        GridDataCellCustom1,
        HeaderPrimary, HeaderSecondary, HeaderDockInactive, HeaderDockActive, HeaderCalendar, HeaderForm, HeaderCustom1, HeaderCustom2,
        PanelClient, PanelAlternate, PanelRibbonInactive, PanelCustom1,
        SeparatorLowProfile, SeparatorHighInternalProfile, SeparatorHighProfile, SeparatorCustom1,
        TabHighProfile, TabStandardProfile, TabLowProfile, TabOneNote, TabDock, TabDockAutoHidden, TabCustom1,
        FormMain, FormCustom1
    }

    public enum PaletteBorderStyle
    {
        ButtonStandalone, ButtonAlternate, ButtonLowProfile, ButtonButtonSpec, ButtonBreadCrumb, ButtonCalendarDay, ButtonCluster,
        ButtonGallery, ButtonNavigatorStack, ButtonNavigatorOverflow, ButtonNavigatorMini, ButtonInputControl, ButtonListItem,
        ButtonForm, ButtonFormClose, ButtonCommand, ButtonCustom1, ButtonCustom2, ButtonCustom3,
        ControlClient, ControlAlternate, ControlGroupBox, ControlToolTip, ControlRibbon, ControlRibbonAppMenu, ControlCustom1,
        ContextMenuOuter, ContextMenuInner, ContextMenuHeading, ContextMenuSeparator, ContextMenuItemSplit, ContextMenuItemImage,
        ContextMenuItemImageColumn, ContextMenuItemHighlight,
        InputControlStandalone, InputControlRibbon, InputControlCustom1,
        GridHeaderColumnList, GridHeaderColumnSheet, GridHeaderColumnCustom1, GridHeaderRowList, GridHeaderRowSheet,
        GridHeaderRowCustom1, GridDataCellList, GridDataCellSheet, GridDataCellCustom1,
        HeaderPrimary, HeaderSecondary, HeaderDockInactive, HeaderDockActive, HeaderCalendar, HeaderForm, HeaderCustom1, HeaderCustom2,
        SeparatorLowProfile, SeparatorHighInternalProfile, SeparatorHighProfile, SeparatorCustom1,
        TabHighProfile, TabStandardProfile, TabLowProfile, TabOneNote, TabDock, TabDockAutoHidden, TabCustom1,
        FormMain, FormCustom1
    }

    public enum PaletteContentStyle
    {
        ButtonStandalone, ButtonAlternate, ButtonLowProfile, ButtonButtonSpec, ButtonBreadCrumb, ButtonCalendarDay, ButtonCluster,
        ButtonGallery, ButtonNavigatorStack, ButtonNavigatorOverflow, ButtonNavigatorMini, ButtonInputControl, ButtonListItem,
        ButtonForm, ButtonFormClose, ButtonCommand, ButtonCustom1, ButtonCustom2, ButtonCustom3,
        ContextMenuHeading, ContextMenuItemImage, ContextMenuItemTextStandard, ContextMenuItemTextAlternate, ContextMenuItemShortcutText,
        GridHeaderColumnList, GridHeaderColumnSheet, GridHeaderColumnCustom1, GridHeaderRowList, GridHeaderRowSheet,
        GridHeaderRowCustom1, GridDataCellList, GridDataCellSheet, GridDataCellCustom1,
        HeaderPrimary, HeaderSecondary, HeaderDockInactive, HeaderDockActive, HeaderCalendar, HeaderForm, HeaderCustom1, HeaderCustom2,
        LabelNormalControl, LabelBoldControl, LabelItalicControl, LabelTitleControl, LabelNormalPanel, LabelBoldPanel,
        LabelItalicPanel, LabelTitlePanel, LabelGroupBoxCaption, LabelToolTip, LabelSuperTip, LabelKeyTip,
        LabelCustom1, LabelCustom2, LabelCustom3,
        TabHighProfile, TabStandardProfile, TabLowProfile, TabOneNote, TabDock, TabDockAutoHidden, TabCustom1,
        InputControlStandalone, InputControlRibbon, InputControlCustom1
    }
}

namespace ComponentFactory.Krypton.Navigator
{
    /// <summary>
    /// Only the bar modes are declared; the toolkit's NavigatorMode also has header, stack,
    /// outlook, panel and group modes.
    /// </summary>
    public enum NavigatorMode
    {
        BarTabGroup, BarTabOnly, BarRibbonTabGroup, BarRibbonTabOnly,
        BarCheckButtonGroupOutside, BarCheckButtonGroupInside, BarCheckButtonGroupOnly, BarCheckButtonOnly
    }

    public enum ButtonDisplayLogic { None, Context, NextPrevious, ContextNextPrevious }

    public enum ButtonDisplay { Logic, Hide, ShowDisabled, ShowEnabled }

    public enum DirectionButtonAction { None, SelectPage, MoveBar, ModeAppropriateAction }
}
