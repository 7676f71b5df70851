using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.AddIn.TaskPanes;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Core.ShapeLibrary;
using Lantevex.QuataTor.UI.Licensing;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PowerPointHost;
using Xunit;

namespace ShapeChef.Tests
{
    /// <summary>Jobs 3, 4, 5 and 19: shapes from the slide into a library and back, in trial mode.</summary>
    [Collection("Host")]
    public class ShapeLibraryJobsTests
    {
        private const string AddShapeId = "adxRibbonButton_ShapeChef_AddShape1";
        private const string AddShapeMenuId = "adxRibbonButton_ShapeChef_AddShapeContext1";

        /// <summary>Starts the host (on an empty library folder when fresh) and waits until its first library is loaded.</summary>
        private static Host Start(bool fresh, out ShapeLibraryTaskPaneContainer pane)
        {
            if (fresh && Directory.Exists(Consts.LocalShapeLibrariesDirectory))
                Directory.Delete(Consts.LocalShapeLibrariesDirectory, true);
            Host host = Host.Start(typeof(AddinModule));
            var container = pane = (ShapeLibraryTaskPaneContainer)AddInTests.TaskPane(host).Control;
            AddInTests.WaitFor(host, () => container.LocalShapeLibraries.Any() && (fresh || Library(container).Categories.Any()));
            return host;
        }

        private static IShapeLibrary Library(ShapeLibraryTaskPaneContainer pane) => pane.LocalShapeLibraries.First();

        private static Shapes SlideShapes(Host host) => ((Slide)host.Application.ActiveWindow.View.Slide).Shapes;

        private static Shape Draw(Host host, MsoAutoShapeType type) => host.Invoke(() =>
        {
            Shape shape = SlideShapes(host).AddShape(type, 10, 20, 100, 50);
            shape.Select();
            return shape;
        });

        private static CategoryContainer Categories(Control control) =>
            control as CategoryContainer ?? control.Controls.Cast<Control>().Select(Categories).FirstOrDefault(c => c != null);

        private static IEnumerable<IElement> Walk(IElement element) => new[] { element }.Concat(element.GetChildren().SelectMany(Walk));

        private static ShapeButton Button(Control pane, IShape shape) =>
            Categories(pane).GetChildElements().SelectMany(Walk).OfType<ShapeButton>().First(b => b.GetShape() == shape);

        /// <summary>Selects the shape's button in the task pane and presses Enter on it.</summary>
        internal static void PressEnter(Host host, Control pane, IShape shape) => host.Invoke(() =>
        {
            CategoryContainer categories = Categories(pane);
            categories.SetSelectedElement(Button(pane, shape));
            categories.Focus();
            Message key = Message.Create(categories.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)Keys.Enter, IntPtr.Zero);
            return categories.PreProcessMessage(ref key);
        });

        /// <summary>Starts on the UI thread an action that opens a modal dialog (it returns when the dialog closes).</summary>
        private static Task Begin(Host host, Action action) => Task.Run(() => host.Invoke(action));

        /// <summary>Waits for an open dialog of the type.</summary>
        private static T Dialog<T>(Host host, Func<T, bool> match = null) where T : Form
        {
            T form = null;
            AddInTests.WaitFor(host, () => (form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(match ?? (f => true))) != null);
            AddInTests.AssertLaidOut(host, form);
            return form;
        }

        private static void Answer<T>(Host host, Action action, Action<T> answer, Func<T, bool> match = null) where T : Form
        {
            Task running = Begin(host, action);
            T form = Dialog(host, match);
            host.Invoke(() => answer(form));
            Assert.True(running.Wait(20000));
        }

        private static void Click(Form form, string buttonName) => ((Button)form.Controls.Find(buttonName, true)[0]).PerformClick();

        private static object Field(object owner, string name) =>
            owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);

        private static string SlideText(Host host) => host.Invoke(() =>
            string.Join(" ", Enumerable.Range(1, SlideShapes(host).Count).Select(i => SlideShapes(host)[i])
                .Select(s => s.Type + "@" + s.Left + "," + s.Top + (s.HasTextFrame == MsoTriState.msoTrue ? ":" + s.TextFrame.TextRange.Text : ""))));

        private static string DataText(Host host, IShape shape) => host.Invoke(() =>
        {
            Stream data = shape.Data;
            data.Position = 0;
            return new StreamReader(data).ReadToEnd();
        });

        [Fact]
        public void AddsSelectedShapesIntoLibraryCategoriesKeptOnDisk()
        {
            Host host = Start(true, out var pane);
            try
            {
                // Nothing selected: the add-in says that a selection is required.
                Answer<Form>(host, () => host.ClickRibbonControl(AddShapeId), f => f.Close(), f => f.Text == Consts.AppName);
                Assert.Empty(Library(pane).Categories);

                // The first shape (slide context menu) creates a category and shows in rename mode.
                Draw(host, MsoAutoShapeType.msoShapeRectangle);
                Assert.True(host.ClickRibbonControl(AddShapeMenuId));
                Assert.True(host.Invoke(() => Categories(pane).Controls.OfType<SearchTextBox>().Single().Visible));

                // With two categories, SelectCategoryForm asks where to.
                ICategory second = host.Invoke(() => Library(pane).AddCategory("Second").Execute());
                host.Invoke(() => SlideShapes(host).AddShape(MsoAutoShapeType.msoShapeOval, 200, 100, 80, 80).Select());
                Answer<SelectCategoryForm>(host, () => host.ClickRibbonControl(AddShapeId), f =>
                {
                    f.SelectedCategory = second;
                    Click(f, "_cmdAdd");
                });
            }
            finally
            {
                host.Close();
            }

            host = Start(false, out pane);
            try
            {
                AddInTests.WaitFor(host, () => Library(pane).Categories.Sum(c => c.Shapes.Count(s => s.Icon != null)) == 2); // icons are read lazily
                var shapes = host.Invoke(() => Library(pane).Categories.SelectMany(c => c.Shapes.Select(s => c.Name + ":" + s.Position + ":" + s.DataFormat + ":" + (s.Icon != null && s.PreviewImage != null))).ToArray());
                Assert.Equal(2, shapes.Length);
                Assert.EndsWith(":{X=10, Y=20}:PowerPointStandIn.Shapes:True", shapes[0]);
                Assert.Equal("Second:{X=200, Y=100}:PowerPointStandIn.Shapes:True", shapes[1]);
                Assert.Contains("autoShape=\"9\"", DataText(host, Library(pane).Categories.Last().Shapes.Single()));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void InsertsALibraryShapeAtItsPositionAndMovesACopyOffIt()
        {
            Host host = Start(true, out var pane);
            try
            {
                Shape drawn = Draw(host, MsoAutoShapeType.msoShapeRectangle);
                Assert.True(host.ClickRibbonControl(AddShapeId));
                host.Invoke(() => drawn.Delete());
                IShape shape = host.Invoke(() => Library(pane).Categories.Single().Shapes.Single());

                PressEnter(host, pane, shape);
                PressEnter(host, pane, shape);
                Assert.Equal("msoAutoShape@10,20: msoAutoShape@22,32:", SlideText(host));
                Assert.Equal(host.Invoke(() => SlideShapes(host)[2]), host.Invoke(() => host.Application.ActiveWindow.Selection.ShapeRange[1]));
                var undo = ((PresentationImpl)host.Application.ActivePresentation).UndoEntries;
                Assert.Equal(new[] { Strings.AddShapeUndoItem, Strings.AddShapeUndoItem }, undo);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void UpdatesALibraryShapeWithTheSelection()
        {
            Host host = Start(true, out var pane);
            try
            {
                Draw(host, MsoAutoShapeType.msoShapeRectangle);
                Assert.True(host.ClickRibbonControl(AddShapeId));
                IShape shape = host.Invoke(() => Library(pane).Categories.Single().Shapes.Single());
                string name = shape.Name;
                host.Invoke(() => SlideShapes(host).AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 300, 200, 120, 40).Select());

                host.Invoke(() =>
                {
                    var menu = (ShapeContextMenu)Field(Categories(pane), "shapeMenu");
                    menu.ShowForButton(Button(pane, shape), new System.Drawing.Point(5, 5), new System.Drawing.SizeF(1, 1));
                    // A click on the item (Mono's PerformClick does not raise the strip's ItemClicked).
                    var item = (ToolStripItem)Field(menu, "editShapeMenuCommand");
                    typeof(ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
                });
                Assert.Contains("msoTextBox", DataText(host, shape));
                Assert.Equal(name, shape.Name);
                Assert.Equal(new System.Drawing.PointF(300, 200), shape.Position);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void TrialQuotaLocksTheFifthShapeOfACategoryWhichInsertsTheTrialNote()
        {
            Host host = Start(true, out var pane);
            try
            {
                Draw(host, MsoAutoShapeType.msoShapeRectangle);
                for (int i = 0; i < 5; i++)
                    Assert.True(host.ClickRibbonControl(AddShapeId));
                host.Invoke(() => SlideShapes(host)[1].Delete());
                IShape[] shapes = host.Invoke(() => Library(pane).Categories.Single().Shapes.ToArray());
                Assert.Equal(new[] { true, true, true, true, false }, host.Invoke(() => shapes.Select(s => Button(pane, s).IsAvailableInTrial()).ToArray()));

                PressEnter(host, pane, shapes[4]);
                Assert.Contains("full version", SlideText(host));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void TrialUserChangingAColleaguesCategoryGetsTheFullVersionNote()
        {
            if (Directory.Exists(Consts.LocalShapeLibrariesDirectory))
                Directory.Delete(Consts.LocalShapeLibrariesDirectory, true);
            var factory = new ShapeLibraryCollectionFactory(new SynchronizationContext(), 8, 4, new AccountCredentials(), "colleague", true, true);
            using (var team = factory.CreateLocalShapeLibraryCollection(Consts.LocalShapeLibrariesDirectory, "colleague", Consts.ImportDirectory, Consts.ImportBackupDirectory))
            {
                team.Load();
                team.AddShapeLibrary("Team shapes").AddCategory("Arrows").Execute();
            }

            Host host = Start(false, out var pane);
            try
            {
                Draw(host, MsoAutoShapeType.msoShapeRectangle);
                Task click = Begin(host, () => host.ClickRibbonControl(AddShapeId));
                TrialNoteForm note = Dialog<TrialNoteForm>(host);
                Assert.Equal(Strings.FullVersionRequiredHeader, host.Invoke(() => note.TitleText));
                host.Invoke(() => note.BeginInvoke(new Action(() => Click(note, "cmdEnterLicenseCode"))));
                EnterLicenseForm licence = Dialog<EnterLicenseForm>(host);
                host.Invoke(() => licence.Close());
                host.Invoke(() => note.Close());
                Assert.True(click.Wait(20000));
                Assert.Empty(host.Invoke(() => Library(pane).Categories.Single().Shapes));
            }
            finally
            {
                host.Close();
                Directory.Delete(Consts.LocalShapeLibrariesDirectory, true);
            }
        }
    }
}
