/*
 * Reads the trial note shape bundled as an embedded resource in this assembly. The resource is
 * opened as a category archive and the first shape in it is taken. Its data stream is returned
 * along with the data format named in its config. When the archive holds no shape or the shape has
 * no config, the method returns null and sets an empty format.
 */
namespace Lantevex.QuataTor.Core.Licensing.TrialNoteShape
{
    using System.IO;
    using System.Linq;
    using System.Reflection;
    
    using Lantevex.QuataTor.Data.ShapeLibrary.Local;
    using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
    
    public static class TrialNoteShapeFactory
    {
        public static Stream GetTrialNoteShapeData(out string dataFormat)
        {
            // The resource name is this class's namespace plus ".note.archive", so moving the
            // class to another namespace changes the name looked up.
            var resourceName = typeof(TrialNoteShapeFactory).Namespace + ".note.archive";
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                var categories = CategoryArchive.CreateCategoryArchive(stream, "Service");
                var shape = categories.GetShapes().FirstOrDefault();
                if (shape != null)
                {
                    var config = shape.LoadShapeConfig();
                    if (config != null)
                    {
                        dataFormat = config.DataFormat;
                        return shape.LoadShapeData();
                    }
                }
            }
            dataFormat = string.Empty;
            return null;
        }
    }
}
