/*
 * Defines a color scheme by assigning fixed colors to inherited style properties in the
 * constructor, and overrides two color getters to return one dark gray. Buttons rest on light
 * gray, turn orange when pressed or checked, and take a pale orange tint on hover. Disabled and
 * other common states get gray backgrounds, borders and text. Menus, headers, input controls,
 * labels and the client panel receive their own fixed colors. Nothing is computed from input, so
 * each construction assigns the same values.
 */
using ComponentFactory.Krypton.Toolkit;
using System.Drawing;
using System.Windows.Forms;

internal class ThemePalette : HeaderColorOverride
{
	public ThemePalette()
	{
		// OverrideDefault and StateNormal both get 212 gray, so a default button looks the same as
		// any other resting button.
		base.ButtonStyles.ButtonCommon.OverrideDefault.Back.Color1 = Color.FromArgb(212, 212, 212);
		// Checked-normal, checked-pressed and pressed share one orange back and border, so a
		// checked toggle shows no visual change while it is being pressed.
		base.ButtonStyles.ButtonCommon.StateCheckedNormal.Back.Color1 = Color.FromArgb(235, 117, 59);
		base.ButtonStyles.ButtonCommon.StateCheckedNormal.Border.Color1 = Color.FromArgb(240, 98, 62);
		base.ButtonStyles.ButtonCommon.StateCheckedPressed.Back.Color1 = Color.FromArgb(235, 117, 59);
		base.ButtonStyles.ButtonCommon.StateCheckedPressed.Border.Color1 = Color.FromArgb(240, 98, 62);
		// Tracking uses the pale tint 249,201,185 with the orange from the pressed state as its
		// border, so hover reads as a lighter version of the pressed look.
		base.ButtonStyles.ButtonCommon.StateCheckedTracking.Back.Color1 = Color.FromArgb(249, 201, 185);
		base.ButtonStyles.ButtonCommon.StateCheckedTracking.Border.Color1 = Color.FromArgb(235, 117, 59);
		base.ButtonStyles.ButtonCommon.StateNormal.Back.Color1 = Color.FromArgb(212, 212, 212);
		base.ButtonStyles.ButtonCommon.StatePressed.Back.Color1 = Color.FromArgb(235, 117, 59);
		base.ButtonStyles.ButtonCommon.StatePressed.Border.Color1 = Color.FromArgb(240, 98, 62);
		base.ButtonStyles.ButtonCommon.StateTracking.Back.Color1 = Color.FromArgb(249, 201, 185);
		base.ButtonStyles.ButtonCommon.StateTracking.Border.Color1 = Color.FromArgb(235, 117, 59);
		// ButtonCustom1 uses the stronger orange 240,98,62 for both back and border with white
		// text, and darkens to 210,71,38 on hover.
		base.ButtonStyles.ButtonCustom1.OverrideDefault.Back.Color1 = Color.FromArgb(240, 98, 62);
		base.ButtonStyles.ButtonCustom1.StateCommon.Back.Color1 = Color.FromArgb(240, 98, 62);
		base.ButtonStyles.ButtonCustom1.StateCommon.Border.Color1 = Color.FromArgb(240, 98, 62);
		base.ButtonStyles.ButtonCustom1.StateCommon.Content.ShortText.Color1 = Color.White;
		base.ButtonStyles.ButtonCustom1.StateTracking.Back.Color1 = Color.FromArgb(210, 71, 38);
		// Disabled text at 152 gray sits on the same 212 gray used for resting buttons, and the
		// 171 border matches the input control border.
		base.Common.StateDisabled.Back.Color1 = Color.FromArgb(212, 212, 212);
		base.Common.StateDisabled.Border.Color1 = Color.FromArgb(171, 171, 171);
		base.Common.StateDisabled.Content.LongText.Color1 = Color.FromArgb(152, 152, 152);
		base.Common.StateDisabled.Content.ShortText.Color1 = Color.FromArgb(152, 152, 152);
		// StateOthers gives the remaining states a 171 border and dark 51 gray text.
		base.Common.StateOthers.Border.Color1 = Color.FromArgb(171, 171, 171);
		base.Common.StateOthers.Content.LongText.Color1 = Color.FromArgb(51, 51, 51);
		base.Common.StateOthers.Content.ShortText.Color1 = Color.FromArgb(51, 51, 51);
		base.ContextMenu.StateCommon.ControlOuter.Border.Color1 = Color.FromArgb(172, 172, 172);
		base.ContextMenu.StateCommon.Separator.Border.Color1 = Color.FromArgb(224, 227, 230);
		base.ControlStyles.ControlCommon.StateCommon.Back.Color1 = Color.FromArgb(240, 240, 240);
		base.HeaderStyles.HeaderCommon.StateNormal.Back.Color1 = Color.FromArgb(178, 178, 178);
		// Active docked headers reuse the pale tint from button hover, while all other headers get
		// 178 gray.
		base.HeaderStyles.HeaderDockActive.StateNormal.Back.Color1 = Color.FromArgb(249, 201, 185);
		base.InputControlStyles.InputControlCommon.StateCommon.Back.Color1 = Color.FromArgb(212, 212, 212);
		base.InputControlStyles.InputControlCommon.StateCommon.Border.Color1 = Color.FromArgb(171, 171, 171);
		base.InputControlStyles.InputControlCommon.StateDisabled.Back.Color1 = Color.FromArgb(212, 212, 212);
		base.InputControlStyles.InputControlCommon.StateDisabled.Border.Color1 = Color.FromArgb(171, 171, 171);
		base.LabelStyles.LabelSuperTip.OverrideNotVisited.ShortText.Color1 = Color.FromArgb(51, 51, 51);
		base.LabelStyles.LabelSuperTip.OverridePressed.ShortText.Color1 = Color.FromArgb(51, 51, 51);
		base.PanelStyles.PanelClient.StateCommon.Color1 = Color.WhiteSmoke;
		// Begin, middle and end are all white, so the menu image margin shows a flat white strip
		// rather than a gradient.
		base.ToolMenuStatus.Menu.ImageMarginGradientBegin = Color.White;
		base.ToolMenuStatus.Menu.ImageMarginGradientEnd = Color.White;
		base.ToolMenuStatus.Menu.ImageMarginGradientMiddle = Color.White;
		base.ToolMenuStatus.Menu.MenuBorder = Color.FromArgb(198, 198, 198);
		base.ToolMenuStatus.Menu.MenuItemText = Color.FromArgb(51, 51, 51);
	}

	/// <summary>
	/// Both overrides return the same 106 gray, so the base and alternate background colors come
	/// out identical.
	/// </summary>
	public override Color GetBaseBackColor()
	{
		return Color.FromArgb(106, 106, 106);
	}

	public override Color GetAltBackColor()
	{
		return Color.FromArgb(106, 106, 106);
	}
}
