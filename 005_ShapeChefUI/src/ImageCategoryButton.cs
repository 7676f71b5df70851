using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls;

/// <summary>
/// Renders an <see cref="ICategory"/> of the shape library download list.
/// </summary>
internal sealed class DownloadItemRenderer : PaletteHostBase, IBorderRenderer, IItemRenderer, IDisposable
{
	#region Renderer-Specific Fields

	/// <summary>
	/// The maximum Size of the renderer-specific Icon.
	/// </summary>
	private static readonly Size iconMaxSize = new Size(32, 32);

	/// <summary>
	/// Distance between <see cref="iconMaxSize"/> and Description.
	/// </summary>
	private static readonly int iconDescriptionGap = 4;

	/// <summary>
	/// The size of an item, including the renderer-specific additional padding.
	/// </summary>
	/// <remarks>The value is not calculated in the constructor because the DPI values are read on first use.</remarks>
	private Size renderSize = Size.Empty;

	#endregion

	#region IItemRenderer methods

	public Size GetPreferredSize(Control control)
	{
		// The size is computed once and cached, so later changes to the screen DPI do not affect
		// it.
		if (renderSize == Size.Empty)
		{
			// A graphics object for the null window handle reads the screen DPI. If it is null, 96
			// DPI is assumed.
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				float dpiX = graphics != null ? graphics.DpiX : 96f;
				float dpiY = graphics != null ? graphics.DpiY : 96f;
				// With a padding of 5, this gives 10 + 32 + 4 + 40 = 86 by 10 + 34 = 44. At 144
				// DPI it becomes 129 by 66.
				var newSize = new Size(2 * CategoryButton.ContentPadding.Width + iconMaxSize.Width + iconDescriptionGap + 40,
				                       2 * CategoryButton.ContentPadding.Height + 34);

				// 96 DPI is the unscaled base. The cast truncates, so 85.5 becomes 85.
				newSize.Width = (int) (dpiX/96 * newSize.Width);
				newSize.Height = (int) (dpiY/96 * newSize.Height);

				renderSize = newSize;
			}
		}

		return renderSize;
	}

	public void DrawItem(Control control, Rectangle bounds, PaintEventArgs e, ICategory category, Image iconDisabled,
	                     float actualOpacity, bool isSelected, bool hovered, bool enabled, bool focused,
	                     float fontScaleFactor)
	{
		// Without a palette nothing is painted, not even the focus rectangle.
		if (Palette == null)
			return;

		// Decide on the type of button action
		PaletteState state = GetPaletteState(isSelected, hovered, enabled);

		// Get the renderer associated with the palette
		IRenderer renderer = Palette.GetRenderer();

		// Paint the background if it is required
		if (state != PaletteState.Disabled && state != PaletteState.Normal)
		{
			// Background and border are drawn only for states other than Normal and Disabled, so
			// idle items stay flat.
			using (RenderContext context = new RenderContext(control, e.Graphics, e.ClipRectangle, renderer))
			{
				// Update the background style to be an appropriate one
				BackRedirect.Style = (Palette is DarkKryptonPalette ? PaletteBackStyle.ButtonAlternate : PaletteBackStyle.ButtonStandalone);
				BorderRedirect.Style = PaletteBorderStyle.ButtonStandalone;

				ContentRedirect.Style = PaletteContentStyle.ButtonStandalone;

				if (BackRedirect.GetBackDraw(state) == InheritBool.True)
				{
					// The background is filled inside the border path so it follows the border's
					// shape. The previous OwnedDisposable is handed in and the returned one is
					// kept.
					using (GraphicsPath borderPath = renderer.RenderStandardBorder.GetBackPath(context, bounds, BorderRedirect, VisualOrientation.Top, state))
						OwnedDisposable = renderer.RenderStandardBack.DrawBack(context, bounds, borderPath, BackRedirect, VisualOrientation.Top, state, OwnedDisposable);
				}

				if (BorderRedirect.GetBorderDraw(state) == InheritBool.True)
					renderer.RenderStandardBorder.DrawBorder(context, bounds, BorderRedirect, VisualOrientation.Top, state);
			}
		}

		// Get the text color, font and hint from the button palette
		Color shortColor = Palette.GetContentShortTextColor1(Palette is DarkKryptonPalette ? PaletteContentStyle.ButtonAlternate : PaletteContentStyle.ButtonStandalone, state);
		Font shortFont = Palette.GetContentShortTextFont(PaletteContentStyle.ButtonStandalone, state, fontScaleFactor);
		TextRenderingHint shortHint = CommonHelper.PaletteTextHintToRenderingHint(Palette.GetContentShortTextHint(PaletteContentStyle.ButtonStandalone, state));

		// Find the client rectangle area and reduce by the padding amount
		Rectangle drawRect = getContentRectangle(bounds);

		// Render the cost part for paid categories
		Rectangle costRect;
		if (category.IsPaid)
		{
			string cost = category.IsPaid ? String.Format("${0:0.00}", category.Cost) : Strings.DownloadFree.ToUpperInvariant();
			var costFormat = new StringFormat
			                 {
			                 	Trimming = StringTrimming.EllipsisCharacter,
			                 	Alignment = StringAlignment.Center,
			                 	LineAlignment = StringAlignment.Center,
			                 	FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit
			                 };

			SizeF costSize = e.Graphics.MeasureString(cost, shortFont, drawRect.Size, costFormat);

			// The cost is right-aligned in the content area. Flooring the left edge and ceiling
			// the size keeps the measured text from being clipped.
			costRect = new Rectangle((int) Math.Floor(drawRect.Right - costSize.Width), drawRect.Top, (int) Math.Ceiling(costSize.Width), (int) Math.Ceiling(costSize.Height));

			using (var shortTextBrush = new SolidBrush(shortColor))
			using (new GraphicsTextHint(e.Graphics, shortHint))
			{
				// A failing DrawString is ignored so the title, description and icon are still
				// painted.
				try
				{
					e.Graphics.DrawString(cost, shortFont, shortTextBrush, costRect, costFormat);
				}
				catch
				{
				}
			}
		}
		else
			costRect = Rectangle.Empty;

		var descriptionFormat = new StringFormat
		                 {
		                 	Trimming = StringTrimming.EllipsisCharacter,
		                 	FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit
		                 };

		Font titleFont = Palette.GetContentShortTextFont((PaletteContentStyle) 47, state, fontScaleFactor);
		// The title gets only the width left beside the cost. For free categories the cost
		// rectangle is empty, so the title gets the full width.
		var titleRect = new Rectangle(drawRect.X, drawRect.Y, drawRect.Width - costRect.Width, drawRect.Height);

		// The title uses the width that remains beside the cost
		SizeF titleSize = e.Graphics.MeasureString(category.Name, titleFont, titleRect.Size, descriptionFormat);

		using (var shortTextBrush = new SolidBrush(shortColor))
		using (new GraphicsTextHint(e.Graphics, shortHint))
		{
			try
			{
				e.Graphics.DrawString(category.Name, titleFont, shortTextBrush, titleRect, descriptionFormat);
			}
			catch
			{
			}
		}

		// Render the description
		var descriptionFormatVertical = new StringFormat
		                                {
		                                	Trimming = StringTrimming.EllipsisCharacter,
		                                	FormatFlags = StringFormatFlags.LineLimit
		                                };

		Color titleColor = Palette.GetContentShortTextColor1(Palette is DarkKryptonPalette ? PaletteContentStyle.ButtonAlternate : (PaletteContentStyle) 48, state);
		// The description starts below the title's measured height, rounded up, and takes the
		// remaining height.
		var descriptionRect = new Rectangle(drawRect.X, drawRect.Y + (int) Math.Ceiling(titleSize.Height), drawRect.Width, drawRect.Height - (int) Math.Ceiling(titleSize.Height));
		// A null or empty description is replaced by the placeholder text in angle brackets.
		string description = !String.IsNullOrEmpty(category.Description) ? category.Description : String.Format("<{0}>", Strings.MissingDownloadDescription);

		using (var shortTextBrush = new SolidBrush(titleColor))
		using (new GraphicsTextHint(e.Graphics, shortHint))
		{
			try
			{
				e.Graphics.DrawString(description, shortFont, shortTextBrush, descriptionRect, descriptionFormatVertical);
			}
			catch
			{
			}
		}

		// Render the icon
		if (category.Icon != null)
		{
			Rectangle iconRect = getIconRectangle(bounds);

			// While a selected item fades, the disabled icon is drawn beneath at the complementary
			// opacity. The two opacities sum to 1 and cross-fade.
			if (isSelected && iconDisabled != null && actualOpacity < 1)
				drawIcon(e.Graphics, iconDisabled, iconRect, 1 - actualOpacity, isSelected);
			drawIcon(e.Graphics, category.Icon, iconRect, actualOpacity, isSelected);
		}

		// Render a focus rectangle if necessary
		if (focused)
		{
			// The focus rectangle is inset 2 pixels on every side.
			var focusRect = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 4, bounds.Height - 4);
			ControlPaint.DrawFocusRectangle(e.Graphics, focusRect);
		}
	}

	#endregion

	#region Instance Methods

	/// <summary>
	/// Gets the Rectangle that inner content may occupy.
	/// </summary>
	/// <param name="clientRectangle">The containing Rectangle to be reduced by padding.</param>
	private static Rectangle getContentRectangle(Rectangle clientRectangle)
	{
		Rectangle iconRect = getIconRectangle(clientRectangle);
		return new Rectangle(iconRect.Right + CategoryButton.ContentPadding.Width,
		                     clientRectangle.Top + CategoryButton.ContentPadding.Height,
		                     clientRectangle.Width - iconRect.Width - iconDescriptionGap - 2 * CategoryButton.ContentPadding.Width,
		                     clientRectangle.Height - 2 * CategoryButton.ContentPadding.Height);
	}

	/// <summary>
	/// Gets the Rectangle that the Icon may occupy.
	/// </summary>
	/// <param name="clientRectangle">The containing Rectangle to be reduced by padding.</param>
	private static Rectangle getIconRectangle(Rectangle clientRectangle)
	{
		// The icon is at most 32x32 and shrinks to the padded client area. With a height of 60 and
		// padding 5, its top is 5 + (50 - 32) / 2 = 14.
		var iconSize = new Size(Math.Min(iconMaxSize.Width, clientRectangle.Width - 2 * CategoryButton.ContentPadding.Width), Math.Min(iconMaxSize.Height, clientRectangle.Height - 2 * CategoryButton.ContentPadding.Height));
		return new Rectangle(clientRectangle.Left + CategoryButton.ContentPadding.Width,
		                     (int) (clientRectangle.Top + CategoryButton.ContentPadding.Height + (clientRectangle.Height - 2 * CategoryButton.ContentPadding.Height - iconSize.Height) / 2f),
		                     iconSize.Width,
		                     iconSize.Height);
	}

	/// <summary>
	/// Draws the specified <paramref name="image"/> such that it fits into <paramref name="area"/> respecting the aspect ratio.
	/// </summary>
	private static void drawIcon(Graphics g, Image image, RectangleF area, float opacity, bool hovered)
	{
		var srcRect = new RectangleF(new PointF(0, 0), image.Size);
		var size = new SizeF(image.Size);
		// Images are only scaled down, never up. A 64x48 image in a 32x32 area scales by 0.5 to
		// 32x24, centered 4 pixels down.
		if (image.Width > area.Width || image.Height > area.Height)
		{
			// Fit into area
			float scale = Math.Min(area.Width/image.Width, area.Height/image.Height);

			size.Width = size.Width*scale;
			size.Height =  size.Height*scale;
		}

		var point = new PointF(area.Left + (area.Width - size.Width)/2f, area.Top + (area.Height - size.Height)/2f);

		// Upper-left, upper-right and lower-left corners of the destination parallelogram.
		var destPara = new[] {new PointF(point.X, point.Y), new PointF(point.X + size.Width, point.Y), new PointF(point.X, point.Y + size.Height)};

		// ImageAttributes and ColorMatrix have to be used, so that the opacity takes effect.
		ColorMatrix matrix;
		// This parameter receives isSelected. When it is false, the fixed disabled matrix is used
		// and the opacity is ignored.
		if (hovered)
		{
			matrix = new ColorMatrix();
			// Matrix33 scales the alpha channel.
			matrix.Matrix33 = opacity;
		}
		else
			matrix = CommonHelper.MatrixDisabled;

		using (var attrs = new ImageAttributes())
		{
			attrs.SetColorMatrix(matrix);
			// Mirroring at the edges keeps scaling from blending in pixels from outside the image.
			attrs.SetWrapMode(WrapMode.TileFlipXY);

			try
			{
				// If drawing raises an ArgumentException, the icon is simply not drawn.
				g.DrawImage(image, destPara, srcRect, GraphicsUnit.Pixel, attrs);
			}
			catch (ArgumentException)
			{
			}
		}
	}

	#endregion
}

/// <summary>
/// The <see cref="EventArgs"/> that carry a new DPI scale factor.
/// </summary>
internal sealed class DpiScaleEventArgs : EventArgs
{
	private float fontSizeScaleFactor;

	#region Constructors

	/// <summary>
	/// Creates a new instance of the <see cref="DpiScaleEventArgs"/> class.
	/// </summary>
	/// <param name="fontSizeScaleFactor">The new scale factor.</param>
	public DpiScaleEventArgs(float fontSizeScaleFactor)
	{
		setScale(fontSizeScaleFactor);
	}
	#endregion

	#region Instance Properties

	/// <summary>
	/// Gets the new scale factor.
	/// </summary>
	public float GetScale()
	{
		return this.fontSizeScaleFactor;
	}

	private void setScale(float fontSizeScaleFactor)
	{
		this.fontSizeScaleFactor = fontSizeScaleFactor;
	}
	#endregion
}
