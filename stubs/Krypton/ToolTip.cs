// Stand-in for the Krypton toolkit: only the members ShapeChef calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public interface IContentValues
    {
        Image GetImage(PaletteState state);
        Color GetImageTransparentColor(PaletteState state);
        string GetShortText();
        string GetLongText();
    }

    public class ViewManager
    {
        private readonly Func<Size> measure;
        internal ViewManager(Func<Size> measure) { this.measure = measure; }
        public Size GetPreferredSize(IRenderer renderer, Size proposedSize) => measure();
    }

    // A borderless top-most window showing a title (short text), a body (long text) and an optional image.
    public class VisualPopupToolTip : Form
    {
        private const int Inset = 6, Gap = 4;
        private readonly PaletteRedirect palette;
        private readonly IContentValues contentValues;
        private readonly PaletteBackStyle backStyle;
        private readonly PaletteBorderStyle borderStyle;
        private readonly PaletteContentStyle contentStyle;

        public VisualPopupToolTip(PaletteRedirect redirector, IContentValues contentValues, IRenderer renderer,
                                  PaletteBackStyle backStyle, PaletteBorderStyle borderStyle, PaletteContentStyle contentStyle)
        {
            palette = redirector;
            this.contentValues = contentValues;
            this.backStyle = backStyle;
            this.borderStyle = borderStyle;
            this.contentStyle = contentStyle;
            Renderer = renderer;
            ViewManager = new ViewManager(Measure);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public IRenderer Renderer { get; }
        public ViewManager ViewManager { get; }
        public float FontSizeScaleFactor { get; set; } = 1f;

        protected override bool ShowWithoutActivation => true;

        private Font TitleFont => palette.GetContentShortTextFont(contentStyle, PaletteState.Normal, FontSizeScaleFactor);
        private Font BodyFont => palette.GetContentLongTextFont(contentStyle, PaletteState.Normal, FontSizeScaleFactor);

        private Size Measure()
        {
            Image image = contentValues.GetImage(PaletteState.Normal);
            Size title = TextRenderer.MeasureText(contentValues.GetShortText() ?? "", TitleFont);
            Size body = string.IsNullOrEmpty(contentValues.GetLongText()) ? Size.Empty : TextRenderer.MeasureText(contentValues.GetLongText(), BodyFont);
            int imageWidth = image != null ? image.Width + Gap : 0;
            return new Size(imageWidth + Math.Max(title.Width, body.Width) + 2 * Inset,
                            Math.Max(image?.Height ?? 0, title.Height + (body.Height > 0 ? Gap + body.Height : 0)) + 2 * Inset);
        }

        // Shows the tool tip below the target rectangle (screen coordinates), kept inside the screen's working area.
        public void Show(Rectangle target, Size size)
        {
            Rectangle area = Screen.FromPoint(target.Location).WorkingArea;
            int x = Math.Max(area.Left, Math.Min(target.Left, area.Right - size.Width));
            int y = target.Bottom + size.Height > area.Bottom ? target.Top - size.Height : target.Bottom;
            Bounds = new Rectangle(x, y, size.Width, size.Height);
            if (!Visible) Show();
            Invalidate();
        }

        // Whether a mouse press at the screen point keeps the tool tip open; by default a press closes it.
        public virtual bool DoesCurrentMouseDownContinueTracking(Message m, Point pt) => false;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!DoesCurrentMouseDownContinueTracking(Message.Create(Handle, 0x0201, IntPtr.Zero, IntPtr.Zero), PointToScreen(e.Location)))
                Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var rect = ClientRectangle;
            using (var back = new SolidBrush(palette.GetBackColor1(backStyle, PaletteState.Normal)))
                e.Graphics.FillRectangle(back, rect);
            if (palette.GetBorderDraw(borderStyle, PaletteState.Normal) != InheritBool.False)
                using (var pen = new Pen(palette.GetBorderColor1(borderStyle, PaletteState.Normal)))
                    e.Graphics.DrawRectangle(pen, 0, 0, rect.Width - 1, rect.Height - 1);
            int x = Inset, y = Inset;
            Image image = contentValues.GetImage(PaletteState.Normal);
            if (image != null)
            {
                e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                x += image.Width + Gap;
            }
            string title = contentValues.GetShortText() ?? "";
            TextRenderer.DrawText(e.Graphics, title, TitleFont, new Point(x, y), palette.GetContentShortTextColor1(contentStyle, PaletteState.Normal));
            if (!string.IsNullOrEmpty(contentValues.GetLongText()))
                TextRenderer.DrawText(e.Graphics, contentValues.GetLongText(), BodyFont, new Point(x, y + TextRenderer.MeasureText(title, TitleFont).Height + Gap),
                                      palette.GetContentLongTextColor1(contentStyle, PaletteState.Normal));
        }
    }
}
