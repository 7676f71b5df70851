using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

internal sealed class LightMenuColorTable : KryptonColorTable
{
	/// <summary>
	/// Transparent, so a hovered menu item shows only the fill colour and no outline.
	/// </summary>
	protected Color MenuBorderColor = Color.Transparent;

	/// <summary>
	/// Same light orange as the button hover back in LightKryptonPalette.
	/// </summary>
	protected Color MenuSelectedColor = Color.FromArgb(252, 228, 220);

	protected Color SeparatorDarkColor = Color.FromArgb(224, 227, 230);

	#region Public

	/// <summary>
	/// Initialize a new instance of the LightMenuColorTable class.
	/// </summary>
	/// <param name="system">Palette for accessing color information.</param>
	public LightMenuColorTable(IPalette system)
		: base(system)
	{
	}

	/// <summary>
	/// Gets a value indicating the items border color.
	/// </summary>
	public override Color MenuItemBorder
	{
		get { return MenuBorderColor; }
	}

	/// <summary>
	/// Gets a value indicating the selected items background color.
	/// </summary>
	public override Color MenuItemSelected
	{
		get { return MenuSelectedColor; }
	}

	/// <summary>
	/// Gets a value indicating the separator color while on a light background.
	/// </summary>
	public override Color SeparatorDark
	{
		get { return SeparatorDarkColor; }
	}

	/// <summary>
	/// Gets the font for the specified scale factor.
	/// </summary>
	/// <param name="scaleFactor">Scale factor.</param>
	/// <returns>Font instance.</returns>
	protected override Font GetFont(float scaleFactor)
	{
		// Fonts are cached per scale factor in fonts and handed out shared, so callers must not
		// dispose the returned Font.
		Font point;
		if (fonts.TryGetValue(scaleFactor, out point))
		{
			return point;
		}

		using (Font menuFont = SystemInformation.MenuFont)
		{
			// Only the system menu size is kept, with the face forced to Segoe UI. For example, a
			// 9 pt menu font at scale 1.5 gives 13.5 pt.
			point = new Font("Segoe UI", menuFont.SizeInPoints * scaleFactor, FontStyle.Regular);
		}

		// Reached only after a lookup miss, so each scale factor is added once.
		fonts.Add(scaleFactor, point);

		return point;
	}

	#endregion
}
