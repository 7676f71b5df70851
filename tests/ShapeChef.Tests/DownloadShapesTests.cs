using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.AddIn.TaskPanes;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Core.ShapeLibrary;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Microsoft.Win32;
using PowerPointHost;
using Xunit;
using DownloadForm = Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.ShapeLibraryDownloadForm;

namespace ShapeChef.Tests
{
    /// <summary>The server stand-in with a catalogue of two public categories (Arrows: two shapes and a sub-category Bent with one; Stars:
    /// two shapes), made as the README says, the add-in pointed at it.</summary>
    public sealed class CatalogueServer : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sc-catalogue-" + Guid.NewGuid().ToString("N"));
        private readonly Stubs.ShapeLibraryServer server;

        public CatalogueServer()
        {
            server = new Stubs.ShapeLibraryServer(Path.Combine(dir, "server"));
            string url = server.Start();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                key.SetValue(Consts.RegWebApiUrl, url);
            // the README's request: the public library with the catalogue's id, for a new account
            using (var web = new WebClient { BaseAddress = url })
            {
                web.Headers["Content-Type"] = "application/json";
                web.UploadString("shapelibraries", "{\"Id\":\"" + Consts.QuataTorShapesFileName + "\",\"Name\":\"Catalogue\",\"IsPublic\":true," +
                    "\"AccountEmailAddress\":\"cat@example.com\",\"AccountName\":\"Cat\",\"AccountPassword\":\"secret1\"}");
            }
            // then what the user does in the add-in: logged in, adds the library, its categories and shapes, ticks "public" with an icon
            var factory = new ShapeLibraryCollectionFactory(new SynchronizationContext(), 8, 4, new AccountCredentials("cat@example.com", "secret1"), "client", true, true);
            var online = factory.CreateOnlineShapeLibraryCollection(Path.Combine(dir, "client"));
            online.Load();
            var catalogue = online.DownloadShapeLibrary(Consts.QuataTorShapesFileName).Execute();
            var icon = new Bitmap(24, 24);
            using (Graphics g = Graphics.FromImage(icon)) g.Clear(Color.Red);
            Action<ICategory, string> addShape = (category, name) => category.AddShape(new Bitmap(16, 16), new Bitmap(32, 32),
                new MemoryStream(Encoding.UTF8.GetBytes(name)), "pptx", string.Empty, PointF.Empty, name, "tag").Execute();
            foreach (string name in new[] { "Arrows", "Stars" })
            {
                ICategory category = catalogue.AddCategory(name).Execute();
                addShape(category, name + " one");
                addShape(category, name + " two");
                if (name == "Arrows") addShape(category.AddCategory("Bent").Execute(), "Arrows bent");
                category.SetProperties(new System.Collections.Generic.Dictionary<CategoryProperty, object> { { CategoryProperty.IsPublic, true }, { CategoryProperty.Icon, icon },
                    { CategoryProperty.Description, "**Plain** arrows, <b>bold</b> ones" } }).Execute();
            }
            online.Dispose();
            // the catalogue cached by an earlier test class came from another server
            if (Directory.Exists(Consts.DownloadShapeLibrariesDirectory)) Directory.Delete(Consts.DownloadShapeLibrariesDirectory, true);
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                key.DeleteValue(Consts.RegWebApiUrl, false);
            server.Stop();
            if (Directory.Exists(Consts.DownloadShapeLibrariesDirectory)) Directory.Delete(Consts.DownloadShapeLibrariesDirectory, true);
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }

    /// <summary>Ribbon "Download shapes": the download form lists the server's catalogue and downloads a category into the local library.</summary>
    [Collection("Host")]
    public class DownloadShapesTests : IClassFixture<CatalogueServer>
    {
        internal const string DownloadShapesId = "adxRibbonButton_ShapeChef_DownloadShapes";

        private static T Find<T>(Host host, Form form, string name) where T : Control => (T)host.Invoke(() => form.Controls.Find(name, true)[0]);

        /// <summary>Clicks the ribbon button (the form is modal, so the click is posted) and returns the form once it lists the catalogue.</summary>
        private static DownloadForm OpenDownloadForm(Host host)
        {
            host.Invoke(() => host.MainForm.BeginInvoke(new Action(() => Assert.True(host.ClickRibbonControl(DownloadShapesId)))));
            DownloadForm form = null;
            AddInTests.WaitFor(host, () => (form = Application.OpenForms.OfType<DownloadForm>().FirstOrDefault(f => f.Visible)) != null);
            var list = Find<ShapeLibraryListView>(host, form, "myShapeLibraryList");
            AddInTests.WaitFor(host, () => list.SelectFirstVisibleCategory() && list.SelectedCategory.Icon != null);
            return form;
        }

        /// <summary>Follows the details page's download link (/requestdownload.xml) as the browser reports it.</summary>
        private static void ClickDownloadLink(Host host, Form form)
        {
            var browser = Find<CategoryWebBrowser>(host, form, "myBrowser");
            MethodInfo navigating = typeof(WebBrowser).GetMethod("OnNavigating", BindingFlags.NonPublic | BindingFlags.Instance);
            var link = new WebBrowserNavigatingEventArgs(new Uri("cizmo://download/requestdownload.xml"), string.Empty);
            host.Invoke(() => form.BeginInvoke(new Action(() => navigating.Invoke(browser, new object[] { link }))));
        }

        private static void WaitForDownloaded(Host host, Form form)
        {
            var show = Find<Button>(host, form, "myShowButton");
            AddInTests.WaitFor(host, () => show.Visible);
        }

        private static IShapeLibrary LocalLibrary(Host host)
        {
            var container = (ShapeLibraryTaskPaneContainer)AddInTests.TaskPane(host).Control;
            AddInTests.WaitFor(host, () => container.LocalShapeLibraries.Any() && container.CanDownloadShapes);
            return host.Invoke(() => container.LocalShapeLibraries.First());
        }

        [Fact]
        public void DownloadsACatalogueCategoryIntoTheLocalLibrary()
        {
            Host host = Host.Start(typeof(AddinModule));
            try
            {
                IShapeLibrary library = LocalLibrary(host);
                DownloadForm form = OpenDownloadForm(host);
                var list = Find<ShapeLibraryListView>(host, form, "myShapeLibraryList");
                host.Invoke(() => Find<Control>(host, form, "mySearchBox").Text = "arr");
                AddInTests.WaitFor(host, () => list.SelectFirstVisibleCategory() && list.SelectedCategory.Name == "Arrows");
                var browser = Find<CategoryWebBrowser>(host, form, "myBrowser");
                AddInTests.WaitFor(host, () => browser.GetCategory() == list.SelectedCategory);
                // the details page renders the description's Markdown and shows its HTML as text
                var page = (Stream)host.Invoke(() => typeof(CategoryWebBrowser).GetMethod("TransformCss", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(browser, new object[] { new MemoryStream(Encoding.UTF8.GetBytes("<%Type%>")) }));
                Assert.Equal("<p><strong>Plain</strong> arrows, &lt;b&gt;bold&lt;/b&gt; ones</p>", new StreamReader(page).ReadToEnd().Trim());

                ClickDownloadLink(host, form);
                WaitForDownloaded(host, form);
                host.Invoke(() => Find<Button>(host, form, "myShowButton").PerformClick());
                AddInTests.WaitFor(host, () => !form.Visible);

                ICategory arrows = host.Invoke(() => library.Categories.Single(c => c.Name == "Arrows"));
                Assert.Equal(new[] { "Arrows one", "Arrows two" }, host.Invoke(() => arrows.Shapes.Select(s => s.Name).OrderBy(n => n).ToArray()));
                Assert.Equal("Arrows bent", host.Invoke(() => arrows.Categories.Single().Shapes.Single().Name));
                using (var reader = new StreamReader(arrows.Shapes.First(s => s.Name == "Arrows two").Data)) Assert.Equal("Arrows two", reader.ReadToEnd());
                // the task pane selects the downloaded category
                var pane = host.Invoke(() => AllControls((Control)AddInTests.TaskPane(host).Control).OfType<ShapeLibraryPane>().First());
                Assert.Same(arrows, host.Invoke(() => ((CategoryControl)pane.GetCategoryContainer().GetSelectedElement().GetParent()).GetCategory()));
                host.Invoke(() => library.RemoveCategory(arrows).Execute()); // the trial counts the shapes of every test
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void OverwriteQuestionCancelsKeepsBothOrReplaces()
        {
            Host host = Host.Start(typeof(AddinModule));
            try
            {
                IShapeLibrary library = LocalLibrary(host);
                ICategory mine = host.Invoke(() => library.AddCategory("Stars").Execute());
                DownloadForm form = OpenDownloadForm(host);
                var list = Find<ShapeLibraryListView>(host, form, "myShapeLibraryList");
                host.Invoke(() => Find<Control>(host, form, "mySearchBox").Text = "star");
                AddInTests.WaitFor(host, () => list.SelectFirstVisibleCategory() && list.SelectedCategory.Name == "Stars");
                Func<string> stars = () => string.Join(" ", host.Invoke(() => library.Categories.Where(c => c.Name.StartsWith("Stars"))
                    .Select(c => c.Name + ":" + c.Shapes.Count()).OrderBy(n => n).ToArray()));
                // Cancel downloads nothing, No keeps both under a new name, Yes replaces the category of that name
                var expected = new System.Collections.Generic.Dictionary<DialogResult, string>
                    { { DialogResult.Cancel, "Stars:0" }, { DialogResult.No, "Stars 2:2 Stars:0" }, { DialogResult.Yes, "Stars 2:2 Stars:2" } };
                foreach (var answer in expected.Keys)
                {
                    ClickDownloadLink(host, form);
                    Form question = null;
                    AddInTests.WaitFor(host, () => (question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && f.Text == Consts.AppName)) != null);
                    // answered from the question's own message loop (Mono resets DialogResult while the dialog starts)
                    host.Invoke(() => question.BeginInvoke(new Action(() => question.DialogResult = answer)));
                    if (answer != DialogResult.Cancel)
                    {
                        WaitForDownloaded(host, form);
                        host.Invoke(() => Find<Button>(host, form, "myContinueBrowsingButton").PerformClick());
                    }
                    AddInTests.WaitFor(host, () => !question.Visible);
                    Assert.Equal(expected[answer], stars());
                }
                Assert.DoesNotContain(mine, host.Invoke(() => library.Categories.ToArray()));
                host.Invoke(() => Find<Button>(host, form, "myCloseButton").PerformClick());
                foreach (ICategory star in host.Invoke(() => library.Categories.Where(c => c.Name.StartsWith("Stars")).ToArray()))
                    host.Invoke(() => library.RemoveCategory(star).Execute());
            }
            finally
            {
                host.Close();
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control c) =>
            c.Controls.Cast<Control>().SelectMany(AllControls).Concat(new[] { c });
    }
}
