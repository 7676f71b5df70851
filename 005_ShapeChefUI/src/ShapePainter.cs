/*
 * Paints a shape cell into a given rectangle. It draws the palette background and border on hover
 * or press, then the optional name, the icon, a focus rectangle and an owner-drawn highlight.
 * GetImageSize gives the cell size for an icon size, DPI factor and name setting. GetIconRectangle
 * and GetTextBounds split a cell into icon and name areas inside the margin from GetMarginSize, so
 * a change to one layout rule must be matched in the others. DrawShape can cross-fade the icon by
 * drawing the previous image underneath at the complementary opacity.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using Lantevex.QuataTor.Common.Model.ShapeLibrary;

internal sealed class ShapePainter : PaletteHostBase, IBorderRenderer, IColorProvider, IDisposable
{
	/// <summary>
	/// Owner given to the constructor; DrawShape uses it only to paint the highlight as its last
	/// step.
	/// </summary>
	protected IItemDrawer overlay;
	public ShapePainter(IItemDrawer owner)
	{
		if (owner == null) throw new ArgumentNullException("owner");
		this.overlay = owner;
	}
	public Size GetImageSize(bool showName, ShapeIconSize iconSize, SizeF dpiFactor)
	{
		int width, height;
		Size borderSpace = this.GetMarginSize(dpiFactor);
		// Square icon edge in device pixels: the enum's numeric value times the smaller DPI
		// factor, so the icon stays square. A value of 32 at factors (1.5, 1.25) gives 40.
		int iwh = Convert.ToInt32((int)iconSize * Math.Min(dpiFactor.Width, dpiFactor.Height));

		// Three layouts: icon only; name below the icon for Size96, adding 36*dpi of height; or
		// name to the right, adding a 5-pixel gap plus 100*dpi of width. At factor 1 with a value
		// of 32 and no name, the cell is 4+32+4 = 40 square.
		if (!showName)
		{
			width = 2 * borderSpace.Width + iwh;
			height = 2 * borderSpace.Height + iwh;
		}
		else if (iconSize == ShapeIconSize.Size96)
		{
			width = 2 * borderSpace.Width + iwh;
			height = 2 * borderSpace.Height + iwh + Convert.ToInt32(36f * dpiFactor.Height);
		}
		else
		{
			width = 2 * borderSpace.Width + iwh + 5 + Convert.ToInt32(100f * dpiFactor.Width);
			height = 2 * borderSpace.Height + iwh + 2;
		}
		return new Size(width, height);
	}
	public Size GetMarginSize(SizeF dpiFactor)
	{
		// Convert.ToInt32 rounds half to even, so factor 1.125 gives 4.5, which becomes a 4-pixel
		// margin.
		return new Size(Convert.ToInt32(4f * dpiFactor.Width), Convert.ToInt32(4f * dpiFactor.Height));
	}
	public RectangleF GetTextBounds(Rectangle rect, IShape shape, SizeF dpiFactor)
	{
		RectangleF rectNameBorder = GetIconRectangle(rect, shape, dpiFactor);
		Size shapeBorder = GetMarginSize(dpiFactor);
		RectangleF nameRect;
		// For Size96 the name starts 3*dpi below the icon, spans the inner width and stops 1 pixel
		// above the bottom margin. Otherwise it starts 5*dpi right of the icon and fills the inner
		// height.
		if (shape.IconSize == ShapeIconSize.Size96)
			nameRect = new RectangleF(rect.Left + shapeBorder.Width, rectNameBorder.Bottom + Convert.ToInt32(3 * dpiFactor.Height), rect.Width - 2 * shapeBorder.Width, rect.Bottom - shapeBorder.Height - rectNameBorder.Bottom - 1);
		else
			nameRect = new RectangleF(rectNameBorder.Right + Convert.ToInt32(5f * dpiFactor.Width), rect.Top + shapeBorder.Height, rect.Right - shapeBorder.Width - rectNameBorder.Right - Convert.ToInt32(5f * dpiFactor.Width), rect.Height - 2 * shapeBorder.Height);
		return nameRect;
	}
	public void DrawShape(System.Windows.Forms.Control control, Rectangle rect, PaintEventArgs e, IShape shape, Image oldImage, float shapeOpacity, bool allowTransparency, bool mouseOver, bool mouseDown, bool hasFocus, bool highlight, SizeF dpiFactor, float fontSizeScaleFactor)
	{
		// Without a palette nothing is painted at all, not even the icon or focus rectangle.
		if (this.Palette == null) return;
		
		PaletteState state = PaletteHostBase.GetPaletteState(allowTransparency, mouseOver, mouseDown);
		IRenderer renderer = this.Palette.GetRenderer();
		// Background and border are drawn only for states other than Normal and Disabled, so an
		// idle cell shows no button chrome.
		if (state != PaletteState.Disabled && state != PaletteState.Normal)
		{
			using (RenderContext context = new RenderContext(control, e.Graphics, e.ClipRectangle, renderer))
			{
				// The redirect styles are set on every paint before the draw checks read them;
				// dark palettes use the alternate back style.
				this.BackRedirect.Style = (this.Palette is DarkKryptonPalette) ? PaletteBackStyle.ButtonAlternate : PaletteBackStyle.ButtonStandalone;
				this.BorderRedirect.Style = PaletteBorderStyle.ButtonStandalone;
				this.ContentRedirect.Style = PaletteContentStyle.ButtonStandalone;

				// Should the background be drawn?
				if (this.BackRedirect.GetBackDraw(state) == InheritBool.True)
				{
					// Create a rectangle area that fits entire control
					using(GraphicsPath path = renderer.RenderStandardBorder.GetBackPath(context, rect, this.BorderRedirect, VisualOrientation.Top, state))
						this.OwnedDisposable = renderer.RenderStandardBack.DrawBack(context, rect, path, this.BackRedirect, VisualOrientation.Top, state, this.OwnedDisposable);
				}

				if (this.BorderRedirect.GetBorderDraw(state) == InheritBool.True)
					renderer.RenderStandardBorder.DrawBorder(context, rect, this.BorderRedirect, VisualOrientation.Top, state);
			}
		}

		// Pull out the common palette details
		Color foreColor = Palette.GetContentShortTextColor1((Palette is DarkKryptonPalette) ? PaletteContentStyle.ButtonAlternate : PaletteContentStyle.ButtonStandalone, state);
		// The palette font is scaled by fontSizeScaleFactor.
		Font textFont = Palette.GetContentShortTextFont(PaletteContentStyle.ButtonStandalone, state, fontSizeScaleFactor);
		TextRenderingHint textHint = CommonHelper.PaletteTextHintToRenderingHint(Palette.GetContentShortTextHint(PaletteContentStyle.ButtonStandalone, state));

		if (shape.ShowName)
		{
			using (SolidBrush drw = new SolidBrush(foreColor))
			{
				// Ellipsis trimming with LineLimit shows only whole lines, centered vertically.
				// The name is centered horizontally only for Size96, where it sits under the icon.
				StringFormat sf = new StringFormat();
				sf.Trimming = StringTrimming.EllipsisCharacter;
				sf.LineAlignment = StringAlignment.Center;
				sf.FormatFlags = StringFormatFlags.LineLimit;
				if (shape.IconSize == ShapeIconSize.Size96)
					sf.Alignment = StringAlignment.Center;
				
				using (GraphicsTextHint gth = new GraphicsTextHint(e.Graphics, textHint))
				{
					// Any exception from DrawString is ignored, so the icon, focus rectangle and
					// highlight are still drawn.
					try
					{
						e.Graphics.DrawString(shape.Name, textFont, drw, GetTextBounds(rect, shape, dpiFactor), sf);
					}
					catch { }
				}
			}
		}

		Image shapeIcon = shape.Icon;
		if (shapeIcon != null)
		{
			RectangleF shapeIconRect = GetIconRectangle(rect, shape, dpiFactor);
			// Cross-fade: with opacity 0.3 the old image is drawn at 0.7 first, then the new icon
			// at 0.3 on top.
			if (allowTransparency && oldImage != null && shapeOpacity < 1)
				DrawTransparentImage(e.Graphics, oldImage, shapeIconRect, 1 - shapeOpacity, allowTransparency);
			DrawTransparentImage(e.Graphics, shapeIcon, shapeIconRect, shapeOpacity, allowTransparency);
		}

		if (hasFocus)
		{
			// The focus rectangle is inset 2 pixels on each side of the cell.
			Rectangle lastFocusRectangle = new Rectangle(rect.Left + 2, rect.Top + 2, rect.Width - 4, rect.Height - 4);
			ControlPaint.DrawFocusRectangle(e.Graphics, lastFocusRectangle);
		}

		if (highlight)
			overlay.DrawHighlight(rect, e);
	}
	/// <summary>
	/// Draws img centered in targetRectangle with the given alpha. It scales down only, keeping the
	/// aspect ratio. A 64x32 image in a 40x40 target scales by min(0.625, 1.25) = 0.625 to 40x20
	/// and is placed 10 pixels below the target's top.
	/// </summary>
	private static void DrawTransparentImage(Graphics g, Image img, RectangleF targetRectangle, float opacity, bool allowTransparent)
	{
		Rectangle source = new Rectangle(Point.Empty, img.Size);
		Size size = img.Size;

		if (img.Width > targetRectangle.Width || img.Height > targetRectangle.Height)
		{
			float imageScale = Math.Min(targetRectangle.Width / img.Width, targetRectangle.Height / img.Height);
			size.Width = (int)Math.Min(Math.Round(size.Width * imageScale), Math.Floor(targetRectangle.Width));
			size.Height = (int)Math.Min(Math.Round(size.Height * imageScale), Math.Floor(targetRectangle.Height));
		}

		Point point = new Point((int)Math.Max(targetRectangle.Left, Math.Floor(targetRectangle.Left + (targetRectangle.Width - size.Width) / 2f)), (int)Math.Max(targetRectangle.Top, Math.Floor(targetRectangle.Top + (targetRectangle.Height - size.Height) / 2f)));
		// DrawImage takes three points: upper-left, upper-right and lower-left of the destination.
		Point[] destinationArray = new Point[] { new Point(point.X, point.Y), new Point(point.X + size.Width, point.Y), new Point(point.X, point.Y + size.Height) };

		ColorMatrix colorMatrix;
		// When transparency is off, the helper's disabled matrix is used and opacity is ignored.
		// Otherwise an identity matrix scales only the alpha channel by opacity.
		if (!allowTransparent)
		{
			colorMatrix = CommonHelper.MatrixDisabled;
		}
		else
		{
			colorMatrix = new ColorMatrix();
			colorMatrix.Matrix33 = opacity;
		}

		PixelOffsetMode oldPixelOffsetMode = g.PixelOffsetMode;
		// The pixel offset mode is changed only for this draw and restored in the finally block,
		// even if drawing throws.
		g.PixelOffsetMode = PixelOffsetMode.HighQuality;
		try
		{
			using (ImageAttributes imageAttributes = new ImageAttributes())
			{
				imageAttributes.SetColorMatrix(colorMatrix);
				// TileFlipXY mirrors edge pixels when scaling samples past the source bounds,
				// which avoids faint borders around the image.
				imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
				try
				{
                    g.DrawImage(img, destinationArray, source, GraphicsUnit.Pixel, imageAttributes);

				}
				catch (ArgumentException)
				{ 
				}
			}
		}
		finally
		{
			g.PixelOffsetMode = oldPixelOffsetMode;
		}
	}

	private RectangleF GetIconRectangle(Rectangle rect, IShape shape, SizeF dpiFactor)
	{
		Size shapeBorder = GetMarginSize(dpiFactor);
		int iwh = Convert.ToInt32((int)shape.IconSize * Math.Min(dpiFactor.Width, dpiFactor.Height));

		// The icon is clamped to the inner area, so a small cell can make it non-square.
		Size iconSize = new Size(Math.Min(iwh, rect.Width - 2 * shapeBorder.Width), Math.Min(iwh, rect.Height - 2 * shapeBorder.Height));

		RectangleF ret;
		// With a Size96 name, the icon is centered horizontally and top-aligned. With another
		// named size, it is left-aligned and centered vertically. With no name, it is centered
		// both ways.
		if (shape.ShowName)
		{
			if (shape.IconSize == ShapeIconSize.Size96)
			{
				ret = new RectangleF(rect.Left + shapeBorder.Width + (rect.Width - 2 * shapeBorder.Width - iconSize.Width) / 2f, rect.Top + shapeBorder.Height, iconSize.Width, iconSize.Height);
			}
			else
			{
				ret = new RectangleF(rect.Left + shapeBorder.Width, rect.Top + shapeBorder.Height + (rect.Height - 2 * shapeBorder.Height - iconSize.Height) / 2f, iconSize.Width, iconSize.Height);
			}
		}
		else
		{
			ret = new RectangleF(rect.Left + shapeBorder.Width + (rect.Width - 2 * shapeBorder.Width - iconSize.Width) / 2f, rect.Top + shapeBorder.Height + (rect.Height - 2 * shapeBorder.Height - iconSize.Height) / 2f, iconSize.Width, iconSize.Height);
		}
		return ret;
	}

	/// <summary>
	/// The explicit interface members forward to the public layout methods, so both paths give the
	/// same geometry.
	/// </summary>
	RectangleF IColorProvider.CalculateTextRectangle(Rectangle bounds, IShape shape, SizeF scale) { return GetTextBounds(bounds, shape, scale); }
	Size IColorProvider.CalculateFrameSize(SizeF scale) { return GetMarginSize(scale); }
}
