using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.AddIn;
using Lantevex.QuataTor.AddIn.TaskPanes;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Microsoft.Win32;
using PowerPointHost;
using Xunit;

namespace ShapeChef.Tests
{
    /// <summary>The add-in as PowerPoint (the host stand-in) loads it; every test class that starts the host is in this collection.</summary>
    [CollectionDefinition("Host")]
    public class HostCollection { }

    [Collection("Host")]
    public class AddInTests
    {
        internal const string ShowShapesId = "adxRibbonToggleButton_ShapeChef_ShowShapes";

        internal static ADXTaskPane.ADXCustomTaskPaneInstance TaskPane(Host host) =>
            host.Invoke(() => host.Module.TaskPanes[0][host.Application.ActiveWindow]);

        /// <summary>Waits (up to 20 s) until the condition, checked on the host's UI thread, holds.</summary>
        internal static void WaitFor(Host host, Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (!host.Invoke(condition))
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Fails when a shown dialog is smaller than its MinimumSize, or a visible control of it reaches out of its parent or
        /// has collapsed to a line (its layout left it where the user cannot see it); separator lines aside.
        /// </summary>
        internal static Form AssertLaidOut(Host host, Form form)
        {
            host.Invoke(() =>
            {
                Assert.True(form.Width >= form.MinimumSize.Width && form.Height >= form.MinimumSize.Height, $"{form.Name} is {form.Size}, below {form.MinimumSize}");
                foreach (Control parent in All(form))
                    foreach (Control c in parent.Controls.Cast<Control>().Where(c => c.Visible))
                        Assert.True(c.Right <= parent.ClientSize.Width && c.Bottom <= parent.ClientSize.Height && (c.Width > 2 && c.Height > 2 || c is KryptonBorderEdge),
                            $"{form.Name}: {c.Name} {c.Bounds} is not shown in {parent.Name} {parent.ClientSize}");
            });
            return form;
        }

        private static IEnumerable<Control> All(Control control) => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));

        /// <summary>Asserts that every button the add-in's ribbon shows lies whole inside its group's visible bounds in the host window.</summary>
        internal static void AssertRibbonShowsEveryButton(Host host) => host.Invoke(() =>
        {
            foreach (ADXRibbonButton button in host.Module.GetContainer().Components.OfType<ADXRibbonTab>().Where(t => t.Visible)
                .SelectMany(t => t.Controls.Where(g => g.Visible)).SelectMany(g => g.Controls.OfType<ADXRibbonButton>().Where(b => b.Visible)))
            {
                Control shown = host.MainForm.Controls.Find(button.Id, true).Single(), page = shown;
                while (!(page is TabPage)) page = page.Parent;
                ((TabControl)page.Parent).SelectedTab = (TabPage)page; // as the user opens the tab
                Assert.True(IsShownWhole(shown), button.Caption + " lies outside its group's visible bounds");
            }
        });

        /// <summary>Whether the control lies whole inside each of its parents where the screen shows them (their windows, not only their bounds).</summary>
        internal static bool IsShownWhole(Control shown)
        {
            Rectangle bounds = shown.RectangleToScreen(shown.ClientRectangle), visible = bounds;
            for (Control c = shown.Parent; c != null; c = c.Parent)
                visible.Intersect(c.RectangleToScreen(c.ClientRectangle));
            return bounds == visible;
        }

        [Fact]
        public void StartsOnFreshProfileAndRemembersThePane()
        {
            Host host = Host.Start(typeof(AddinModule));
            try
            {
                Assert.Empty(host.Errors.Where(e => !(e is NotImplementedException)));
                Assert.True(Directory.GetFiles(Consts.LogFileDirectory, "*.log").Any());
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                    Assert.NotNull(key);

                Assert.Null(host.FindRibbonControl("adxRibbonButton_ShapeChef_StressTest"));
                Assert.Null(host.FindRibbonControl("adxRibbonGroup_ShapeChef_Manage"));
                AssertRibbonShowsEveryButton(host);
                var pane = TaskPane(host);
                var container = (ShapeLibraryTaskPaneContainer)pane.Control;
                Assert.True(host.Invoke(() => pane.Visible));
                WaitFor(host, () => container.LocalShapeLibraries.Any());
                Assert.True(Directory.Exists(Path.Combine(Consts.LocalShapeLibrariesDirectory, Strings.MyShapeLibraryName)));
                Assert.Equal(new[] { Strings.MyShapeLibraryName }, host.Invoke(() => container.LocalShapeLibraries.Select(l => l.Name).ToArray()));

                host.Invoke(() => pane.Width = 333);
                Assert.True(host.ClickRibbonControl(ShowShapesId));
                Assert.False(host.Invoke(() => pane.Visible));
            }
            finally
            {
                host.Close();
            }

            host = Host.Start(typeof(AddinModule));
            try
            {
                var pane = TaskPane(host);
                Assert.False(host.Invoke(() => pane.Visible));
                Assert.True(host.ClickRibbonControl(ShowShapesId));
                Assert.True(host.Invoke(() => pane.Visible));
                Assert.Equal(333, host.Invoke(() => pane.Width));
            }
            finally
            {
                host.Close();
            }
        }
    }
}
