// Stand-in for the Office core interop types (Microsoft.Office.Core, office.dll) that the add-in uses.
using System;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }

    public enum MsoShapeType
    {
        msoShapeTypeMixed = -2, msoAutoShape = 1, msoCallout = 2, msoGroup = 6, msoLine = 9, msoPicture = 13,
        msoPlaceholder = 14, msoTextEffect = 15, msoTextBox = 17, msoTable = 19
    }

    // The add-in casts the numbers 1..183 to this type; values keep the Office numbering.
    public enum MsoAutoShapeType { msoShapeRectangle = 1, msoShapeOval = 9, msoShapeNotPrimitive = 138 }

    public enum MsoTextOrientation { msoTextOrientationHorizontal = 1 }

    public enum MsoPresetTextEffect { msoTextEffect1 = 0 }

    public enum MsoCalloutType { msoCalloutFour = 4 }

    public enum MsoControlType { msoControlSplitDropdown = 14 }

    public enum MsoLanguageID { msoLanguageIDEnglishUS = 1033 }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0, msoCTPDockPositionTop = 1, msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3, msoCTPDockPositionFloating = 4
    }

    public interface CommandBarControl { }

    public interface CommandBarComboBox : CommandBarControl
    {
        int ListCount { get; }
    }

    public interface _CommandBars
    {
        CommandBarControl FindControl(object Type, object Id, object Tag, object Visible);
        void ExecuteMso(string idMso);
    }

    public interface CommandBars : _CommandBars { }

    public interface CustomTaskPane
    {
        object Window { get; }
        object ContentControl { get; }
        bool Visible { get; set; }
        MsoCTPDockPosition DockPosition { get; set; }
    }
}
