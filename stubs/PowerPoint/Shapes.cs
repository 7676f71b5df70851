// Stand-in for PowerPoint shapes: a shape (also its TextFrame, TextRange, PlaceholderFormat, FillFormat and ColorFormat),
// shape ranges (also group items), and their XML form used for the clipboard and for files (format: see Interop.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal sealed class ShapeImpl : Shape, TextFrame, TextRange, PlaceholderFormat, FillFormat, ColorFormat
    {
        internal SlideImpl Slide;
        internal ShapeImpl Parent;
        internal readonly List<ShapeImpl> Children = new List<ShapeImpl>();
        internal MsoAutoShapeType AutoShape = MsoAutoShapeType.msoShapeRectangle;
        internal PpPlaceholderType? PlaceholderType;
        internal string Text = "";
        internal int Rows, Columns;
        internal byte[] Picture;
        internal float X, Y, W, H;
        private Image _pictureImage;
        private string _name;
        private float _rotation;
        private int _rgb = 0xFFFFFF;

        public ShapeImpl(SlideImpl slide, MsoShapeType type)
        {
            Slide = slide;
            Type = type;
        }

        internal Image PictureImage => _pictureImage ??= Image.FromStream(new MemoryStream(Picture));
        internal bool IsGroup => Type == MsoShapeType.msoGroup;
        internal bool HasText => Type == MsoShapeType.msoAutoShape || Type == MsoShapeType.msoTextBox || Type == MsoShapeType.msoCallout
            || Type == MsoShapeType.msoPlaceholder || Type == MsoShapeType.msoTextEffect;
        internal RectangleF Bounds => new RectangleF(Left, Top, Width, Height);

        public string Name { get => _name; set { _name = value; Changed(); } }
        public MsoShapeType Type { get; }

        public float Left
        {
            get => IsGroup ? Children.Min(c => c.Left) : X;
            set { float delta = value - Left; if (IsGroup) Children.ForEach(c => c.Left += delta); else X = value; Changed(); }
        }

        public float Top
        {
            get => IsGroup ? Children.Min(c => c.Top) : Y;
            set { float delta = value - Top; if (IsGroup) Children.ForEach(c => c.Top += delta); else Y = value; Changed(); }
        }

        public float Width
        {
            get => IsGroup ? Children.Max(c => c.Left + c.Width) - Left : W;
            set { if (!IsGroup) W = value; else if (Width > 0) ScaleChildren(value / Width, 1); Changed(); }
        }

        public float Height
        {
            get => IsGroup ? Children.Max(c => c.Top + c.Height) - Top : H;
            set { if (!IsGroup) H = value; else if (Height > 0) ScaleChildren(1, value / Height); Changed(); }
        }

        public float Rotation { get => _rotation; set { _rotation = value; Changed(); } }
        public MsoTriState HasTextFrame => HasText ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public TextFrame TextFrame => HasText ? this : throw ApplicationClass.Error("Shape.TextFrame : This shape has no text frame.");
        public GroupShapes GroupItems => IsGroup ? new ShapeRangeImpl(Children) : throw ApplicationClass.Error("Shape.GroupItems : This member can only be accessed for a group.");
        public PlaceholderFormat PlaceholderFormat => PlaceholderType != null ? this : throw ApplicationClass.Error("Shape.PlaceholderFormat : This shape is not a placeholder.");

        TextRange TextFrame.TextRange => this;
        string TextRange.Text { get => Text; set { Text = value ?? ""; Changed(); } }
        public MsoLanguageID LanguageID { get; set; } = MsoLanguageID.msoLanguageIDEnglishUS;
        PpPlaceholderType PlaceholderFormat.Type => PlaceholderType.Value;
        ColorFormat FillFormat.BackColor => this;
        int ColorFormat.RGB { get => _rgb; set => _rgb = value; }

        public void Copy() => ShapeXml.WriteClipboard(new[] { this });

        public void Select(MsoTriState Replace = MsoTriState.msoTrue) =>
            Slide.Pres.App.WindowOf(Slide).Select(new[] { this }, Replace == MsoTriState.msoTrue, false);

        void TextRange.Select() => Slide.Pres.App.WindowOf(Slide).Select(new[] { this }, true, true);

        public void Delete()
        {
            (Parent?.Children ?? Slide.Items).Remove(this);
            foreach (WindowImpl window in Slide.Pres.App.WindowList)
            {
                window.Deselect(this);
            }
            Changed();
        }

        public ShapeRange Ungroup()
        {
            if (!IsGroup)
            {
                throw ApplicationClass.Error("Shape.Ungroup : This member can only be accessed for a group.");
            }
            List<ShapeImpl> owner = Parent?.Children ?? Slide.Items;
            owner.InsertRange(owner.IndexOf(this), Children);
            Children.ForEach(c => c.Parent = Parent);
            List<ShapeImpl> children = Children.ToList();
            Delete();
            return new ShapeRangeImpl(children);
        }

        internal ShapeImpl TopLevel => Parent?.TopLevel ?? this;

        private void ScaleChildren(float factorX, float factorY)
        {
            float left = Left, top = Top;
            foreach (ShapeImpl child in Children)
            {
                child.Left = left + (child.Left - left) * factorX;
                child.Top = top + (child.Top - top) * factorY;
                child.Width *= factorX;
                child.Height *= factorY;
            }
        }

        private void Changed() => Slide?.Pres.App.Repaint();
    }

    internal sealed class ShapeRangeImpl : ShapeRange, GroupShapes
    {
        internal readonly List<ShapeImpl> Items;

        public ShapeRangeImpl(List<ShapeImpl> items) => Items = items;

        public int Count => Items.Count;
        public Shape this[int Index] => Index >= 1 && Index <= Items.Count ? Items[Index - 1] : throw ApplicationClass.Error("ShapeRange.Item : Integer out of range.");
        public string Name => Single.Name;
        public MsoShapeType Type => Items.Count == 1 ? Items[0].Type : MsoShapeType.msoShapeTypeMixed;
        public float Left => Items.Min(s => s.Left);
        public float Top => Items.Min(s => s.Top);
        public float Width => Items.Max(s => s.Left + s.Width) - Left;
        public float Height => Items.Max(s => s.Top + s.Height) - Top;
        public FillFormat Fill => Items[0];

        public void Copy() => ShapeXml.WriteClipboard(Items);

        public Shape Group() => Items.Count > 0 ? Items[0].Slide.Group(Items) : throw ApplicationClass.Error("ShapeRange.Group : The range is empty.");

        public void Select(MsoTriState Replace = MsoTriState.msoTrue)
        {
            if (Items.Count > 0)
            {
                Items[0].Slide.Pres.App.WindowOf(Items[0].Slide).Select(Items, Replace == MsoTriState.msoTrue, false);
            }
        }

        private ShapeImpl Single => Items.Count == 1 ? Items[0] : throw ApplicationClass.Error("ShapeRange.Name : This member can only be accessed for a single shape.");
    }

    /// <summary>The XML form of shapes and presentations, the clipboard, and the drawing of shapes.</summary>
    internal static class ShapeXml
    {
        public const string ClipboardFormat = "PowerPointStandIn.Shapes";
        public const string PictureFormat = "PNG";

        public static XElement Write(ShapeImpl shape) => new XElement("shape",
            new XAttribute("name", shape.Name ?? ""),
            new XAttribute("type", shape.Type),
            shape.Type == MsoShapeType.msoAutoShape ? new XAttribute("autoShape", (int)shape.AutoShape) : null,
            new XAttribute("left", shape.Left), new XAttribute("top", shape.Top),
            new XAttribute("width", shape.Width), new XAttribute("height", shape.Height),
            shape.Rotation != 0 ? new XAttribute("rotation", shape.Rotation) : null,
            shape.HasText ? new XAttribute("text", shape.Text) : null,
            shape.PlaceholderType != null ? new XAttribute("placeholder", (int)shape.PlaceholderType) : null,
            shape.Type == MsoShapeType.msoTable ? new object[] { new XAttribute("rows", shape.Rows), new XAttribute("columns", shape.Columns) } : null,
            shape.Picture != null ? new XAttribute("picture", Convert.ToBase64String(shape.Picture)) : null,
            shape.Children.Select(Write));

        public static ShapeImpl Read(XElement element, SlideImpl slide, ShapeImpl parent)
        {
            ShapeImpl shape = new ShapeImpl(slide, (MsoShapeType)Enum.Parse(typeof(MsoShapeType), (string)element.Attribute("type")))
            {
                Name = (string)element.Attribute("name"),
                Parent = parent,
                AutoShape = (MsoAutoShapeType)((int?)element.Attribute("autoShape") ?? 1),
                Rotation = (float?)element.Attribute("rotation") ?? 0,
                Text = (string)element.Attribute("text") ?? "",
                PlaceholderType = (PpPlaceholderType?)(int?)element.Attribute("placeholder"),
                Rows = (int?)element.Attribute("rows") ?? 0,
                Columns = (int?)element.Attribute("columns") ?? 0,
                Picture = element.Attribute("picture") != null ? Convert.FromBase64String((string)element.Attribute("picture")) : null,
                X = (float)element.Attribute("left"),
                Y = (float)element.Attribute("top"),
                W = (float)element.Attribute("width"),
                H = (float)element.Attribute("height"),
            };
            slide.NextId();
            shape.Children.AddRange(element.Elements("shape").Select(e => Read(e, slide, shape)));
            return shape;
        }

        public static void WriteClipboard(IEnumerable<ShapeImpl> shapes)
        {
            List<ShapeImpl> list = shapes.ToList();
            DataObject data = new DataObject();
            data.SetData(ClipboardFormat, false, new MemoryStream(Encoding.UTF8.GetBytes(new XElement("shapes", list.Select(Write)).ToString())));
            data.SetData(PictureFormat, false, DrawPicture(list));
            Clipboard.SetDataObject(data, true);
        }

        /// <summary>The stand-in's own shapes from the clipboard, else a PNG picture as one picture shape in the slide's middle.</summary>
        public static List<ShapeImpl> ReadClipboard(SlideImpl slide)
        {
            IDataObject data = Clipboard.GetDataObject();
            if (!(data?.GetData(ClipboardFormat) is Stream stream))
            {
                if (data?.GetData(PictureFormat) is Stream png)
                {
                    MemoryStream bytes = new MemoryStream();
                    if (png.CanSeek)
                    {
                        png.Position = 0;
                    }
                    png.CopyTo(bytes);
                    ShapeImpl picture = new ShapeImpl(slide, MsoShapeType.msoPicture) { Picture = bytes.ToArray(), Name = "Picture " + slide.NextId() };
                    picture.W = picture.PictureImage.Width * 0.75f;
                    picture.H = picture.PictureImage.Height * 0.75f;
                    picture.X = (slide.Pres.SlideWidth - picture.W) / 2;
                    picture.Y = (slide.Pres.SlideHeight - picture.H) / 2;
                    return new List<ShapeImpl> { picture };
                }
                throw ApplicationClass.Error("Shapes.Paste : Invalid request. Clipboard is empty or contains data which may not be pasted here.");
            }
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            return XElement.Load(stream).Elements("shape").Select(e => Read(e, slide, null)).ToList();
        }

        public static void Save(PresentationImpl presentation, string fileName) =>
            new XDocument(new XElement("presentation",
                new XAttribute("slideWidth", presentation.SlideWidth), new XAttribute("slideHeight", presentation.SlideHeight),
                presentation.SlideList.Select(slide => new XElement("slide",
                    new XElement("shapes", slide.Items.Select(Write)),
                    new XElement("notes", slide.Notes.Items.FirstOrDefault(p => p.PlaceholderType != null)?.Text))))).Save(fileName);

        public static PresentationImpl Load(ApplicationClass app, string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw ApplicationClass.Error($"Presentations.Open : PowerPoint could not open the file {fileName}.");
            }
            XElement root = XDocument.Load(fileName).Root;
            PresentationImpl presentation = new PresentationImpl(app)
            {
                FullName = Path.GetFullPath(fileName),
                SlideWidth = (float)root.Attribute("slideWidth"),
                SlideHeight = (float)root.Attribute("slideHeight"),
            };
            foreach (XElement element in root.Elements("slide"))
            {
                SlideImpl slide = (SlideImpl)presentation.Add(presentation.Count + 1, PpSlideLayout.ppLayoutBlank);
                slide.Items.AddRange(element.Element("shapes").Elements("shape").Select(e => Read(e, slide, null)));
                slide.Notes.Items[0].Text = (string)element.Element("notes") ?? "";
            }
            return presentation;
        }

        /// <summary>A PNG of the shapes at 96 dpi (1 pt = 4/3 px), cut to their bounds.</summary>
        private static MemoryStream DrawPicture(List<ShapeImpl> shapes)
        {
            RectangleF bounds = shapes.Select(s => s.Bounds).Aggregate(RectangleF.Union);
            const float scale = 96f / 72f;
            using (Bitmap bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width * scale) + 2), Math.Max(1, (int)Math.Ceiling(bounds.Height * scale) + 2)))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.Transparent);
                graphics.TranslateTransform(1, 1);
                graphics.ScaleTransform(scale, scale);
                graphics.TranslateTransform(-bounds.X, -bounds.Y);
                shapes.ForEach(s => Draw(graphics, s));
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return stream;
            }
        }

        /// <summary>Draws a shape in slide points.</summary>
        public static void Draw(Graphics graphics, ShapeImpl shape)
        {
            GraphicsState state = graphics.Save();
            RectangleF r = shape.Bounds;
            if (shape.Rotation != 0)
            {
                graphics.TranslateTransform(r.X + r.Width / 2, r.Y + r.Height / 2);
                graphics.RotateTransform(shape.Rotation);
                graphics.TranslateTransform(-r.X - r.Width / 2, -r.Y - r.Height / 2);
            }
            using (Pen pen = new Pen(Color.FromArgb(47, 82, 143), 1.5f))
            using (Brush fill = new SolidBrush(Color.FromArgb(68, 114, 196)))
            {
                switch (shape.Type)
                {
                    case MsoShapeType.msoGroup:
                        shape.Children.ForEach(c => Draw(graphics, c));
                        break;
                    case MsoShapeType.msoLine:
                        graphics.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                        break;
                    case MsoShapeType.msoPicture:
                        graphics.DrawImage(shape.PictureImage, r);
                        break;
                    case MsoShapeType.msoTable:
                        for (int i = 0; i <= shape.Rows; i++)
                        {
                            graphics.DrawLine(pen, r.Left, r.Top + r.Height * i / shape.Rows, r.Right, r.Top + r.Height * i / shape.Rows);
                        }
                        for (int i = 0; i <= shape.Columns; i++)
                        {
                            graphics.DrawLine(pen, r.Left + r.Width * i / shape.Columns, r.Top, r.Left + r.Width * i / shape.Columns, r.Bottom);
                        }
                        break;
                    case MsoShapeType.msoAutoShape when shape.AutoShape == MsoAutoShapeType.msoShapeOval:
                        graphics.FillEllipse(fill, r);
                        graphics.DrawEllipse(pen, r.X, r.Y, r.Width, r.Height);
                        break;
                    case MsoShapeType.msoAutoShape:
                    case MsoShapeType.msoCallout:
                        graphics.FillRectangle(fill, r);
                        graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                        break;
                }
            }
            if (shape.HasText && shape.Text.Length > 0)
            {
                bool onFill = shape.Type == MsoShapeType.msoAutoShape || shape.Type == MsoShapeType.msoCallout;
                using (Font font = new Font(FontFamily.GenericSansSerif, 14f, GraphicsUnit.Pixel))
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    graphics.DrawString(shape.Text, font, onFill ? Brushes.White : Brushes.Black, r, format);
                }
            }
            graphics.Restore(state);
        }
    }
}
