using System;
using ComponentFactory.Krypton.Toolkit;

namespace Lantevex.QuataTor.UI.Themes
{
    /// <summary>
    /// Makes the Krypton palette of a theme the global palette of the UI.
    /// </summary>
    public sealed class ThemeManager : IDisposable
    {
        private KryptonManager manager = new KryptonManager();

        public UiTheme Theme { get; private set; }

        public void SetTheme(UiTheme theme)
        {
            manager.GlobalPalette = CreatePalette(theme);
            Theme = theme;
        }

        public void Dispose()
        {
            if (manager != null)
            {
                manager.Dispose();
                manager = null;
            }
        }

        // The reverse of ThemeWatcher's detection; the Office 2021 themes use the Office 2016 palettes of the same colours.
        private static IPalette CreatePalette(UiTheme theme)
        {
            switch (theme)
            {
                case UiTheme.Office2007Blue: return new PaletteOffice2007Blue();
                case UiTheme.Office2007Silver: return new PaletteOffice2007Silver();
                case UiTheme.Office2007Black: return new PaletteOffice2007Black();
                case UiTheme.Office2010Blue: return new PaletteOffice2010Blue();
                case UiTheme.Office2010Silver: return new PaletteOffice2010Silver();
                case UiTheme.Office2010Black: return new PaletteOffice2010Black();
                case UiTheme.Office2013:
                case UiTheme.Office2013White: return new LightKryptonPalette();
                case UiTheme.Office2013Gray:
                case UiTheme.Office2013LightGray: return new HeaderColorOverride();
                case UiTheme.Office2013DarkGray: return new DarkGrayPalette();
                case UiTheme.Office2016Colorful:
                case UiTheme.Office2021DarkVisualRefresh: return new CustomButtonPalette();
                case UiTheme.Office2016DarkGray:
                case UiTheme.Office2021BlackVisualRefresh: return new ThemePalette();
                case UiTheme.Office2016Black:
                case UiTheme.Office2021ColorfulVisualRefresh: return new DarkKryptonPalette();
                case UiTheme.Office2016White:
                case UiTheme.Office2021WhiteVisualRefresh: return new WhitePaletteColors();
                default: return null;
            }
        }
    }
}
