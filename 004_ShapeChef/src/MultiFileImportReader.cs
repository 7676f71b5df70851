using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Import;

/// <summary>
/// Reads image files as the shapes of one new category; the shape data is the image as PNG.
/// </summary>
internal sealed class MultiFileImportReader : ImportReader
{
    private readonly string[] _filePaths;

    // Image files are read without the context; it is taken like PowerPointShapeReader's.
    public MultiFileImportReader(IEnumerable<string> filePaths, SynchronizationContext context)
    {
        _filePaths = filePaths.ToArray();
    }

    public override void Read()
    {
        isAborted.Value = false;
        OnProgress(0.0);
        OnCategoryRead(new ImportCategory { Name = Strings.ImportShapesDefaultCategoryName, ShowShapeNames = true });
        for (var i = 0; i < _filePaths.Length && !isAborted.Value; i++)
        {
            var shape = new ImportShape { Name = Path.GetFileNameWithoutExtension(_filePaths[i]), Tags = string.Empty, DataFormat = "PNG" };
            try
            {
                shape.Preview = new Bitmap(_filePaths[i]);
                shape.Icon = Utils.ScaleDownImage(shape.Preview, new Size(96, 96));
                shape.Data = new MemoryStream();
                shape.Preview.Save(shape.Data, ImageFormat.Png);
                shape.Data.Position = 0;
                OnShapeRead(shape);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not import the image file '{0}'", ex, _filePaths[i]);
            }
            finally
            {
                shape.Icon?.Dispose();
                shape.Preview?.Dispose();
                shape.Data?.Dispose();
            }
            OnProgress((i + 1.0) / _filePaths.Length);
        }
    }
}
