using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

using AddinExpress.MSO;

using Lantevex.QuataTor.AddIn.Utilities;
using Lantevex.QuataTor.UI.Common.Utilities;

using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Utilities.Native;


namespace Lantevex.QuataTor.AddIn.Ppt
{
    using ArgumentException = System.ArgumentException;
    using UnauthorizedAccessException = System.UnauthorizedAccessException;
    using Application = System.Windows.Forms.Application;
    using View = Microsoft.Office.Interop.PowerPoint.View;

    /// <summary>
    /// The PowerPoint utility methods.
    /// </summary>
    static class PptUtils
    {
        #region Root object
        /// <summary>
        /// Gets the root object.
        /// </summary>
        /// <returns>The root PowerPoint application object.</returns>
        static _Application RootObject
        {
            get { return ADXAddinModule.CurrentInstance.HostApplication as _Application; }
        }
        #endregion

        #region Methods

        #region Insert

        #region Static methods

        /// <summary>
        /// Inserts the mockup in the page with the provided format and paste settings.
        /// </summary>
        /// <param name="stream">The input stream of the mockup file.</param>
        /// <param name="fileName">The name of the stream content file.</param>
        /// <param name="window">The application document window to insert the mockup into.</param>
        /// <param name="point">The point where to insert the mockup.</param>
        /// <param name="position">The position of the mockup relative to mouse position.</param>
        /// <param name="pasteUnique">true to move the mockup away from identical shapes at the same place; otherwise, false.</param>
        /// <param name="applyKeyboardLanguage">true to set the presentation language on the pasted shapes; otherwise, false.</param>
        /// <param name="resizeShapeName">The name of the shape whose text gets selected, or null.</param>
        /// <param name="messageParentWindow">The parent window for messages.</param>
        /// <returns>true if the mockup was inserted succesfully; otherwise, false.</returns>
        public static bool PasteShapeIntoWindow(
            Stream stream,
            string fileName,
            DocumentWindow window,
            PointF point,
            PasteMode position,
            bool pasteUnique,
            bool applyKeyboardLanguage,
            string resizeShapeName,
            Control messageParentWindow)
        {
            Control parent = messageParentWindow;

            if (IsReadOnly(window))
            {
                Logger.Verbose(Strings.NeedToInsertOnWritableMessage);
                return false; // the mockup wasn't inserted
            }

            // Let pending messages be processed.
            Application.DoEvents();

            // Show the wait cursor.
            Cursor.Current = Cursors.WaitCursor;

            // Ensures that the wait cursor is shown.
            Application.DoEvents();

            bool success = false;

            try
            {
                // Paste the mockup.
                success = ClipboardHelper.PasteMockup(stream, fileName);

                if (success)
                {
                    // Insert the shapes.
                    success = InsertShapesInActiveWindow(window, point, position, pasteUnique, applyKeyboardLanguage, resizeShapeName);
                }

                if (success)
                {
                    // Add the insert operation to the undo list.
                    InvokePresentationMember(Strings.AddShapeUndoItem);
                }
            }
            finally
            {
                // Restore the cursor asynchroniously in a few miliseconds.
                Action restoreCursor = new Action(delegate
                {
                    // Give a short period of time.
                    System.Threading.Thread.Sleep(100);

                    // Set the cursor back to normal.
                    ControlUtils.ExecuteThreadSafeAsync(
                        parent,
                        delegate
                            {
                              Cursor.Current = Cursors.Default;
                            });
                });
                restoreCursor.BeginInvoke(result => restoreCursor.EndInvoke(result), null);
            }

            return success;
        }

        /// <summary>
        /// Inserts the mockup in the active window, using default position.
        /// </summary>
        /// <param name="stream">The input stream of the mockup file.</param>
        /// <param name="fileName">The name of the stream content file.</param>
        /// <param name="applyKeyboardLanguage">true to set the presentation language on the pasted shapes; otherwise, false.</param>
        /// <param name="resizeShapeName">The name of the shape whose text gets selected, or null.</param>
        /// <param name="messageParentWindow">The parent window for messages.</param>
        /// <returns>true if the mockup was inserted succesfully; otherwise, false.</returns>
        public static bool PasteShapeIntoActiveWindow(
            Stream stream,
            string fileName,
            bool applyKeyboardLanguage,
            string resizeShapeName,
            Control messageParentWindow)
        {
            bool success = false;

            // Get the current window
            DocumentWindow window = GetActiveWindow();

            if (window != null)
            {
                try
                {
                    // Get default position
                    PointF point = GetDefaultDropPoint(
                        window,
                        new PointF((float)40, (float)110));

                    // Insert in the window.
                    success = PasteShapeIntoWindow(
                        stream,
                        fileName,
                        window,
                        point,
                        PasteMode.MouseMiddle,
                        true,
                        applyKeyboardLanguage,
                        resizeShapeName,
                        messageParentWindow);
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }
            else
            {
                Logger.Warn(Strings.CannotPasteOutsideWindowMessage);
            }

            return success;
        }

        /// <summary>
        /// Inserts the mockup in the provided point of the active window.
        /// </summary>
        /// <param name="stream">The input stream of the mockup file.</param>
        /// <param name="fileName">The name of the stream content file.</param>
        /// <param name="point">The point where to insert the mockup.</param>
        /// <param name="position">The position of the mockup relative to mouse position.</param>
        /// <param name="pasteUnique">true to move the mockup away from identical shapes at the same place; otherwise, false.</param>
        /// <param name="applyKeyboardLanguage">true to set the presentation language on the pasted shapes; otherwise, false.</param>
        /// <param name="resizeShapeName">The name of the shape whose text gets selected, or null.</param>
        /// <param name="messageParentWindow">The parent window for messages.</param>
        /// <returns>true if the mockup was inserted succesfully; otherwise, false.</returns>
        public static bool PasteShapeAtPoint(
            Stream stream,
            string fileName,
            PointF point,
            PasteMode position,
            bool pasteUnique,
            bool applyKeyboardLanguage,
            string resizeShapeName,
            Control messageParentWindow)
        {
            bool success = false;

            // Get the current window
            DocumentWindow window = GetActiveWindow();

            if (window != null)
            {
                try
                {
                    // Insert in the window.
                    success = PasteShapeIntoWindow(
                        stream,
                        fileName,
                        window,
                        point,
                        position,
                        pasteUnique,
                        applyKeyboardLanguage,
                        resizeShapeName,
                        messageParentWindow);
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }
            else
            {
                Logger.Warn(Strings.CannotPasteOutsideWindowMessage);
            }

            return success;
        }
        #endregion

        /// <summary>
        /// Gets the PowerPoint window associated with the handle.
        /// </summary>
        /// <param name="windowHandle">The PowerPoint window handle.</param>
        /// <returns>The window with a given handle.</returns>
        public static DocumentWindow GetWindowFromHandle(IntPtr windowHandle)
        {
            DocumentWindow camera = null;
            int lResult = PptNativeMethods.AccessibleObjectFromWindow(windowHandle, PptNativeMethods.OBJID_NATIVEOM, PptNativeMethods.IID_IDispatch.ToByteArray(), ref camera);

            if (lResult >= 0)
            {
                return camera;
            }

            Logger.Warn(Strings.AccessibleObjectFromWindowFailedMessage, windowHandle, lResult);

            return null;
        }

        /// <summary>
        /// Gets the active PowerPoint window.
        /// </summary>
        /// <returns>The active PowerPoint window.</returns>
        public static DocumentWindow GetActiveWindow()
        {
            _Application application = RootObject;

            if (application != null)
            {
                DocumentWindows windows = application.Windows;
                try
                {
                    if (windows != null)
                    {
                        try
                        {
                            if (windows.Count > 0)
                            {
                                return RootObject.ActiveWindow;
                            }
                        }
                        finally
                        {
                            ComObjects.Release(windows);
                        }
                    }
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the windows of the entire application.
        /// </summary>
        /// <returns>The PowerPoint windows.</returns>
        public static DocumentWindows GetWindows()
        {
            _Application application = RootObject;

            if (application != null)
            {
                return application.Windows;
            }

            return null;
        }

        /// <summary>
        /// Gets the number of PowerPoint windows.
        /// </summary>
        /// <returns>The number of PowerPoint windows.</returns>
        public static int GetWindowCount()
        {
            int count = 0;

            try
            {
                _Application application = RootObject;

                if (application != null)
                {
                    DocumentWindows windows = application.Windows;

                    if (windows != null)
                    {
                        try
                        {
                            count = windows.Count;
                        }
                        finally
                        {
                            ComObjects.Release(windows);
                        }
                    }
                }
            }
            catch
            {
                // Cannot resolve the window count.
            }

            return count;
        }

        /// <summary>
        /// Determines whether the specified window is PPT.
        /// </summary>
        /// <param name="hWnd">The window handle.</param>
        /// <returns>
        /// 	<c>true</c> if the specified window is PPT; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsOfficeWindowClass(IntPtr hWnd)
        {
            StringBuilder windowClass = new StringBuilder(100);
            if (NativeMethods.GetClassName(hWnd, windowClass, windowClass.Capacity) != 0)
            {
                string windowClassName = windowClass.ToString();
                return (windowClassName == "paneclassdc" || windowClassName == "opwui");
            }

            int errorCode = Marshal.GetLastWin32Error();
            Logger.Warn(Strings.GetClassNameFailedMessage, hWnd, errorCode);
            return false;
        }

        /// <summary>
        /// Gets the zoom of the active window.
        /// </summary>
        /// <returns>The window zoom.</returns>
        public static int GetZoomLevel()
        {
            DocumentWindow window = GetActiveWindow();

            if (window != null)
            {
                View view = null;
                try
                {
                    ActivateSecondPane(window);
                    view = window.View;
                }
                finally
                {
                    ComObjects.Release(window);
                }

                if (view != null)
                {
                    try
                    {
                        return view.Zoom;
                    }
                    finally
                    {
                        ComObjects.Release(view);
                    }
                }
            }

            return 100;
        }

        /// <summary>
        /// Gets the zoom of the window.
        /// </summary>
        /// <param name="window">The window to get zoom of.</param>
        /// <returns>The window zoom.</returns>
        public static int GetWindowZoomLevel(DocumentWindow window)
        {
            View view = window.View;
            try
            {
                return view.Zoom;
            }
            finally
            {
                ComObjects.Release(view);
            }
        }

        /// <summary>
        /// Sets the focus to the window view.
        /// </summary>
        /// <param name="window">The window.</param>
        public static void ActivateSecondPane(DocumentWindow window)
        {
            // Nothing to do if a slide, master or notes view is active.
            Pane pane = window.ActivePane;
            if (pane != null)
            {
                try
                {
                    switch (pane.ViewType)
                    {
                        case PpViewType.ppViewSlide:
                        case PpViewType.ppViewSlideMaster:
                        case PpViewType.ppViewNotesPage:
                        case PpViewType.ppViewHandoutMaster:
                        case PpViewType.ppViewNotesMaster:
                        case PpViewType.ppViewTitleMaster:
                        case PpViewType.ppViewNormal:
                            return;
                        default:
                            break;
                    }
                }
                finally
                {
                    ComObjects.Release(pane);
                }
            }

            Panes panes;

            // Activate view pane.
            panes = window.Panes;
            if (panes != null)
            {
                Pane viewPane = null;
                try
                {
                    if (panes.Count >= 2)
                    {
                        viewPane = panes[2];
                    }
                }
                finally
                {
                    ComObjects.Release(panes);
                }

                if (viewPane != null)
                {
                    try
                    {
                        viewPane.Activate();
                    }
                    finally
                    {
                        ComObjects.Release(viewPane);
                    }
                }
            }
        }

        /// <summary>
        /// Converts client esystem coordinates to slide points.
        /// </summary>
        /// <param name="window">The active window.</param>
        /// <param name="point">The point to convert.</param>
        /// <returns>The converted point.</returns>
        public static PointF ConvertScreenToSlidePoint(DocumentWindow window, Point point)
        {
            PageSetup pageSetup = GetPageSetup(window);

            if (pageSetup != null)
            {
                try
                {
                    float pointWidth = pageSetup.SlideWidth;
                    float pointHeight = pageSetup.SlideHeight;

                    // Find the slide screen position. The window ability screen topleft doesn't
                    // correspond to actual slide position.
                    Point slideScreenPosition =
                        new Point(window.PointsToScreenPixelsX(0), window.PointsToScreenPixelsY(0));
                    Size slideScreenSize =
                        new Size(
                            window.PointsToScreenPixelsX(pointWidth) - slideScreenPosition.X,
                            window.PointsToScreenPixelsY(pointHeight) - slideScreenPosition.Y);

                    // Calculate coordinates of mouse inside the slide.
                    Point pointToDraw = new Point(point.X - slideScreenPosition.X, point.Y - slideScreenPosition.Y);

                    // Convert this position in relative slide position.
                    return new PointF((pointToDraw.X / (slideScreenSize.Width / pointWidth)), (pointToDraw.Y / (slideScreenSize.Height / pointHeight)));
                }
                finally
                {
                    ComObjects.Release(pageSetup);
                }
            }
            else
            {
                return PointF.Empty;
            }
        }

        /// <summary>
        /// Gets the coordinates rectangle of the shape range in client system coordinates.
        /// </summary>
        /// <param name="range">The shaperange to get rectangle for.</param>
        /// <returns>The shapes client rectangle.</returns>
        public static Rectangle GetShapeScreenBounds(ShapeRange range)
        {
            Rectangle r = new Rectangle();

            DocumentWindow window = GetActiveWindow();

            if (window != null)
            {
                try
                {
                    r.X = window.PointsToScreenPixelsX(range.Left);
                    r.Y = window.PointsToScreenPixelsY(range.Top);
                    r.Width = window.PointsToScreenPixelsX(range.Left + range.Width) - r.X;
                    r.Height = window.PointsToScreenPixelsY(range.Top + range.Height) - r.Y;
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }

            return r;
        }

        /// <summary>
        /// Gets the selection of the active window.
        /// </summary>
        /// <returns>The PowerPoint selection object.</returns>
        public static Selection GetSelection()
        {
            DocumentWindow window = GetActiveWindow();

            if (window != null)
            {
                try
                {
                    return window.Selection;
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the selected shapes of the active window.
        /// </summary>
        /// <returns>The selected shapes of the active window.</returns>
        public static ShapeRange GetSelectedShapes()
        {
            DocumentWindow window = GetActiveWindow();

            if (window != null)
            {
                try
                {
                    return GetSelectedShapes(window);
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the first selected shape.
        /// </summary>
        /// <returns>The first selected shape.</returns>
        public static Shape GetFirstSelectedShape()
        {
            ShapeRange shapes = GetSelectedShapes();

            if (shapes != null)
            {
                try
                {
                    if (shapes.Count > 0)
                    {
                        return shapes[1];
                    }
                }
                finally
                {
                    ComObjects.Release(shapes);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets whether of the active window have at least one selected shape.
        /// </summary>
        /// <returns>At least one shape is selected.</returns>
        public static bool HasSelectedShapes()
        {
            return GetShapeCount() > 0;
        }

        /// <summary>
        /// Gets whether of the active window have more than one selected shape.
        /// </summary>
        /// <returns>More than one shape is selected.</returns>
        public static bool HasMultipleSelectedShapes()
        {
            return GetShapeCount() > 1;
        }

        /// <summary>
        /// Gets the collection of shapes of the active slide.
        /// </summary>
        /// <returns>Active page shapes.</returns>
        public static Shapes GetCurrentSlideShapes()
        {
            DocumentWindow window = GetActiveWindow();

            if (window != null)
            {
                try
                {
                    object slide = GetActiveSlide(window);
                    if (slide != null)
                    {
                        try
                        {
                            return GetShapes(slide);
                        }
                        finally
                        {
                            ComObjects.Release(slide);
                        }
                    }
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the collection of open presentations.
        /// </summary>
        /// <returns>The collection of open presentations.</returns>
        public static Presentations GetPresentations()
        {
            return RootObject.Presentations;
        }

        /// <summary>
        /// Gets whether the active window is not read-only (whether it can be edited).
        /// </summary>
        /// <returns>The active window is not read-only.</returns>
        public static bool IsWindowEditable()
        {
            DocumentWindow window = GetActiveWindow();
            if (window != null)
            {
                try
                {
                    return !IsReadOnly(window);
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets whether the active presentation is read-only (whether it can be edited).
        /// </summary>
        /// <returns>The active presentation is read-only.</returns>
        public static bool IsPresentationFinal()
        {
            Presentation pres = GetActivePresentation();
            if (pres != null)
            {
                try
                {
                    return pres.Final;
                }
                finally
                {
                    ComObjects.Release(pres);
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the window HWND handle.
        /// </summary>
        /// <returns>The window HWND handle.</returns>
        public static int GetApplicationHandle()
        {
            return RootObject.HWND;
        }

        /// <summary>
        /// Gets the description text.
        /// </summary>
        /// <param name="slide">The slide to get text of.</param>
        /// <returns>The description text.</returns>
        public static string GetSlideNotesText(Slide slide)
        {
            Shape shape = GetNotesTextShape(slide);
            if (shape != null)
            {
                try
                {
                    return GetShapeText(shape);
                }
                finally
                {
                    ComObjects.Release(shape);
                }
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Forces theme refresh in the PowerPoint.
        /// </summary>
        public static void RefreshSlideBackground()
        {
            Presentation pres = GetActivePresentation();
            if (pres != null)
            {
                try
                {
                    // Access theme and first slide.
                    Slides slides = pres.Slides;
                    if (slides != null)
                    {
                        try
                        {
                            if (slides.Count > 0)
                            {
                                Slide slide1 = slides[1];
                                try
                                {
                                    ShapeRange margin = slide1.Background;
                                    try
                                    {
                                        FillFormat fill = margin.Fill;
                                        try
                                        {
                                            ColorFormat color = fill.BackColor;
                                            try
                                            {
                                                // Change the color until theme and override changes
                                                // gets cleared out.
                                                for (int i = 0; i < 30; i++)
                                                {
                                                    color.RGB = color.RGB;
                                                }
                                            }
                                            finally
                                            {
                                                ComObjects.Release(color);
                                            }
                                        }
                                        finally
                                        {
                                            ComObjects.Release(fill);
                                        }
                                    }
                                    finally
                                    {
                                        ComObjects.Release(margin);
                                    }
                                }
                                finally
                                {
                                    ComObjects.Release(slide1);
                                }
                            }
                        }
                        finally
                        {
                            ComObjects.Release(slides);
                        }
                    }
                }
                finally
                {
                    ComObjects.Release(pres);
                }
            }
        }

        /// <summary>
        /// Gets the number of PowerPoint commandbar comboitems.
        /// </summary>
        /// <returns>The number of PowerPoint commandbar comboitems.</returns>
        public static int GetComboBoxListCount()
        {
            int listCount = 0;

            try
            {
                Office.CommandBars commandBars = RootObject.CommandBars;
                if (commandBars != null)
                {
                    try
                    {
                        Office.CommandBarComboBox combobox = commandBars.FindControl(Office.MsoControlType.msoControlSplitDropdown, 128, Type.Missing, false) as Office.CommandBarComboBox;
                        if (combobox != null)
                        {
                            try
                            {
                                // Prevent exception when count is attempted from some languages.
                                try
                                {
                                    listCount = combobox.ListCount;
                                }
                                catch
                                {
                                }

                            }
                            finally
                            {
                                ComObjects.Release(combobox);
                            }
                        }
                        else
                        {
                            Logger.Verbose("Could not find combobox for counting zoom levels");
                        }
                    }
                    finally
                    {
                        ComObjects.Release(commandBars);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Could not find combobox for counting zoom levels", e);
            }

            return listCount;
        }

        /// <summary>
        /// Adds an undo item to the undgo list of the presentation.
        /// </summary>
        /// <param name="itemText">The undo item text.</param>
        public static void InvokePresentationMember(string itemText)
        {
            try
            {
                Presentation pres = GetActivePresentation();
                if (pres != null)
                {
                    try
                    {
                        typeof(Presentation).InvokeMember(
                            "addundo",
                            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.IgnoreReturn,
                            null,
                            pres,
                            new object[] { itemText });
                    }
                    finally
                    {
                        ComObjects.Release(pres);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Cannot add undo item:", e);
            }
        }

        /// <summary>
        /// Gets the file version of the Office library, or else the PowerPoint version.
        /// </summary>
        /// <returns>The application version.</returns>
        public static string GetPowerPointFileVersion()
        {
            string applicationVersion = null;
            try
            {
                using (var process = Process.GetCurrentProcess())
                {
                    string officeModulePath = Path.Combine(Path.GetDirectoryName(process.MainModule.FileName), "MSO.DLL"); if (File.Exists(officeModulePath))
                    {
                        applicationVersion = FileVersionInfo.GetVersionInfo(officeModulePath).FileVersion;
                    }
                }
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(applicationVersion))
            {
                try
                {
                    applicationVersion = RootObject.Version;
                }
                catch
                {
                    applicationVersion = "(failed to resolve version)";
                }
            }

            return applicationVersion;
        }

        /// <summary>
        /// Gets the major version number in a major/minor version number pair.
        /// </summary>
        public static int GetPowerPointMajorVersion()
        {
            int majorVersion = 0;
            try
            {
                string version = RootObject.Version;

                int delimitorLocation = version.IndexOf('.');
                if (delimitorLocation < 0)
                {
                    delimitorLocation =
                        version.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }

                //  Isolate the major version number from string.
                majorVersion = Convert.ToInt32(version.Substring(0, delimitorLocation));
            }
            catch
            {

            }
            return majorVersion;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Gets the active presentation.
        /// </summary>
        /// <returns>The active presentation.</returns>
        static private Presentation GetActivePresentation()
        {
            Presentations presentations = RootObject.Presentations;
            if (presentations != null)
            {
                try
                {
                    if (presentations.Count > 0)
                    {
                        return RootObject.ActivePresentation;
                    }
                }
                finally
                {
                    ComObjects.Release(presentations);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the view of the active window.
        /// </summary>
        /// <returns>The view of the active window.</returns>
        static private View GetView()
        {
            DocumentWindow window = GetActiveWindow();
            if (window != null)
            {
                try
                {
                    return window.View;
                }
                finally
                {
                    ComObjects.Release(window);
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the window is read-only.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <returns>
        /// 	<c>true</c> if the window is read-only; otherwise, <c>false</c>.
        /// </returns>
        static private bool IsReadOnly(DocumentWindow window)
        {
            Presentation pres = window.Presentation;
            if (pres != null)
            {
                try
                {
                    return pres.Final;
                }
                finally
                {
                    ComObjects.Release(pres);
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the slide active in the PowerPoint window.
        /// </summary>
        /// <param name="window">The PowerPoint window to get the active slide of.</param>
        /// <returns>The active slide, master or layout.</returns>
        static private object GetActiveSlide(DocumentWindow window)
        {
            if (window != null)
            {
                View view = window.View;
                if (view != null)
                {
                    try
                    {
                        return view.Slide;
                    }
                    finally
                    {
                        ComObjects.Release(view);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the collection of shapes of the slide.
        /// </summary>
        /// <param name="slide">The slide to get shapes of.</param>
        /// <returns>The slide shapes collection.</returns>
        static private Shapes GetShapes(object slide)
        {
            Slide pptSlide = slide as Slide;
            if (pptSlide != null)
            {
                return pptSlide.Shapes;
            }

            Master pptMaster = slide as Master;
            if (pptMaster != null)
            {
                return pptMaster.Shapes;
            }

            CustomLayout clSlide = slide as CustomLayout;
            if (clSlide != null)
            {
                return clSlide.Shapes;
            }

            return null;
        }

        /// <summary>
        /// Gets the selected shape in the window.
        /// </summary>
        /// <param name="window">The window to get selection of.</param>
        /// <returns>The shape range of selected items in the window.</returns>
        static private ShapeRange GetSelectedShapes(DocumentWindow window)
        {
            Selection selection = window.Selection;
            if (selection != null)
            {
                try
                {
                    if (selection.Type == PpSelectionType.ppSelectionShapes ||
                        selection.Type == PpSelectionType.ppSelectionText)
                    {
                        return selection.HasChildShapeRange ? selection.ChildShapeRange : selection.ShapeRange;
                    }
                }
                finally
                {
                    ComObjects.Release(selection);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the number of shapes selected in the active window.
        /// </summary>
        /// <returns>The number of shapes selected in the active window.</returns>
        static private int GetShapeCount()
        {
            ShapeRange shapes = GetSelectedShapes();
            if (shapes != null)
            {
                try
                {
                    return shapes.Count;
                }
                finally
                {
                    ComObjects.Release(shapes);
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the page setup of the current presentation.
        /// </summary>
        /// <param name="window">The window to get page setup of.</param>
        /// <returns>The current presentation page setup.</returns>
        static private PageSetup GetPageSetup(DocumentWindow window)
        {
            if (window != null)
            {
                _Application application = window.Application;

                if (application != null)
                {
                    try
                    {
                        Presentations presentations = application.Presentations;

                        if (presentations != null)
                        {
                            try
                            {
                                if (presentations.Count > 0)
                                {
                                    Presentation presentation = application.ActivePresentation;

                                    if (presentation != null)
                                    {
                                        try
                                        {
                                            return presentation.PageSetup;
                                        }
                                        finally
                                        {
                                            ComObjects.Release(presentation);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                ComObjects.Release(presentations);
                            }
                        }
                    }
                    finally
                    {
                        ComObjects.Release(application);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the default insert point.
        /// </summary>
        /// <param name="window">The current window.</param>
        /// <param name="defaultPoint">The default insert location.</param>
        /// <returns>The default insert point.</returns>
        static private PointF GetDefaultDropPoint(DocumentWindow window, PointF defaultPoint)
        {
            PageSetup pageSetup = GetPageSetup(window);
            if (pageSetup != null)
            {
                try
                {
                    return new PointF(pageSetup.SlideWidth / 2, pageSetup.SlideHeight / 2);
                }
                finally
                {
                    ComObjects.Release(pageSetup);
                }
            }
            else
            {
                return defaultPoint;
            }
        }

        /// <summary>
        /// Recursively sets the language id of the Shape.
        /// </summary>
        /// <param name="shape">The shape instance to set language to.</param>
        /// <param name="languageID">The language id.</param>
        static private void SetKeyboardLanguage(Shape shape, Office.MsoLanguageID languageID)
        {
            try
            {
                //Update TextFrame to set the default language
                if (shape.HasTextFrame == Office.MsoTriState.msoTrue)
                {
                    TextFrame textFrame = shape.TextFrame;
                    if (textFrame != null)
                    {
                        try
                        {
                            TextRange textRange = textFrame.TextRange;
                            if (textRange != null)
                            {
                                try
                                {
                                    textRange.LanguageID = languageID;
                                }
                                finally
                                {
                                    ComObjects.Release(textRange);
                                }
                            }
                        }
                        finally
                        {
                            ComObjects.Release(textFrame);
                        }
                    }
                }

                //Update GroupItems , if any
                if (shape.Type == Office.MsoShapeType.msoGroup)
                {
                    GroupShapes groupItems = shape.GroupItems;
                    try
                    {
                        for (int i = 1; i <= groupItems.Count; i++)
                        {
                            Shape childShape = groupItems[i];
                            try
                            {
                                SetKeyboardLanguage(childShape, languageID);
                            }
                            finally
                            {
                                ComObjects.Release(childShape);
                            }
                        }
                    }
                    finally
                    {
                        ComObjects.Release(groupItems);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while setting keyboard Language", e);
            }
        }

        /// <summary>
        /// Sets the keyboard language of the pasted object based on Presentation's keyboard language.
        /// </summary>
        /// <param name="shapes">The range of shapes to adjust the language of.</param>
        static private void SetPasteKeyboardLanguage(ShapeRange shapes)
        {
            try
            {
                Presentation presentation = GetActivePresentation();
                if (presentation == null)
                {
                    return;
                }

                Office.MsoLanguageID languageID;
                try
                {
                    languageID = presentation.DefaultLanguageID;
                }
                finally
                {
                    ComObjects.Release(presentation);
                }

                for (int i = 1; i <= shapes.Count; i++)
                {
                    SetKeyboardLanguage(shapes[i], languageID);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while setting keyboard Language", e);
            }
        }

        /// <summary>
        /// Inserts the shapes to the window specifier position in the 
        /// window slide position.
        /// </summary>
        /// <param name="window">The window to insert into.</param>
        /// <param name="point">The point to insert the shapes in.</param>
        /// <param name="position">The position of the shapes compared to point.</param>
        /// <param name="pasteUnique">if set to <c>true</c> the shape is moved away from identical shapes at the same place.</param>
        /// <param name="applyKeyboardLanguage">if set to <c>true</c> the presentation language is set on the pasted shapes.</param>
        /// <param name="resizeShapeName">The name of the shape whose text gets selected, or null.</param>
        /// <returns>true if the shapes were inserted; otherwise, false.</returns>
        static private bool InsertShapesInActiveWindow(DocumentWindow window, PointF point, PasteMode position, bool pasteUnique, bool applyKeyboardLanguage, string resizeShapeName)
        {
            object slide = GetActiveSlide(window);
            
            if (slide == null)
            {
                return false;
            }
            try
            {
                Shapes shapes = GetShapes(slide);

                if (shapes == null)
                {
                    return false;
                }
                try
                {
                    // Let pending messages be processed.
                    Application.DoEvents();

                    System.Threading.Thread.Sleep(0);

                    // Wait until the pasted data is available.
                    if (!ClipboardHelper.WaitForWindowToExecute(30, 10))
                    {
                        return false;
                    }

                    // Execute paste.
                    try
                    {
                        if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                        {
                            // Paste the data as PowerPoint shapes.
                            ShapeRange preparedShapes = shapes.PasteSpecial(PpPasteDataType.ppPasteShape, Office.MsoTriState.msoFalse, String.Empty, 0, String.Empty, Office.MsoTriState.msoFalse);
                            if (preparedShapes != null)
                            {
                                try
                                {
                                    // Select the pasted shapes.
                                    window.Activate();
                                    preparedShapes.Select(Office.MsoTriState.msoTrue);
                                }
                                finally
                                {
                                    ComObjects.Release(preparedShapes);
                                }
                            }
                        }
                        else
                        {
                           window.Activate();
                            ((Microsoft.Office.Core._CommandBars)RootObject.CommandBars).ExecuteMso("PasteSourceFormatting");

                            // Make sure the window has executed the command.
                            System.Windows.Forms.Application.DoEvents();

                            System.Threading.Thread.Sleep(0);
                        }
                    }
                    catch (COMException pe)
                    {
                        Logger.Verbose("PowerPoint paste failed", pe);
                        if (!pe.Message.Contains("The command cannot be used"))
                        {
                            // Clear the selection and paste through the view.
                            try
                            {
                                Selection sel = window.Selection;
                                if (sel != null)
                                {
                                    try
                                    {
                                        sel.Unselect();
                                    }
                                    finally
                                    {
                                        ComObjects.Release(sel);
                                    }
                                }
                            }
                            catch (Exception e)
                            {	// Forcefully swallow the exception.
                                Logger.Warn("Failed to unselect what we selected", e);
                            }


                            View view = window.View;
                            if (view != null)
                            {
                                try
                                {
                                    view.Paste();
                                }
                                catch
                                {
                                    if (Logger.LogLevel < LogLevel.Warning)
                                    {
                                        Logger.Error("PowerPoint paste failed", pe);
                                    }
                                    throw;
                                }
                                finally
                                {
                                    ComObjects.Release(view);
                                }
                            }
                        }
                        else
                        {
                            // The window is probably loading.
                            return false;
                        }
                    }

                    ShapeRange pastedShapes = GetSelectedShapes(window);
                    Shape out_shape = null;

                    if (pastedShapes != null)
                    {
                        try
                        {
                            // Place them relative to drop point in absolute coordinates.
                            if (pastedShapes.Count == 1)
                            {
                                out_shape = pastedShapes[1];
                            }
                            else if (pastedShapes.Count > 1)
                            {
                                // Grouping may be refused; ignore it then.
                                try
                                {
                                    out_shape = pastedShapes.Group();
                                }
                                catch(UnauthorizedAccessException)
                                {
                             
                                }

                            }

                            if ( out_shape != null )
                            {
                                PointF topleft = point;

                                // Setting position coordinates
                                switch (position)
                                {
                                    case PasteMode.TopLeft:
                                        // Nothing to account for here.
                                        break;
                                    case PasteMode.MouseMiddle:
                                    case PasteMode.Center:
                                        topleft.X -= out_shape.Width / 2;
                                        topleft.Y -= out_shape.Height / 2;
                                        break;
                                    default:
                                        // Should never hit it.
                                        throw new ArgumentException("unknown position value", "position");
                                }
                                
                                // Move the shape away from identical shapes at the same place.
                                if (pasteUnique)
                                {
                                    // Test for ranges.
                                    SizeF size = new SizeF(out_shape.Width, out_shape.Height);
                                    
                                    // Stash the shape boundaries
                                    List<RectangleF> rects = ShapeNativeRectangles(shapes, out_shape);
                                    
                                    while (rects.Exists(th => Math.Abs(th.X - topleft.X) <= 0.001 &&
                                                              Math.Abs(th.Y - topleft.Y) <= 0.001 &&
                                                              Math.Abs(th.Width - size.Width) <= 0.001 &&
                                                              Math.Abs(th.Height - size.Height) <= 0.001))
                                    {
                                        topleft.X += 12;
                                        topleft.Y += 12;
                                    }
                                }

                                try
                                {
                                    out_shape.Left = topleft.X;
                                    out_shape.Top = topleft.Y;
                                }
                                catch (Exception n)
                                {
                                    // Forcefully swallow the exception.
                                    Logger.Warn(
                                        "Failed to position the object. Proceeding not updated. The object is likely larger than the document itself.",
                                        n);
                                }

                                // Update the keyboard language for all sapes inside the pastedshape
                                if (applyKeyboardLanguage)
                                {
                                    SetPasteKeyboardLanguage(pastedShapes);
                                }

                                // Select the inserted shape.
                                window.Activate();
                                out_shape.Select(Office.MsoTriState.msoTrue);

                                if (!string.IsNullOrEmpty(resizeShapeName))
                                {
                                    try
                                    {
                                        Shape shape = null;

                                        try
                                        {
                                            // Shape from mockup is the only shape
                                            // OR
                                            // Shape from mockup is grouped with other shapes
                                            if (out_shape.Name == resizeShapeName)
                                            {
                                                // Shape from mockup is the only shape
                                                shape = out_shape;
                                            }
                                            else
                                            {
                                                // Find the shape in the group.
                                                shape = RecursivelyFindNamedShape(out_shape, resizeShapeName);
                                            }

                                            if (shape != null)
                                            {
                                                SelectTextRange(shape);
                                            }
                                        }
                                        finally
                                        {
                                            if (shape != null && shape != out_shape)
                                            {
                                                ComObjects.Release(shape);
                                            }
                                        }
                                    }
                                    catch (Exception rx)
                                    {
                                        // Forcefully swallow the exception.
                                        Logger.Warn("Failed to select text inside the shape {0}", rx, resizeShapeName);
                                    }
                                }
                                return true;
                            }
                        }
                        finally
                        {
                            ComObjects.Release(pastedShapes);
                            if (out_shape != null)
                            {
                                ComObjects.Release(out_shape);
                            }
                        }
                    }
                }
                finally
                {
                    ComObjects.Release(shapes);
                }
            }
            finally
            {
                ComObjects.Release(slide);
            }

            return false;
        }

        /// <summary>
        /// Gets the shape containing the notes.
        /// </summary>
        /// <param name="slide">The slide to search.</param>
        /// <returns>The shape containing the notes.</returns>
        static private Shape GetNotesTextShape(Slide slide)
        {
            SlideRange page = slide.NotesPage;
            if (page != null)
            {
                try
                {
                    Shapes notesShapes = page.Shapes;
                    if (notesShapes != null)
                    {
                        try
                        {
                            for (int i = 1; i <= notesShapes.Count; i++)
                            {
                                Shape shape = notesShapes[i];

                                if (shape != null)
                                {
                                    bool keep = true;
                                    try
                                    {
                                        if (shape.Type == Office.MsoShapeType.msoPlaceholder)
                                        {
                                            if (shape.HasTextFrame == Office.MsoTriState.msoTrue)
                                            {
                                                PlaceholderFormat placeholderFormat = shape.PlaceholderFormat;
                                                if (placeholderFormat != null)
                                                {
                                                    try
                                                    {
                                                        if (placeholderFormat.Type == PpPlaceholderType.ppPlaceholderBody)
                                                        {
                                                            keep = false;
                                                            return shape;
                                                        }
                                                        else
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        ComObjects.Release(placeholderFormat);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (keep)
                                        {
                                            ComObjects.Release(shape);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            ComObjects.Release(notesShapes);
                        }
                    }
                }
                finally
                {
                    ComObjects.Release(page);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the shape text.
        /// </summary>
        /// <param name="shape">The shape to get text of.</param>
        /// <returns>The shape text.</returns>
        static private string GetShapeText(Shape shape)
        {
            if (shape.HasTextFrame == Office.MsoTriState.msoTrue)
            {
                TextFrame notesFrame = shape.TextFrame;
                if (notesFrame != null)
                {
                    try
                    {
                        TextRange notesRange = notesFrame.TextRange;
                        if (notesRange != null)
                        {
                            try
                            {
                                return notesRange.Text.Trim();
                            }
                            finally
                            {
                                ComObjects.Release(notesRange);
                            }
                        }
                    }
                    finally
                    {
                        ComObjects.Release(notesFrame);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the list of unsorted positions of all shapes in collection.
        /// </summary>
        /// <param name="shapes">The collection of shapes.</param>
        /// <returns>The list of points of unsorted positions.</returns>
        static private List<PointF> GetSlideShapePositions(Shapes shapes)
        {
            List<PointF> unsorted = new List<PointF>();

            // Gathering unsorted points.
            for (int i = 1; i <= shapes.Count; i++)
            {
                Shape shape = shapes[i];
                try
                {
                    unsorted.Add(new PointF(shape.Left, shape.Top));
                }
                finally
                {
                    ComObjects.Release(shape);
                }
            }

            return unsorted;
        }

        /// <summary>
        /// Gets the bounds of all shapes in the collection except one.
        /// </summary>
        /// <param name="shapes">The collection of shapes.</param>
        /// <param name="exclude">The shape to leave out.</param>
        /// <returns>The list of shape bounds.</returns>
        static private List<RectangleF> ShapeNativeRectangles(Shapes shapes, Shape exclude)
        {
            List<RectangleF> unsorted = new List<RectangleF>();

            for (int i = 1; i <= shapes.Count; i++)
            {
                Shape shape = shapes[i];
                if (shape != null)
                {
                    try
                    {
                        if (shape != exclude)
                        {
                            unsorted.Add(new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height));
                        }
                    }
                    finally
                    {
                        ComObjects.Release(shape);
                    }
                }
            }

            return unsorted;
        }

        /// <summary>
        /// Searches the group items of the shape for the shape with the name.
        /// </summary>
        /// <param name="shape">The group shape to search.</param>
        /// <param name="name">The name of the shape.</param>
        /// <returns>The shape with the specified name or null.</returns>
        static private Shape RecursivelyFindNamedShape(Shape shape, string name)
        {
            if (shape.Type == Office.MsoShapeType.msoGroup)
            {
                GroupShapes groupShapes = shape.GroupItems;

                try
                {
                    for (int i = 1; i <= groupShapes.Count; i++)
                    {
                        Shape nestedShape = groupShapes[i];
                        bool keep = false;
                        try
                        {
                            if (nestedShape.Name == name)
                            {
                                keep = true;
                                return nestedShape;
                            }
                        }
                        finally
                        {
                            if (!keep)
                            {
                                ComObjects.Release(nestedShape);
                            }
                        }
                    }
                }
                finally
                {
                    ComObjects.Release(groupShapes);
                }
            }

            return null;
        }

        /// <summary>
        /// Selects the text range in a shape.
        /// </summary>
        /// <param name="shape">The shape to select text in.</param>
        static private void SelectTextRange(Shape shape)
        {
            if (shape.HasTextFrame == Office.MsoTriState.msoTrue)
            {
                TextFrame textFrame = shape.TextFrame;
                if (textFrame != null)
                {
                    try
                    {
                        TextRange textRange = textFrame.TextRange;
                        if (textRange != null)
                        {
                            try
                            {
                                textRange.Select();
                            }
                            finally
                            {
                                ComObjects.Release(textRange);
                            }
                        }
                    }
                    finally
                    {
                        ComObjects.Release(textFrame);
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
