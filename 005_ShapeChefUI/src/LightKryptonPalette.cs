/*
 * Builds a light Krypton palette with white and near-white surfaces, grey borders, dark 51,51,51
 * text and peach-to-orange accents for checked, hovered and pressed states. The constructor starts
 * from the built-in Office 2003 mode, layers overrides on buttons, common states, context menus,
 * headers, input controls, labels, panels and ToolStrip menu colours, then assigns a new
 * Office2003ColorPalette as base and switches the mode to Custom. Two virtual methods expose the
 * base and alternate back colours.
 */
using ComponentFactory.Krypton.Toolkit;
using System.Drawing;

internal class LightKryptonPalette : KryptonPalette
{
	public LightKryptonPalette()
	{
		// With form chrome turned off, Krypton forms that use this palette keep the standard
		// window frame instead of one the palette draws.
		this.AllowFormChrome = InheritBool.False;
		this.BasePaletteMode = PaletteMode.ProfessionalOffice2003;
		this.ButtonStyles.ButtonCommon.OverrideDefault.Back.Color1 = Color.FromArgb(253, 253, 253);
		// Checked states use peach backs with orange borders drawn on all sides, so a checked
		// button stays outlined in normal, pressed and hovered states alike.
		this.ButtonStyles.ButtonCommon.StateCheckedNormal.Back.Color1 = Color.FromArgb(252, 205, 182);
		this.ButtonStyles.ButtonCommon.StateCheckedNormal.Border.Color1 = Color.FromArgb(210, 71, 38);
		this.ButtonStyles.ButtonCommon.StateCheckedNormal.Border.DrawBorders = PaletteDrawBorders.All;
		this.ButtonStyles.ButtonCommon.StateCheckedPressed.Back.Color1 = Color.FromArgb(245, 186, 157);
		this.ButtonStyles.ButtonCommon.StateCheckedPressed.Border.Color1 = Color.FromArgb(240, 98, 62);
		this.ButtonStyles.ButtonCommon.StateCheckedPressed.Border.DrawBorders = PaletteDrawBorders.All;
		this.ButtonStyles.ButtonCommon.StateCheckedTracking.Back.Color1 = Color.FromArgb(252, 228, 220);
		this.ButtonStyles.ButtonCommon.StateCheckedTracking.Border.Color1 = Color.FromArgb(240, 98, 62);
		this.ButtonStyles.ButtonCommon.StateCheckedTracking.Border.DrawBorders = PaletteDrawBorders.All;
		// Settings on StateCommon are inherited by every button state that does not set its own
		// value, so one ColorStyle here covers normal, pressed, tracking and checked states.
		this.ButtonStyles.ButtonCommon.StateCommon.Back.ColorStyle = PaletteColorStyle.SolidInside;
		this.ButtonStyles.ButtonCommon.StateNormal.Back.Color1 = Color.FromArgb(253, 253, 253);
		this.ButtonStyles.ButtonCommon.StatePressed.Back.Color1 = Color.FromArgb(245, 186, 157);
		this.ButtonStyles.ButtonCommon.StatePressed.Border.Color1 = Color.FromArgb(240, 98, 62);
		this.ButtonStyles.ButtonCommon.StatePressed.Border.DrawBorders = PaletteDrawBorders.All;
		this.ButtonStyles.ButtonCommon.StateTracking.Back.Color1 = Color.FromArgb(252, 228, 220);
		this.ButtonStyles.ButtonCommon.StateTracking.Border.Color1 = Color.FromArgb(245, 186, 157);
		this.ButtonStyles.ButtonCommon.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
		// Buttons inside input controls draw no back or border normally; only the pressed and
		// tracking states turn drawing back on, so these buttons show a frame only while hovered
		// or pressed.
		this.ButtonStyles.ButtonInputControl.StateCommon.Back.Draw = InheritBool.False;
		this.ButtonStyles.ButtonInputControl.StateCommon.Border.Draw = InheritBool.False;
		this.ButtonStyles.ButtonInputControl.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
		this.ButtonStyles.ButtonInputControl.StatePressed.Back.Draw = InheritBool.True;
		this.ButtonStyles.ButtonInputControl.StatePressed.Border.Draw = InheritBool.True;
		this.ButtonStyles.ButtonInputControl.StatePressed.Border.DrawBorders = PaletteDrawBorders.All;
		this.ButtonStyles.ButtonInputControl.StateTracking.Back.Draw = InheritBool.True;
		this.ButtonStyles.ButtonInputControl.StateTracking.Border.Draw = InheritBool.True;
		this.ButtonStyles.ButtonInputControl.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
		// ButtonCustom1 is a filled orange button with white text and no border, darkening from
		// 240,98,62 to 210,71,38 while hovered.
		this.ButtonStyles.ButtonCustom1.OverrideDefault.Back.Color1 = Color.FromArgb(240, 98, 62);
		this.ButtonStyles.ButtonCustom1.StateCommon.Back.Color1 = Color.FromArgb(240, 98, 62);
		this.ButtonStyles.ButtonCustom1.StateCommon.Back.ColorStyle = PaletteColorStyle.SolidInside;
		this.ButtonStyles.ButtonCustom1.StateCommon.Border.Color1 = Color.FromArgb(240, 98, 62);
		this.ButtonStyles.ButtonCustom1.StateCommon.Border.Draw = InheritBool.False;
		this.ButtonStyles.ButtonCustom1.StateCommon.Content.ShortText.Color1 = Color.White;
		this.ButtonStyles.ButtonCustom1.StateTracking.Back.Color1 = Color.FromArgb(210, 71, 38);
		this.ControlStyles.ControlCommon.StateCommon.Back.Color1 = Color.White;
		this.ControlStyles.ControlCustom1.StateCommon.Border.Color1 = Color.White;
		// Square corners (rounding 0) and all four borders apply to every element that falls back
		// to the common state.
		this.Common.StateCommon.Back.ColorStyle = PaletteColorStyle.SolidInside;
		this.Common.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
		this.Common.StateCommon.Border.Rounding = 0;
		// Disabled controls and inputs share the near-white 253 back, the 225 border and grey 160
		// text, so both kinds look the same when disabled.
		this.Common.StateDisabled.Back.Color1 = Color.FromArgb(253, 253, 253);
		this.Common.StateDisabled.Border.Color1 = Color.FromArgb(225, 225, 225);
		this.Common.StateDisabled.Border.DrawBorders = PaletteDrawBorders.All;
		this.Common.StateDisabled.Content.LongText.Color1 = Color.FromArgb(160, 160, 160);
		this.Common.StateDisabled.Content.ShortText.Color1 = Color.FromArgb(160, 160, 160);
		this.Common.StateOthers.Border.Color1 = Color.FromArgb(171, 171, 171);
		this.Common.StateOthers.Border.DrawBorders = PaletteDrawBorders.All;
		this.Common.StateOthers.Content.LongText.Color1 = Color.FromArgb(51, 51, 51);
		this.Common.StateOthers.Content.ShortText.Color1 = Color.FromArgb(51, 51, 51);
		// Context-menu separators are drawn as a 1-pixel top border in 224,227,230 with no back
		// fill, and the image column draws no border.
		this.ContextMenu.StateCommon.ControlOuter.Border.Color1 = Color.FromArgb(198, 198, 198);
		this.ContextMenu.StateCommon.ControlOuter.Border.DrawBorders = PaletteDrawBorders.All;
		this.ContextMenu.StateCommon.ItemImageColumn.Border.Draw = InheritBool.False;
		this.ContextMenu.StateCommon.ItemImageColumn.Border.DrawBorders = PaletteDrawBorders.All;
		this.ContextMenu.StateCommon.Separator.Back.Draw = InheritBool.False;
		this.ContextMenu.StateCommon.Separator.Border.Color1 = Color.FromArgb(224, 227, 230);
		this.ContextMenu.StateCommon.Separator.Border.Draw = InheritBool.True;
		this.ContextMenu.StateCommon.Separator.Border.DrawBorders = PaletteDrawBorders.Top;
		this.ContextMenu.StateCommon.Separator.Border.Width = 1;
		// Ordinary headers use a flat 240 grey, while the active dock header gets the pale peach
		// also used for button tracking.
		this.HeaderStyles.HeaderCommon.StateNormal.Back.Color1 = Color.FromArgb(240, 240, 240);
		this.HeaderStyles.HeaderDockActive.StateNormal.Back.Color1 = Color.FromArgb(252, 228, 220);
		this.InputControlStyles.InputControlCommon.StateCommon.Back.Color1 = Color.White;
		this.InputControlStyles.InputControlCommon.StateCommon.Border.Color1 = Color.FromArgb(171, 171, 171);
		this.InputControlStyles.InputControlCommon.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
		this.InputControlStyles.InputControlCommon.StateDisabled.Back.Color1 = Color.FromArgb(253, 253, 253);
		this.InputControlStyles.InputControlCommon.StateDisabled.Border.Color1 = Color.FromArgb(225, 225, 225);
		this.InputControlStyles.InputControlCommon.StateDisabled.Border.DrawBorders = PaletteDrawBorders.All;
		// A new Font object is created each time this palette is constructed.
		this.LabelStyles.LabelTitleControl.StateCommon.ShortText.Font = new Font("Segoe UI", 13.5f);
		this.LabelStyles.LabelSuperTip.OverrideNotVisited.ShortText.Color1 = Color.FromArgb(51, 51, 51);
		this.LabelStyles.LabelSuperTip.OverridePressed.ShortText.Color1 = Color.FromArgb(51, 51, 51);
		this.PanelStyles.PanelClient.StateCommon.Color1 = Color.WhiteSmoke;
		// Setting the begin, middle and end image-margin colours to white makes the ToolStrip menu
		// image margin flat white, not a gradient.
		this.ToolMenuStatus.Menu.ImageMarginGradientBegin = Color.White;
		this.ToolMenuStatus.Menu.ImageMarginGradientEnd = Color.White;
		this.ToolMenuStatus.Menu.ImageMarginGradientMiddle = Color.White;
		this.ToolMenuStatus.Menu.MenuBorder = Color.FromArgb(198, 198, 198);
		this.ToolMenuStatus.Menu.MenuItemText = Color.FromArgb(51, 51, 51);
		// The mode is set to Custom only after the base palette object is assigned, replacing the
		// Office 2003 mode chosen at the top; Custom is the mode that pairs with an assigned base
		// palette object.
		this.BasePalette = new Office2003ColorPalette();
		this.BasePaletteMode = PaletteMode.Custom;
	}

	/// <summary>
	/// Returns white for the base back; the alternate back is the same 240 grey used for header
	/// backs.
	/// </summary>
	public virtual Color GetBaseBackColor()
	{
		return Color.White;
	}

	public virtual Color GetAltBackColor()
	{
		return Color.FromArgb(240, 240, 240);
	}
}
