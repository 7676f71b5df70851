// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public sealed class RenderContext : IDisposable
    {
        public RenderContext(Control control, Graphics graphics, Rectangle clipRect, IRenderer renderer)
        {
            Control = control; Graphics = graphics; ClipRect = clipRect; Renderer = renderer;
        }
        public Control Control { get; }
        public Graphics Graphics { get; }
        public Rectangle ClipRect { get; }
        public IRenderer Renderer { get; }
        public void Dispose() { }
    }

    public interface IRenderStandardBack
    {
        IDisposable DrawBack(RenderContext context, Rectangle rect, GraphicsPath path, IPaletteBack palette,
                             VisualOrientation orientation, PaletteState state, IDisposable memento);
    }

    public interface IRenderStandardBorder
    {
        GraphicsPath GetBackPath(RenderContext context, Rectangle rect, IPaletteBorder palette, VisualOrientation orientation, PaletteState state);
        void DrawBorder(RenderContext context, Rectangle rect, IPaletteBorder palette, VisualOrientation orientation, PaletteState state);
    }

    public interface IRenderer
    {
        IRenderStandardBack RenderStandardBack { get; }
        IRenderStandardBorder RenderStandardBorder { get; }
    }

    // Fills solid or with a two-colour gradient and draws the chosen sides of a (rounded) rectangle.
    public class RenderStandard : IRenderer, IRenderStandardBack, IRenderStandardBorder
    {
        public IRenderStandardBack RenderStandardBack => this;
        public IRenderStandardBorder RenderStandardBorder => this;

        public IDisposable DrawBack(RenderContext context, Rectangle rect, GraphicsPath path, IPaletteBack palette,
                                    VisualOrientation orientation, PaletteState state, IDisposable memento)
        {
            if (rect.Width <= 0 || rect.Height <= 0) return memento;
            Color color1 = palette.GetBackColor1(state), color2 = palette.GetBackColor2(state);
            float angle = orientation == VisualOrientation.Top ? 90f : orientation == VisualOrientation.Bottom ? 270f
                : orientation == VisualOrientation.Left ? 0f : 180f;
            using (Brush brush = palette.GetBackColorStyle(state) > PaletteColorStyle.Switch90 && color1 != color2
                       ? (Brush)new LinearGradientBrush(rect, color1, color2, angle) : new SolidBrush(color1))
            {
                if (path != null) context.Graphics.FillPath(brush, path);
                else context.Graphics.FillRectangle(brush, rect);
            }
            return memento;
        }

        public GraphicsPath GetBackPath(RenderContext context, Rectangle rect, IPaletteBorder palette, VisualOrientation orientation, PaletteState state)
        {
            var path = new GraphicsPath();
            int r = Math.Min(palette.GetBorderRounding(state), Math.Min(rect.Width, rect.Height) / 2);
            if (r <= 0) { path.AddRectangle(rect); return path; }
            int d = r * 2;
            path.AddArc(rect.Left, rect.Top, d, d, 180, 90);
            path.AddArc(rect.Right - d, rect.Top, d, d, 270, 90);
            path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
            path.AddArc(rect.Left, rect.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }

        public void DrawBorder(RenderContext context, Rectangle rect, IPaletteBorder palette, VisualOrientation orientation, PaletteState state)
        {
            int width = Math.Max(1, palette.GetBorderWidth(state));
            PaletteDrawBorders sides = palette.GetBorderDrawBorders(state);
            var inner = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            using (var pen = new Pen(palette.GetBorderColor1(state), width))
            {
                if ((sides & PaletteDrawBorders.All) == PaletteDrawBorders.All || sides == PaletteDrawBorders.Inherit)
                {
                    using (GraphicsPath path = GetBackPath(context, inner, palette, orientation, state))
                        context.Graphics.DrawPath(pen, path);
                    return;
                }
                Graphics g = context.Graphics;
                if ((sides & PaletteDrawBorders.Top) != 0) g.DrawLine(pen, inner.Left, inner.Top, inner.Right, inner.Top);
                if ((sides & PaletteDrawBorders.Bottom) != 0) g.DrawLine(pen, inner.Left, inner.Bottom, inner.Right, inner.Bottom);
                if ((sides & PaletteDrawBorders.Left) != 0) g.DrawLine(pen, inner.Left, inner.Top, inner.Left, inner.Bottom);
                if ((sides & PaletteDrawBorders.Right) != 0) g.DrawLine(pen, inner.Right, inner.Top, inner.Right, inner.Bottom);
            }
        }
    }

    // Sets a text rendering hint on a Graphics until disposed.
    public sealed class GraphicsTextHint : IDisposable
    {
        private readonly Graphics graphics;
        private readonly TextRenderingHint old;
        public GraphicsTextHint(Graphics graphics, TextRenderingHint hint)
        {
            this.graphics = graphics;
            old = graphics.TextRenderingHint;
            graphics.TextRenderingHint = hint;
        }
        public void Dispose() => graphics.TextRenderingHint = old;
    }

    public static class CommonHelper
    {
        internal static readonly Padding InheritPadding = new Padding(-1);
        private static readonly ConditionalWeakTable<Font, Dictionary<float, Font>> scaledFonts = new ConditionalWeakTable<Font, Dictionary<float, Font>>();

        public static ColorMatrix MatrixDisabled { get; } = new ColorMatrix(new[]
        {
            new[] { 0.3f, 0.3f, 0.3f, 0f, 0f }, new[] { 0.59f, 0.59f, 0.59f, 0f, 0f }, new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
            new[] { 0f, 0f, 0f, 0.5f, 0f }, new[] { 0f, 0f, 0f, 0f, 1f }
        });

        public static bool IsOverrideState(PaletteState state) => (state & PaletteState.Override) == PaletteState.Override;

        internal static bool IsLinkState(PaletteState state) =>
            state == PaletteState.LinkVisitedOverride || state == PaletteState.LinkNotVisitedOverride || state == PaletteState.LinkPressedOverride;

        internal static bool IsChecked(PaletteState state) => ((int)state & 0x100) != 0 && !IsOverrideState(state);

        public static TextRenderingHint PaletteTextHintToRenderingHint(PaletteTextHint hint)
        {
            switch (hint)
            {
                case PaletteTextHint.AntiAlias: return TextRenderingHint.AntiAlias;
                case PaletteTextHint.AntiAliasGridFit: return TextRenderingHint.AntiAliasGridFit;
                case PaletteTextHint.ClearTypeGridFit: return TextRenderingHint.ClearTypeGridFit;
                case PaletteTextHint.SingleBitPerPixel: return TextRenderingHint.SingleBitPerPixel;
                case PaletteTextHint.SingleBitPerPixelGridFit: return TextRenderingHint.SingleBitPerPixelGridFit;
                default: return TextRenderingHint.SystemDefault;
            }
        }

        // The font enlarged by the scale factor; copies are kept for as long as the original font lives.
        internal static Font ScaleFont(Font font, float scaleFactor)
        {
            if (font == null || scaleFactor <= 0 || scaleFactor == 1f) return font;
            Dictionary<float, Font> copies = scaledFonts.GetOrCreateValue(font);
            lock (copies)
            {
                if (!copies.TryGetValue(scaleFactor, out Font copy))
                    copies[scaleFactor] = copy = new Font(font.FontFamily, font.Size * scaleFactor, font.Style, font.Unit);
                return copy;
            }
        }
    }

    // What a control shows: its own overrides (most specific first) before the global palette's answers for its styles.
    internal sealed class PaletteView : IPaletteBack, IPaletteBorder
    {
        private readonly Func<PaletteState, IEnumerable<PaletteTriple>> overrides;
        private readonly Func<PaletteState, IEnumerable<PaletteContent>> contents;

        public PaletteView(Func<PaletteState, IEnumerable<PaletteTriple>> overrides, PaletteBackStyle back, PaletteBorderStyle border,
                           PaletteContentStyle content, Func<PaletteState, IEnumerable<PaletteContent>> contents = null)
        {
            this.overrides = overrides; BackStyle = back; BorderStyle = border; ContentStyle = content;
            this.contents = contents ?? (s => overrides(s).Select(t => t.Content));
        }

        public PaletteBackStyle BackStyle { get; set; }
        public PaletteBorderStyle BorderStyle { get; set; }
        public PaletteContentStyle ContentStyle { get; set; }
        private static IPalette P => KryptonManager.CurrentGlobalPalette;

        private static T Pick<S, T>(IEnumerable<S> chain, Func<S, T> get, Func<T, bool> isSet, Func<T> fallback)
        {
            foreach (S item in chain)
            {
                T value = get(item);
                if (isSet(value)) return value;
            }
            return fallback();
        }

        private T Pick<T>(PaletteState s, Func<PaletteTriple, T> get, Func<T, bool> isSet, Func<T> fallback) => Pick(overrides(s), get, isSet, fallback);
        private T PickContent<T>(PaletteState s, Func<PaletteContent, T> get, Func<T, bool> isSet, Func<T> fallback) => Pick(contents(s), get, isSet, fallback);

        public InheritBool GetBackDraw(PaletteState s) => Pick(s, t => t.Back.Draw, v => v != InheritBool.Inherit, () => P.GetBackDraw(BackStyle, s));
        public PaletteColorStyle GetBackColorStyle(PaletteState s) => Pick(s, t => t.Back.ColorStyle, v => v != PaletteColorStyle.Inherit, () => P.GetBackColorStyle(BackStyle, s));
        public Color GetBackColor1(PaletteState s) => Pick(s, t => t.Back.Color1, c => !c.IsEmpty, () => P.GetBackColor1(BackStyle, s));
        public Color GetBackColor2(PaletteState s) => Pick(s, t => t.Back.Color2, c => !c.IsEmpty, () => P.GetBackColor2(BackStyle, s));
        public InheritBool GetBorderDraw(PaletteState s) => Pick(s, t => t.Border.Draw, v => v != InheritBool.Inherit, () => P.GetBorderDraw(BorderStyle, s));
        public PaletteDrawBorders GetBorderDrawBorders(PaletteState s) => Pick(s, t => t.Border.DrawBorders, v => v != PaletteDrawBorders.Inherit, () => P.GetBorderDrawBorders(BorderStyle, s));
        public Color GetBorderColor1(PaletteState s) => Pick(s, t => t.Border.Color1, c => !c.IsEmpty, () => P.GetBorderColor1(BorderStyle, s));
        public int GetBorderWidth(PaletteState s) => Pick(s, t => t.Border.Width, v => v >= 0, () => P.GetBorderWidth(BorderStyle, s));
        public int GetBorderRounding(PaletteState s) => Pick(s, t => t.Border.Rounding, v => v >= 0, () => P.GetBorderRounding(BorderStyle, s));
        public Color TextColor(PaletteState s) => PickContent(s, c => c.ShortText.Color1, c => !c.IsEmpty, () => P.GetContentShortTextColor1(ContentStyle, s));
        public Font TextFont(PaletteState s, float scale) =>
            CommonHelper.ScaleFont(PickContent(s, c => c.ShortText.Font, f => f != null, () => null), scale) ?? P.GetContentShortTextFont(ContentStyle, s, scale);
        public Color InputColor(PaletteState s) => PickContent(s, c => c.Color1, c => !c.IsEmpty, () => TextColor(s));
        public Font InputFont(PaletteState s, float scale) =>
            CommonHelper.ScaleFont(PickContent(s, c => c.Font, f => f != null, () => null), scale) ?? TextFont(s, scale);
        // Each side of a padding is inherited on its own while it is negative.
        public Padding ContentPadding(PaletteState s, Padding fallback)
        {
            int Side(Func<Padding, int> side) => PickContent(s, c => side(c.Padding), v => v >= 0, () => side(fallback));
            return new Padding(Side(p => p.Left), Side(p => p.Top), Side(p => p.Right), Side(p => p.Bottom));
        }
        public InheritBool ContentDraw(PaletteState s) => PickContent(s, c => c.Draw, v => v != InheritBool.Inherit, () => InheritBool.True);
        public InheritBool DrawFocus(PaletteState s) => PickContent(s, c => c.DrawFocus, v => v != InheritBool.Inherit, () => InheritBool.True);

        // Paints back and border of a rectangle through the global palette's renderer.
        public void Paint(Control control, Graphics g, Rectangle rect, PaletteState state)
        {
            IRenderer renderer = P.GetRenderer();
            using (var context = new RenderContext(control, g, rect, renderer))
            {
                if (GetBackDraw(state) == InheritBool.True)
                    using (GraphicsPath path = renderer.RenderStandardBorder.GetBackPath(context, rect, this, VisualOrientation.Top, state))
                        renderer.RenderStandardBack.DrawBack(context, rect, path, this, VisualOrientation.Top, state, null);
                if (GetBorderDraw(state) == InheritBool.True)
                    renderer.RenderStandardBorder.DrawBorder(context, rect, this, VisualOrientation.Top, state);
            }
        }
    }
}
