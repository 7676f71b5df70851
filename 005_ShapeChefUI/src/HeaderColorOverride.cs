using System.Drawing;

/// <summary>
/// The light gray palette (Office 2013 light gray): the light palette with gray backgrounds.
/// </summary>
internal class HeaderColorOverride : LightKryptonPalette
{
	public override Color GetBaseBackColor()
	{
		return Color.FromArgb(246, 246, 246);
	}

	public override Color GetAltBackColor()
	{
		return Color.FromArgb(232, 232, 232);
	}
}
