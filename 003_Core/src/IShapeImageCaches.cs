using System;
using System.Drawing;
using System.IO;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities.Caching;

/// <summary>Provides the image and data caches for shapes.</summary>
internal interface IShapeImageCaches : IDisposable {
    ICache<IShape, Image> GetShapeThumbnailCache();
    ICache<IShape, Image> GetShapePreviewCache();
    /// <summary>
    /// Shape data is cached as a stream, unlike the images; all three caches are keyed by shape.
    /// </summary>
    ICache<IShape, Stream> GetShapeStreamCache();
}
