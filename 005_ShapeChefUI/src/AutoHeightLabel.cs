/*
 * Krypton wrap label that keeps its width and sets its height to fit its word-wrapped text,
 * recomputing it whenever the size, text or font scale factor changes. AutoSize is forced off and
 * hidden from the designer and property grid, so this height adjustment is what sizes the label
 * vertically.
 */
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Wrap label that adjusts its height to the word-wrapped text
/// </summary>
internal sealed class AutoHeightLabel : ComponentFactory.Krypton.Toolkit.KryptonWrapLabel
{
    public AutoHeightLabel()
    {
        AutoSize = false;
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
        base.OnSizeChanged(e);

        AdjustWordWrappedLabelHeight();
    }

    protected override void OnTextChanged(System.EventArgs e)
    {
        base.OnTextChanged(e);

        AdjustWordWrappedLabelHeight();
    }

    protected override void OnFontSizeScaleFactorChanged()
    {
        base.OnFontSizeScaleFactorChanged();

        AdjustWordWrappedLabelHeight();
    }

    protected void AdjustWordWrappedLabelHeight() 
   { 
      // A zero height in the proposed size asks for the height the text needs at the current
      // width; the SizeChanged this raises runs the method again, which sets the same height and
      // so settles.
      System.Drawing.Size proposedSize = this.GetPreferredSize(new System.Drawing.Size(this.Width, 0)); 
      this.Height = proposedSize.Height; //true height   
    } 

   [DefaultValue(false)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
   [Browsable(false)]
   public override bool AutoSize
    {
        get { return base.AutoSize; }
        set { base.AutoSize = value; }
    }
}
