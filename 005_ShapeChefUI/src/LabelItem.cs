using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// An element that shows a word-wrapped message; its height follows the text when it is redrawn.
/// </summary>
internal sealed class LabelItem : VisualElement
{
	private readonly IFontCache painter;
	private string text = string.Empty;

	public LabelItem(IElement parent, IFontCache painter)
		: base(parent)
	{
		if (painter == null)
		{
			throw new ArgumentNullException("painter");
		}
		this.painter = painter;
	}

	public void SetLabelText(string value)
	{
		text = value ?? string.Empty;
	}

	protected override void OnRefresh()
	{
		Rectangle bounds = Bounds;
		SetBounds(new Rectangle(bounds.X, bounds.Y, bounds.Width, painter.GetTextHeight(text, bounds.Width, FontSizeScaleFactor)));
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		painter.DrawText(GetDisplayBounds(), e, text, FontSizeScaleFactor);
	}
}
