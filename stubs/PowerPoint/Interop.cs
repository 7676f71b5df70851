// Stand-in for the PowerPoint primary interop assembly (Microsoft.Office.Interop.PowerPoint): the interfaces and enums
// the add-in calls, backed by a small in-memory presentation model (Model.cs, Shapes.cs, SlideView.cs).
//
// The host creates the application with `new ApplicationClass()` (also reachable as ApplicationClass.Current),
// a presentation with `Presentations.Add()` and shows it in a document window with ApplicationClass.AttachWindow
// (the window takes the handle, painting and mouse clicks of the given control).
//
// Clipboard (Shape.Copy, ShapeRange.Copy; read by Shapes.Paste/PasteSpecial, View.Paste and ExecuteMso("PasteSourceFormatting")):
// one DataObject with two formats, both holding a MemoryStream:
//   "PowerPointStandIn.Shapes" (ShapeXml.ClipboardFormat): UTF-8 XML  <shapes><shape .../>...</shapes>
//   "PNG": a PNG picture of the copied shapes (1 pt = 4/3 px), as PowerPoint also puts one there.
// A <shape> element:
//   <shape name="Rectangle 2" type="msoAutoShape" autoShape="1" left="10" top="20" width="100" height="50"
//          [rotation="0"] [text="..."] [placeholder="2"] [rows="2" columns="3"] [picture="base64 of the image file"]>
//     child <shape> elements when type="msoGroup"
//   </shape>
// type is an MsoShapeType name, autoShape an MsoAutoShapeType number, positions and sizes are points.
//
// Files (Presentation.SaveAs/SaveCopyAs, Presentations.Open) are UTF-8 XML in the same form:
//   <presentation slideWidth="960" slideHeight="540"><slide><shapes>...</shapes><notes>notes text</notes></slide>...</presentation>
using System;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSelectionType { ppSelectionNone = 0, ppSelectionSlides = 1, ppSelectionShapes = 2, ppSelectionText = 3 }

    public enum PpViewType
    {
        ppViewSlide = 1, ppViewSlideMaster = 2, ppViewNotesPage = 3, ppViewHandoutMaster = 4, ppViewNotesMaster = 5,
        ppViewTitleMaster = 8, ppViewNormal = 9
    }

    public enum PpPlaceholderType { ppPlaceholderBody = 2 }

    public enum PpPasteDataType { ppPasteDefault = 0, ppPasteShape = 11 }

    public enum PpSlideLayout { ppLayoutBlank = 12 }

    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void EApplication_WindowActivateEventHandler(Presentation Pres, DocumentWindow Wn);
    public delegate void EApplication_WindowDeactivateEventHandler(Presentation Pres, DocumentWindow Wn);

    public interface EApplication_Event
    {
        event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
        event EApplication_WindowActivateEventHandler WindowActivate;
        event EApplication_WindowDeactivateEventHandler WindowDeactivate;
    }

    public interface _Application
    {
        Presentation ActivePresentation { get; }
        DocumentWindow ActiveWindow { get; }
        DocumentWindows Windows { get; }
        Presentations Presentations { get; }
        CommandBars CommandBars { get; }
        int HWND { get; }
        string Version { get; }
    }

    public interface Application : _Application, EApplication_Event { }

    public interface DocumentWindow
    {
        int HWND { get; }
        void Activate();
        Pane ActivePane { get; }
        Panes Panes { get; }
        View View { get; }
        Selection Selection { get; }
        Presentation Presentation { get; }
        _Application Application { get; }
        int PointsToScreenPixelsX(float Points);
        int PointsToScreenPixelsY(float Points);
    }

    public interface DocumentWindows
    {
        int Count { get; }
        DocumentWindow this[int Index] { get; }
    }

    public interface Selection
    {
        PpSelectionType Type { get; }
        ShapeRange ShapeRange { get; }
        bool HasChildShapeRange { get; }
        ShapeRange ChildShapeRange { get; }
        void Unselect();
        void Delete();
    }

    public interface View
    {
        int Zoom { get; set; }
        object Slide { get; }
        void Paste();
    }

    public interface Pane
    {
        PpViewType ViewType { get; }
        void Activate();
    }

    public interface Panes
    {
        int Count { get; }
        Pane this[int Index] { get; }
    }

    public interface Presentations
    {
        int Count { get; }
        Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue);
        Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue);
    }

    public interface Presentation
    {
        string FullName { get; }
        bool Final { get; set; }
        PageSetup PageSetup { get; }
        Slides Slides { get; }
        MsoLanguageID DefaultLanguageID { get; }
        void SaveAs(string FileName);
        void SaveCopyAs(string FileName);
        void Close();
        // Hidden member that the add-in calls late-bound (InvokeMember "addundo") to name the undo entry of its paste.
        void addundo(string Text);
    }

    public interface PageSetup
    {
        float SlideWidth { get; }
        float SlideHeight { get; }
    }

    public interface Slides
    {
        int Count { get; }
        Slide this[int Index] { get; }
        Slide Add(int Index, PpSlideLayout Layout);
    }

    public interface Slide
    {
        Shapes Shapes { get; }
        SlideRange NotesPage { get; }
        ShapeRange Background { get; }
    }

    public interface SlideRange
    {
        Shapes Shapes { get; }
    }

    public interface Master
    {
        Shapes Shapes { get; }
    }

    public interface CustomLayout
    {
        Shapes Shapes { get; }
    }

    public interface Shapes
    {
        int Count { get; }
        Shape this[int Index] { get; }
        ShapeRange Range(object Index = null);
        ShapeRange Paste();
        ShapeRange PasteSpecial(PpPasteDataType DataType = PpPasteDataType.ppPasteDefault, MsoTriState DisplayAsIcon = MsoTriState.msoFalse, string IconFileName = "", int IconIndex = 0, string IconLabel = "", MsoTriState Link = MsoTriState.msoFalse);
        Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height);
        Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height);
        Shape AddCallout(MsoCalloutType Type, float Left, float Top, float Width, float Height);
        Shape AddLine(float BeginX, float BeginY, float EndX, float EndY);
        Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1);
        Shape AddTextEffect(MsoPresetTextEffect PresetTextEffect, string Text, string FontName, float FontSize, MsoTriState FontBold, MsoTriState FontItalic, float Left, float Top);
        Shape AddTable(int NumRows, int NumColumns, float Left = -1, float Top = -1, float Width = -1, float Height = -1);
    }

    public interface Shape
    {
        string Name { get; set; }
        MsoShapeType Type { get; }
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        float Rotation { get; set; }
        MsoTriState HasTextFrame { get; }
        TextFrame TextFrame { get; }
        GroupShapes GroupItems { get; }
        PlaceholderFormat PlaceholderFormat { get; }
        void Copy();
        void Select(MsoTriState Replace = MsoTriState.msoTrue);
        void Delete();
        ShapeRange Ungroup();
    }

    public interface ShapeRange
    {
        int Count { get; }
        Shape this[int Index] { get; }
        string Name { get; }
        MsoShapeType Type { get; }
        float Left { get; }
        float Top { get; }
        float Width { get; }
        float Height { get; }
        FillFormat Fill { get; }
        void Copy();
        Shape Group();
        void Select(MsoTriState Replace = MsoTriState.msoTrue);
    }

    public interface GroupShapes
    {
        int Count { get; }
        Shape this[int Index] { get; }
    }

    public interface TextFrame
    {
        TextRange TextRange { get; }
    }

    public interface TextRange
    {
        string Text { get; set; }
        MsoLanguageID LanguageID { get; set; }
        void Select();
    }

    public interface PlaceholderFormat
    {
        PpPlaceholderType Type { get; }
    }

    public interface FillFormat
    {
        ColorFormat BackColor { get; }
    }

    public interface ColorFormat
    {
        int RGB { get; set; }
    }

    public interface SlideShowWindow
    {
        MsoTriState IsFullScreen { get; }
    }
}
