/*
 * Adapts a Krypton navigator and its wrapping panel to whichever global palette is active.
 * ApplyPaletteStyle pushes palette-dependent modes, colors, paddings and fonts onto the navigator,
 * and OnPaletteChanged rebuilds the bold selected-tab font when the palette or the font scale
 * factor changes. Render paints a vertical gradient behind the control for three palette types and
 * reports whether it painted. The private color getters work by setting the Style of the inherited
 * BorderRedirect and BackRedirect before reading from them, so those redirects keep the last style
 * set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Utilities.Native;

#region Classes

/// <summary>
/// Applies the current global palette to the navigator of the options form.
/// </summary>
internal sealed class NavigatorPaletteStyler : PaletteHostBase, IBorderRenderer, BackgroundRenderer, IDisposable
{
	#region Type-Specific Fields

	/// <summary>
	/// The <see cref="KryptonNavigator"/> of the Options Form.
	/// </summary>
	private readonly KryptonNavigator optionsNavigator;

	/// <summary>
	/// The Panel that wraps the <see cref="KryptonNavigator"/>.
	/// </summary>
	private readonly Panel panel;

	/// <summary>
	/// The top-most parent of the <see cref="KryptonNavigator"/>.
	/// </summary>
	private readonly Control rootControl;

	/// <summary>
	/// The palette host owned by this instance.
	/// </summary>
	private IPaletteHost paletteHost = new ThemeComposition();

	#endregion

	#region Constructors

	/// <summary>
	/// Creates a new instance of the <see cref="NavigatorPaletteStyler"/> class.
	/// </summary>
	public NavigatorPaletteStyler(KryptonNavigator optionsNavigator, Panel panel)
	{
		this.optionsNavigator = optionsNavigator;
		// Font scale changes take the same path as palette changes, so the selected-tab font is
		// rebuilt at the new scale.
		this.optionsNavigator.FontSizeScaleFactorChanged += (sender, e) => OnPaletteChanged();

		this.panel = panel;

		// Walks Parent links up to the topmost control; this runs once, so later reparenting does
		// not change rootControl.
		Control parent = optionsNavigator;
		while (parent.Parent != null)
			parent = parent.Parent;
		this.rootControl = parent;
	}

	#endregion

	#region Instance Properties

	/// <summary>
	/// Gets the palette host owned by this instance.
	/// </summary>
	public IPaletteHost PaletteHost
	{
		get { return paletteHost; }
	}

	#endregion

	#region Instance Methods

	/// <summary>
	/// Releases the owned palette host.
	/// </summary>
	public override void Dispose()
	{
		// The palette host is nulled after disposal, so a second Dispose call skips it.
		base.Dispose();
		if (paletteHost != null)
		{
			paletteHost.Dispose();
			paletteHost = null;
		}
	}

	public Color GetPaletteBaseColor(bool created)
	{
		// Types are matched exactly, so a subclass of any listed palette falls through to
		// SystemColors.Control.
		Type paletteType = KryptonManager.CurrentGlobalPalette.GetType();
		if (paletteType == typeof (PaletteOffice2007Blue))
			return Color.FromArgb(213, 228, 242);
		if (paletteType == typeof (PaletteOffice2007Silver))
			return Color.FromArgb(238, 238, 244);
		if (paletteType == typeof (PaletteOffice2007Black))
			return Color.FromArgb(235, 235, 235);

		if (paletteType == typeof (PaletteOffice2010Blue))
			return Color.FromArgb(222, 236, 252);
		if (paletteType == typeof (PaletteOffice2010Silver))
			return Color.FromArgb(233, 237, 241);
		if (paletteType == typeof (PaletteOffice2010Black))
			return Color.FromArgb(161, 161, 161);

		if (paletteType == typeof (LightKryptonPalette))
			return Color.White;
		if (paletteType == typeof (HeaderColorOverride))
			return Color.FromArgb(241, 241, 241);
		if (paletteType == typeof (DarkGrayPalette))
			return Color.FromArgb(222, 222, 222);

		// For these four palettes, created chooses between two shades; the palettes above ignore
		// it.
		if (paletteType == typeof (CustomButtonPalette))
			return created ? Color.FromArgb(240, 240, 240) : Color.FromArgb(230, 230, 230);
		if (paletteType == typeof (ThemePalette))
			return created ? Color.FromArgb(46, 46, 46) : Color.FromArgb(102, 102, 102);
		if (paletteType == typeof (DarkKryptonPalette))
			return created ? Color.FromArgb(10, 10, 10) : Color.FromArgb(38, 38, 38);
		if (paletteType == typeof (WhitePaletteColors))
			return created ? Color.FromArgb(240, 240, 240) : Color.FromArgb(255, 255, 255);

		return SystemColors.Control;
	}

	public bool Render(Graphics graphics, Rectangle bounds)
	{
		Type paletteType = KryptonManager.CurrentGlobalPalette.GetType();
		// Only these three palettes get a painted background; for any other the method returns
		// false and draws nothing.
		if (paletteType == typeof (LightKryptonPalette) ||
		    paletteType == typeof (HeaderColorOverride) ||
		    paletteType == typeof (DarkGrayPalette))
		{
			// The brush is sized from the root control, not from bounds, so the gradient spans the
			// whole form.
			using (Brush brush = getBackgroundBrush(rootControl, paletteType))
			    graphics.FillRectangle(brush, bounds);
			return true;
		}

		return false;
	}

	public void ApplyPaletteStyle()
	{
		// True when the palette derives from neither the Office 2007 nor the Office 2010 base;
		// most of the settings below switch on this flag.
		bool isOfficeExceptBlack = !(Palette is PaletteOffice2007Base || Palette is PaletteOffice2010Base);
		bool isThemePalette = Palette is ThemePalette;

		// Only the top padding changes, to 3 or 0; the other three sides are kept.
		panel.Padding = new Padding(panel.Padding.Left,
		                            isOfficeExceptBlack ? 3 : 0,
		                            panel.Padding.Right, panel.Padding.Bottom);

		// Each getter also sets a redirect Style, so this order leaves BackRedirect on the
		// background style afterwards.
		optionsNavigator.StateSelected.Tab.Border.Color1 = getNavigatorBorderColor();
		optionsNavigator.StateSelected.Tab.Back.Color1 = getNavigatorBackgroundColor();
		// Copying Color1 into Color2 gives the selected tab a single flat color.
		optionsNavigator.StateSelected.Tab.Back.Color2 = optionsNavigator.StateSelected.Tab.Back.Color1;

		optionsNavigator.NavigatorMode = isOfficeExceptBlack ? NavigatorMode.BarCheckButtonGroupOutside : NavigatorMode.BarTabGroup;

		optionsNavigator.OverrideFocus.CheckButton.Content.DrawFocus = isOfficeExceptBlack ? InheritBool.False : InheritBool.Inherit;

		optionsNavigator.StateCommon.Bar.CheckButtonGap = isOfficeExceptBlack ? 0 : -1;
		optionsNavigator.StateCommon.CheckButton.Back.Draw = isOfficeExceptBlack ? InheritBool.False : InheritBool.Inherit;
		optionsNavigator.StateCommon.CheckButton.Border.Draw = isOfficeExceptBlack ? InheritBool.False : InheritBool.Inherit;
		optionsNavigator.StateCommon.CheckButton.Content.ShortText.Color1 = isThemePalette ? Color.White : Color.Empty;
		optionsNavigator.StateCommon.CheckButton.Content.Padding = isOfficeExceptBlack ? new Padding(0) : new Padding(-1);

		// With the flag set, ThemePalette gets white and other palettes an orange-red; with it
		// clear the color is Color.Empty.
		optionsNavigator.StateSelected.CheckButton.Content.ShortText.Color1 = isOfficeExceptBlack
		                                                                  ? isThemePalette
		                                                                    	? Color.White
		                                                                    	: Color.FromArgb(210, 71, 38)
		                                                                  : Color.Empty;
		// The bold font is created here only if none is set yet; when the flag is clear or a font
		// already exists, the navigator Font is reset to null instead.
		if (isOfficeExceptBlack && optionsNavigator.StateSelected.CheckButton.Content.ShortText.Font == null)
		{
			optionsNavigator.StateSelected.CheckButton.Content.ShortText.Font =
				new Font(KryptonManager.CurrentGlobalPalette.GetContentShortTextFont((PaletteContentStyle) 61, PaletteState.Disabled, 1f),
				         FontStyle.Bold);
		}
		else
			optionsNavigator.Font = null;

		// Hover text follows the same pattern as the selected text, with a lighter shade for
		// ThemePalette.
		optionsNavigator.StateTracking.CheckButton.Content.ShortText.Color1 = isOfficeExceptBlack
		                                                                   	? isThemePalette
		                                                                   	  	? Color.FromArgb(245, 186, 157)
		                                                                   	  	: Color.FromArgb(210, 71, 38)
		                                                                   	: Color.Empty;

		optionsNavigator.Group.GroupBorderStyle = isOfficeExceptBlack ? (PaletteBorderStyle) 8 : (PaletteBorderStyle) 34;
	}

	#endregion

	#region Instance Event Handlers

	/// <summary>
	/// Called when the palette or the font size scale factor of the navigator changes.
	/// </summary>
	protected override void OnPaletteChanged()
	{
		// The base handler runs first so Palette already refers to the new palette when the flag
		// is computed.
		base.OnPaletteChanged();

		if (optionsNavigator != null)
		{
			bool isOfficeExceptBlack = !(Palette is PaletteOffice2007Base || Palette is PaletteOffice2010Base);

			if (isOfficeExceptBlack)
			{
				Font oldFont = optionsNavigator.StateSelected.CheckButton.Content.ShortText.Font;
				// A new bold font is built from the current global palette at scale 1, and the
				// previous one is disposed after it is replaced.
				optionsNavigator.StateSelected.CheckButton.Content.ShortText.Font =
					new Font(KryptonManager.CurrentGlobalPalette.GetContentShortTextFont((PaletteContentStyle) 61, PaletteState.Disabled, 1f),
					         FontStyle.Bold);
				if (oldFont != null)
					oldFont.Dispose();
			}
		}
	}

	#endregion

	#region Static Methods

	/// <summary>
	/// Gets the background gradient brush for the light, header and dark gray palette types.
	/// </summary>
	private static Brush getBackgroundBrush(Control optionsNavigator, Type paletteType)
	{
		int deltaY = 0;
		int deltaHeight = 0;
		// When an enclosing shell tab window is found, the gradient is stretched to its screen
		// extent so the colors line up with it.
		Rectangle toolbarBounds = getWin7ToolbarBounds(optionsNavigator);
		if (toolbarBounds != Rectangle.Empty)
		{
			Rectangle optionsNavigatorBounds = optionsNavigator.RectangleToScreen(optionsNavigator.ClientRectangle);
			// Example: navigator client top at screen y 200 and window top at 150 give deltaY 50,
			// so the gradient starts 50 pixels above the control.
			deltaY = optionsNavigatorBounds.Top - toolbarBounds.Top;
			// Example: window bottom 700 and navigator bottom 600 give deltaHeight 100, so the
			// gradient ends 100 pixels below the control height.
			deltaHeight = toolbarBounds.Bottom - optionsNavigatorBounds.Bottom;
		}

		Color colorTop;
		Color colorBottom;

		if (paletteType == typeof (LightKryptonPalette))
		{
			colorTop = Color.White;
			colorBottom = Color.FromArgb(240, 240, 240);
		}
		else if (paletteType == typeof (HeaderColorOverride))
		{
			colorTop = Color.FromArgb(246, 246, 246);
			colorBottom = Color.FromArgb(232, 232, 232);
		}
		else if (paletteType == typeof (DarkGrayPalette))
		{
			colorTop = Color.FromArgb(229, 229, 229);
			colorBottom = Color.FromArgb(191, 191, 191);
		}
		else
			throw new NotSupportedException("Unsupported palette type " + paletteType.FullName);

		return new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0 - deltaY),
		                                                        new Point(0, optionsNavigator.Height + deltaHeight),
		                                                        colorTop, colorBottom);
	}

	/// <summary>
	/// Gets the screen bounds of the enclosing shell tab window, or <see cref="Rectangle.Empty"/>.
	/// </summary>
	private static Rectangle getWin7ToolbarBounds(Control optionsNavigator)
	{
		Rectangle toolbarBounds = Rectangle.Empty;

		System.Text.StringBuilder classNameBuffer = new System.Text.StringBuilder(256);
		// Reading Handle creates the window handle if it does not exist yet.
		IntPtr parentHandle = optionsNavigator.Handle;
		NativeMethods.RECT parentBounds = default(NativeMethods.RECT);

		// GetParent walks the native parent chain until it returns zero at the top-level window.
		while ((parentHandle = NativeMethods.GetParent(parentHandle)) != IntPtr.Zero)
		{
			// GetClassName returns the copied length; zero or less means failure and ends the
			// search with an empty result.
			if (NativeMethods.GetClassName(parentHandle, classNameBuffer, classNameBuffer.Capacity) <= 0)
				break;
			// Only the first ancestor whose class name equals "ShellTabWindowClass" is used;
			// others are skipped.
			if (classNameBuffer.ToString() != "ShellTabWindowClass")
				continue;

			if (!NativeMethods.GetWindowRect(parentHandle, ref parentBounds))
				break;

			// RECT holds edges, so width and height are Right minus Left and Bottom minus Top.
			toolbarBounds = new Rectangle(parentBounds.Left, parentBounds.Top,
			                              parentBounds.Right - parentBounds.Left,
			                              parentBounds.Bottom - parentBounds.Top);
			break;
		}

		return toolbarBounds;
	}

	#endregion

	#region Instance Properties

	/// <summary>
	/// Gets the Navigator Border Color.
	/// </summary>
	private Color getNavigatorBorderColor()
	{
		// Reading with PaletteState.Disabled gives the border color for that state under the fixed
		// style.
		BorderRedirect.Style = (PaletteBorderStyle) 34;
		return BorderRedirect.GetBorderColor1(PaletteState.Disabled);
	}

	/// <summary>
	/// Gets the Navigator Background Color.
	/// </summary>
	private Color getNavigatorBackgroundColor()
	{
		// The Office 2007 check comes first; palettes deriving from neither base get the third
		// style.
		if (Palette is PaletteOffice2007Base)
			BackRedirect.Style = (PaletteBackStyle) 41;
		else if (Palette is PaletteOffice2010Base)
			BackRedirect.Style = PaletteBackStyle.ButtonStandalone;
		else
			BackRedirect.Style = (PaletteBackStyle) 50;

		// The returned color is stored as both gradient colors of the selected tab by
		// ApplyPaletteStyle.
		return BackRedirect.GetBackColor1(PaletteState.Disabled);
	}

	#endregion
}

#endregion
