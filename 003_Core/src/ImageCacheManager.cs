/*
 * Owns two category-keyed image caches, one for thumbnails and one for previews, and disposes any
 * image a cache reports as removed. When a SynchronizationContext was supplied, disposal is posted
 * to it, so it runs on that context rather than on the thread that evicted the image.
 */
using System;
using System.Drawing;
using System.Threading;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities.Caching;

internal sealed class ImageCacheManager : ICategoryImageCaches, IDisposable
{
    private SynchronizationContext context;
    private ICache<ICategory, Image> categoryThumbnailCache;
    private ICache<ICategory, Image> categoryPreviewCache;

    public ImageCacheManager(SynchronizationContext context)
    {
        this.context = context;
        // The two caches are created with 100 and 10 as their constructor argument. Each gets its
        // own removal handler doing the same dispose-or-post work.
        this.SetCategoryThumbnailCache(new Cache<ICategory, Image>(100));
        this.GetCategoryThumbnailCache().ValueRemoved += this.OnValueRemoved;
        this.SetCategoryPreviewCache(new Cache<ICategory, Image>(10));
        this.GetCategoryPreviewCache().ValueRemoved += delegate(object sender, CacheValueEventArgs<ICategory, Image> e)
            {
                if (e.Value != null)
                {
                    if (this.context != null)
                        this.context.Post(delegate(Object state) { e.Value.Dispose(); }, null);
                    else
                        e.Value.Dispose();
                }
            };
    }

    public ICache<ICategory, Image> GetCategoryThumbnailCache()
    {
        return this.categoryThumbnailCache;
    }

    private void SetCategoryThumbnailCache(ICache<ICategory, Image> cache)
    {
        this.categoryThumbnailCache = cache;
    }

    public ICache<ICategory, Image> GetCategoryPreviewCache()
    {
        return this.categoryPreviewCache;
    }

    private void SetCategoryPreviewCache(ICache<ICategory, Image> cache)
    {
        this.categoryPreviewCache = cache;
    }

    public void Dispose()
    {
        // This only clears the caches; images are disposed here only through the ValueRemoved
        // handlers.
        this.GetCategoryThumbnailCache().Clear();
        this.GetCategoryPreviewCache().Clear();
    }

    protected void OnValueRemoved(object sender, CacheValueEventArgs<ICategory, Image> e)
    {
        if (e.Value != null)
        {
            if (this.context != null)
                this.context.Post(delegate(Object state) { e.Value.Dispose(); }, null);
            else
                e.Value.Dispose();
        }
    }
}
