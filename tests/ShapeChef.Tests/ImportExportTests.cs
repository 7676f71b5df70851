using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ionic.Zip;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.AddIn.TaskPanes;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PowerPointHost;
using Xunit;
using Application = System.Windows.Forms.Application;
using Form = System.Windows.Forms.Form;

namespace ShapeChef.Tests
{
    /// <summary>Jobs 9-11: ribbon "Import shapes", the Import folder at start-up and the category menu "Export".</summary>
    [Collection("Host")]
    public class ImportExportTests : IDisposable
    {
        private const string ImportShapesId = "adxRibbonButton_ShapeChef_AddShapeLibrary2";
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        // one folder for every test, emptied and kept: Mono's file dialog opens in the last folder used and refuses one that is gone
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sc-import");

        public ImportExportTests() => Directory.CreateDirectory(dir);

        public void Dispose()
        {
            Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
        }

        private static IEnumerable<Control> All(Control control) => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));

        /// <summary>Answers the next forms that match (default: modal dialogs), one after the other, on the host's UI thread.</summary>
        private static Task Answer(Host host, Func<Form, bool> match, params Action<Form>[] answers) => Task.Run(() =>
        {
            foreach (Action<Form> answer in answers)
            {
                var end = DateTime.UtcNow.AddSeconds(60);
                while (!host.Invoke(() =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (match?.Invoke(f) ?? f.Modal));
                    if (form != null)
                    {
                        AddInTests.AssertLaidOut(host, form);
                        answer(form);
                    }
                    return form != null;
                }))
                {
                    Assert.True(DateTime.UtcNow < end, "no dialog");
                    Thread.Sleep(50);
                }
                Thread.Sleep(200);
            }
        });

        /// <summary>Types the file names into the file dialog and presses Open (Save).</summary>
        private static Action<Form> Choose(params string[] paths) => form =>
        {
            All(form).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text =
                paths.Length == 1 ? paths[0] : string.Join(" ", paths.Select(p => "\"" + p + "\""));
            ((Button)form.AcceptButton).PerformClick();
        };

        /// <summary>Clicks the ribbon's Import shapes and picks the files in the file dialog, then answers the further dialogs.
        /// The files are written once the dialog shows: Mono's dialog makes thumbnails of listed images on a thread that fails when the dialog closes first.</summary>
        private static void Import(Host host, Func<string[]> files, params Action<Form>[] then)
        {
            Task dialogs = Answer(host, null, new Action<Form>[] { form => Choose(files())(form) }.Concat(then).ToArray());
            Assert.True(host.ClickRibbonControl(ImportShapesId));
            dialogs.Wait();
        }

        private static byte[] Png(int size = 16)
        {
            using (var bitmap = new Bitmap(size, size))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        private string File(string name, object content)
        {
            string path = Path.Combine(dir, name);
            if (content is string text) System.IO.File.WriteAllText(path, text); else System.IO.File.WriteAllBytes(path, (byte[])content);
            return path;
        }

        private string Zip(string name, params (string Name, object Content)[] entries)
        {
            using (var zip = new ZipFile())
            {
                foreach (var (entry, content) in entries)
                {
                    if (content is string text) zip.AddEntry(entry, text); else zip.AddEntry(entry, (byte[])content);
                }
                zip.Save(Path.Combine(dir, name));
            }
            return Path.Combine(dir, name);
        }

        private string Pmst(string name, string category) => Zip(name,
            ("data", $"<data version='1.0'><name>{category}</name><showshapenames>true</showshapenames></data>"),
            ("7f3a/metadata.xml", "<metadata version='1.0'><name>Cloud</name><tags>sky</tags><dataFormat>PowerPointStandIn.Shapes</dataFormat></metadata>"),
            ("7f3a/data.xml", "<shapes/>"), ("7f3a/icon.png", Png()), ("7f3a/preview.png", Png()));

        /// <summary>The pane's category view of the shown library once that library is loaded (its first paint loads it), or null.</summary>
        private static CategoryContainer Shown(Host host, int seconds)
        {
            var pane = (ShapeLibraryTaskPaneContainer)AddInTests.TaskPane(host).Control;
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(50))
            {
                CategoryContainer shown = host.Invoke(() => All(pane).OfType<CategoryContainer>().SingleOrDefault(c => c.Visible && c.GetShapeLibrary()?.IsLoaded == true));
                if (shown != null && host.Invoke(() => pane.CanImportShapes))
                {
                    return shown;
                }
            }
            return null;
        }

        /// <summary>The categories of the shown library as "name:shape,shape".</summary>
        private static string[] Categories(Host host, CategoryContainer shown) => host.Invoke(() =>
            shown.GetShapeLibrary().Categories.Select(c => c.Name + ":" + string.Join(",", c.Shapes.Select(s => s.Name))).ToArray());

        /// <summary>Starts the host and runs the test on the shown library. On Mono the library's pane is now and then made on the
        /// thread that loads the libraries (a start-up race of ShapeLibraryTaskPane) and then never paints or loads: start again.</summary>
        private static void Run(Action<Host, CategoryContainer> test)
        {
            for (int start = 1; ; start++)
            {
                Host host = Host.Start(typeof(AddinModule));
                try
                {
                    CategoryContainer shown = Shown(host, start < 3 ? 8 : 20);
                    Assert.True(shown != null || start < 3, "the shown library did not load");
                    if (shown != null)
                    {
                        test(host, shown);
                        return;
                    }
                }
                finally
                {
                    host.Close();
                }
            }
        }

        [Fact]
        public void ImportsPmstSbsxImagesAndNativeArchiveAsNewCategories() => Run((host, shown) =>
        {
            string presentation = Path.Combine(dir, "diagram.xml");
            host.Invoke(() =>
            {
                Presentation p = host.Application.Presentations.Add(MsoTriState.msoFalse);
                Slide slide = p.Slides.Add(1, PpSlideLayout.ppLayoutBlank);
                slide.Shapes.AddShape(MsoAutoShapeType.msoShapeOval, 10, 20, 100, 50);
                slide.NotesPage.Shapes[1].TextFrame.TextRange.Text = "<mscx name='hero'/>";
                p.Slides.Add(2, PpSlideLayout.ppLayoutBlank).Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 9, 9);
                p.SaveAs(presentation);
                p.Close();
            });
            string sbsx = Zip("story.sbsx", ("data/data.xml", "<productLabel name='Story' productlabels='off'/>"),
                ("data/stencils/hero/.xml", "<masterShape name='Hero' properties='person, big'/>"), ("data/data/diagram.pmst", System.IO.File.ReadAllBytes(presentation)));
            var archive = new ShapeLibraryCollectionArchive(Path.Combine(dir, "native"), null, false, "sccat").AddShapeLibrary("x").AddCategory("Boxes", "client");
            IShapeArchive box = archive.AddShape("Box");
            box.SaveShapeConfig(new ShapeConfig { Name = "Box", DataFormat = "PowerPointStandIn.Shapes" });
            box.SaveShapeData(new MemoryStream(new byte[] { 1 }));
            box.SaveShapeIcon(new MemoryStream(Png()));
            box.SaveShapePreviewImage(new MemoryStream(Png()));
            archive.Close();
            string[] before = Categories(host, shown);

            Import(host, () => new[] { Pmst("clouds.pmst", "Weather"), sbsx, File("a.png", Png()), File("b.jpg", Png()), archive.ArchiveFileName });

            Assert.Equal(new[] { "Boxes:Box", "Imported shapes:a,b", "Story:Hero", "Weather:Cloud" }, Categories(host, shown).Except(before).OrderBy(n => n));
            Assert.Equal(new[] { "person,big" }, host.Invoke(() => shown.GetShapeLibrary().Categories.Single(c => c.Name == "Story").Shapes.Select(s => s.Tags).ToArray()));

            // the pane's own insert puts an imported image on the slide as a picture
            IShape image = host.Invoke(() => shown.GetShapeLibrary().Categories.Last(c => c.Name == Strings.ImportShapesDefaultCategoryName).Shapes.First());
            ShapeLibraryJobsTests.PressEnter(host, (Control)AddInTests.TaskPane(host).Control, image);
            Shapes slide = host.Invoke(() => ((Slide)host.Application.ActiveWindow.View.Slide).Shapes);
            Assert.Equal(new[] { MsoShapeType.msoPicture }, host.Invoke(() => Enumerable.Range(1, slide.Count).Select(i => slide[i].Type).ToArray()));
        });

        [Fact]
        public void BrokenFileShowsTheFailureAndImportsNothing() => Run((host, shown) =>
        {
            string[] before = Categories(host, shown);
            string caption = null;
            Import(host, () => new[] { File("broken.pmst", "no zip") }, box => { caption = box.Text; box.Close(); });
            Assert.Equal(Consts.AppName, caption);
            Assert.Equal(before, Categories(host, shown));
            string log = string.Concat(Directory.GetFiles(Consts.LogFileDirectory, "*.log").Select(f => { using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) return r.ReadToEnd(); }));
            Assert.Contains(string.Format(Strings.ImportFileFailure, "broken.pmst"), log);
        });

        [Fact]
        public void AbortInTheProgressFormStopsTheImport() => Run((host, shown) =>
        {
            Task abort = Answer(host, f => f is ProgressForm, form => typeof(Control).GetMethod("OnClick", Hidden).Invoke(All(form).Single(c => c.Text == Strings.AbortButton), new object[] { EventArgs.Empty }));
            Import(host, () => Enumerable.Range(0, 40).Select(i => File("img" + i + ".png", Png(400))).ToArray());
            abort.Wait();
            Assert.InRange(host.Invoke(() => shown.GetShapeLibrary().Categories.Last(c => c.Name == Strings.ImportShapesDefaultCategoryName).ShapeCount), 1, 39);
        });

        [Fact]
        public void ImportFolderIsImportedIntoTheFirstLibraryAtStartUp()
        {
            // the first start makes the default library; a category of it is exported from the add-in and stays in it
            Run((host, shown) => host.Invoke(() =>
            {
                ICategory kept = shown.GetShapeLibrary().AddCategory("Kept").Execute();
                kept.AddShape(new Bitmap(16, 16), new Bitmap(32, 32), new MemoryStream(new byte[] { 1 }), "PowerPointStandIn.Shapes", string.Empty, null, "Up").Execute();
                kept.Export(Path.Combine(dir, "My export.pmst"));
            }));
            Directory.CreateDirectory(Consts.ImportDirectory);
            string dropped = Path.Combine(Consts.ImportDirectory, "dropped.pmst"), exported = Path.Combine(Consts.ImportDirectory, "My export.pmst");
            System.IO.File.Copy(Pmst("dropped.pmst", "Dropped"), dropped);
            System.IO.File.Copy(Path.Combine(dir, "My export.pmst"), exported);
            Run((host, shown) =>
            {
                AddInTests.WaitFor(host, () => !System.IO.File.Exists(dropped) && !System.IO.File.Exists(exported));
                Assert.Subset(new HashSet<string>(Categories(host, shown)), new HashSet<string> { "Kept:Up", "Kept 2:Up", "Dropped:Cloud" });
                // and the pane shows every category on this start
                AddInTests.WaitFor(host, () => shown.GetChildElements().OfType<CategoryControl>().Select(c => c.GetCategory().Name).OrderBy(n => n)
                    .SequenceEqual(shown.GetShapeLibrary().Categories.Select(c => c.Name).OrderBy(n => n)));
                Assert.True(System.IO.File.Exists(Path.Combine(Consts.ImportBackupDirectory, "dropped.pmst")));
            });
        }

        [Fact]
        public void ExportedCategoryImportsBack() => Run((host, shown) =>
        {
            Import(host, () => new[] { Pmst("arrows.pmst", "Arrows") });
            host.Invoke(() => shown.GetShapeLibrary().Categories.Last(c => c.Name == "Arrows").AddCategory("Curved arrows").Execute());
            string exported = Path.Combine(dir, "exported.pmst");
            Task dialog = Answer(host, null, Choose(exported));
            host.Invoke(() =>
            {
                // a right click on the category header, then "Export..." in its menu
                Rectangle header = shown.GetChildElements().OfType<CategoryControl>().Last(c => c.GetCategory().Name == "Arrows").GetHeader().GetAbsoluteBounds();
                foreach (var button in new[] { MouseButtons.None, MouseButtons.Right })
                {
                    typeof(Control).GetMethod(button == MouseButtons.None ? "OnMouseMove" : "OnMouseUp", Hidden).Invoke(shown,
                        new object[] { new MouseEventArgs(button, 1, header.X + 5 + shown.AutoScrollPosition.X, header.Y + 5 + shown.AutoScrollPosition.Y, 0) });
                }
                object menu = typeof(CategoryContainer).GetField("categoryMenu", Hidden).GetValue(shown);
                var strip = (ContextMenuStrip)menu.GetType().GetField("m_rootMenu", Hidden).GetValue(menu);
                Assert.True(strip.Visible);
                typeof(ToolStrip).GetMethod("OnItemClicked", Hidden).Invoke(strip,
                    new object[] { new ToolStripItemClickedEventArgs(strip.Items.Cast<ToolStripItem>().Single(i => i.Text == Strings.ExportCategoryMenu + "...")) });
            });
            dialog.Wait();

            // the native category archive, under the local libraries' password
            ICategoryArchive written = CategoryArchive.CreateCategoryArchive(new MemoryStream(System.IO.File.ReadAllBytes(exported)), Lantevex.QuataTor.Core.Properties.Strings.Default.ShapesSubdirectory);
            Assert.Equal("Arrows", written.LoadCategoryConfig().Name);
            Assert.Equal("Cloud", written.GetShapes().Single().LoadShapeConfig().Name);
            Assert.Equal("Curved arrows", written.GetSubCategories().Single().LoadCategoryConfig().Name);

            // and "Import shapes" reads it back as a second Arrows with its shape and sub-category
            Import(host, () => new[] { exported });
            Assert.Equal(new[] { "Arrows=Cloud:Curved arrows", "Arrows 2=Cloud:Curved arrows" }, host.Invoke(() => shown.GetShapeLibrary().Categories.Where(c => c.Name.StartsWith("Arrows"))
                .Select(c => c.Name + "=" + string.Join(",", c.Shapes.Select(s => s.Name)) + ":" + string.Join(",", c.Categories.Select(s => s.Name))).ToArray()));

            // a sub-category exports on its own, over the file exported before
            host.Invoke(() => shown.GetShapeLibrary().Categories.First(c => c.Name == "Arrows").Categories.Single().Export(exported));
            Assert.Equal("Curved arrows", CategoryArchive.CreateCategoryArchive(new MemoryStream(System.IO.File.ReadAllBytes(exported)), Lantevex.QuataTor.Core.Properties.Strings.Default.ShapesSubdirectory).LoadCategoryConfig().Name);
        });
    }
}
