/*
 * Declares a manager that hands out shape and category downloaders, holds a settable concurrent
 * download count, and lets handlers attach and detach from cancelable shape and category
 * notifications in add/remove pairs.
 */
using System;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Core.ShapeLibrary.Online;

/// <summary>Manages the downloaders for shapes and categories.</summary>
internal interface IDownloadManager {
    void AddShapeCancelingHandler(EventHandler<CancelItemEventArgs<Shape>> handler);
    void RemoveShapeCancelingHandler(EventHandler<CancelItemEventArgs<Shape>> handler);
    void AddCategoryCancelingHandler(EventHandler<CancelItemEventArgs<Category>> handler);
    void RemoveCategoryCancelingHandler(EventHandler<CancelItemEventArgs<Category>> handler);
    int GetConcurrentDownloadCount();
    void SetConcurrentDownloadCount(int count);
    ICategoryDownloader GetCategoryDownloader();
    IShapeDownloader GetShapeDownloader();
}
