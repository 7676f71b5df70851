using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.Licensing;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Core.Account;
using Lantevex.QuataTor.Core.Licensing;
using Lantevex.QuataTor.Core.Settings;
using Lantevex.QuataTor.Core.ShapeLibrary;
using Xunit;

namespace ShapeChef.Tests
{
    public class CoreTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sc-core-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        private ILocalShapeLibraryCollection CreateCollection()
        {
            var factory = new ShapeLibraryCollectionFactory(new SynchronizationContext(), 8, 4, new AccountCredentials(), "client", true, true);
            var collection = factory.CreateLocalShapeLibraryCollection(dir, "client", Path.Combine(dir, "import"), Path.Combine(dir, "backup"));
            collection.Load();
            return collection;
        }

        private static IShape AddShape(ICategory category, string name)
        {
            return category.AddShape(new Bitmap(16, 16), new Bitmap(32, 32), new MemoryStream(Encoding.UTF8.GetBytes("data of " + name)),
                "pptx", string.Empty, new PointF(10, 20), name, "tag").Execute();
        }

        private static string Tree(IShapeLibrary library)
        {
            Func<ICategory, string> tree = null;
            tree = c => c.Name + "(" + string.Join(",", c.Shapes.Select(s => s.Name).Concat(c.Categories.Select(tree))) + ")";
            return string.Join(" ", library.Categories.Select(tree));
        }

        [Fact]
        public void LocalLibraryChangesAreKeptOnDisk()
        {
            var collection = CreateCollection();
            var library = collection.AddShapeLibrary("My shapes");
            var arrows = library.AddCategory("Arrows").Execute();
            var circles = library.AddCategory("Circles").Execute();
            var curved = arrows.AddCategory("Curved").Execute();
            AddShape(arrows, "Left");
            var right = AddShape(arrows, "Right");
            AddShape(curved, "Bend");
            var ring = AddShape(circles, "Ring");

            right.Name = "Right arrow";
            ring.MoveTo(arrows).Execute();
            curved.CopyTo(circles, null).Execute();
            arrows.RemoveShape(arrows.Shapes.First(s => s.Name == "Left")).Execute();
            circles.RemoveCategory(circles.Categories.Single()).Execute();
            circles.Name = "Round";
            string expected = "Arrows(Right arrow,Ring,Curved(Bend)) Round()";
            Assert.Equal(expected, Tree(library));
            collection.Dispose();

            var reloaded = CreateCollection().Single();
            reloaded.Load().Execute();
            Assert.Equal("My shapes", reloaded.Name);
            Assert.Equal(expected, Tree(reloaded));
            var shape = reloaded.Categories.First().Shapes.First();
            using (var reader = new StreamReader(shape.Data)) Assert.Equal("data of Right", reader.ReadToEnd());
            Assert.Equal(new PointF(10, 20), shape.Position);
            // a category copied into another local library lands there, and only there
            var other = CreateCollection().AddShapeLibrary("Other");
            reloaded.Categories.Last().CopyTo(other).Execute();
            Assert.Equal(("Round()", expected), (Tree(other), Tree(reloaded)));
        }

        [Fact]
        public void TrialLimitsEndAfter180DaysFromInstallation()
        {
            var settings = new SettingsManager();
            var installed = settings.InstallationDate;
            settings.InstallationDate = DateTime.UtcNow.AddDays(-10);
            Assert.Equal(8, settings.TrialShapesTotal);
            Assert.Equal(4, settings.TrialShapesPerCategory);
            settings.InstallationDate = DateTime.UtcNow.AddDays(-181);
            Assert.Equal(0, settings.TrialShapesTotal);
            Assert.Equal(0, settings.TrialShapesPerCategory);
            settings.InstallationDate = installed;
        }

        [Fact]
        public void LicenceParserRefusesMalformedShortAndForgedCodes()
        {
            var manager = new AppLicenseManager();
            IAppLicenseDetails details;
            Assert.False(manager.ActivateFullVersion("John Smith", "not a licence code", out details));
            Assert.Null(details);
            Assert.False(manager.ActivateFullVersion("Jo", "SAAAA-AAAAA-AAAAA-AAAAA", out details));
            Assert.False(manager.ActivateFullVersion("John Smith", "SABCD-EFGHI-JKLMN-OPQR" + "a", out details));
            Assert.Null(details);
            Assert.False(manager.IsActivated);
        }

        [Fact]
        public void AccountCredentialsAreSavedAndReadBack()
        {
            Directory.CreateDirectory(Lantevex.QuataTor.Common.Consts.DataDirectory); // made at start-up with the log folder
            var manager = new AccountManager("client");
            manager.Credentials.Set("user@example.com", "secret password");
            var reread = new AccountManager("client").Credentials;
            Assert.Equal("user@example.com", reread.Username);
            Assert.Equal("secret password", reread.Password);
        }
        [Fact]
        public void TrialNoteShapeComesFromTheEmbeddedArchive()
        {
            string format;
            using (var data = new StreamReader(Lantevex.QuataTor.Core.Licensing.TrialNoteShape.TrialNoteShapeFactory.GetTrialNoteShapeData(out format)))
            {
                Assert.Equal("PowerPointStandIn.Shapes", format);
                Assert.Contains("full version", data.ReadToEnd());
            }
        }
    }
}
