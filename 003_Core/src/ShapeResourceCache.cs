/*
 * Holds three caches keyed by shape, for thumbnail images, preview images and streams, and
 * disposes each value when its cache reports the value removed. Image disposal is posted to the
 * given SynchronizationContext when one exists, so images are freed on that context's thread
 * rather than the evicting thread. Streams are disposed at once. Dispose clears all three caches.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities.Caching;

internal sealed class ShapeResourceCache :
    IDisposable,
    IShapeImageCaches
{
    #region Construction & Destruction
    public ShapeResourceCache(SynchronizationContext synchronizationContext)
    {
        // May be null; the image handlers then dispose removed images synchronously on the thread
        // that raised the removal.
        _synchronizationContext = synchronizationContext;

        #region ShapeThumbnailCache
        _shapeThumbnailCache = new Cache<IShape, Image>(5000);
        GetShapeThumbnailCache().ValueRemoved += OnImageValueRemoved;
        #endregion

        #region ShapePreviewCache
        _shapePreviewCache = new Cache<IShape, Image>(50);
        GetShapePreviewCache().ValueRemoved += OnIconValueRemoved;
        #endregion

        #region ShapeStreamCache
        _shapeStreamCache = new Cache<IShape, Stream>(30);
        // Stream values are disposed immediately on whichever thread raises ValueRemoved, without
        // using the synchronization context.
        GetShapeStreamCache().ValueRemoved +=
          (s, e) =>
          {
              if (e.Value != null)
              {
                  e.Value.Dispose();
              }
          };
        #endregion
    }
    #endregion

    #region Variable Declarations
    private SynchronizationContext _synchronizationContext;
    private ICache<IShape, Image> _shapeThumbnailCache;
    private ICache<IShape, Image> _shapePreviewCache;
    private ICache<IShape, Stream> _shapeStreamCache;
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Only clears the caches; the removal handlers stay attached and the synchronization context
    /// is kept.
    /// </summary>
    public void Dispose()
    {
        GetShapeThumbnailCache().Clear();
        GetShapePreviewCache().Clear();
        GetShapeStreamCache().Clear();
    }
    #endregion

    #region Methods
    protected void OnImageValueRemoved(object sender, CacheValueEventArgs<IShape, Image> e)
    {
        if (e.Value != null)
        {
            if (_synchronizationContext == null)
            {
                e.Value.Dispose();
            }
            else
            {
                var eToDispose = e;
                // Post queues the disposal and returns without waiting, so the image stays alive
                // until the context runs the callback; the captured event args hold the reference
                // until then.
                _synchronizationContext.Post(ex => eToDispose.Value.Dispose(), null);
            }
        }
    }

    /// <summary>
    /// Behaves the same as OnImageValueRemoved but is attached to the preview cache.
    /// </summary>
    protected void OnIconValueRemoved(object sender, CacheValueEventArgs<IShape, Image> e)
    {
        if (e.Value != null)
        {
            if (_synchronizationContext == null)
            {
                e.Value.Dispose();
            }
            else
            {
                var eToDispose = e;
                _synchronizationContext.Post(ex => eToDispose.Value.Dispose(), null);
            }
        }
    }
    #endregion

    #region IShapeImageCaches Members
    public ICache<IShape, Image> GetShapeThumbnailCache()
    {
        return _shapeThumbnailCache;
    }

    public ICache<IShape, Image> GetShapePreviewCache()
    {
        return _shapePreviewCache;
    }

    public ICache<IShape, Stream> GetShapeStreamCache()
    {
        return _shapeStreamCache;
    }
    #endregion
}
