/*
 * Paints an L-shaped divider along the left and bottom edges of a rectangle, sized by a scale
 * factor and colored from the current palette. The constructor stores four required providers,
 * which the getters and the explicit IDividerPainter members hand back. PaintDivider takes every
 * size from ComputeBorderWidth and ComputeBorderHeight, so the painted shape matches the sizes the
 * interface reports.
 */
using System;
using System.Drawing;
using ComponentFactory.Krypton.Toolkit;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;

internal sealed class DividerRenderer : PaletteHostBase, IBorderRenderer, IDividerPainter, IDisposable
{
    // Methods
    public DividerRenderer(IButtonPainter fileTab, IFontCache tabRenderer, IColorProvider tabBorderRenderer, IItemDrawer tabHighlightRenderer)
    {
        // A null argument throws before anything is stored, so the private setters only ever
        // receive non-null providers.
        if (fileTab == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602828707));
        }
        if (tabRenderer == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602828679));
        }
        if (tabBorderRenderer == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602830652));
        }
        if (tabHighlightRenderer == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602821745));
        }
        SetLayoutProvider(fileTab);
        SetMetricsProvider(tabRenderer);
        SetColorProvider(tabBorderRenderer);
        SetThemeProvider(tabHighlightRenderer);
    }
    /// <summary>
    /// Four units scaled by the width factor, rounded by Convert.ToInt32 (halves go to even); a
    /// factor of 1.5 gives 6.
    /// </summary>
    public int ComputeBorderWidth(SizeF m)
    {
        return Convert.ToInt32((float)(4f * m.Width));
    }
    /// <summary>
    /// Office 2007 and 2010 palettes get four units and others three; at a factor of 1.5 that is 6
    /// versus 4, since 4.5 rounds to even.
    /// </summary>
    public int ComputeBorderHeight(SizeF m)
    {
        if ((object)Palette is PaletteOffice2007Base || (object)Palette is PaletteOffice2010Base)
        {
            return Convert.ToInt32((float)(4f * m.Height));
        }
        return Convert.ToInt32((float)(3f * m.Height));
    }
    /// <summary>
    /// Does nothing without a palette; otherwise fills a left band and a bottom band, then draws
    /// one-pixel lines beside them and along the bottom edge.
    /// </summary>
    public void PaintDivider(Rectangle e, SizeF m, PaintEventArgs u)
    {
        if ((object)Palette == null)
        {
            return;
        }
        Color local1;
        // Styles are set on the redirects before colors are read, so the fill and line colors
        // follow the palette family; Office palettes read the second back color, others the first.
        if ((object)Palette is PaletteOffice2007Base)
        {
            BackRedirect.Style = PaletteBackStyle.GridHeaderColumnList;
            BorderRedirect.Style = PaletteBorderStyle.ContextMenuItemHighlight;
            local1 = ((PaletteBackInherit)BackRedirect).GetBackColor2(PaletteState.Normal);
        }
        else
        {
            if ((object)Palette is PaletteOffice2010Base)
            {
                BackRedirect.Style = PaletteBackStyle.ButtonStandalone;
                BorderRedirect.Style = PaletteBorderStyle.ContextMenuItemHighlight;
                local1 = ((PaletteBackInherit)BackRedirect).GetBackColor2(PaletteState.Normal);
            }
            else
            {
                BackRedirect.Style = PaletteBackStyle.GridBackgroundList;
                BorderRedirect.Style = PaletteBorderStyle.ControlCustom1;
                local1 = ((PaletteBackInherit)BackRedirect).GetBackColor1(PaletteState.Normal);
            }
        }
        SolidBrush local2 = new SolidBrush(local1);
        try
        {
            // Example: bounds (0,0,100,20) at scale 1 with a non-Office palette gives width 4 and
            // height 3; the left band fills x 0..2, y 0..16, and the bottom band fills y 17..18
            // across all 100 pixels.
            u.Graphics.FillRectangle(local2, new Rectangle(e.Left, e.Top, this.ComputeBorderWidth(m) - 1, e.Height - this.ComputeBorderHeight(m)));
            u.Graphics.FillRectangle(local2, new Rectangle(e.Left, e.Bottom - this.ComputeBorderHeight(m), e.Width, this.ComputeBorderHeight(m) - 1));
        }
        finally
        {
            ((IDisposable)local2).Dispose();
        }
        Pen local3 = new Pen(((PaletteBorderInherit)BorderRedirect).GetBorderColor1(PaletteState.Normal), 1f);
        try
        {
            // Continuing the example: a vertical line at x 3 for y 0..15, a horizontal line at y
            // 16 for x 3..99, and the bottom line at y 19; each band stops one pixel short so the
            // lines sit beside it.
            u.Graphics.DrawLine(local3, (e.Left + this.ComputeBorderWidth(m)) - 1, e.Top, (e.Left + this.ComputeBorderWidth(m)) - 1, (e.Bottom - this.ComputeBorderHeight(m)) - 2);
            u.Graphics.DrawLine(local3, (e.Left + this.ComputeBorderWidth(m)) - 1, (e.Bottom - this.ComputeBorderHeight(m)) - 1, e.Right - 1, (e.Bottom - this.ComputeBorderHeight(m)) - 1);
            u.Graphics.DrawLine(local3, e.Left, e.Bottom - 1, e.Right - 1, e.Bottom - 1);
        }
        finally
        {
            ((IDisposable)local3).Dispose();
        }
    }

    // Fields
    private IButtonPainter layoutProvider = null;
    private IFontCache metricsProvider = null;
    private IColorProvider colorProvider = null;
    private IItemDrawer themeProvider = null;

    public IButtonPainter GetFont()
    {
        return layoutProvider;
    }
    public IFontCache GetMessageFont()
    {
        return metricsProvider;
    }
    public IColorProvider GetShapeButtonMetrics()
    {
        return colorProvider;
    }
    public IItemDrawer GetButtonPainter()
    {
        return themeProvider;
    }

    private void SetLayoutProvider(IButtonPainter m)
    {
        this.layoutProvider = m;
    }
    private void SetMetricsProvider(IFontCache m)
    {
        this.metricsProvider = m;
    }
    private void SetColorProvider(IColorProvider m)
    {
        this.colorProvider = m;
    }
    private void SetThemeProvider(IItemDrawer m)
    {
        this.themeProvider = m;
    }

    /// <summary>
    /// These explicit members forward to the public methods, so interface callers get the same
    /// sizes and painting as direct callers.
    /// </summary>
    int IDividerPainter.GetImageIndent(SizeF scale) { return ComputeBorderWidth(scale); }
    int IDividerPainter.GetDividerHeight(SizeF scale) { return ComputeBorderHeight(scale); }
    void IDividerPainter.PaintButtonSpace(Rectangle bounds, SizeF scale, PaintEventArgs e) { PaintDivider(bounds, scale, e); }
    IFontCache IDividerPainter.GetHintFormat() { return GetMessageFont(); }
    IColorProvider IDividerPainter.GetTextCalcGraphicsAlgorithm() { return GetShapeButtonMetrics(); }
}
