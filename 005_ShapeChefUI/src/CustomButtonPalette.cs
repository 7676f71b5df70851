#region

using System.Drawing;

using ComponentFactory.Krypton.Toolkit;

#endregion

/// <summary>
/// Palette override that gives custom buttons a red appearance and uses
/// light grey as base colors.
/// </summary>
internal sealed class CustomButtonPalette : HeaderColorOverride
{
  /// <summary>
  /// Constructor
  /// </summary>
  public CustomButtonPalette()
  {
    // Normal, default and border all share one red, so the button edge blends into its fill.
    ButtonStyles.ButtonCustom1.OverrideDefault.Back.Color1 =
      Color.FromArgb(220, 89, 57);
    ButtonStyles.ButtonCustom1.StateCommon.Back.Color1 =
      Color.FromArgb(220, 89, 57);
    ButtonStyles.ButtonCustom1.StateCommon.Border.Color1 =
      Color.FromArgb(220, 89, 57);
    // Hover uses a darker shade of that red.
    ButtonStyles.ButtonCustom1.StateTracking.Back.Color1 =
      Color.FromArgb(183, 71, 42);
  }

  public override Color GetBaseBackColor()
  {
    return Color.FromArgb(230, 230, 230);
  }

  /// <summary>
  /// Same grey as the base color, so alternate backgrounds show no contrast.
  /// </summary>
  public override Color GetAltBackColor()
  {
    return Color.FromArgb(230, 230, 230);
  }
}
