/*
 * Declares a disposable provider of two category-keyed image caches, one for thumbnails and one
 * for previews.
 */
using System;
using System.Drawing;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities.Caching;

/// <summary>Provides the image caches for categories.</summary>
internal interface ICategoryImageCaches : IDisposable {
    ICache<ICategory, Image> GetCategoryThumbnailCache();
    ICache<ICategory, Image> GetCategoryPreviewCache();
}
