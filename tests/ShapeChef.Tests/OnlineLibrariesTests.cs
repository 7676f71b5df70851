using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.AddIn.TaskPanes;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Core.Account;
using Lantevex.QuataTor.Core.ShapeLibrary;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms;
using Microsoft.Win32;
using PowerPointHost;
using ShapeChef.Stubs;
using Xunit;

namespace ShapeChef.Tests
{
    /// <summary>The online jobs (accounts, shared libraries, users) against the web API server stand-in on a free loopback port.</summary>
    [Collection("Host")]
    public class OnlineLibrariesTests : IDisposable
    {
        const string AddShapeLibraryId = "adxRibbonButton_ShapeChef_AddShapeLibrary1", AddUserId = "adxRibbonButton_ShapeChef_AddShape3", AccountId = "adxRibbonButton_ShapeChef_Account";
        const string Ann = "ann@example.org", Pwd = "secret1";
        readonly string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly ShapeLibraryServer server;
        readonly List<IOnlineShapeLibraryCollection> clients = new List<IOnlineShapeLibraryCollection>();
        readonly Host host;
        readonly ShapeLibraryTaskPaneContainer container;

        public OnlineLibrariesTests()
        {
            server = new ShapeLibraryServer(Path.Combine(temp, "server"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                key.SetValue(Consts.RegWebApiUrl, server.Start());
            host = Host.Start(typeof(AddinModule));
            container = (ShapeLibraryTaskPaneContainer)AddInTests.TaskPane(host).Control;
            Poll(() => container.OnlineShapeLibraries?.IsLoaded == true);
        }

        public void Dispose()
        {
            host.Invoke(() => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close()));
            host.Close();
            clients.ForEach(c => c.Dispose());
            server.Stop();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                key.DeleteValue(Consts.RegWebApiUrl, false);
            File.Delete(Consts.AccountConfigFileName);
            foreach (string dir in new[] { Consts.OnlineShapeLibrariesDirectory, temp }.Where(Directory.Exists))
                Directory.Delete(dir, true);
        }

        /// <summary>Waits (up to 20 s) on the test thread: the library's own state is locked while its update reports to the UI thread.</summary>
        static void Poll(Func<bool> condition)
        {
            for (var end = DateTime.UtcNow.AddSeconds(20); !condition(); Thread.Sleep(50))
                Assert.True(DateTime.UtcNow < end, "timed out");
        }

        Form WaitForm(Func<Form, bool> match)
        {
            Form form = null;
            AddInTests.WaitFor(host, () => (form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f))) != null);
            return AddInTests.AssertLaidOut(host, form);
        }

        /// <summary>Clicks a ribbon button without waiting for the dialog it opens.</summary>
        Form OpenDialog(string ribbonId, Func<Form, bool> match)
        {
            var open = host.Invoke(() => Application.OpenForms.Cast<Form>().ToList());
            Task.Run(() => host.ClickRibbonControl(ribbonId));
            return WaitForm(f => !open.Contains(f) && match(f));
        }

        static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        void Type(Control parent, string name, string text) => host.Invoke(() => Find<Control>(parent, name).Text = text);

        bool CanClick(Control parent, string name) => host.Invoke(() => Find<Control>(parent, name).Enabled);

        /// <summary>Clicks a button or link once it can be clicked, without waiting (the click may open a modal dialog).</summary>
        void Click(Control parent, string name)
        {
            var c = host.Invoke(() => Find<Control>(parent, name));
            AddInTests.WaitFor(host, () => c.Enabled && c.Visible);
            var onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            host.Invoke(() => parent.BeginInvoke(new Action(() => onClick.Invoke(c, new object[] { EventArgs.Empty }))));
        }

        /// <summary>Waits for a message box, answers it and returns its text.</summary>
        string Message(DialogResult answer = DialogResult.OK)
        {
            Form box = WaitForm(f => f.GetType().Name == "MessageBoxForm");
            return host.Invoke(() =>
            {
                box.DialogResult = answer;
                return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            });
        }

        /// <summary>Another installation with its own cache and credentials (a second profile).</summary>
        IOnlineShapeLibraryCollection Client(string email, string password)
        {
            var factory = host.Invoke(() => new ShapeLibraryCollectionFactory(SynchronizationContext.Current, 8, 4, new AccountCredentials(email, password), "other", true, true));
            var client = factory.CreateOnlineShapeLibraryCollection(Path.Combine(temp, "client" + clients.Count));
            client.Load();
            clients.Add(client);
            return client;
        }

        IOnlineShapeLibrary NewLibrary(string name)
        {
            var library = container.OnlineShapeLibraries.CreateAccountAndShapeLibrary(Ann, "Ann", Pwd).Execute();
            library.SetProperty(ShapeLibraryProperty.Name, name).Execute();
            return library;
        }

        /// <summary>Waits for the library's tab in the pane, selects it and waits for the library's first update (it runs for the selected tab only).</summary>
        KryptonPage SelectTab(string name)
        {
            KryptonPage page = null;
            var navigator = Find<KryptonNavigator>(container, "_shapeLibrariesNavigator");
            AddInTests.WaitFor(host, () => (page = navigator.Pages.FirstOrDefault(p => p.Text == name && p.Visible)) != null);
            host.Invoke(() => navigator.SelectedPage = page);
            var library = container.OnlineShapeLibraries.Cast<IOnlineShapeLibrary>().Single(l => l.Name == name);
            Poll(() => library.LastUpdated > DateTime.MinValue);
            return page;
        }

        /// <summary>Waits until the dialog lists the account's library and its list fetches are over: the panel's timer fetches
        /// the list again right after the first fetch, and changing the account or closing the dialog while a fetch reports its
        /// progress deadlocks (the UI thread waits for the fetch, the fetch for the UI thread).</summary>
        void WaitForLibraryList(Form dlg, string name)
        {
            var list = Find<KryptonListBox>(dlg, "_shapeLibraryListBox");
            AddInTests.WaitFor(host, () => list.Items.Count == 1 && ((KryptonListItem)list.Items[0]).ShortText == name);
            Thread.Sleep(1000);
            AddInTests.WaitFor(host, () => !Find<Control>(dlg, "_refreshShapeLibrariesStatusLabel").Visible);
        }

        [Fact]
        public void AddShapeLibraryCreatesOneWithNewAccountOrAddsOneOfTheAccount()
        {
            Form dlg = OpenDialog(AddShapeLibraryId, f => f.Text == Strings.AddOnlineShapeLibraryDialogTitle);
            host.Invoke(() => Find<RadioButton>(dlg, "_yourGlobalOptionRadioButton").PerformClick());
            Type(dlg, "_createAccountEmailAddressTextBox", Ann);
            Click(dlg, "_createAccountCreateShapeLibraryButton");
            AddInTests.WaitFor(host, () => Find<Control>(dlg, "_createAccountNameTextBox").Visible);
            Type(dlg, "_createAccountNameTextBox", "Ann");
            Type(dlg, "_createAccountNewPasswordTextBox", "short");
            Assert.False(CanClick(dlg, "_createAccountCreateShapeLibraryButton"));
            Type(dlg, "_createAccountNewPasswordTextBox", Pwd);
            Click(dlg, "_createAccountCreateShapeLibraryButton");
            Assert.Equal(string.Format(Strings.CreateShapeLibrarySuccess, Ann), Message());
            SelectTab(Strings.OnlineShapeLibraryDefaultName);
            Assert.Equal(Ann, new AccountManager("check").Credentials.Username);

            Client(Ann, Pwd).CreateShapeLibrary().Execute().SetProperty(ShapeLibraryProperty.Name, "Team").Execute();
            dlg = OpenDialog(AddShapeLibraryId, f => f.Text == Strings.AddOnlineShapeLibraryDialogTitle);
            WaitForLibraryList(dlg, "Team");
            Click(dlg, "_refreshShapeLibrariesAddButton");
            SelectTab("Team");

            dlg = OpenDialog(AddShapeLibraryId, f => f.Text == Strings.AddOnlineShapeLibraryDialogTitle);
            WaitForLibraryList(dlg, Strings.ShapeLibraryListEmpty);
            host.Invoke(() => Find<RadioButton>(dlg, "_yourGlobalOptionRadioButton").PerformClick());
            Click(dlg, "_createAccountCreateShapeLibraryButton");
            Assert.Equal(string.Format(Strings.CreateShapeLibrarySuccess, Ann), Message());
            Poll(() => container.OnlineShapeLibraries.Count() == 3 && container.OnlineShapeLibraries.Cast<IOnlineShapeLibrary>().All(l => l.LastUpdated > DateTime.MinValue));
        }

        [Fact]
        public void AccountFormLogsInCreatesAnAccountAndShowsTheProfile()
        {
            Client(Ann, Pwd).CreateAccountAndShapeLibrary(Ann, "Ann", Pwd).Execute().SetProperty(ShapeLibraryProperty.Name, "Team").Execute();
            Assert.False(host.ClickRibbonControl(AccountId));
            Form dlg = OpenDialog(AddShapeLibraryId, f => f.Text == Strings.AddOnlineShapeLibraryDialogTitle);
            Type(dlg, "_loginEmailAddressTextBox", Ann);
            Type(dlg, "_loginPasswordTextBox", Pwd);
            Click(dlg, "_loginLoginButton");
            WaitForLibraryList(dlg, "Team");
            foreach (string name in new[] { "_shapeLibraryListBox", "_refreshShapeLibrariesAddButton" })
                Assert.True(host.Invoke(() => Find<Control>(dlg, name) is var c && c.Visible && c.Width > 2 && c.Height > 2 && AddInTests.IsShownWhole(c)), name + " is not shown in the panel after the login");
            Click(dlg, "_refreshShapeLibrariesEditLink");
            Form form = WaitForm(f => f is Lantevex.QuataTor.UI.Account.AccountForm);
            Assert.Equal(Ann, host.Invoke(() => Find<Control>(form, "mLblAccountProfileName").Text));

            host.Invoke(() => Find<RadioButton>(form, "mRdoBtnCreateAccount").PerformClick());
            Type(form, "mTxtCreateAccountEmail", "bob@example");
            Type(form, "mTxtCreateAccountName", "Bob");
            Type(form, "mTxtCreateAccountPassword", "secret22");
            Assert.False(CanClick(form, "mBtnCreateAccount"));
            Type(form, "mTxtCreateAccountEmail", Ann);
            Click(form, "mBtnCreateAccount");
            Assert.Contains("exists already", Message());
            Type(form, "mTxtCreateAccountEmail", "bob@example.org");
            Click(form, "mBtnCreateAccount");
            Assert.Equal(Strings.AddAccountSuccess, Message());
            AddInTests.WaitFor(host, () => Find<Control>(form, "mLblAccountProfileName").Text == "bob@example.org");
            Assert.DoesNotContain("secret22", File.ReadAllText(Consts.AccountConfigFileName));
            Assert.Equal("secret22", new AccountManager("check").Credentials.Password);

            host.Invoke(() => { form.Close(); dlg.Close(); });
            form = OpenDialog(AccountId, f => f is Lantevex.QuataTor.UI.Account.AccountForm);
            Type(form, "mTxtLoginEmail", Ann);
            Type(form, "mTxtLoginPassword", "wrong-password");
            Click(form, "mBtnLogin");
            Assert.Equal(Strings.LoginIncorrect, Message());
            Type(form, "mTxtLoginPassword", Pwd);
            Click(form, "mBtnLogin");
            Assert.Equal(Strings.LoginSuccess, Message());
            Assert.Equal(Ann, new AccountManager("check").Credentials.Username);
            host.Invoke(() => form.Close());
        }

        [Fact]
        public void EditsReachTheServerAndASecondProfileSeesThem()
        {
            var library = NewLibrary("Team");
            ICategory root = library.AddCategory("Boxes").Execute();
            ICategory sub = root.AddCategory("Small").Execute();
            IShape shape = sub.AddShape(new Bitmap(8, 8), new Bitmap(16, 16), new MemoryStream(new byte[] { 1, 2, 3 }), "fmt", "", null, "Box", "").Execute();
            shape.SetProperty(ShapeProperty.Name, "Square").Execute();
            sub.SetProperty(CategoryProperty.Name, "Tiny").Execute();
            sub.RemoveShape(sub.AddShape(new Bitmap(8, 8), new Bitmap(16, 16), new MemoryStream(new byte[] { 5 }), "fmt", "", null, "Tmp", "").Execute()).Execute();
            root.RemoveCategory(root.AddCategory("Gone").Execute()).Execute();
            root.SetProperties(new Dictionary<CategoryProperty, object> { { CategoryProperty.Name, "Crates" }, { CategoryProperty.Icon, new Bitmap(4, 4) } }).Execute();
            ICategory local = container.LocalShapeLibraries.First().AddCategory("Local").Execute();
            local.AddShape(new Bitmap(8, 8), new Bitmap(16, 16), new MemoryStream(new byte[] { 7 }), "fmt", "", null, "Star", "").Execute().CopyTo(root).Execute();
            container.LocalShapeLibraries.First().RemoveCategory(local).Execute();

            var other = Client(Ann, Pwd).DownloadShapeLibrary(library.Id).Execute();
            ICategory otherRoot = other.Categories.Single();
            Assert.Equal("Crates", otherRoot.Name);
            Assert.Equal(new[] { "Star" }, otherRoot.Shapes.Select(s => s.Name));
            Assert.Equal("Tiny", otherRoot.Categories.Single().Name);
            IShape otherShape = otherRoot.Categories.Single().Shapes.Single();
            Assert.Equal("Square", otherShape.Name);
            Poll(() => otherShape.Icon != null && otherRoot.Icon != null);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)otherShape.GetProperty<Stream>(ShapeProperty.Data).Execute()).ToArray());

            otherRoot.Categories.Single().AddShape(new Bitmap(8, 8), new Bitmap(16, 16), new MemoryStream(new byte[] { 4 }), "fmt", "", null, "Disc", "").Execute();
            SelectTab("Team");
            DateTime asked = DateTime.UtcNow;
            library.ScheduleUpdate(); // what F5 in the pane does
            Poll(() => library.LastUpdated > asked);
            Assert.Equal(new[] { "Disc", "Square" }, library.Categories.Single().Categories.Single().Shapes.Select(s => s.Name));
        }

        [Fact]
        public void AddUserGivesAccessRightsAndShowsTheServerAnswers()
        {
            var library = NewLibrary("Team");
            SelectTab("Team");
            Form form = OpenDialog(AddUserId, f => f is AddUserForm);
            AddInTests.AssertRibbonShowsEveryButton(host); // with Add User and My Account
            Type(form, "_NameTextBox", "Bob");
            Type(form, "_EmailAddressTextBox", "bob@example.org");
            host.Invoke(() => Find<ComboBox>(form, "_AccessRightsDropDown").SelectedIndex = (int)ShapeLibraryAccessRights.Read);
            Click(form, "_AddUserButton");
            Assert.Equal(string.Format(Strings.AddUserSuccess, "bob@example.org"), Message());

            form = OpenDialog(AddUserId, f => f is AddUserForm);
            Type(form, "_NameTextBox", "Bob");
            Type(form, "_EmailAddressTextBox", "bob@example.org");
            Click(form, "_AddUserButton");
            Assert.EndsWith("This user is already a member of the shape library.", Message());
            server.MaxUsersPerLibrary = 2;
            Type(form, "_EmailAddressTextBox", "carol@example.org");
            Click(form, "_AddUserButton");
            Assert.EndsWith("The maximum number of users for this shape library has been reached.", Message());
            host.Invoke(() => form.Close());

            new AccountManager("bob").CreateAccount("bob@example.org", "Bob", "secret22").Execute();
            var bobs = Client("bob@example.org", "secret22").DownloadShapeLibrary(library.Id).Execute();
            Assert.Equal(ShapeLibraryAccessRights.Read, bobs.AccessRights);
            var refused = Assert.Throws<WebApiServerException>(() => bobs.AddCategory("Mine").Execute());
            Assert.Equal(WebApiServerError.AuthorizationFailed, refused.Error);
        }

        [Fact]
        public void RemoveAnOnlineLibraryFromThePaneOrDeleteItOnTheServer()
        {
            var kept = NewLibrary("Kept");
            KryptonPage page = SelectTab("Kept");
            host.Invoke(() => page.BeginInvoke(new Action(() => page.ContextMenuStrip.Items["_removeShapeLibraryMenuItem"].PerformClick())));
            Assert.Equal(string.Format(Strings.RemoveShapeLibraryConfirmation, "Kept"), Message(DialogResult.Yes));
            Poll(() => !container.OnlineShapeLibraries.Any());
            Assert.Equal("Kept", Client(Ann, Pwd).DownloadShapeLibrary(kept.Id).Execute().Name);

            var gone = container.OnlineShapeLibraries.CreateShapeLibrary().Execute();
            page = SelectTab(Strings.OnlineShapeLibraryDefaultName);
            host.Invoke(() => page.ContextMenuStrip.Show(page, Point.Empty));
            Assert.True(host.Invoke(() => page.ContextMenuStrip.Items["_removeShapeLibraryCompletelyMenuItem"].Visible));
            host.Invoke(() => page.BeginInvoke(new Action(() => page.ContextMenuStrip.Items["_removeShapeLibraryCompletelyMenuItem"].PerformClick())));
            Assert.Equal(string.Format(Strings.RemoveShapeLibraryCompletelyConfirmation, gone.Name), Message(DialogResult.Yes));
            Poll(() => !container.OnlineShapeLibraries.Any());
            var missing = Assert.Throws<WebApiServerException>(() => Client(Ann, Pwd).DownloadShapeLibrary(gone.Id).Execute());
            Assert.Equal(WebApiServerError.ShapeLibraryNotFound, missing.Error);
        }
    }
}
