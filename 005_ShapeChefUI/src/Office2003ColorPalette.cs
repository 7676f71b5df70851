/*
 * An Office 2003 style Krypton palette that supplies a light menu color table and gives link text
 * distinct colors in the visited, not-visited and pressed override states, deferring every other
 * case to the base palette.
 */
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Navigator;
using System.Drawing;
using System.Runtime.InteropServices;

#nullable disable
[ComVisible(false)]
internal class Office2003ColorPalette : PaletteProfessionalOffice2003
{
  protected KryptonColorTable customColorTable;

  public Office2003ColorPalette()
  {
  }

  public override KryptonColorTable ColorTable
  {
    get
    {
      // Built on first access and then reused, so later reads return the same table.
      if (customColorTable == null)
        customColorTable = new LightMenuColorTable(this);
      return this.customColorTable;
    }
  }

  public override Color GetContentShortTextColor1(
    PaletteContentStyle style,
    PaletteState state)
  {
    if (CommonHelper.IsOverrideState(state))
    {
      switch (state)
      {
        case PaletteState.LinkVisitedOverride:
          return Color.FromArgb(43, 96, 150);
        case PaletteState.LinkNotVisitedOverride:
          return Color.FromArgb(137, 89, 171);
        case PaletteState.LinkPressedOverride:
          return Color.FromArgb(216, 99, 68);
      }
    }
    return base.GetContentShortTextColor1(style, state);
  }
}
