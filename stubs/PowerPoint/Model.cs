// Stand-in for PowerPoint's object model: the application, presentations, slides and document windows behind the
// interfaces of Interop.cs. To keep it small, one object serves several interfaces where PowerPoint would hand out
// separate ones: a presentation is also its PageSetup and Slides, a slide is also its Shapes (and a notes page its
// SlideRange), a document window is also its View, its only Pane and its Selection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>The PowerPoint application. The host creates it; <see cref="Current"/> is the last one created.</summary>
    public class ApplicationClass : Application
    {
        internal readonly List<PresentationImpl> PresentationList = new List<PresentationImpl>();
        internal readonly List<WindowImpl> WindowList = new List<WindowImpl>();
        private WindowImpl _activeWindow;

        public ApplicationClass()
        {
            Presentations = new PresentationsImpl(this);
            CommandBars = new CommandBarsImpl(this);
            Current = this;
        }

        public static ApplicationClass Current { get; private set; }

        public event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
        public event EApplication_WindowActivateEventHandler WindowActivate;
        public event EApplication_WindowDeactivateEventHandler WindowDeactivate;

        public Presentation ActivePresentation =>
            _activeWindow?.Pres ?? PresentationList.LastOrDefault() ?? throw Error("Application.ActivePresentation : Invalid request. There is no active presentation.");

        public DocumentWindow ActiveWindow =>
            _activeWindow ?? throw Error("Application.ActiveWindow : Invalid request. There is no currently active document window.");

        public DocumentWindows Windows => new WindowsImpl(WindowList);
        public Presentations Presentations { get; }
        public CommandBars CommandBars { get; }
        public int HWND => WindowList.Count > 0 ? WindowList[0].HWND : 0;
        public string Version => "16.0";

        /// <summary>Shows the presentation in a new document window drawn on <paramref name="surface"/> (its first slide;
        /// click selects a shape, Shift+click adds to the selection). The window's HWND is the surface's top-level window.</summary>
        public DocumentWindow AttachWindow(Presentation presentation, Control surface)
        {
            WindowImpl window = new WindowImpl(this, (PresentationImpl)presentation, surface);
            WindowList.Add(window);
            return window;
        }

        internal static COMException Error(string message) => new COMException(message, unchecked((int)0x80048240));

        internal void SetActiveWindow(WindowImpl window)
        {
            WindowImpl old = _activeWindow;
            if (old == window)
            {
                return;
            }
            _activeWindow = window;
            if (old != null)
            {
                WindowDeactivate?.Invoke(old.Pres, old);
            }
            if (window != null)
            {
                WindowActivate?.Invoke(window.Pres, window);
            }
        }

        internal void OnSelectionChanged(WindowImpl window) => WindowSelectionChange?.Invoke(window);

        internal void Repaint()
        {
            foreach (WindowImpl window in WindowList)
            {
                window.Surface.Invalidate();
            }
        }

        internal void Close(PresentationImpl presentation)
        {
            foreach (WindowImpl window in WindowList.Where(w => w.Pres == presentation).ToList())
            {
                window.Detach();
                WindowList.Remove(window);
                if (_activeWindow == window)
                {
                    SetActiveWindow(WindowList.LastOrDefault());
                }
            }
            PresentationList.Remove(presentation);
        }

        /// <summary>The document window that shows the slide, the active one first.</summary>
        internal WindowImpl WindowOf(SlideImpl slide)
        {
            if (_activeWindow != null && _activeWindow.CurrentSlide == slide)
            {
                return _activeWindow;
            }
            return WindowList.FirstOrDefault(w => w.CurrentSlide == slide)
                ?? throw Error("Shape.Select : Invalid request. To select a shape, its view must be active.");
        }
    }

    internal sealed class WindowsImpl : DocumentWindows
    {
        private readonly List<WindowImpl> _windows;

        public WindowsImpl(List<WindowImpl> windows) => _windows = windows;

        public int Count => _windows.Count;
        public DocumentWindow this[int Index] => Index >= 1 && Index <= _windows.Count ? _windows[Index - 1] : throw ApplicationClass.Error("DocumentWindows.Item : Integer out of range.");
    }

    internal sealed class PresentationsImpl : Presentations
    {
        private readonly ApplicationClass _app;

        public PresentationsImpl(ApplicationClass app) => _app = app;

        public int Count => _app.PresentationList.Count;

        public Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            PresentationImpl presentation = new PresentationImpl(_app) { FullName = "Presentation" + (_app.PresentationList.Count + 1) };
            _app.PresentationList.Add(presentation);
            return presentation;
        }

        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            PresentationImpl presentation = ShapeXml.Load(_app, FileName);
            _app.PresentationList.Add(presentation);
            return presentation;
        }
    }

    internal sealed class PresentationImpl : Presentation, PageSetup, Slides
    {
        internal readonly ApplicationClass App;
        internal readonly List<SlideImpl> SlideList = new List<SlideImpl>();

        public PresentationImpl(ApplicationClass app) => App = app;

        public string FullName { get; set; }
        public bool Final { get; set; }
        public PageSetup PageSetup => this;
        public Slides Slides => this;
        public MsoLanguageID DefaultLanguageID => MsoLanguageID.msoLanguageIDEnglishUS;
        public float SlideWidth { get; set; } = 960;
        public float SlideHeight { get; set; } = 540;
        public int Count => SlideList.Count;
        public Slide this[int Index] => Index >= 1 && Index <= SlideList.Count ? SlideList[Index - 1] : throw ApplicationClass.Error("Slides.Item : Integer out of range.");

        public Slide Add(int Index, PpSlideLayout Layout)
        {
            SlideImpl slide = new SlideImpl(this, false);
            SlideList.Insert(Math.Max(0, Math.Min(Index - 1, SlideList.Count)), slide);
            return slide;
        }

        public void SaveAs(string FileName)
        {
            ShapeXml.Save(this, FileName);
            FullName = Path.GetFullPath(FileName);
        }

        public void SaveCopyAs(string FileName) => ShapeXml.Save(this, FileName);

        /// <summary>The undo entries named through addundo, the last one last.</summary>
        internal readonly List<string> UndoEntries = new List<string>();

        public void addundo(string Text) => UndoEntries.Add(Text);

        public void Close() => App.Close(this);
    }

    /// <summary>A slide with its shapes; a notes page is a slide without notes that holds the body placeholder.</summary>
    internal sealed class SlideImpl : Slide, SlideRange, Shapes
    {
        internal readonly PresentationImpl Pres;
        internal readonly List<ShapeImpl> Items = new List<ShapeImpl>();
        internal readonly SlideImpl Notes;
        private readonly ShapeImpl _background;
        private int _lastId;

        public SlideImpl(PresentationImpl pres, bool notesPage)
        {
            Pres = pres;
            _background = new ShapeImpl(this, MsoShapeType.msoAutoShape) { Name = "Background" };
            if (notesPage)
            {
                Add(new ShapeImpl(this, MsoShapeType.msoPlaceholder) { PlaceholderType = PpPlaceholderType.ppPlaceholderBody }, "Notes Placeholder", 54, 300, 432, 324);
            }
            else
            {
                Notes = new SlideImpl(pres, true);
            }
        }

        public Shapes Shapes => this;
        public SlideRange NotesPage => Notes;
        public ShapeRange Background => new ShapeRangeImpl(new List<ShapeImpl> { _background });
        public int Count => Items.Count;
        public Shape this[int Index] => Index >= 1 && Index <= Items.Count ? Items[Index - 1] : throw ApplicationClass.Error("Shapes.Item : Integer out of range.");

        public ShapeRange Range(object Index = null)
        {
            if (Index == null || Index == Type.Missing)
            {
                return new ShapeRangeImpl(Items.ToList());
            }
            IEnumerable<object> keys = Index is string || !(Index is System.Collections.IEnumerable list) ? new[] { Index } : list.Cast<object>();
            return new ShapeRangeImpl(keys.Select(key => key is string name
                ? Items.FirstOrDefault(s => s.Name == name) ?? throw ApplicationClass.Error($"Shapes.Range : The item with the name \"{name}\" was not found.")
                : (ShapeImpl)this[Convert.ToInt32(key)]).Distinct().ToList());
        }

        public ShapeRange Paste() => PasteSpecial();

        public ShapeRange PasteSpecial(PpPasteDataType DataType = PpPasteDataType.ppPasteDefault, MsoTriState DisplayAsIcon = MsoTriState.msoFalse, string IconFileName = "", int IconIndex = 0, string IconLabel = "", MsoTriState Link = MsoTriState.msoFalse)
        {
            List<ShapeImpl> shapes = ShapeXml.ReadClipboard(this);
            Items.AddRange(shapes);
            Pres.App.Repaint();
            return new ShapeRangeImpl(shapes);
        }

        public Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height)
        {
            string name = Enum.IsDefined(typeof(MsoAutoShapeType), Type) ? Type.ToString().Substring(8) : "AutoShape";
            return Add(new ShapeImpl(this, MsoShapeType.msoAutoShape) { AutoShape = Type }, name, Left, Top, Width, Height);
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height) =>
            Add(new ShapeImpl(this, MsoShapeType.msoTextBox), "TextBox", Left, Top, Width, Height);

        public Shape AddCallout(MsoCalloutType Type, float Left, float Top, float Width, float Height) =>
            Add(new ShapeImpl(this, MsoShapeType.msoCallout), "Callout", Left, Top, Width, Height);

        public Shape AddLine(float BeginX, float BeginY, float EndX, float EndY) =>
            Add(new ShapeImpl(this, MsoShapeType.msoLine), "Line", Math.Min(BeginX, EndX), Math.Min(BeginY, EndY), Math.Abs(EndX - BeginX), Math.Abs(EndY - BeginY));

        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            ShapeImpl shape = new ShapeImpl(this, MsoShapeType.msoPicture) { Picture = File.ReadAllBytes(FileName) };
            System.Drawing.Image image = shape.PictureImage;
            return Add(shape, "Picture", Left, Top, Width < 0 ? image.Width * 0.75f : Width, Height < 0 ? image.Height * 0.75f : Height);
        }

        public Shape AddTextEffect(MsoPresetTextEffect PresetTextEffect, string Text, string FontName, float FontSize, MsoTriState FontBold, MsoTriState FontItalic, float Left, float Top) =>
            Add(new ShapeImpl(this, MsoShapeType.msoTextEffect) { Text = Text }, "TextEffect", Left, Top, Math.Max(1, Text.Length) * FontSize * 0.6f, FontSize * 1.2f);

        public Shape AddTable(int NumRows, int NumColumns, float Left = -1, float Top = -1, float Width = -1, float Height = -1)
        {
            float width = Width < 0 ? NumColumns * 100 : Width;
            float height = Height < 0 ? NumRows * 25 : Height;
            return Add(new ShapeImpl(this, MsoShapeType.msoTable) { Rows = NumRows, Columns = NumColumns }, "Table",
                Left < 0 ? (Pres.SlideWidth - width) / 2 : Left, Top < 0 ? (Pres.SlideHeight - height) / 2 : Top, width, height);
        }

        internal int NextId() => ++_lastId;

        internal ShapeImpl Add(ShapeImpl shape, string name, float left, float top, float width, float height)
        {
            shape.Name = name + " " + NextId();
            shape.X = left;
            shape.Y = top;
            shape.W = width;
            shape.H = height;
            Items.Add(shape);
            Pres.App.Repaint();
            return shape;
        }

        internal ShapeImpl Group(List<ShapeImpl> shapes)
        {
            if (shapes.Count < 2 || shapes.Any(s => s.Slide != this || s.Parent != null))
            {
                throw ApplicationClass.Error("ShapeRange.Group : Invalid request. Select at least two top-level shapes of one slide.");
            }
            ShapeImpl group = new ShapeImpl(this, MsoShapeType.msoGroup) { Name = "Group " + NextId() };
            int index = shapes.Min(s => Items.IndexOf(s));
            foreach (ShapeImpl shape in Items.Where(shapes.Contains).ToList())
            {
                Items.Remove(shape);
                shape.Parent = group;
                group.Children.Add(shape);
            }
            Items.Insert(index, group);
            Pres.App.Repaint();
            return group;
        }
    }

    internal sealed class CommandBarsImpl : CommandBars
    {
        private readonly ApplicationClass _app;

        public CommandBarsImpl(ApplicationClass app) => _app = app;

        // The stand-in has no command bar controls.
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible) => null;

        public void ExecuteMso(string idMso)
        {
            if (idMso != "PasteSourceFormatting")
            {
                throw ApplicationClass.Error($"ExecuteMso : The command '{idMso}' cannot be used here.");
            }
            ((View)_app.ActiveWindow).Paste();
        }
    }
}
