/*
 * Restyles a KryptonLinkLabel and its companion KryptonButton from the hosted palette's normal
 * button-spec text colour. ApplyLinkStyle picks one of two layouts based on whether the strip is
 * visible, chooses resource images by the label width and recolours them with GetTintedImage. The
 * images the controls held before are disposed only after the new ones are in place. Nothing is
 * changed while no palette is attached.
 */
using ComponentFactory.Krypton.Toolkit;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

internal sealed class LinkStyleApplier : PaletteHostBase, ILinkStyler, IBorderRenderer, IDisposable
{
	public LinkStyleApplier()
	{
	}

	public void ApplyLinkStyle(KryptonLinkLabel linkLabel, KryptonButton button, bool isStripVisible, SizeF linkLabelSize)
	{
		if (Palette == null)
		{
			return;
		}
		// This one colour drives both the link text and the tint of every image, so the icons
		// match the text.
		Color contentShortTextColor1 = Palette.GetContentShortTextColor1(PaletteContentStyle.ButtonButtonSpec, PaletteState.Normal);
		linkLabel.OverrideNotVisited.ShortText.Color1 = contentShortTextColor1;
		linkLabel.OverridePressed.ShortText.Color1 = contentShortTextColor1;
		// The old images are captured first so they can be disposed after the controls hold their
		// replacements.
		Image image = linkLabel.Values.Image;
		Image image1 = button.Values.Image;
		if (isStripVisible)
		{
			linkLabel.LabelStyle = LabelStyle.NormalControl;
			linkLabel.LinkBehavior = KryptonLinkBehavior.NeverUnderline;
			linkLabel.Values.Image = LinkStyleApplier.GetTintedImage(Lantevex.QuataTor.UI.Resources.Resources.GetImage(linkLabelSize.Width), contentShortTextColor1);
			button.Values.Image = LinkStyleApplier.GetTintedImage(Lantevex.QuataTor.UI.Resources.Resources.GetImage2(linkLabelSize.Width), contentShortTextColor1);
			// Spacing scales with the label's font scale factor and the int cast truncates: at a
			// factor of 1.25, padding 8 becomes 10 and gap 6 becomes 7 (7.5 truncated).
			linkLabel.StateCommon.Padding = new Padding((int)((float)8 * linkLabel.FontSizeScaleFactor));
			linkLabel.StateCommon.AdjacentGap = (int)((float)6 * linkLabel.FontSizeScaleFactor);
		}
		else
		{
			linkLabel.LabelStyle = LabelStyle.AlternateControl;
			linkLabel.LinkBehavior = KryptonLinkBehavior.AlwaysUnderline;
			linkLabel.Values.Image = null;
			button.Values.Image = LinkStyleApplier.GetTintedImage(Lantevex.QuataTor.UI.Resources.Resources.GetImage1(linkLabelSize.Width), contentShortTextColor1);
			// This layout pads only left and right, 4 each, and uses a gap of 2, all scaled the
			// same way.
			linkLabel.StateCommon.Padding = new Padding((int)((float)4 * linkLabel.FontSizeScaleFactor), 0, (int)((float)4 * linkLabel.FontSizeScaleFactor), 0);
			linkLabel.StateCommon.AdjacentGap = (int)((float)2 * linkLabel.FontSizeScaleFactor);
		}
		if (image != null)
		{
			image.Dispose();
		}
		if (image1 != null)
		{
			image1.Dispose();
		}
	}

	/// <summary>
	/// Returns a new bitmap in which every pixel takes the given colour and keeps its own alpha.
	/// The matrix zeroes all RGB contributions, copies alpha unchanged and adds colour/255 as an
	/// offset; for 240,98,62 the offsets are about 0.941, 0.384 and 0.243. The source image is left
	/// as it is.
	/// </summary>
	private static Image GetTintedImage(Image image, Color color)
	{
		float[][] nums = new float[5][];
		nums[0] = new float[5];
		nums[1] = new float[5];
		nums[2] = new float[5];
		float[] singles = new float[5];
		singles[3] = 1f;
		nums[3] = singles;
		nums[4] = new float[] { (float)color.R / 255f, (float)color.G / 255f, (float)color.B / 255f, 0f, 1f };
		ColorMatrix colorMatrix = new ColorMatrix(nums);
		ImageAttributes imageAttribute = new ImageAttributes();
		ImageAttributes imageAttribute1 = imageAttribute;

		Image bitmap;
		try
		{
			imageAttribute1.SetColorMatrix(colorMatrix);
			bitmap = new Bitmap(image.Width, image.Height);
			using (Graphics graphic = Graphics.FromImage(bitmap))
			{
				System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);
				graphic.DrawImage(image, rectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttribute1);
			}
		}
		finally
		{
			// Disposing in finally releases the attributes even when drawing throws.
			imageAttribute1.Dispose();
		}
		return bitmap;
	}
}
