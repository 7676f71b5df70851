/*
 * Creates a fixed set of painters and renderers and passes some of them into others. It exposes
 * the text painter and the overlay through IPaintSource and releases everything it created when
 * disposed.
 */
using System;

internal sealed class PresenterHost : PaletteHostBase, IPaintSource, IDisposable
{
    private DiagramApplication borderPainter;
    private IItemDrawer backgroundPainter;
    private IButtonPainter buttonPainter;
    private IFontCache menuTextRenderer;
    private IItemRenderer itemRenderer;
    private ControlFactory styleContext;

    public PresenterHost()
    {
        borderPainter = new BorderPainter();
        backgroundPainter = new HatchBackgroundPainter();
        // The instances are shared: the button painter gets the background painter, and the style
        // context gets the button painter, the menu text renderer and the item renderer.
        buttonPainter = new ButtonImagePainter(backgroundPainter);
        menuTextRenderer = new MenuTextRenderer();
        itemRenderer = new DownloadItemRenderer();
        styleContext = new StyleContext(buttonPainter, menuTextRenderer, itemRenderer);
        TextPainter = new TextFontPainter();
        // The overlay is built from the border painter and the style context, which are disposed
        // separately below.
        Overlay = new ContextBinding(borderPainter, styleContext);
    }

    public ITextPainter TextPainter { get; private set; }

    public IDataBound Overlay { get; private set; }

    ITextPainter IPaintSource.GetStatusBarPalette()
    {
        return TextPainter;
    }

    IDataBound IPaintSource.Overlay()
    {
        return Overlay;
    }

    public override void Dispose()
    {
        // The base is disposed first, then each member. Each is set to null after disposal, so a
        // second Dispose call skips it.
        base.Dispose();

        if (borderPainter != null)
        {
            borderPainter.Dispose();
            borderPainter = null;
        }

        if (backgroundPainter != null)
        {
            backgroundPainter.Dispose();
            backgroundPainter = null;
        }

        if (buttonPainter != null)
        {
            buttonPainter.Dispose();
            buttonPainter = null;
        }

        if (menuTextRenderer != null)
        {
            menuTextRenderer.Dispose();
            menuTextRenderer = null;
        }

        if (itemRenderer != null)
        {
            itemRenderer.Dispose();
            itemRenderer = null;
        }

        if (styleContext != null)
        {
            styleContext.Dispose();
            styleContext = null;
        }

        if (TextPainter != null)
        {
            TextPainter.Dispose();
            TextPainter = null;
        }

        if (Overlay != null)
        {
            Overlay.Dispose();
            Overlay = null;
        }
    }
}
