/*
 * Runs a timed, randomized workload against a shape library and the PowerPoint slide it takes
 * shapes from. Run loops on the calling thread, doing one weighted random operation per pass and
 * pumping Windows Forms messages between passes, until the running time elapses or Stop sets a
 * flag. Operations that add or edit library shapes first create a random PowerPoint shape and
 * select it. They then copy it through the clipboard to get its data, format and screenshot, and
 * delete the temporary shape afterwards. Targets are picked uniformly from a flattened view of the
 * whole category tree, and most operations skip their library change when no suitable target
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using Lantevex.QuataTor.AddIn.Ppt;
using Lantevex.QuataTor.AddIn.TaskPanes;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

namespace Lantevex.QuataTor.AddIn.Tests
{
    /// <summary>
    /// Holds no threads of its own: every operation runs synchronously inside Run, on whichever
    /// thread calls it, which must be able to reach the clipboard and the PowerPoint object model.
    /// </summary>
    sealed class StressTest
    {
        /// <summary>
        /// Shape collection on which temporary shapes are created, grouped and deleted; every shape
        /// the test makes here is released once the operation that made it is done with it.
        /// </summary>
        private Shapes _shapes;
        private IShapeLibrary _library;
        /// <summary>
        /// Passed to the paste helper when a library shape is pasted back into the active window.
        /// </summary>
        private ShapeLibraryTaskPaneContainer _shapeLibraryTaskPane;

        /// <summary>
        /// UTC time at which the current Run began; the loop compares start plus running time
        /// against the current UTC time on every pass.
        /// </summary>
        private DateTime _start;
        private TimeSpan _stressTestRunningTime;

        /// <summary>
        /// _isRunning guards against a second Run, which could otherwise be entered from a UI event
        /// dispatched by DoEvents inside the loop; _isStopping is the flag Stop sets and the loop
        /// polls.
        /// </summary>
        private bool _isRunning;
        private bool _isStopping;

        /// <summary>
        /// One shared generator drives every random choice, so all operations in a run draw from a
        /// single sequence.
        /// </summary>
        private Random _random = new Random();


        /// <summary>
        /// Rejects null collaborators up front; runningTime is not checked, and a zero or negative
        /// value makes Run log its start and finish without doing any operation.
        /// </summary>
        public StressTest(Shapes shapes, IShapeLibrary library, ShapeLibraryTaskPaneContainer taskPane, TimeSpan runningTime)
        {
            if (shapes == null) throw new ArgumentNullException("shapes");
            if (library == null) throw new ArgumentNullException("library");
            if (taskPane == null) throw new ArgumentNullException("taskPane");

            _shapes = shapes;
            _library = library;
            _shapeLibraryTaskPane = taskPane;
            _stressTestRunningTime = runningTime;
        }

        public void Run()
        {
            // Throws instead of nesting, because DoEvents can dispatch a click that calls Run
            // again while the loop is still active.
            if (_isRunning) throw new InvalidOperationException("Already running.");

            // The stop flag is cleared before the loop starts, so a Stop issued before this Run
            // began has no effect on it.
            _isStopping = false;
            _start = DateTime.UtcNow;
            _isRunning = true;


            // Convert.ToInt32 rounds the seconds to the nearest integer for the log, so 90.6
            // seconds is shown as 91.
            Logger.Info("Beginning stresstest, running for {0} seconds", Convert.ToInt32(_stressTestRunningTime.TotalSeconds));
            // The condition is checked only between operations, so a Stop or the deadline takes
            // effect once the current operation has returned, never in the middle of one.
            while (!_isStopping && _start.Add(_stressTestRunningTime) > DateTime.UtcNow)
            {
                NextOperation();
                // Pumping messages here is what lets a UI handler call Stop while Run still
                // occupies the thread.
                System.Windows.Forms.Application.DoEvents();
            }
            Logger.Info("Finished stresstest");
            // If an operation throws, the exception leaves Run before this line and _isRunning
            // stays true, so later calls to Run throw.
            _isRunning = false;
        }

        public void Stop()
        {
            _isStopping = true;
        }

        /// <summary>
        /// Returns a new bitmap of the given size, filled with the background colour and showing
        /// the text in bold Tahoma centred on it; the caller owns and must dispose it.
        /// </summary>
        private static Bitmap CreateTextureImage(string text, int width, int height, Color background, Color foreground, float fontSize)
        {
            using (System.Drawing.Font boldFont = new System.Drawing.Font("Tahoma", fontSize, FontStyle.Bold, GraphicsUnit.Point))
            {
                var size = default(RectangleF);
                // A throwaway 1x1 bitmap supplies a Graphics object for measuring, because the
                // target bitmap is created only after the text layout is known.
                using (Bitmap dummy = new Bitmap(1, 1))
                    using (Graphics dummyGraphics = Graphics.FromImage(dummy))
                    {
                        // The text is measured wrapped to the bitmap width and centred: for width
                        // 200, height 100 and a measured 80x20 block the layout rectangle starts
                        // at (60, 40). Text taller than the bitmap gets a negative top and is
                        // clipped.
                        var s = dummyGraphics.MeasureString(text, boldFont, width);
                        size = new RectangleF((float)((width - s.Width) / 2),
                            (float)((height - s.Height) / 2), s.Width, s.Height);
                    }

                var bmp = new Bitmap(width, height);

                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(background);
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    using (SolidBrush forebursh = new SolidBrush(foreground))
                        g.DrawString(text, boldFont, forebursh, size);
                }
                return bmp;
            }
        }

        /// <summary>
        /// Draws 0 to 24 and maps it to weighted operations out of 25: adding shapes has 10 slots
        /// (40%), editing and pasting 3 each, renaming categories 2, and the other seven operations
        /// 1 each, so the library tends to grow during a run.
        /// </summary>
        private void NextOperation()
        {
            switch (_random.Next(0, 25))
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    AddShape();
                    break;
                case 10:
                case 11:
                case 12:
                    EditShapeData();
                    break;
                case 13:
                    RemoveShape();
                    break;
                case 14:
                case 15:
                case 16:
                    PasteShape();
                    break;
                case 17:
                    AddCategory();
                    break;
                case 18:
                case 19:
                    RenameCategory();
                    break;
                case 20:
                    ChangeCategory();
                    break;
                case 21:
                    CopyShapeToCategory();
                    break;
                case 22:
                    MoveShapeToCategory();
                    break;
                case 23:
                    CopyCategoryToCategory();
                    break;
                case 24:
                    MoveCategoryToCategory();
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The loop bound calls _random.Next on every pass, so the length is not uniform: each pass
        /// continues only while a fresh draw exceeds the index. The result still has at least
        /// minLength characters (every draw is at least minLength) and at most maxLength, and
        /// shorter strings are favoured.
        /// </summary>
        private string CreateString(int minLength, int maxLength)
        {
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < _random.Next(minLength, maxLength + 1); i++)
            {
                // Characters are printable ASCII from 32 to 126, so a string may contain spaces,
                // quotes, commas and other punctuation.
                text.Append(Char.ConvertFromUtf32(_random.Next(32, 127)));
            }
            return text.ToString();
        }

        /// <summary>
        /// Returns one of three fixed tag strings with equal chance, including an empty one, so
        /// both tagged and untagged shapes occur.
        /// </summary>
        private string CreateTags()
        {
            switch (_random.Next(0, 3))
            {
                case 0:
                    return "stresstest";
                case 1:
                    return "stress, test, tags";
                case 2:
                    return string.Empty;
                default:
                    throw new InvalidOperationException();
            }
        }

        private System.Drawing.Color CreateRandomColor()
        {
            // The three-argument FromArgb yields a fully opaque colour.
            return Color.FromArgb(_random.Next(0, 256), _random.Next(0, 256), _random.Next(0, 256));
        }

        /// <summary>
        /// Adds one random shape to the slide and returns it; the caller must release the returned
        /// COM object. It returns null only when the group case gets no range back.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Shape CreateRandomShape(bool onlyCreateBasicShapes)
        {

            Microsoft.Office.Interop.PowerPoint.Shape shape = null;
            // With onlyCreateBasicShapes the draw covers only 0 to 9, which leaves out groups (10)
            // and tables (11); group members are made this way, so a group never contains a group
            // or a table.
            int param = _random.Next(0, 12 - (onlyCreateBasicShapes ? 2 : 0));
            switch (param)
            {
                case 0:
                    {
                        //add random callout
                        shape = _shapes.AddCallout(MsoCalloutType.msoCalloutFour,
                                                   _random.Next(0, 200), _random.Next(0, 200), _random.Next(10, 200), _random.Next(10, 200));
                    }
                    break;
                case 1:
                    {
                        //add random line
                        shape = _shapes.AddLine(_random.Next(100), _random.Next(100), 
                                                100 + _random.Next(200), 100 + _random.Next(200));
                    }
                    break;
                // The image path renders random text to a bitmap with sides from 10 to 1999 pixels
                // and font size from 5 to 49, because AddPicture needs a file.
                case 2:
                    {
                        //add random image
                        using (var image = CreateTextureImage(CreateString(1, 50),
                                                              _random.Next(10, 2000), _random.Next(10, 2000),
                                                              CreateRandomColor(), CreateRandomColor(), _random.Next(5, 50)))
                        {
                            // A new GUID gives each temporary PNG a unique name in the temp
                            // folder, so repeated runs do not collide.
                            string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");
                            image.Save(tempFile, System.Drawing.Imaging.ImageFormat.Png);
                            try
                            {
                                // LinkToFile is false and SaveWithDocument is true, so the picture
                                // is embedded and no longer needs the temporary file, which is
                                // deleted right after the call.
                                shape = _shapes.AddPicture(
                                    tempFile, MsoTriState.msoFalse, MsoTriState.msoTrue, _random.Next(300), _random.Next(100), image.Width,
                                    image.Height);
                            }
                            finally
                            {
                                // The file is deleted in finally so that a failing AddPicture does
                                // not leave PNG files in the temp folder.
                                File.Delete(tempFile);
                            }
                        }
                    }
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                // Five of the twelve cases (3 to 7) produce autoshapes, making them the most
                // common kind of random shape.
                case 7:
                    {
                        //add random autoshape
                        var autoShapeType = (MsoAutoShapeType)_random.Next(1, 184);
                        // msoShapeNotPrimitive is swapped for a rectangle, as it is a value of the
                        // type enumeration rather than a drawable shape type; every other value
                        // from 1 to 183 is passed through.
                        if (autoShapeType == MsoAutoShapeType.msoShapeNotPrimitive)
                            autoShapeType = MsoAutoShapeType.msoShapeRectangle;
                        shape = _shapes.AddShape(autoShapeType, _random.Next(0, 200),
                                                 _random.Next(0, 200), _random.Next(10, 200), _random.Next(10, 200));
                    }
                    break;
                case 8:
                    {
                        //add random textbox
                        shape = _shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, _random.Next(0, 200),
                                                   _random.Next(0, 200), _random.Next(50, 200), _random.Next(20, 200));
                        PowerPointShapeHelper.SetShapeText(shape, CreateString(1, 50));
                    }
                    break;
                case 9:
                    {
                        //add random text effect
                        shape = _shapes.AddTextEffect(MsoPresetTextEffect.msoTextEffect1, CreateString(1, 50), "Tahoma",
                                                      _random.Next(5, 40), MsoTriState.msoTrue, MsoTriState.msoFalse,
                                                      _random.Next(200), _random.Next(200));
                    }
                    break;
                case 10:
                    {
                        //add random group
                        var shapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                        // As in CreateString, the bound is drawn anew on each pass, so a group has
                        // between 2 and 9 members, weighted toward fewer.
                        for (int i = 0; i < _random.Next(2, 10); i++)
                        {
                            shapes.Add(CreateRandomShape(true));
                        }
                        try
                        {
                            // Members are looked up by name to form a range, so Group receives
                            // exactly the shapes just created.
                            var range = _shapes.Range(shapes.Select(s => s.Name).ToArray());
                            if (range != null)
                            {
                                try
                                {
                                    shape = range.Group();
                                }
                                finally
                                {
                                    ComObjects.Release(range);
                                }
                            }
                        }
                        finally
                        {
                            // Each member's COM reference is released in finally whether grouping
                            // succeeded or not; the group shape itself is what is returned.
                            for (int i = 0; i < shapes.Count; i++)
                            {
                                ComObjects.Release(shapes[i]);
                            }
                        }
                    }
                    break;
                case 11:
                    {
                        //add random table
                        shape = _shapes.AddTable(_random.Next(1, 20), _random.Next(1, 20), _random.Next(200), _random.Next(200),
                                                 _random.Next(100, 400), _random.Next(50, 200));
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
            return shape;
        }

        /// <summary>
        /// Returns every descendant of category at all depths, without category itself: its direct
        /// children first, then each child's subtree in turn.
        /// </summary>
        private IEnumerable<ICategory> GetChildCategories(ICategory category)
        {
            var categories = new List<ICategory>(category.Categories);
            foreach (var child in category.Categories)
            {
                categories.AddRange(GetChildCategories(child));
            }
            return categories;
        }

        /// <summary>
        /// Flattens the whole tree, root categories and all their descendants, and picks one
        /// uniformly; returns null only when the library has no categories.
        /// </summary>
        private ICategory GetRandomCategory()
        {
            var categories = new List<ICategory>(_library.Categories);
            foreach (var child in _library.Categories)
            {
                categories.AddRange(GetChildCategories(child));
            }

            if (categories.Count > 0)
                return categories[_random.Next(0, categories.Count)];

            return null;
        }

        /// <summary>
        /// Unlike GetChildCategories, the result includes the category's own shapes as well as
        /// those of all its descendants.
        /// </summary>
        private IEnumerable<IShape> GetChildShapes(ICategory category)
        {
            var shapes = new List<IShape>(category.Shapes);
            foreach (var child in category.Categories)
            {
                shapes.AddRange(GetChildShapes(child));
            }
            return shapes;
        }

        /// <summary>
        /// Picks uniformly among the shapes in every category of the tree; returns null when there
        /// are none.
        /// </summary>
        private IShape GetRandomShape()
        {
            var shapes = new List<IShape>();
            foreach (var child in _library.Categories)
            {
                shapes.AddRange(GetChildShapes(child));
            }

            if (shapes.Count > 0)
                return shapes[_random.Next(0, shapes.Count)];

            return null;
        }

        /// <summary>
        /// Copies the current PowerPoint selection to the clipboard and reads back its data stream
        /// and format, plus a screenshot. The result is always returned, and Data or Screenshot may
        /// be null, so callers check both before use. Position is not set here.
        /// </summary>
        private ShapeDataRequestedEventArgs GetRandomShapeData()
        {
            var result = new ShapeDataRequestedEventArgs();

            string dataFormat = null;
            // The shape to capture is whatever is selected at this point, which is why callers
            // select their temporary shape and pump messages before calling this.
            var range = PptUtils.GetSelectedShapes();
            if (range != null)
            {
                try
                {
                    range.Copy();

                    // We have to yield to Windows Forms apartment for clipboard access to succeed.
                    System.Windows.Forms.Application.DoEvents();

                    var data = ClipboardHelper.GetDataObject(out dataFormat);
                    result.Data = data;
                    if (data != null)
                    {
                        // The stream is rewound before the probe read; a first byte of zero only
                        // produces a warning, and the data is still returned.
                        data.Seek(0, SeekOrigin.Begin);
                        if (data.ReadByte() == 0)
                        {
                            Logger.Warn("Received data with length 0");
                        }
                    }
                    if (result.Data == null)
                    {
                        Logger.Error("Clipboard data is null after all retries");
                    }
                }
                finally
                {
                    ComObjects.Release(range);
                }
            }
            else
            {
                Logger.Error("Could not retrieve shape range to copy");
            }

            if (result.Data != null)
            {
                // The format and screenshot are filled in only when data was obtained, so a null
                // Data always comes with a null Screenshot.
                result.DataFormat = dataFormat;

                result.Screenshot = ClipboardHelper.GetScreenshot();
                if (result.Screenshot == null)
                {
                    Logger.Error("Could not retrieve screenshot");
                }
            }

            return result;
        }
        /// <summary>
        /// Creates a random temporary shape, captures it through the clipboard and adds it as a new
        /// library shape with a random name and tags.
        /// </summary>
        private void AddShape()
        {
            Logger.Info("Adding shape to shape library");

            var shape = CreateRandomShape(false);
            if (shape != null)
            {
                try
                {
                    ICategory category = null;

                    // An empty library gets a new root category first, so GetRandomCategory below
                    // cannot return null and category is always set.
                    if (_library.Categories.Count() == 0)
                    {
                        category = _library.AddCategory(CreateString(1, 50)).Execute();
                    }
                    else
                    {
                        category = GetRandomCategory();
                    }

                    // Selecting the shape makes it the selection that GetRandomShapeData copies.
                    shape.Select(MsoTriState.msoTrue);

                    // We have to yield to Windows Forms apartment for clipboard access to succeed.
                    System.Windows.Forms.Application.DoEvents();

                    var eventArguments = GetRandomShapeData();

                    if (eventArguments.Data != null && eventArguments.Screenshot != null)
                    {
                        // The icon is the screenshot scaled down to fit 96x96 pixels.
                        var icon = Utils.ScaleDownImage(eventArguments.Screenshot, new System.Drawing.Size(96, 96));
                        var name = CreateString(1, 50);
                        var addShapeRequest = category.AddShape(icon, eventArguments.Screenshot, eventArguments.Data, eventArguments.DataFormat, string.Empty, eventArguments.Position, name, CreateTags());
                        // The screenshot and icon are disposed in the request's Complete handler
                        // instead of right here, so they stay alive until the request reports
                        // completion.
                        addShapeRequest.Complete += delegate
                        {
                            eventArguments.Screenshot.Dispose();
                            icon.Dispose();
                        };
                        Logger.Verbose("Added shape {0} to library", name);
                        addShapeRequest.Execute();
                    }
                    // The temporary shape is removed from the slide whether or not it was added to
                    // the library; its COM reference is released in finally.
                    shape.Delete();
                }
                finally
                {
                    ComObjects.Release(shape);
                }
            }
        }

        /// <summary>
        /// Chooses one of three edits with equal chance: replace a shape's captured content, rename
        /// it, or retag it.
        /// </summary>
        private void EditShapeData()
        {
            Logger.Info("Trying to edit the shape data of an existing shape in the shape library");
            switch (_random.Next(0, 3))
            {
                case 0:
                    EditShapeDataShape();
                    break;
                case 1:
                    EditShapeDataName();
                    break;
                case 2:
                    EditShapeDataTags();
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Replaces the content of a random library shape with a freshly created and captured
        /// shape. The temporary shape is created and then deleted even when the library has no
        /// shapes to edit.
        /// </summary>
        private void EditShapeDataShape()
        {
            var shape = CreateRandomShape(false);
            if (shape != null)
            {
                try
                {
                    shape.Select(MsoTriState.msoTrue);

                    // We have to yield to Windows Forms apartment for clipboard access to succeed.
                    System.Windows.Forms.Application.DoEvents();

                    var originalShape = GetRandomShape();
                    if (originalShape != null)
                    {
                        Logger.Verbose("Editing shape {0}", originalShape.Name);
                        var eventArguments = GetRandomShapeData();
                        if (eventArguments.Data != null && eventArguments.Screenshot != null)
                        {
                            var icon = Utils.ScaleDownImage(eventArguments.Screenshot, new System.Drawing.Size(96, 96));
                            try
                            {
                                // Position, icon, screenshot, data and format are all set in one
                                // SetProperties request, so the library shape's stored content and
                                // previews are replaced together.
                                var properties = new Dictionary<ShapeProperty, object>();
                                properties.Add(ShapeProperty.Position, eventArguments.Position);
                                properties.Add(ShapeProperty.Icon, icon);
                                properties.Add(ShapeProperty.Screenshot, eventArguments.Screenshot);
                                properties.Add(ShapeProperty.Shape, eventArguments.Data);
                                properties.Add(ShapeProperty.DataFormat, eventArguments.DataFormat);
                                var setPropertiesRequest = originalShape.SetProperties(properties);
                                setPropertiesRequest.Execute();
                            }
                            finally
                            {
                                // Here the images are disposed as soon as Execute returns, unlike
                                // AddShape, which waits for the request's Complete event.
                                eventArguments.Screenshot.Dispose();
                                icon.Dispose();
                            }
                        }
                    }
                    shape.Delete();
                }
                finally
                {
                    ComObjects.Release(shape);
                }
            }
        }

        private void EditShapeDataName()
        {
            var originalShape = GetRandomShape();
            if (originalShape != null)
            {
                // Name is set directly on the shape, with no request object or Execute call.
                originalShape.Name = CreateString(1, 50);
            }
        }

        private void EditShapeDataTags()
        {
            var originalShape = GetRandomShape();
            if (originalShape != null)
            {
                originalShape.Tags = CreateTags();
            }
        }

        private void RemoveShape()
        {
            Logger.Info("Removing a shape from the library");

            var originalShape = GetRandomShape();
            if (originalShape != null)
            {
                // The shape is removed through the category that owns it.
                originalShape.Category.RemoveShape(originalShape).Execute();
            }
        }

        private void PasteShape()
        {
            Logger.Info("Pasting a shape from the library");

            var originalShape = GetRandomShape();
            if (originalShape != null)
            {
                Logger.Verbose("Pasting shape {0}", originalShape.Name);
                // The third argument is a random true or false, since Convert.ToBoolean maps 0 to
                // false and 1 to true, so both variants of the paste are exercised.
                if (!PptUtils.PasteShapeIntoActiveWindow(originalShape.Data, originalShape.DataFormat, Convert.ToBoolean(_random.Next(0, 2)), originalShape.EditShapeName, _shapeLibraryTaskPane))
                {
                    Logger.Warn("Could not paste shape {0} (Format: {1})", originalShape.Name, originalShape.DataFormat);
                }

                // Whatever is selected after the paste is deleted, even when the paste reported
                // failure.
                var selection = PptUtils.GetSelection();
                if (selection != null)
                {
                    try
                    {
                        selection.Delete();
                    }
                    catch (System.Runtime.InteropServices.COMException ex)
                    {
                        Logger.Warn("Failed to delete pasted shape", ex);
                    }
                    finally
                    {
                        ComObjects.Release(selection);
                    }
                }
            }
        }

        private void AddCategory()
        {
            Logger.Info("Adding a category to the library");
            // One draw in six adds a root category; the other five add a child under a random
            // existing category, falling back to the root when there is none yet.
            switch (_random.Next(0, 6))
            {
                case 0:
                    _library.AddCategory(CreateString(1, 50)).Execute();
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    var parentCategory = GetRandomCategory();
                    if (parentCategory != null)
                        parentCategory.AddCategory(CreateString(1, 50)).Execute();
                    else
                        _library.AddCategory(CreateString(1, 50)).Execute();
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        private void RenameCategory()
        {
            Logger.Info("Renaming a category in the library");
            var category = GetRandomCategory();
            if (category != null)
            {
                // Picks with equal chance among renaming, toggling ShowShapeNames, and setting one
                // of four icon sizes; only the rename uses random text.
                switch (_random.Next(0, 3))
                {
                    case 0:
                        category.Name = CreateString(1, 50);
                        break;
                    case 1:
                        category.ShowShapeNames = !category.ShowShapeNames;
                        break;
                    case 2:
                        switch (_random.Next(0, 4))
                        {
                            case 0:
                                category.ShapeIconSize = ShapeIconSize.Size16;
                                break;
                            case 1:
                                category.ShapeIconSize = ShapeIconSize.Size32;
                                break;
                            case 2:
                                category.ShapeIconSize = ShapeIconSize.Size64;
                                break;
                            case 3:
                                category.ShapeIconSize = ShapeIconSize.Size96;
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Removes a random category, through its parent when it has one and through the library
        /// when it is a root category.
        /// </summary>
        private void ChangeCategory()
        {
            Logger.Info("Removing a category from the library");
            var category = GetRandomCategory();
            if (category != null)
            {
                if (category.ParentCategory != null)
                    category.ParentCategory.RemoveCategory(category).Execute();
                else
                    _library.RemoveCategory(category).Execute();
            }
        }

        private void CopyShapeToCategory()
        {
            Logger.Info("Copying a shape to another category in the library");
            var shape = GetRandomShape();
            if (shape != null)
            {
                // The destination may be the shape's own category, so copies within the same
                // category also occur.
                var destinationCategory = GetRandomCategory();
                if (destinationCategory != null)
                {
                    shape.CopyTo(destinationCategory).Execute();
                }
            }
        }

        private void MoveShapeToCategory()
        {
            Logger.Info("Moving a shape to another category in the library");
            var shape = GetRandomShape();
            if (shape != null)
            {
                var destinationCategory = GetRandomCategory();
                // Moves into the shape's current category are skipped, so each executed move
                // changes the owning category.
                if (destinationCategory != null && destinationCategory != shape.Category)
                {
                    shape.MoveTo(destinationCategory).Execute();
                }
            }
        }

        private void CopyCategoryToCategory()
        {
            Logger.Info("Copying a category to another category in the library");
            var sourceCategory = GetRandomCategory();
            if (sourceCategory != null)
            {
                ICategory destinationCategory = null;
                // Five draws in six target a random category; the sixth targets the library root,
                // which is shown by leaving destinationCategory null.
                switch (_random.Next(0, 6))
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        {
                            destinationCategory = GetRandomCategory();
                        }
                        break;
                    case 5:
                        {
                            destinationCategory = null;
                        }
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                if (destinationCategory != null)
                {
                    // A copy into the source itself or into one of its descendants is skipped,
                    // because that would place a category inside its own subtree.
                    if (destinationCategory == sourceCategory || destinationCategory.IsDescendantOf(sourceCategory))
                        return;
                }

                // A null destination means copying to the library root through the source's
                // ShapeLibrary.
                if (destinationCategory != null)
                    sourceCategory.CopyTo(destinationCategory, null).Execute();
                else
                    sourceCategory.CopyTo(sourceCategory.ShapeLibrary, null, false).Execute();
            }
        }

        private void MoveCategoryToCategory()
        {
            Logger.Info("Moving a category to another category in the library");
            var sourceCategory = GetRandomCategory();
            if (sourceCategory != null)
            {
                var destinationCategory = GetRandomCategory();
                // Choosing the current parent would not move anything, so that case is turned into
                // a move to the library root; for example, B under A with A drawn as destination
                // ends up as a root category.
                if (destinationCategory == sourceCategory.ParentCategory)
                    destinationCategory = null;

                if (destinationCategory != null)
                {
                    // As with copying, moving a category into itself or into one of its
                    // descendants is skipped.
                    if (destinationCategory == sourceCategory || destinationCategory.IsDescendantOf(sourceCategory))
                        return;
                }

                if (destinationCategory != null)
                    sourceCategory.MoveTo(destinationCategory).Execute();
                else
                    sourceCategory.MoveTo(sourceCategory.ShapeLibrary).Execute();
            }
        }
    }
}
