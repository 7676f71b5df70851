using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Core.ShapeLibrary;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms;
using PowerPointHost;
using Xunit;

namespace ShapeChef.Tests
{
    /// <summary>The task pane's controls and dialogs on a real local library, on the host's UI thread (the one UI thread of the process).</summary>
    [Collection("Host")]
    public class UiTests : IClassFixture<UiTests.HostFixture>, IDisposable
    {
        public sealed class HostFixture : IDisposable
        {
            public readonly Host Host = Host.Start(typeof(AddinModule));
            public void Dispose() => Host.Close();
        }

        private readonly Host host;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sc-ui-" + Guid.NewGuid().ToString("N"));
        private readonly List<Form> forms = new List<Form>();
        private readonly ILocalShapeLibraryCollection collection;
        private readonly IShapeLibrary library;

        public UiTests(HostFixture fixture)
        {
            host = fixture.Host;
            var factory = new ShapeLibraryCollectionFactory(new SynchronizationContext(), 8, 4, new AccountCredentials(), "c", true, true);
            collection = factory.CreateLocalShapeLibraryCollection(dir, "c", Path.Combine(dir, "import"), Path.Combine(dir, "backup"));
            collection.Load();
            library = collection.AddShapeLibrary("Lib");
        }

        public void Dispose()
        {
            host.Invoke(() => forms.ForEach(f => f.Dispose()));
            collection.Dispose();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        private static ICategory Category(IShapeLibrary library, ICategory parent, string name) =>
            (parent == null ? library.AddCategory(name) : parent.AddCategory(name)).Execute();

        private static IShape[] Shapes(ICategory category, string names, string tags = "") =>
            names.Split(' ').Select(n => category.AddShape(new Bitmap(16, 16), new Bitmap(32, 32), new MemoryStream(Encoding.UTF8.GetBytes(n)),
                "fmt", string.Empty, PointF.Empty, n, tags).Execute()).ToArray();

        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

        /// <summary>Shows the library in a ShapeLibraryPane (as the task pane shows each library) and returns its container.</summary>
        private CategoryContainer Show() => host.Invoke(() =>
        {
            var form = new Form { ClientSize = new Size(300, 500), ShowInTaskbar = false };
            var pane = new ShapeLibraryPane(new ThemeComposition()) { Dock = DockStyle.Fill };
            pane.SetShapeLibrary(library);
            form.Controls.Add(pane);
            forms.Add(form);
            form.Show();
            return pane.GetCategoryContainer();
        });

        private ShapeButton Button(CategoryContainer container, IShape shape) => (ShapeButton)Call(container, "GetShapeButton", shape);

        private static IElement Key(CategoryContainer container, Keys key)
        {
            var message = Message.Create(container.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)(int)key, IntPtr.Zero);
            Assert.True(container.PreProcessMessage(ref message));
            return container.GetSelectedElement();
        }

        /// <summary>Runs what opens a modal dialog on the UI thread and returns the dialog once it shows.</summary>
        private T Open<T>(Action show) where T : Form
        {
            host.Invoke(() => host.MainForm.BeginInvoke(show));
            AddInTests.WaitFor(host, () => Application.OpenForms.OfType<T>().Any(f => f.Visible));
            return (T)AddInTests.AssertLaidOut(host, host.Invoke(() => Application.OpenForms.OfType<T>().First()));
        }

        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Fact]
        public void SearchKeepsShapesWhoseNameTagOrAncestorCategoryHoldsEveryToken()
        {
            var arrows = Category(library, null, "Arrows");
            Shapes(arrows, "Left", "direction");
            Shapes(arrows, "Right", "direction, East");
            Shapes(Category(library, arrows, "Curved"), "Bend", "round");
            var circles = Category(library, null, "Circles");
            Shapes(circles, "Ring", "round");
            Shapes(circles, "Dot");
            var container = Show();
            var all = new[] { arrows, circles }.SelectMany(c => c.Shapes.Concat(c.Categories.SelectMany(s => s.Shapes))).ToList();
            Func<string, string> visible = text => host.Invoke(() =>
            {
                container.SetText(text);
                return string.Join(" ", all.Where(s => Button(container, s).IsEffectivelyEnabled()).Select(s => s.Name).OrderBy(n => n));
            });
            Assert.Equal("Left", visible("left"));
            Assert.Equal("Right", visible("EAST"));
            Assert.Equal("Bend Left Right", visible("arrows"));
            Assert.Equal("Bend", visible("curved round"));
            Assert.Equal("", visible("'bend left'"));
            Assert.Equal("Bend Dot Left Right Ring", visible(""));
        }

        [Fact]
        public void ArrowKeysMoveTheSelectionAndHitTestingFindsTheElementAtAPoint()
        {
            var arrows = Category(library, null, "Arrows");
            var a = Shapes(arrows, "A1 A2 A3 A4 A5");
            var circles = Category(library, null, "Circles");
            var c = Shapes(circles, "C1 C2");
            var container = Show();
            host.Invoke(() =>
            {
                // two shape buttons a row: A1 A2 / A3 A4 / A5, then the Circles header, C1 C2
                ShapeButton Of(IShape shape) => Button(container, shape);
                container.Focus();
                container.SetSelectedElement(Of(a[0]));
                Assert.Same(Of(a[1]), Key(container, Keys.Right));
                Assert.Same(Of(a[3]), Key(container, Keys.Down));
                Assert.Same(Of(a[2]), Key(container, Keys.Left));
                Assert.Same(Of(a[4]), Key(container, Keys.Down));
                var header = ((CategoryControl)Call(container, "GetCategoryControl", circles)).GetHeader();
                Assert.Same(header, Key(container, Keys.Down));
                Assert.Same(Of(c[0]), Key(container, Keys.Down));
                Assert.Same(header, Key(container, Keys.Up));
                Assert.Same(Of(c[1]), Key(container, Keys.End));

                Rectangle bounds = ((IElement)Of(a[3])).GetBounds();
                Assert.Same(Of(a[3]), container.GetElementAt(new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2)));
                Assert.Same(header, container.GetElementAt(new Point(10, ((IElement)header).GetBounds().Y + 5)));
                Assert.Null(container.GetElementAt(new Point(100, container.Height - 5)));
            });
        }

        [Fact]
        public void TrialMakesOnlyTheFirstShapesAvailable()
        {
            // downloaded ("Microsoft") categories follow their own limit (inherited below -1) and count for nothing else
            var downloaded = Category(library, null, "Downloaded");
            var d = Shapes(downloaded, "D1 D2");
            var inherits = Category(library, downloaded, "Inherits");
            var i = Shapes(inherits, "I1 I2");
            var free = Category(library, downloaded, "Unlimited");
            var f = Shapes(free, "F1 F2");
            downloaded.TrialShapesPerCategory = 1;
            free.TrialShapesPerCategory = -1;
            ((LocalCategory)downloaded).SetLastModifiedBy("Microsoft");
            // own categories: 4 shapes per category, 8 in all
            var m1 = Shapes(Category(library, null, "Mine1"), "M1 M2 M3 M4 M5");
            var m2 = Shapes(Category(library, null, "Mine2"), "N1 N2 N3 N4 N5");
            var m3 = Shapes(Category(library, null, "Mine3"), "O1");
            var container = Show();
            Func<IShape[], string> available = shapes => host.Invoke(() => string.Concat(shapes.Select(s => Button(container, s).IsAvailableInTrial() ? "1" : "0")));
            Assert.Equal(new[] { "10", "10", "11", "11110", "11110", "0" }, new[] { d, i, f, m1, m2, m3 }.Select(available));
            host.Invoke(() => container.SetOwnershipIgnored(true)); // activated
            Assert.Equal("11111", available(m2));
        }

        [Fact]
        public void AccountFormKeepsItsButtonsDisabledUntilTheInputIsValid()
        {
            var form = Open<Lantevex.QuataTor.UI.Account.AccountForm>(() => Call(host.Module, "ShowMyAccountForm")); // the ribbon's Account button, shown once an account exists
            host.Invoke(() =>
            {
                Func<string, string, string, string> enabled = (email, name, password) =>
                {
                    Find<Control>(form, "mTxtLoginEmail").Text = Find<Control>(form, "mTxtCreateAccountEmail").Text = email;
                    Find<Control>(form, "mTxtCreateAccountName").Text = name;
                    Find<Control>(form, "mTxtLoginPassword").Text = Find<Control>(form, "mTxtCreateAccountPassword").Text = password;
                    return (Find<Control>(form, "mBtnLogin").Enabled ? "L" : "-") + (Find<Control>(form, "mBtnCreateAccount").Enabled ? "C" : "-");
                };
                Assert.Equal("--", enabled("user@example", "User", "password"));
                Assert.Equal("--", enabled("user@example.com", "User", " 123456 "));
                Assert.Equal("L-", enabled("user@example.com", " ", "1234567"));
                Assert.Equal("LC", enabled(" user@example.com ", "User", "1234567"));
                form.Close();
            });
        }

        [Fact]
        public void CategorySettingsFormWritesItsFieldsBackToTheCategory()
        {
            var arrows = Category(library, null, "Arrows");
            var container = Show();
            var form = Open<CategorySettingsForm>(() => Call(container, "ShowCategorySettings", Call(container, "GetCategoryControl", arrows)));
            host.Invoke(() =>
            {
                var ok = Find<Button>(form, "fKryptonButtonOk");
                form.SetCategoryName("  ");
                Assert.False(ok.Enabled);
                Call(form, "OnClick", EventArgs.Empty); // a click on the dialog's background accepts nothing
                Assert.Equal(DialogResult.None, form.DialogResult);
                form.SetCategoryName(" Round arrows ");
                form.SetIconSize(ShapeIconSize.Size64);
                form.SetShowShapeNames(false);
                form.SetSortKey("b");
                ok.PerformClick();
            });
            AddInTests.WaitFor(host, () => form.IsDisposed);
            Assert.Equal(("Round arrows", ShapeIconSize.Size64, false, "b"), (arrows.Name, arrows.ShapeIconSize, arrows.ShowShapeNames, arrows.SortKey));
        }

        [Fact]
        public void ShapeSettingsFormRefusesAnEmptyNameAndDropsRepeatedTags()
        {
            var shape = Shapes(Category(library, null, "Arrows"), "Left")[0];
            var container = Show();
            var form = Open<ShapeSettingsForm>(() => Call(container, "ShowShapeSettings", Button(container, shape)));
            host.Invoke(() =>
            {
                var ok = Find<Button>(form, "kryptonButtonOk");
                form.SetName(" ");
                Assert.False(ok.Enabled);
                form.SetName(" Arrow left ");
                form.SetTags("west, West ,,");
                ok.PerformClick();
            });
            AddInTests.WaitFor(host, () => form.IsDisposed);
            Assert.Equal(("Arrow left", "west"), (shape.Name, shape.Tags));
        }
    }
}
