using System;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Core.ShapeLibrary.Online;
using Lantevex.QuataTor.Core.ShapeLibrary.Online.Downloader;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;

/// <summary>
/// Provides the downloaders for online shapes and categories and lets listeners cancel 
/// the processing of single shapes and categories.
/// </summary>
internal sealed class OnlineShapeLibrary : IDownloadManager
{
  #region Fields (5)

  private readonly Object _syncRoot = new Object();
  private IShapeLibraryRepository _repository;
  /// <summary>
  /// The default is 5. The setter accepts any value, including zero or negative, without checks.
  /// </summary>
  private Int32 _concurrentDownloadCount = 5;

  #endregion

  #region Events (2)

  private event EventHandler<CancelItemEventArgs<Shape>> ShapeDownloadStarted;
  private event EventHandler<CancelItemEventArgs<Category>> CategoryDownloadStarted;

  #endregion

  #region Constructors (1)

  /// <summary>
  /// Initializes a new instance of the <see cref="OnlineShapeLibrary"/> class.
  /// </summary>
  /// <param name="repository">The repository the downloaders read from.</param>
  public OnlineShapeLibrary(IShapeLibraryRepository repository)
  {
    _repository = repository;
  }

  #endregion

  #region Methods (10)

  // Public Methods (8) 

  /// <summary>
  /// Adds a handler that is called before a shape is processed.
  /// </summary>
  /// <param name="handler">The handler.</param>
  public void AddShapeCancelingHandler(EventHandler<CancelItemEventArgs<Shape>> handler)
  {
    ShapeDownloadStarted += handler;
  }

  /// <summary>
  /// Removes a handler that is called before a shape is processed.
  /// </summary>
  /// <param name="handler">The handler.</param>
  public void RemoveShapeCancelingHandler(EventHandler<CancelItemEventArgs<Shape>> handler)
  {
    ShapeDownloadStarted -= handler;
  }

  /// <summary>
  /// Adds a handler that is called before a category is processed.
  /// </summary>
  /// <param name="handler">The handler.</param>
  public void AddCategoryCancelingHandler(EventHandler<CancelItemEventArgs<Category>> handler)
  {
    CategoryDownloadStarted += handler;
  }

  /// <summary>
  /// Removes a handler that is called before a category is processed.
  /// </summary>
  /// <param name="handler">The handler.</param>
  public void RemoveCategoryCancelingHandler(EventHandler<CancelItemEventArgs<Category>> handler)
  {
    CategoryDownloadStarted -= handler;
  }

  /// <summary>
  /// Gets the number of concurrent downloads.
  /// </summary>
  public Int32 GetConcurrentDownloadCount()
  {
    // The lock makes reads and writes of the count visible across the downloader threads. The
    // event fields are not guarded by it.
    lock (_syncRoot)
    {
      return _concurrentDownloadCount;
    }
  }

  /// <summary>
  /// Sets the number of concurrent downloads.
  /// </summary>
  /// <param name="count">The number of concurrent downloads.</param>
  public void SetConcurrentDownloadCount(Int32 count)
  {
    lock (_syncRoot)
    {
      _concurrentDownloadCount = count;
    }
  }

  /// <summary>
  /// Creates a downloader for the root categories.
  /// </summary>
  public ICategoryDownloader GetCategoryDownloader()
  {
    // Each call creates a new downloader that reports back to this instance, so its cancel
    // handlers apply to every downloader made here.
    return new RootCategoryFileDownloader(this, _repository);
  }

  /// <summary>
  /// Creates a downloader for shape files.
  /// </summary>
  public IShapeDownloader GetShapeDownloader()
  {
    return new ShapeFileDownloader(this, _repository);
  }

  // Internal Methods (2) 

  /// <summary>
  /// Called when a shape is about to be processed.
  /// </summary>
  /// <param name="shape">The shape.</param>
  /// <returns><c>true</c> if a listener canceled the processing of the shape.</returns>
  internal Boolean RaiseShapeDeleting(Shape shape)
  {
    // Copy the delegate to a local first. Then a handler removed on another thread between the
    // null check and the call cannot cause a NullReferenceException.
    EventHandler<CancelItemEventArgs<Shape>> handler = ShapeDownloadStarted;
    if (handler != null)
    {
      CancelItemEventArgs<Shape> args = new CancelItemEventArgs<Shape>(shape);
      // All handlers share one args object. A later handler sees and may reset the Cancel value
      // set by an earlier one, and only the final value is returned.
      handler(this, args);
      return args.Cancel;
    }

    return false;
  }

  /// <summary>
  /// Called when a category is about to be processed.
  /// </summary>
  /// <param name="category">The category.</param>
  /// <returns><c>true</c> if a listener canceled the processing of the category.</returns>
  internal Boolean RaiseCategoryDeleting(Category category)
  {
    // The same local copy as for shapes, so concurrent removal of handlers cannot break the call.
    EventHandler<CancelItemEventArgs<Category>> handler = CategoryDownloadStarted;
    if (handler != null)
    {
      CancelItemEventArgs<Category> args = new CancelItemEventArgs<Category>(category);
      handler(this, args);
      return args.Cancel;
    }

    return false;
  }

  #endregion Methods
}
