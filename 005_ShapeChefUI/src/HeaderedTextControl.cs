/*
 * Draws a line of text, with an optional label image and an optional action button at the right
 * edge, through an injected ITextPainter that both measures and draws. SetContent is the single
 * entry point for content: it stores the text, tooltip, action and image flag, shows or hides the
 * button, and marks the cached preferred size stale. GetPreferredSize and OnPaint both take the
 * button's width off the text area, so measuring and drawing agree. Scaling builds up a combined
 * factor that picks the size of the label and button images, and a font scale factor is passed
 * down to child controls and the tooltip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Resources;

/// <summary>
/// Displays a text with an optional image, tooltip and action button.
/// </summary>
internal sealed class HeaderedTextControl : Control, IControlWithFontSizeScaleFactor
{
    #region Private data
    private ITextPainter textPainter;
    private Size preferredSize;
    private bool showsImage;
    private KryptonHeader actionHeader;
    private ButtonSpecAny actionButton;
    private Action action;
    private InstantToolTip toolTip;
    /// <summary>
    /// Product of every factor passed to ScaleControl, e.g. 1.25 and then 1.2 gives 1.5; its width
    /// picks the size of the label and button images.
    /// </summary>
    private SizeF scaleFactor = new SizeF(1f, 1f);
    private float fontSizeScaleFactor = 1f;
    /// <summary>
    /// While true, GetPreferredSize measures again; SetContent and ScaleControl set it after
    /// changes.
    /// </summary>
    private bool preferredSizeInvalid = true;
    #endregion

    public HeaderedTextControl(ITextPainter textPainter)
    {
        if (textPainter == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602821854));
        }

        this.textPainter = textPainter;
        // The painter can ask for a repaint on its own; the handler only invalidates.
        textPainter.RepaintRequested += new EventHandler(TextPainter_RepaintRequested);
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        DoubleBuffered = true;
        SetStyle(ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.Selectable, false);
        Bounds = new Rectangle(0, 0, 127, 22);
        toolTip = new InstantToolTip(this);
    }

    public event EventHandler FontSizeScaleFactorChanged;

    public override string Text
    {
        get { return base.Text; }
        // Setting Text through the property clears the tooltip body, removes any action and hides
        // the image.
        set { SetContent(value, string.Empty, null, false); }
    }

    public string GetTooltipBody()
    {
        return toolTip.Body;
    }

    public void SetTooltipBody(string body)
    {
        toolTip.Body = body;
    }

    public float FontSizeScaleFactor
    {
        get { return fontSizeScaleFactor; }
        set
        {
            // An unchanged value returns early, so children are not reset and no event fires.
            if (value == fontSizeScaleFactor)
            {
                return;
            }

            fontSizeScaleFactor = value;
            foreach (Control control in Controls)
            {
                IControlWithFontSizeScaleFactor scalable = control as IControlWithFontSizeScaleFactor;
                if (scalable != null)
                {
                    scalable.FontSizeScaleFactor = value;
                }
            }

            toolTip.FontSizeScaleFactor = value;
            if (FontSizeScaleFactorChanged != null)
            {
                FontSizeScaleFactorChanged(this, EventArgs.Empty);
            }
        }
    }

    public void SetContent(string text, string tooltipBody, Action action, bool showImage)
    {
        // Only text and action are compared, so a call that changes only the tooltip body or the
        // image flag returns here and keeps the old values.
        if (Text == text && this.action == action)
        {
            return;
        }

        base.Text = text;
        SetTooltipBody(tooltipBody);
        this.action = action;
        showsImage = showImage;

        // The header is created on the first non-null action and after that only hidden or shown.
        if (action == null && actionHeader != null && actionHeader.Visible)
        {
            actionHeader.Visible = false;
        }
        else if (action != null)
        {
            if (actionHeader == null)
            {
                CreateActionHeader();
            }
            else if (!actionHeader.Visible)
            {
                actionHeader.Visible = true;
            }
        }

        preferredSizeInvalid = true;
        Refresh();
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
        if (preferredSizeInvalid)
        {
            // The image is used only for measuring and is disposed afterwards.
            using (Image image = showsImage ? Resources.GetLabelImage(scaleFactor.Width) : null)
            {
                preferredSize = textPainter.MeasureTextSize(Text, image, FontSizeScaleFactor);
            }

            if (action != null)
            {
                // The header is the button image width plus 8, so with a 16-pixel image it is 24
                // wide and the preferred width grows by 18.
                preferredSize.Width += actionHeader.Width - 6;
            }

            preferredSizeInvalid = false;
        }

        return preferredSize;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && toolTip != null)
        {
            toolTip.Dispose();
            toolTip = null;
        }

        base.Dispose(disposing);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        scaleFactor = new SizeF(scaleFactor.Width * factor.Width, scaleFactor.Height * factor.Height);
        preferredSizeInvalid = true;
        // The header's size and position are recomputed from the current client size with the new
        // scale factor.
        UpdateActionButtonLayout();
        base.ScaleControl(factor, specified);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Rectangle bounds = ClientRectangle;
        Rectangle textBounds = bounds;
        if (action != null)
        {
            // Uses the same offset as GetPreferredSize, so the text area stops short of the
            // button.
            textBounds.Width -= actionHeader.Width - 6;
        }

        using (Image image = showsImage ? Resources.GetLabelImage(scaleFactor.Width) : null)
        {
            textPainter.DrawContent(this, bounds, textBounds, e, Text, showsImage, image, fontSizeScaleFactor);
        }

        base.OnPaint(e);
    }

    protected void OnButtonAction()
    {
        if (action != null)
        {
            action();
        }
    }

    private void CreateActionHeader()
    {
        if (actionHeader != null)
        {
            return;
        }

        actionHeader = new KryptonHeader();
        actionButton = new ButtonSpecAny();
        SuspendLayout();

        actionHeader.AutoSize = false;
        actionHeader.ButtonSpecs.Add(actionButton);
        actionHeader.Name = ResourceStringLoader.ResolveString(1602821711);
        // Sets size and position first, then anchors the header to top, bottom and right so it
        // stays at the right edge when the control resizes.
        UpdateActionButtonLayout();
        actionHeader.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        actionHeader.StateCommon.Back.Draw = InheritBool.False;
        actionHeader.StateCommon.Border.Draw = InheritBool.False;
        actionHeader.StateCommon.ButtonEdgeInset = 0;
        actionHeader.StateCommon.ButtonPadding = new Padding(0);
        actionHeader.StateCommon.Content.Draw = InheritBool.False;
        actionButton.Style = PaletteButtonStyle.LowProfile;
        actionButton.Click += new EventHandler(ActionButton_Click);

        Controls.Add(actionHeader);
        ResumeLayout(false);
    }

    private void TextPainter_RepaintRequested(object sender, EventArgs e)
    {
        Invalidate();
    }

    private void ActionButton_Click(object sender, EventArgs e)
    {
        OnButtonAction();
    }

    private void UpdateActionButtonLayout()
    {
        if (actionHeader == null || actionButton == null)
        {
            return;
        }

        // The old image is disposed only after the new one is assigned.
        Image oldImage = actionButton.Image;
        Image newImage = Resources.GetActionButtonImage(scaleFactor.Width);
        // Height is one less than the client height, with y at 1 and x one pixel in from the
        // right, which leaves a 1-pixel margin at the top and right.
        actionHeader.Size = new Size(newImage.Width + 8, ClientSize.Height - 1);
        actionHeader.Location = new Point(ClientSize.Width - actionHeader.Width - 1, 1);
        actionButton.Image = newImage;
        if (oldImage != null)
        {
            oldImage.Dispose();
        }
    }
}
