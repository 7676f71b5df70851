using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.UI.Licensing;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using PowerPointHost;
using Xunit;

namespace ShapeChef.Tests
{
    /// <summary>Organising a local library through the task pane, its menus and keys.</summary>
    [Collection("Host")]
    public class OrganiseLibraryTests
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private static object Get(object o, string field) => o.GetType().GetField(field, Any).GetValue(o);

        private static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, Any).Invoke(o, args);

        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        internal static KryptonNavigator Tabs(Host host) => host.Invoke(() => All((Control)AddInTests.TaskPane(host).Control).OfType<KryptonNavigator>().First());

        /// <summary>The panes of the library tabs, by library name.</summary>
        private static ShapeLibraryPane Pane(Host host, string library) => host.Invoke(() =>
            Tabs(host).Pages.SelectMany(p => p.Controls.OfType<ShapeLibraryPane>()).FirstOrDefault(p => p.GetShapeLibrary().Name == library));

        /// <summary>Starts the host and shows the default library.</summary>
        internal static CategoryContainer Start(out Host host)
        {
            host = Host.Start(typeof(AddinModule));
            Host h = host;
            AddInTests.WaitFor(h, () => Pane(h, Strings.MyShapeLibraryName) != null);
            return Show(h, Strings.MyShapeLibraryName);
        }

        /// <summary>Selects the tab of a library; its first paint loads it.</summary>
        private static CategoryContainer Show(Host host, string library)
        {
            ShapeLibraryPane pane = Pane(host, library);
            host.Invoke(() => { Tabs(host).SelectedPage = (KryptonPage)pane.Parent; pane.LoadShapes(true); });
            AddInTests.WaitFor(host, () => pane.GetShapeLibrary().IsLoaded);
            return host.Invoke(() => pane.GetCategoryContainer());
        }

        /// <summary>Clicks a menu item like the mouse does (move, press, release over it).</summary>
        private static void Click(ToolStripItem item)
        {
            ToolStrip strip = item.Owner;
            Point p = new Point(item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2);
            foreach (string m in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                Call(strip, m, new MouseEventArgs(m == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        /// <summary>Runs an action that opens a modal form on the UI thread and hands the form to a driver.</summary>
        private static void Modal(Host host, Action action, Action<Form> drive)
        {
            Task task = Task.Run(() => host.Invoke(action));
            Form form = null;
            AddInTests.WaitFor(host, () => (form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal)) != null || task.IsCompleted);
            if (form == null)
                task.Wait(); // the action failed before any form opened
            Assert.NotNull(form);
            AddInTests.AssertLaidOut(host, form);
            host.Invoke(() => drive(form));
            task.Wait();
        }

        /// <summary>Types a name into the inline rename box and presses Enter.</summary>
        private static void Type(CategoryContainer cats, string text)
        {
            var box = (Control)Get(cats, "renameTextBox");
            Assert.True(box.Visible);
            box.Text = text;
            var inner = box.Controls[0];
            var m = Message.Create(inner.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
            if (!inner.PreProcessMessage(ref m))
                inner.GetType().GetMethod("WndProc", Any).Invoke(inner, new object[] { m });
        }

        private static IEnumerable<IElement> Elements(IElement e) => e.GetChildren().SelectMany(c => new[] { c }.Concat(Elements(c)));

        internal static ShapeButton Button(CategoryContainer cats, string shape) =>
            Elements(cats).OfType<ShapeButton>().First(b => b.GetShape().Name == shape);

        private static CategoryControl Control(CategoryContainer cats, string category) =>
            Elements(cats).OfType<CategoryControl>().First(c => c.GetCategory().Name == category);

        /// <summary>Selects an element (a shape button or a category header) and presses a key in the focused pane.</summary>
        private static bool Press(CategoryContainer cats, IElement element, Keys keys)
        {
            cats.Focus();
            cats.SetSelectedElement(element);
            return (bool)Call(cats, "ProcessDialogKey", keys);
        }

        /// <summary>Right-clicks a shape, a category header or the background (null) with the mouse's window messages (move,
        /// right button down and up) and clicks an item of the menu that opens.</summary>
        private static void Menu(CategoryContainer cats, IElement target, string text)
        {
            Rectangle r = target != null ? target.GetAbsoluteBounds() : new Rectangle(2, cats.ClientSize.Height - 4, 1, 1);
            var at = (IntPtr)((r.Y + r.Height / 2 + cats.AutoScrollPosition.Y) << 16 | (r.X + r.Width / 2 + cats.AutoScrollPosition.X));
            foreach (int m in new[] { 0x200, 0x204, 0x205 })
                Call(cats, "WndProc", Message.Create(cats.Handle, m, (IntPtr)(m == 0x204 ? 2 : 0), at));
            ToolStrip strip = new[] { Get(Get(cats, "shapeMenu"), "contextMenu"), Get(Get(cats, "categoryMenu"), "m_rootMenu"), Get(Get(cats, "libraryMenu"), "_menuStrip") }
                .Cast<ToolStrip>().Single(s => s.Visible);
            ToolStripItem item = strip.Items.Cast<ToolStripItem>().Concat(strip.Items.OfType<ToolStripMenuItem>().SelectMany(i => i.DropDownItems.Cast<ToolStripItem>()))
                .Where(i => i.Text.TrimEnd('.') == text.TrimEnd('.')).OrderBy(i => !i.Available).First();
            if (item.Owner != strip)
                strip.Items.OfType<ToolStripMenuItem>().First(i => i.DropDownItems.Contains(item)).ShowDropDown();
            Assert.True(item.Available && item.Enabled, text);
            Click(item);
        }

        /// <summary>Right-clicks the tab of a library (it is selected, its menu opens) and clicks an item of the menu.</summary>
        private static void TabMenu(Host host, string library, string text)
        {
            var page = (KryptonPage)Pane(host, library).Parent;
            Tabs(host).SelectedPage = page;
            page.ContextMenuStrip.Show(Tabs(host), Point.Empty);
            Click(page.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Available && i.Text == text));
        }

        /// <summary>Clicks a button of a modal form (a message box or a dialog) by its text.</summary>
        private static void Answer(Form form, string text) =>
            ((IButtonControl)All(form).First(b => b is IButtonControl && b.Text.Replace("&", "") == text)).PerformClick();

        private static string Tree(IShapeLibrary library)
        {
            Func<ICategory, string> tree = null;
            tree = c => c.Name + "(" + string.Join(",", c.Shapes.Select(s => s.Name).Concat(c.Categories.Select(tree))) + ")";
            return string.Join(" ", library.Categories.OrderBy(c => c.Name).Select(tree));
        }

        /// <summary>Adds a category ("name" or "parent/name") with shapes ("name:tags") through the library's own objects.</summary>
        internal static ICategory Fill(Host host, CategoryContainer cats, string category, params string[] shapes) => host.Invoke(() =>
        {
            IShapeLibrary library = cats.GetShapeLibrary();
            ICategory parent = library.Categories.FirstOrDefault(c => c.Name == category.Split('/')[0]);
            ICategory target = category.Contains("/") ? parent.AddCategory(category.Split('/')[1]).Execute() : library.AddCategory(category).Execute();
            foreach (string shape in shapes)
                target.AddShape(new Bitmap(16, 16), new Bitmap(32, 32), new MemoryStream(Encoding.UTF8.GetBytes(shape)), "pptx", string.Empty, null,
                    shape.Split(':')[0], shape.Contains(":") ? shape.Split(':')[1] : string.Empty).Execute();
            cats.PerformLayout();
            return target;
        });

        internal static void Clear(Host host, CategoryContainer cats) => host.Invoke(() =>
        {
            IShapeLibrary library = cats.GetShapeLibrary();
            foreach (ICategory c in library.Categories.ToList())
                library.RemoveCategory(c).Execute();
            cats.PerformLayout();
        });

        /// <summary>Closes PowerPoint and starts it again: the default library is read back from disk.</summary>
        private static CategoryContainer Restart(ref Host host)
        {
            host.Close();
            return Start(out host);
        }

        [Fact]
        public void SearchFiltersShapesByNameTagAndCategory()
        {
            CategoryContainer cats = Start(out Host host);
            try
            {
                Clear(host, cats);
                Fill(host, cats, "Arrows", "Left:west, pointer", "Right");
                Fill(host, cats, "Arrows/Curved", "Bend");
                Fill(host, cats, "Boxes", "Square");
                Control search = host.Invoke(() => All((Control)AddInTests.TaskPane(host).Control).First(c => c.GetType().Name == "SearchTextBox2"));
                Func<string, string> find = text => host.Invoke(() =>
                {
                    search.Text = text;
                    return string.Join(",", Elements(cats).OfType<ShapeButton>().Where(b => b.IsEffectivelyEnabled()).Select(b => b.GetShape().Name).OrderBy(n => n));
                });
                Assert.Equal("Left", find("WEST"));
                Assert.Equal("Bend", find("curved"));
                Assert.Equal("Bend,Left,Right", find("arrows"));
                Assert.Equal("Left", find("arrows point"));
                Assert.Equal("", find("square arrows"));
                Assert.Equal("Bend,Left,Right,Square", find(""));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void ShapesAreRenamedConfiguredAndDeleted()
        {
            CategoryContainer cats = Start(out Host host);
            string icon = Path.Combine(Path.GetTempPath(), "sc-icon.png");
            using (var bitmap = new Bitmap(40, 40)) { bitmap.SetPixel(1, 1, Color.Red); bitmap.Save(icon); }
            try
            {
                Clear(host, cats);
                ICategory stars = Fill(host, cats, "Stars", "Star", "Moon", "Comet");
                // names are shown: F2 and the shape menu rename inline
                host.Invoke(() => { Press(cats, Button(cats, "Star"), Keys.F2); Type(cats, "Sun"); });
                host.Invoke(() => { Menu(cats, Button(cats, "Moon"), Strings.RenameShapeMenuItem); Type(cats, "Luna"); });
                // without names and with 32 px icons, F2 opens the settings dialog, like the shape menu does
                host.Invoke(() => stars.SetProperty(CategoryProperty.ShowShapeNames, false).Execute());
                Modal(host, () => Press(cats, Button(cats, "Sun"), Keys.F2), form =>
                {
                    var settings = (ShapeSettingsForm)form;
                    settings.SetName("Sol");
                    Call(settings, "LoadIcon", icon);
                    settings.SetTags("hot, bright, hot");
                    settings.SetExtraValue("Title 1");
                    Answer(form, Strings.OkButton);
                });
                Modal(host, () => Menu(cats, Button(cats, "Luna"), Strings.ShapeSettingsMenuItem), form =>
                {
                    ((ShapeSettingsForm)form).SetTags("night");
                    Answer(form, Strings.OkButton);
                });
                Modal(host, () => Press(cats, Button(cats, "Comet"), Keys.Delete), form => Answer(form, "Yes"));
                Modal(host, () => Menu(cats, Button(cats, "Luna"), Strings.RemoveShapeMenuItem), form => Answer(form, "No"));
                cats = Restart(ref host);
                IShapeLibrary library = host.Invoke(() => cats.GetShapeLibrary());
                Assert.Equal("Stars(Luna,Sol)", Tree(library));
                IShape sol = library.Categories.Single().Shapes.Single(x => x.Name == "Sol");
                AddInTests.WaitFor(host, () => sol.Icon != null); // icons are read lazily
                Assert.Equal(new object[] { "hot;bright", "Title 1", Color.Red.ToArgb(), "night" },
                    new object[] { sol.Tags, sol.EditShapeName, ((Bitmap)sol.Icon).GetPixel(1, 1).ToArgb(), library.Categories.Single().Shapes.First().Tags });
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void CategoriesAreAddedRenamedConfiguredDeletedAndFolded()
        {
            CategoryContainer cats = Start(out Host host);
            try
            {
                Clear(host, cats);
                Func<string, ToggleButton> header = name => Control(cats, name).GetHeader();
                host.Invoke(() => { Menu(cats, null, Strings.AddRootCategoryMenu); Type(cats, "Arrows"); });
                host.Invoke(() => { Menu(cats, header("Arrows"), Strings.AddSubCategoryMenu); Type(cats, "Curved"); });
                host.Invoke(() => { Menu(cats, header("Arrows"), Strings.AddRootCategoryMenu); Type(cats, "Spare"); });
                host.Invoke(() => { Press(cats, header("Curved"), Keys.F2); Type(cats, "Bent arrows"); });
                host.Invoke(() => { Menu(cats, header("Spare"), Strings.RenameCategoryMenu); Type(cats, "Extra"); });
                Modal(host, () => Menu(cats, header("Arrows"), Strings.CategorySettingsMenu), form =>
                {
                    var settings = (CategorySettingsForm)form;
                    Assert.False(settings.GetShowCategoryFields()); // the extra fields are for public online libraries
                    settings.SetCategoryName("Pointers");
                    settings.SetIconSize(ShapeIconSize.Size64);
                    settings.SetShowShapeNames(false);
                    settings.SetSortKey("a");
                    Answer(form, Strings.OkButton);
                });
                Modal(host, () => Press(cats, header("Extra"), Keys.Delete), form => Answer(form, "Yes"));
                Modal(host, () => Menu(cats, header("Bent arrows"), Strings.RemoveCategoryMenu), form => Answer(form, "No"));
                Func<string> expanded = () => host.Invoke(() => string.Join(",", Elements(cats).OfType<CategoryControl>().Select(c => c.GetCategory().Name + (c.IsHeaderExpanded() ? "+" : "-"))));
                host.Invoke(() => Menu(cats, header("Bent arrows"), Strings.CollapseAllMenu));
                Assert.Equal("Pointers-", expanded());
                host.Invoke(() => Menu(cats, header("Pointers"), Strings.ExpandAllBelowMenu));
                Assert.Equal("Pointers+,Bent arrows+", expanded());
                host.Invoke(() => Menu(cats, header("Pointers"), Strings.CollapseAllBelowMenu));
                Assert.Equal("Pointers+,Bent arrows-", expanded());
                host.Invoke(() => Menu(cats, header("Pointers"), Strings.ExpandAllMenu));
                Assert.Equal("Pointers+,Bent arrows+", expanded());
                cats = Restart(ref host);
                ICategory pointers = host.Invoke(() => cats.GetShapeLibrary().Categories.Single());
                Assert.Equal("Pointers(Bent arrows())", Tree(pointers.ShapeLibrary));
                Assert.Equal(new object[] { ShapeIconSize.Size64, false, "a" }, new object[] { pointers.ShapeIconSize, pointers.ShowShapeNames, pointers.SortKey });
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void OnlyTheMenuAskedForOpensAndItClosesWhenAnItemIsChosen()
        {
            CategoryContainer cats = Start(out Host host);
            try
            {
                Clear(host, cats);
                Fill(host, cats, "Arrows", "Up");
                Modal(host, () => Menu(cats, Control(cats, "Arrows").GetHeader(), Strings.CategorySettingsMenu), form => Answer(form, Strings.CancelButton));
                var menus = new[] { Get(Get(cats, "shapeMenu"), "contextMenu"), Get(Get(cats, "categoryMenu"), "m_rootMenu"), Get(Get(cats, "libraryMenu"), "_menuStrip") }
                    .Cast<ToolStrip>().Append(host.Invoke(() => Tabs(host).SelectedPage.ContextMenuStrip));
                Assert.Empty(host.Invoke(() => menus.Where(m => m.Visible).ToList()));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void ShapesAndCategoriesAreCutCopiedAndPastedWithinAndBetweenLibraries()
        {
            CategoryContainer cats = Start(out Host host);
            try
            {
                var container = (Lantevex.QuataTor.AddIn.TaskPanes.ShapeLibraryTaskPaneContainer)AddInTests.TaskPane(host).Control;
                host.Invoke(() => { if (!container.LocalShapeLibraries.Any(l => l.Name == "Second")) container.LocalShapeLibraries.AddShapeLibrary("Second"); });
                AddInTests.WaitFor(host, () => Pane(host, "Second") != null);
                CategoryContainer second = Show(host, "Second");
                Clear(host, second);
                Fill(host, second, "C");
                cats = Show(host, Strings.MyShapeLibraryName);
                Clear(host, cats);
                Fill(host, cats, "A", "s1", "s2");
                Fill(host, cats, "B");
                var events = new List<string>();
                foreach (CategoryContainer c in new[] { cats, second })
                {
                    c.AddItemPastingHandler((s, e) => events.Add("pasting " + ((INamed)e.Source).Name + ">" + ((INamed)e.Destination).Name));
                    c.AddItemPastedHandler((s, e) => events.Add("pasted " + ((INamed)e.Source).Name + ">" + ((INamed)e.Destination).Name));
                }
                Func<string, ToggleButton> header = name => Control(cats, name).GetHeader();
                // within a library: keys and menus
                host.Invoke(() => { Press(cats, Button(cats, "s1"), Keys.Control | Keys.C); Press(cats, header("B"), Keys.Control | Keys.V); });
                host.Invoke(() => { Menu(cats, Button(cats, "s2"), Strings.CutShapeMenu); Menu(cats, header("B"), Strings.PasteShapeMenu); });
                host.Invoke(() => { Menu(cats, header("A"), Strings.CopyCategoryMenu); Menu(cats, header("B"), Strings.PasteCategoryMenu); });
                host.Invoke(() => { Press(cats, header("A"), Keys.Control | Keys.Insert); Menu(cats, null, Strings.PasteCategoryMenu); });
                // between libraries: cut in one, paste in the other
                host.Invoke(() => Press(cats, header("B"), Keys.Shift | Keys.Delete));
                second = Show(host, "Second");
                host.Invoke(() => Press(second, Control(second, "C").GetHeader(), Keys.Shift | Keys.Insert));
                Assert.Equal(new[] { "pasting s1>B", "pasted s1>B", "pasting s2>B", "pasted s2>B", "pasted A>B", "pasting A>My shapes", "pasted A>My shapes", "pasted B>C" }, events);
                cats = Restart(ref host);
                Assert.Equal("A(s1) A 2(s1)", Tree(host.Invoke(() => cats.GetShapeLibrary())));
                Assert.Equal("C(B(s1,s2,A(s1)))", Tree(Show(host, "Second").GetShapeLibrary()));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void ReadOnlyLibrariesAndCategoriesOfOtherClientsRefuseChanges()
        {
            CategoryContainer cats = Start(out Host host);
            IShapeLibrary library = host.Invoke(() => cats.GetShapeLibrary());
            try
            {
                Clear(host, cats);
                var locked = (LocalCategory)Fill(host, cats, "Locked", "Key");
                Fill(host, cats, "Locked/Inner", "Pin");
                // in the trial, categories last changed by another client are blocked: the full version is asked for
                host.Invoke(() => locked.SetLastModifiedBy("another client"));
                Modal(host, () => Press(cats, Button(cats, "Key"), Keys.F2), form => { Assert.IsType<TrialNoteForm>(form); form.Close(); });
                Modal(host, () => Press(cats, Control(cats, "Inner").GetHeader(), Keys.Delete), form => { Assert.IsType<TrialNoteForm>(form); form.Close(); });
                // a read-only library says so
                host.Invoke(() => library.SetProperty(ShapeLibraryProperty.AccessRights, ShapeLibraryAccessRights.Read).Execute());
                Modal(host, () => Press(cats, Button(cats, "Pin"), Keys.Delete), form =>
                {
                    Assert.Equal(Strings.RemoveShapeFailureReadOnly, Get(form, "msgbox_text"));
                    Answer(form, "OK");
                });
                Modal(host, () => Press(cats, Control(cats, "Locked").GetHeader(), Keys.F2), form =>
                {
                    Assert.Equal(Strings.RenameCategoryFailureReadOnly, Get(form, "msgbox_text"));
                    Answer(form, "OK");
                });
                Assert.Equal("Locked(Key,Inner(Pin))", Tree(library));
            }
            finally
            {
                host.Invoke(() => library.SetProperty(ShapeLibraryProperty.AccessRights, ShapeLibraryAccessRights.Admin).Execute());
                host.Close();
            }
        }

        [Fact]
        public void LibrariesAreRenamedAndRemovedFromTheirTabs()
        {
            CategoryContainer cats = Start(out Host host);
            try
            {
                var container = (Lantevex.QuataTor.AddIn.TaskPanes.ShapeLibraryTaskPaneContainer)AddInTests.TaskPane(host).Control;
                host.Invoke(() => { if (!container.LocalShapeLibraries.Any(l => l.Name == "Second")) container.LocalShapeLibraries.AddShapeLibrary("Second"); });
                AddInTests.WaitFor(host, () => Pane(host, "Second") != null);
                Modal(host, () => TabMenu(host, "Second", Strings.ShapeLibrarySettingsMenu), form =>
                {
                    var settings = (ShapeLibrarySettingsDialog)form;
                    Assert.Equal(new[] { "Second", Strings.AccessRightsAdmin }, new[] { settings.GetName(), ((Control)Get(settings, "_accessRightsTextBox")).Text });
                    Assert.False(((ComponentFactory.Krypton.Toolkit.KryptonTextBox)Get(settings, "_nameTextBox")).ReadOnly); // the admin may rename
                    settings.SetName("Third");
                    Answer(form, Strings.OkButton);
                });
                AddInTests.WaitFor(host, () => Tabs(host).Pages.Any(p => p.Text == "Third"));
                cats = Restart(ref host);
                Modal(host, () => TabMenu(host, "Third", Strings.RemoveShapeLibraryMenu), form => Answer(form, "No"));
                Modal(host, () => TabMenu(host, "Third", Strings.RemoveShapeLibraryMenu), form =>
                {
                    Assert.Equal(string.Format(Strings.RemoveShapeLibraryConfirmation, "Third"), Get(form, "msgbox_text"));
                    Answer(form, "Yes");
                });
                AddInTests.WaitFor(host, () => Pane(host, "Third") == null);
                Assert.Equal(new[] { Strings.MyShapeLibraryName }, Directory.GetDirectories(Lantevex.QuataTor.Common.Consts.LocalShapeLibrariesDirectory).Select(Path.GetFileName));
            }
            finally
            {
                host.Close();
            }
        }
    }
}
