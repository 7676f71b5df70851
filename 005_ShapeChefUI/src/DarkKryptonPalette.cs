/*
 * Builds a dark colour scheme by setting colour overrides on the ThemePalette style trees in its
 * constructor. Backgrounds are greys of 54,54,54 and darker, text is 218,218,218, and hover and
 * press states use an orange-red family (210,71,38, 184,59,29 and 255,86,48). A new
 * OverridePaletteColors is assigned as the base palette after every override is set. Both
 * back-colour methods return 38,38,38, the value also given to the client panel.
 */
using ComponentFactory.Krypton.Toolkit;
using System.Drawing;

internal sealed class DarkKryptonPalette : ThemePalette
{
	public DarkKryptonPalette()
	{
		// The default button's back matches the normal 54,54,54 back set below, so it looks like
		// any other button until it is hovered or pressed.
		this.ButtonStyles.ButtonCommon.OverrideDefault.Back.Color1 = Color.FromArgb(54, 54, 54);
		this.ButtonStyles.ButtonCommon.StateCheckedNormal.Back.Color1 = Color.FromArgb(106, 106, 106);
		this.ButtonStyles.ButtonCommon.StateCheckedPressed.Back.Color1 = Color.FromArgb(106, 106, 106);
		// A checked button under the mouse takes the same 210,71,38 back as an unchecked button
		// under the mouse, but keeps a grey border instead of the brighter orange one.
		this.ButtonStyles.ButtonCommon.StateCheckedTracking.Back.Color1 = Color.FromArgb(210, 71, 38);
		this.ButtonStyles.ButtonCommon.StateCheckedTracking.Border.Color1 = Color.FromArgb(106, 106, 106);
		this.ButtonStyles.ButtonCommon.StateNormal.Back.Color1 = Color.FromArgb(54, 54, 54);
		this.ButtonStyles.ButtonCommon.StatePressed.Back.Color1 = Color.FromArgb(184, 59, 29);
		this.ButtonStyles.ButtonCommon.StatePressed.Border.Color1 = Color.FromArgb(52, 17, 9);
		this.ButtonStyles.ButtonCommon.StateTracking.Back.Color1 = Color.FromArgb(210, 71, 38);
		this.ButtonStyles.ButtonCommon.StateTracking.Border.Color1 = Color.FromArgb(255, 86, 48);
		this.ButtonStyles.ButtonCustom1.StateCommon.Back.Color1 = Color.FromArgb(210, 71, 38);
		this.ButtonStyles.ButtonCustom1.StateCommon.Border.Color1 = Color.FromArgb(210, 71, 38);
		this.ButtonStyles.ButtonCustom1.StateTracking.Back.Color1 = Color.FromArgb(184, 59, 29);
		// ButtonAlternate keeps dark 51,51,51 text and pale hover and press backs, unlike the
		// light-on-dark scheme of the other button styles.
		this.ButtonStyles.ButtonAlternate.StateCommon.Content.ShortText.Color1 = Color.FromArgb(51, 51, 51);
		this.ButtonStyles.ButtonAlternate.StateTracking.Back.Color1 = Color.FromArgb(249, 201, 185);
		this.ButtonStyles.ButtonAlternate.StatePressed.Back.Color1 = Color.FromArgb(235, 117, 59);
		// Disabled controls keep the normal 54,54,54 back, so the dimmer 136,136,136 text and the
		// 75,75,75 border are what mark them as disabled.
		this.Common.StateDisabled.Back.Color1 = Color.FromArgb(54, 54, 54);
		this.Common.StateDisabled.Border.Color1 = Color.FromArgb(75, 75, 75);
		this.Common.StateDisabled.Content.LongText.Color1 = Color.FromArgb(136, 136, 136);
		this.Common.StateDisabled.Content.ShortText.Color1 = Color.FromArgb(136, 136, 136);
		this.Common.StateOthers.Border.Color1 = Color.FromArgb(104, 104, 104);
		this.Common.StateOthers.Content.LongText.Color1 = Color.FromArgb(218, 218, 218);
		this.Common.StateOthers.Content.ShortText.Color1 = Color.FromArgb(218, 218, 218);
		this.ControlStyles.ControlCommon.StateCommon.Back.Color1 = Color.FromArgb(54, 54, 54);
		this.ControlStyles.ControlCustom1.StateCommon.Border.Color1 = Color.FromArgb(104, 104, 104);
		this.HeaderStyles.HeaderCommon.StateNormal.Back.Color1 = Color.FromArgb(74, 74, 74);
		this.HeaderStyles.HeaderDockActive.StateNormal.Back.Color1 = Color.FromArgb(210, 71, 38);
		this.InputControlStyles.InputControlCommon.StateCommon.Back.Color1 = Color.FromArgb(54, 54, 54);
		this.InputControlStyles.InputControlCommon.StateCommon.Border.Color1 = Color.FromArgb(104, 104, 104);
		this.InputControlStyles.InputControlCommon.StateDisabled.Back.Color1 = Color.FromArgb(54, 54, 54);
		this.InputControlStyles.InputControlCommon.StateDisabled.Border.Color1 = Color.FromArgb(104, 104, 104);
		// The client panel is darker (38) than controls (54), which gives controls a visible edge
		// against the panel.
		this.PanelStyles.PanelClient.StateCommon.Color1 = Color.FromArgb(38, 38, 38);
		base.BasePalette = new OverridePaletteColors();
	}

	/// <summary>
	/// Base and alternate back colours are the same here, so callers asking for either one get the
	/// panel colour.
	/// </summary>
	public override Color GetBaseBackColor()
	{
		return Color.FromArgb(38, 38, 38);
	}

	public override Color GetAltBackColor()
	{
		return Color.FromArgb(38, 38, 38);
	}
}
