// Stand-in for a PowerPoint document window: its view of one slide drawn on a Windows Forms control given by the host,
// its selection (click selects a shape, Shift+click adds or removes one) and the mapping of slide points to screen pixels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal sealed class WindowImpl : DocumentWindow, View, Pane, Panes, Selection
    {
        private const int Margin = 16;

        internal readonly ApplicationClass App;
        internal readonly PresentationImpl Pres;
        internal readonly Control Surface;
        internal SlideImpl CurrentSlide;
        private readonly List<ShapeImpl> _selected = new List<ShapeImpl>();
        private readonly int _hwnd;
        private bool _textSelected;
        private int _zoom = 60;

        public WindowImpl(ApplicationClass app, PresentationImpl pres, Control surface)
        {
            App = app;
            Pres = pres;
            Surface = surface;
            CurrentSlide = pres.SlideList.FirstOrDefault();
            _hwnd = unchecked((int)(surface.TopLevelControl ?? surface).Handle.ToInt64());
            surface.Paint += Surface_Paint;
            surface.MouseDown += Surface_MouseDown;
        }

        public int HWND => _hwnd;
        public Pane ActivePane => this;
        public Panes Panes => this;
        public View View => this;
        public Selection Selection => this;
        public Presentation Presentation => Pres;
        public _Application Application => App;
        public void Activate() => App.SetActiveWindow(this);
        public int PointsToScreenPixelsX(float Points) => Surface.PointToScreen(new Point(Margin + (int)Math.Round(Points * Scale), 0)).X;
        public int PointsToScreenPixelsY(float Points) => Surface.PointToScreen(new Point(0, Margin + (int)Math.Round(Points * Scale))).Y;

        // View
        public int Zoom { get => _zoom; set { _zoom = value; Surface.Invalidate(); } }
        public object Slide => CurrentSlide ?? throw ApplicationClass.Error("View.Slide : Invalid request. There is no slide in the view.");

        public void Paste()
        {
            ShapeRange pasted = ((SlideImpl)Slide).Paste();
            Select(((ShapeRangeImpl)pasted).Items, true, false);
        }

        // Pane, Panes
        public PpViewType ViewType => PpViewType.ppViewNormal;
        public int Count => 1;
        public Pane this[int Index] => Index == 1 ? this : throw ApplicationClass.Error("Panes.Item : Integer out of range.");

        // Selection
        public PpSelectionType Type => _selected.Count == 0 ? PpSelectionType.ppSelectionNone : _textSelected ? PpSelectionType.ppSelectionText : PpSelectionType.ppSelectionShapes;
        public ShapeRange ShapeRange => _selected.Count > 0 ? new ShapeRangeImpl(_selected.Select(s => s.TopLevel).Distinct().ToList()) : throw NothingSelected();
        public bool HasChildShapeRange => _selected.Any(s => s.Parent != null);
        public ShapeRange ChildShapeRange => HasChildShapeRange ? new ShapeRangeImpl(_selected.Where(s => s.Parent != null).ToList()) : throw NothingSelected();
        public void Unselect() => Select(new ShapeImpl[0], true, false);

        public void Delete()
        {
            foreach (ShapeImpl shape in ((ShapeRangeImpl)ShapeRange).Items)
            {
                shape.Delete();
            }
        }

        internal void Select(IEnumerable<ShapeImpl> shapes, bool replace, bool text)
        {
            if (replace)
            {
                _selected.Clear();
            }
            _selected.AddRange(shapes.Where(s => !_selected.Contains(s)).ToList());
            _textSelected = text && _selected.Count > 0;
            Surface.Invalidate();
            App.OnSelectionChanged(this);
        }

        internal void Deselect(ShapeImpl shape)
        {
            if (_selected.RemoveAll(s => s == shape || s.TopLevel == shape) > 0)
            {
                Select(new ShapeImpl[0], false, _textSelected);
            }
        }

        internal void Detach()
        {
            Surface.Paint -= Surface_Paint;
            Surface.MouseDown -= Surface_MouseDown;
        }

        private float Scale => _zoom / 100f * 96f / 72f;

        private static Exception NothingSelected() => ApplicationClass.Error("Selection.ShapeRange : Invalid request. Nothing appropriate is currently selected.");

        private void Surface_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TranslateTransform(Margin, Margin);
            graphics.ScaleTransform(Scale, Scale);
            graphics.FillRectangle(Brushes.White, 0, 0, Pres.SlideWidth, Pres.SlideHeight);
            graphics.DrawRectangle(Pens.DarkGray, 0, 0, Pres.SlideWidth, Pres.SlideHeight);
            if (CurrentSlide == null)
            {
                return;
            }
            CurrentSlide.Items.ForEach(s => ShapeXml.Draw(graphics, s));
            using (Pen pen = new Pen(Color.DimGray, 1f) { DashStyle = DashStyle.Dash })
            {
                foreach (ShapeImpl shape in _selected)
                {
                    RectangleF r = shape.Bounds;
                    r.Inflate(3, 3);
                    graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        private void Surface_MouseDown(object sender, MouseEventArgs e)
        {
            Activate();
            if (CurrentSlide == null)
            {
                return;
            }
            PointF point = new PointF((e.X - Margin) / Scale, (e.Y - Margin) / Scale);
            ShapeImpl hit = CurrentSlide.Items.LastOrDefault(s => s.Bounds.Contains(point));
            bool add = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            if (hit == null)
            {
                if (!add)
                {
                    Unselect();
                }
            }
            else if (add && _selected.Contains(hit))
            {
                _selected.Remove(hit);
                Select(new ShapeImpl[0], false, false);
            }
            else if (add || !_selected.Contains(hit) || e.Button == MouseButtons.Left)
            {
                Select(new[] { hit }, !add, false);
            }
        }
    }
}
