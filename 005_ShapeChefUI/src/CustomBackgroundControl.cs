/*
 * Lets a pluggable renderer paint this table layout's background and falls back to the standard
 * painting whenever it cannot.
 */
using System.Drawing;
using System.Windows.Forms;

#nullable disable
internal sealed class CustomBackgroundControl : ScalingTableLayout
{
  private BackgroundRenderer backgroundRenderer;
  private bool _backgroundEnabled = true;

  public CustomBackgroundControl()
  {
  }

  public BackgroundRenderer GetBackgroundRenderer() => this.backgroundRenderer;

  public void SetBackgroundRenderer(BackgroundRenderer value) => this.backgroundRenderer = value;

  public bool IsBackgroundEnabled() => this._backgroundEnabled;

  public void SetBackgroundEnabled(bool value) => this._backgroundEnabled = value;

  protected override void OnPaintBackground(PaintEventArgs e)
  {
    // A null renderer, a disabled flag or Render returning false all fall through to base
    // painting, so the default background is drawn instead.
    if (this.GetBackgroundRenderer() != null && this.IsBackgroundEnabled() && this.GetBackgroundRenderer().Render(e.Graphics, e.ClipRectangle))
      return;
    base.OnPaintBackground(e);
  }
}
