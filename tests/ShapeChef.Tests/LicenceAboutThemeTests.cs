using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.UI.About;
using Lantevex.QuataTor.UI.Licensing;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Microsoft.Win32;
using PowerPointHost;
using Xunit;

namespace ShapeChef.Tests
{
    /// <summary>Licence entry, About, Buy / Check for updates pages and the theme, through the add-in in the host.</summary>
    [Collection("Host")]
    public class LicenceAboutThemeTests
    {
        private static Task Later(Host host, Action action) => Task.Run(() => host.Invoke(action));

        /// <summary>Waits for an open form of the type (the newest one) on the host's UI thread.</summary>
        private static Form WaitForForm(Host host, Func<Form, bool> match)
        {
            Form form = null;
            AddInTests.WaitFor(host, () => (form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f))) != null);
            return AddInTests.AssertLaidOut(host, form);
        }

        /// <summary>Waits until the modal form has closed and its caller's dialog takes input again.</summary>
        private static void WaitGone(Host host, Form form) => AddInTests.WaitFor(host, () => !Application.OpenForms.Cast<Form>().Contains(form));

        /// <summary>Waits for the message box, returns its text and closes it.</summary>
        private static string CloseMessageBox(Host host)
        {
            Form box = WaitForForm(host, f => f.GetType().Name == "MessageBoxForm");
            string text = host.Invoke(() => (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
            host.Invoke(box.Close);
            WaitGone(host, box);
            return text;
        }

        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static object Registered(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                return key?.GetValue(name);
        }

        [Fact]
        public void LicenceFormRefusesBadInputAndStoresNothing()
        {
            // a well-formed code whose checksum holds, so it is refused only by the signature check
            string body = "S" + new string('A', 18);
            string forged = body + "a9buP51xjf3QEcnRwLD0Y4m82gvk1T0zsh5x6d9gmIKFbIon"[Checksums.ComputeNibbleChecksum(body.Substring(1))];
            Host host = Host.Start(typeof(AddinModule));
            try
            {
                Task click = Task.Run(() => host.ClickRibbonControl("adxRibbonButton_ShapeChef_Activation"));
                Form form = WaitForForm(host, f => f is EnterLicenseForm);
                foreach (var (name, code) in new[] { ("", forged), ("Jo", forged), ("John Smith", "not a code"), ("John Smith", forged) })
                {
                    Later(host, () =>
                    {
                        Find<KryptonTextBox>(form, "txtName").Text = name;
                        Find<KryptonTextBox>(form, "txtCode").Text = code;
                        Find<KryptonButton>(form, "btnActivate").PerformClick();
                    });
                    Assert.Equal(Strings.LicenseCodeInvalid, CloseMessageBox(host));
                    Assert.True(host.Invoke(() => form.Visible));
                }
                Later(host, () => Find<KryptonButton>(form, "btnCancel").PerformClick());
                Assert.True(click.Wait(20000));
                Assert.Null(Registered(Consts.RegLicenseName));
                Assert.Null(Registered(Consts.RegLicenseCode));
                Assert.True(host.Invoke(() => ((AddinExpress.MSO.ADXRibbonButton)host.FindRibbonControl("adxRibbonButton_ShapeChef_Activation")).Enabled));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void AboutShowsTheTrialAndItsLicenceMenuOpensTheLicenceForm()
        {
            Host host = Host.Start(typeof(AddinModule));
            try
            {
                Task click = Task.Run(() => host.ClickRibbonControl("adxRibbonButton_ShapeChef_AboutApplication"));
                Form about = WaitForForm(host, f => f is AboutForm);
                Assert.Equal(new[] { "About ShapeChef", "ShapeChef", "Version " + Consts.AppVersion, "Copyright © 2010-2015 Example Software", Strings.LicenseTrial, Strings.LicenseTrialCallToAction },
                    host.Invoke(() => new[] { about.Text }.Concat(new[] { "_lProductName", "_lVersion", "_lCopyright", "_lLicenseInfo", "_lLicenseInfo1" }.Select(n => Find<Control>(about, n).Text)).ToArray()));
                ContextMenuStrip menu = host.Invoke(() => Find<Control>(about, "_lLicenseInfo").ContextMenuStrip);
                host.Invoke(() => menu.Show(about, System.Drawing.Point.Empty));
                Assert.Equal(new[] { true, false }, host.Invoke(() => menu.Items.Cast<ToolStripItem>().Select(i => i.Available).ToArray()));
                Later(host, () => menu.Items[0].PerformClick());
                Form licence = WaitForForm(host, f => f is EnterLicenseForm);
                Later(host, () => Find<KryptonButton>(licence, "btnCancel").PerformClick());
                WaitGone(host, licence);
                Later(host, () => Find<KryptonButton>(about, "btnOk").PerformClick()).Wait();
                Assert.True(click.Wait(20000));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void BuyAndCheckForUpdatesOpenTheirPagesWithTheDesktopsUrlOpener()
        {
            // Utils.Execute opens pages with the desktop's xdg-open on PATH: one here writes down what it was asked to open.
            string path = Environment.GetEnvironmentVariable("PATH"), bin = Path.Combine(Path.GetTempPath(), "sc-open-" + Guid.NewGuid().ToString("N")), opened = Path.Combine(bin, "opened");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            Host host = Host.Start(typeof(AddinModule));
            try
            {
                Assert.True(host.ClickRibbonControl("adxRibbonButton_ShapeChef_Starter1"));
                Assert.True(host.ClickRibbonControl("adxRibbonButton_ShapeChef_CheckForUpdates"));
                Assert.False(host.ClickRibbonControl("adxRibbonButton_ShapeChef_Upgrade")); // only for an upgradable old licence
                AddInTests.WaitFor(host, () => File.Exists(opened) && File.ReadAllLines(opened).Length == 2);
                Assert.Equal(new[] { Consts.BuyLicenseUrl, Consts.CheckForUpdatesUrl }, File.ReadAllLines(opened).OrderBy(u => u != Consts.BuyLicenseUrl));
            }
            finally
            {
                host.Close();
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(bin, true);
            }
        }

        /// <summary>The largest brightness difference between a pixel of the area and its background (its top left pixel),
        /// as the painting draws it.</summary>
        private static int Contrast(Size size, Action<PaintEventArgs> paint, Rectangle area)
        {
            using (var bitmap = new Bitmap(size.Width, size.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    paint(new PaintEventArgs(g, new Rectangle(Point.Empty, size)));
                Func<int, int, int> light = (x, y) => { Color c = bitmap.GetPixel(x, y); return (299 * c.R + 587 * c.G + 114 * c.B) / 1000; };
                return Enumerable.Range(area.Left, area.Width).SelectMany(x => Enumerable.Range(area.Top, area.Height).Select(y => Math.Abs(light(x, y) - light(area.Left, area.Top)))).Max();
            }
        }

        /// <summary>The library tab captions, the hint of the empty library and the shape names stand out from what is behind them.</summary>
        private static void AssertReadable(Host host, CategoryContainer cats)
        {
            OrganiseLibraryTests.Clear(host, cats);
            host.Invoke(() => Assert.InRange(Contrast(cats.ClientSize, cats.PaintElements, cats.ClientRectangle), 100, 255));
            OrganiseLibraryTests.Fill(host, cats, "Arrows", "Up");
            host.Invoke(() =>
            {
                Control bar = OrganiseLibraryTests.Tabs(host).Controls.Cast<Control>().Single(c => c.GetType().Name == "NavigatorTabBar");
                Assert.InRange(Contrast(bar.Size, e => bar.GetType().GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { e }), bar.ClientRectangle), 100, 255);
                Assert.InRange(Contrast(cats.ClientSize, cats.PaintElements, OrganiseLibraryTests.Button(cats, "Up").GetAbsoluteBounds()), 100, 255);
            });
        }

        [Fact]
        public void OfficeThemeFromTheRegistryReachesThePalette()
        {
            string common = @"Software\Microsoft\Office\16.0\Common";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(common)) key.SetValue("UI Theme", 3); // Dark Gray
            CategoryContainer cats = OrganiseLibraryTests.Start(out Host host);
            try
            {
                Assert.IsType<ThemePalette>(KryptonManager.CurrentGlobalPalette);
                AssertReadable(host, cats);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(common)) key.SetValue("UI Theme", 4); // Black
                host.ChangeColorScheme(AddinExpress.MSO.OfficeColorScheme.Office2016White);
                Assert.IsType<DarkKryptonPalette>(KryptonManager.CurrentGlobalPalette);
                AssertReadable(host, cats);
            }
            finally
            {
                host.Close();
                Registry.CurrentUser.DeleteSubKeyTree(common);
            }
        }
    }
}
