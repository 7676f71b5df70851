using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Xunit;

namespace ShapeChef.Tests
{
    public class DataTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sc-data-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        private static MemoryStream Png(int size)
        {
            var stream = new MemoryStream();
            using (var bitmap = new Bitmap(size, size)) bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void CategoryArchiveKeepsCategoriesAndShapesOnDisk()
        {
            var collection = new ShapeLibraryCollectionArchive(dir, "secret", false, "category");
            var library = collection.AddShapeLibrary("My shapes");
            var category = library.AddCategory("Arrows", "client");
            category.SaveCategoryConfig(new CategoryConfig("Arrows", 64, true) { SortKey = "b", Tags = "red, blue" });
            category.SaveCategoryIcon(Png(16));
            var sub = category.AddSubCategory("Curved");
            var shape = sub.AddShape("Left arrow");
            shape.SaveShapeConfig(new ShapeConfig { Name = "Left arrow", Tags = "left", SortKey = "a", DataFormat = "pptx" });
            shape.SaveShapeData(new MemoryStream(Encoding.UTF8.GetBytes("shape data")));
            shape.SaveShapeIcon(Png(32));
            category.Close();

            var reloaded = new ShapeLibraryCollectionArchive(dir, "secret", false, "category").GetShapeLibraries().Single();
            Assert.Equal("My shapes", reloaded.LoadShapeLibraryConfig().Name);
            var readCategory = reloaded.GetCategories().Single();
            readCategory.Open();
            var config = readCategory.LoadCategoryConfig();
            Assert.Equal(new object[] { "Arrows", 64, true, "b", "red, blue" },
                new object[] { config.Name, config.ShapeIconSize, config.ShowShapeNames, config.SortKey, config.Tags });
            using (var icon = readCategory.LoadCategoryIcon()) Assert.Equal(16, Image.FromStream(icon).Width);
            var readShape = readCategory.GetSubCategories().Single().GetShapes().Single();
            var shapeConfig = readShape.LoadShapeConfig();
            Assert.Equal(new[] { "Left arrow", "left", "a", "pptx" }, new[] { shapeConfig.Name, shapeConfig.Tags, shapeConfig.SortKey, shapeConfig.DataFormat });
            using (var data = new StreamReader(readShape.LoadShapeData())) Assert.Equal("shape data", data.ReadToEnd());
            readCategory.Close();
        }

        private static ICategoryConfig LoadCategory(string xml)
        {
            return new CategoryConfigSerializer().Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        [Fact]
        public void CategoryConfigSerializerRefusesBrokenFiles()
        {
            Assert.Equal("Circles", LoadCategory("<Category Version='1.0'><Name>Circles</Name><ShapeIconSize>32x32</ShapeIconSize></Category>").Name);
            Assert.Equal(Constants.MsgCategoryNameMissing, Assert.Throws<InvalidDataException>(() =>
                LoadCategory("<Category Version='1.0'><ShapeIconSize>32x32</ShapeIconSize></Category>")).Message);
            Assert.Equal(Constants.MsgSchemaTooNew, Assert.Throws<InvalidDataException>(() =>
                LoadCategory("<Category Version='9.0'><Name>Circles</Name></Category>")).Message);
            Assert.Equal(Constants.MsgXMLInvalid, Assert.Throws<InvalidDataException>(() =>
                LoadCategory("<Category><Name>Circles</Name></Category>")).Message);
            Assert.Equal(Constants.MsgShapeIconSizeInvalid, Assert.Throws<InvalidDataException>(() =>
                LoadCategory("<Category Version='1.0'><Name>Circles</Name><ShapeIconSize>32x48</ShapeIconSize></Category>")).Message);
        }

        [Fact]
        public void ShapeConfigRepositoryRefusesMissingNameAndNewerVersion()
        {
            Func<string, IShapeConfig> load = xml => new ShapeConfigRepository().Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            Assert.Equal("Star", load("<Config Version='1.0'><Name>Star</Name><Tags>a, b, a</Tags></Config>").Name);
            Assert.Throws<InvalidDataException>(() => load("<Config Version='1.0'><Tags/></Config>"));
            Assert.Throws<InvalidDataException>(() => load("<Config Version='2.0'><Name>Star</Name><Tags/></Config>"));
        }

        [Fact]
        public void PmstFileReaderReadsCategoryAndShapes()
        {
            var pmst = new MemoryStream();
            using (var zip = new ZipFile())
            {
                zip.AddEntry("data", "<data version='1.0'><name>Imported</name><showshapenames>false</showshapenames></data>");
                zip.AddEntry("1a2b/metadata.xml", "<metadata version='1.0'><name>Cloud</name><tags>sky, sky, weather</tags><position>1.5, 2</position><dataFormat>pptx</dataFormat></metadata>");
                zip.AddEntry("1a2b/data.xml", "payload");
                zip.AddEntry("1a2b/icon.png", Png(8).ToArray());
                zip.Save(pmst);
            }
            pmst.Position = 0;
            var reader = new PmstFileReader(pmst);
            ImportCategory category = null;
            var shapes = new List<string>();
            reader.CategoryRead += (s, e) => category = e.Item;
            reader.ShapeRead += (s, e) => shapes.Add(e.Item.Name + "|" + e.Item.Tags + "|" + e.Item.Position + "|" + new StreamReader(e.Item.Data).ReadToEnd());
            reader.Read();
            Assert.Equal("Imported", category.Name);
            Assert.False(category.ShowShapeNames);
            Assert.Equal(new[] { "Cloud|sky, weather|{X=1.5, Y=2}|payload" }, shapes);
        }

        [Fact]
        public void UrlBuildersEscapeAndNestPaths()
        {
            var urls = new ShapeLibraryUrlBuilder("http://127.0.0.1:5000/api");
            Assert.Equal("http://127.0.0.1:5000/api/shapelibraries/lib1?fromRevision=7&include=all",
                urls.BuildShapeLibraryUrl("lib1", 7, GetShapeLibraryIncludeOptions.All));
            Assert.Equal("http://127.0.0.1:5000/api/shapelibraries/lib1/categories/root/icon", urls.BuildRootCategoryIconUrl("lib1", "root"));
            var accounts = new EscapedUrlBuilder("http://127.0.0.1:5000/api/");
            Assert.Equal("http://127.0.0.1:5000/api/accounts/a%40b.com?password=p%26w", accounts.FillTemplate("a@b.com", "p&w"));
        }

        [Fact]
        public void ServerErrorParserMapsCodesCaseInsensitively()
        {
            Assert.Equal(WebApiServerError.AuthenticationFailed, ServerErrorParser.ParseServerError("authenticationfailed"));
            Assert.Throws<ArgumentException>(() => ServerErrorParser.ParseServerError("NoSuchError"));
        }
    }
}
