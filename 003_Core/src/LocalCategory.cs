/*
 * Presents one folder-based category archive as a shape-library category. It reads and writes the
 * category's settings through a config object, and decodes its icon and preview images lazily
 * through shared caches. Loading, copying and adding items are wrapped in requests that report
 * progress and can be aborted. CreateIconRequest first loads the config and then runs
 * CreateLoadChildrenRequest, which builds child categories with CreateChildCategory and loads each
 * one through its own CreateIconRequest, then wraps and refreshes the shapes. A category whose
 * parentCategoryRef is null is a main category: it owns the images and the last-modified value,
 * and its children forward both to it. The category and shape lists and all config fields are
 * shared state guarded by SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;

/// <summary>
/// Represents a category of shapes in the shape library that is located in the local file system.
/// </summary>
#pragma warning disable 612
internal class LocalCategory : Lantevex.QuataTor.Core.ShapeLibrary.Base.Category
#pragma warning restore 612
{
    /// <summary>
    /// Provides access to the image cache.
    /// </summary>
    protected readonly ICategoryImageCaches ImageCache;

    /// <summary>
    /// Provides access to the shape cache.
    /// </summary>
    protected readonly IShapeImageCaches ShapeCache;

    /// <summary>
    /// Contains the related category archive.
    /// </summary>
    private ICategoryArchive _categoryArchive;

    /// <summary>
    /// Initializes a new instance of the <see cref="LocalCategory"/> class.
    /// </summary>
    /// <param name="shapeLibrary">The parent shape library.</param>
    /// <param name="categoryArchive">The related category archive.</param>
    /// <param name="imageCache">The image cache.</param>
    /// <param name="shapeCache">The shape cache.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="categoryArchive"/> is <see langword="null"/>.<br/>
    /// -or-<br/>
    /// <paramref name="imageCache"/> is <see langword="null"/>.<br/>
    /// -or-<br/>
    /// <paramref name="shapeCache"/> is <see langword="null"/>.
    /// </exception>
    internal LocalCategory(IShapeLibrary shapeLibrary, ICategoryArchive categoryArchive, ICategoryImageCaches imageCache, IShapeImageCaches shapeCache)
        : base(shapeLibrary)
    {
        // All three collaborators are checked before the event subscription below, so a
        // constructor that throws leaves no handler attached to the library.
        if (categoryArchive == null)
            throw new ArgumentNullException("categoryArchive");
        if (imageCache == null)
            throw new ArgumentNullException("imageCache");
        if (shapeCache == null)
            throw new ArgumentNullException("shapeCache");

        // A null library is accepted and only skips the subscription. The handler deletes this
        // category's archive once the library reports this category as removed.
        if (shapeLibrary != null)
            shapeLibrary.CategoryRemoved += shapeLibrary_CategoryRemoved;

        SetCategoryArchive(categoryArchive);
        ImageCache = imageCache;
        ShapeCache = shapeCache;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LocalCategory"/> class.
    /// </summary>
    /// <param name="category">The related category (main category) in the shape library.</param>
    /// <param name="categoryArchive">The related category archive.</param>
    /// <param name="imageCache">The image cache.</param>
    /// <param name="shapeCache">The shape cache.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="categoryArchive"/> is <see langword="null"/>.<br/>
    /// -or-<br/>
    /// <paramref name="imageCache"/> is <see langword="null"/>.<br/>
    /// -or-<br/>
    /// <paramref name="shapeCache"/> is <see langword="null"/>.
    /// </exception>
    protected LocalCategory(ICategory category, ICategoryArchive categoryArchive, ICategoryImageCaches imageCache, IShapeImageCaches shapeCache)
        : base(category)
    {
        // Child constructor with the same null rules as the library constructor; the parent
        // category takes the place of the library.
        if (categoryArchive == null)
            throw new ArgumentNullException("categoryArchive");
        if (imageCache == null)
            throw new ArgumentNullException("imageCache");
        if (shapeCache == null)
            throw new ArgumentNullException("shapeCache");

        // Subscribes to the parent category's removal event rather than a library's. This relies
        // on base(category) having filled parentCategoryRef.
        parentCategoryRef.CategoryRemoved += shapeLibrary_CategoryRemoved;

        SetCategoryArchive(categoryArchive);
        ImageCache = imageCache;
        ShapeCache = shapeCache;
    }

    #region Properties

    /// <inheritdoc/>
    public override Image Icon
    {
        // Only a main category (parentCategoryRef null) has images; reading the icon of a child
        // category throws.
        get
        {
            // <VALIDATE>
            lock (SyncRoot)
            {
                if (parentCategoryRef != null)
                    throw new NotSupportedException(@"Image properties are not supported for categories not located in the main category.");
            }
            // </VALIDATE>

            // <IMPLEMENTATION>
            lock (SyncRoot)
            {
                // Locks are taken in the order category SyncRoot, then cache SyncRoot. Screenshot
                // uses the same order.
                lock (ImageCache.GetCategoryThumbnailCache().SyncRoot)
                {
                    Image decodedImage;
                    // A cached entry is returned even when it holds null, so an icon that is
                    // missing or failed to decode is not read from the archive again while it
                    // stays cached.
                    if (ImageCache.GetCategoryThumbnailCache().TryGetValue(this, out decodedImage))
                        return decodedImage;

                    try
                    {
                        // LoadIconStream is a virtual hook; a null stream means the archive holds
                        // no icon, and the null is cached like a real image.
                        using (Stream imageStream = LoadIconStream())
                        {
                            if (imageStream != null)
                                decodedImage = Utils.CreateImageFromStream(imageStream);
                            else
                                decodedImage = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A decoding failure is only logged verbosely. The cache entry is still
                        // added below, so later reads do not retry the decode.
                        Logger.Verbose(@"Failed to decoded image data.", ex, new object[] {categoryName});
                    }

                    // Add if to cache (even if failed, remember that it failed!)
                    ImageCache.GetCategoryThumbnailCache().Add(this, decodedImage);

                    // The caller gets the same instance that is stored in the cache.
                    return decodedImage;
                }
            }
            // </IMPLEMENTATION>
        }

        // Only the getter is overridden; setting an icon goes through the base implementation
        // unchanged.
        set
        {
            base.Icon = value;
        }
    }

    /// <inheritdoc/>
    public override Image Screenshot
    {
        // Same flow as Icon, but it uses the preview cache and LoadScreenshotStream, and child
        // categories throw.
        get
        {
            // <VALIDATE>
            lock (SyncRoot)
            {
                if (parentCategoryRef != null)
                    throw new NotSupportedException(@"Image properties are not supported for categories not located in the main category.");
            }
            // </VALIDATE>

            // <IMPLEMENTATION>
            lock (SyncRoot)
            {
                lock (ImageCache.GetCategoryPreviewCache().SyncRoot)
                {
                    Image decodedImage;
                    // A hit returns the cached value, including a cached null from an earlier
                    // missing or failed image.
                    if (ImageCache.GetCategoryPreviewCache().TryGetValue(this, out decodedImage))
                        return decodedImage;

                    try
                    {
                        using (Stream imageStream = LoadScreenshotStream())
                        {
                            if (imageStream != null)
                                decodedImage = Utils.CreateImageFromStream(imageStream);
                            else
                                decodedImage = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Decoding failures are logged and the value is still cached, as with
                        // Icon.
                        Logger.Verbose(@"Failed to decoded image data.", ex, new object[] {categoryName});
                    }

                    // Add if to cache (even if failed, remember that it failed!)
                    ImageCache.GetCategoryPreviewCache().Add(this, decodedImage);

                    return decodedImage;
                }
            }
            // </IMPLEMENTATION>
        }

        // Setting is left to the base class, like the Icon setter.
        set
        {
            base.Screenshot = value;
        }
    }

    /// <inheritdoc/>
    public override string LastModifiedBy
    {
        get
        {
            // Child categories report the value of their parent, matching SetLastModifiedBy, which
            // forwards writes to the parent.
            lock (SyncRoot)
            {
                if (parentCategoryRef != null)
                    return parentCategoryRef.LastModifiedBy;
                else
                    return base.LastModifiedBy;
            }
        }
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Gets the category archive of this category.
    /// </summary>
    /// <returns>The category archive.</returns>
    protected internal ICategoryArchive GetArchive()
    {
        // The constructors reject null and set this field only through SetCategoryArchive, so it
        // is never null after construction.
        return _categoryArchive;
    }

    /// <summary>
    /// Sets the category archive of this category.
    /// </summary>
    /// <param name="categoryArchive">The category archive.</param>
    private void SetCategoryArchive(ICategoryArchive categoryArchive)
    {
        // Only the constructors call this, so the archive stays fixed for the lifetime of the
        // object.
        _categoryArchive = categoryArchive;
    }

    #endregion

    #region Methods

    /// <inheritdoc/>
    public override IRequest<ICategory> CopyTo(IShapeLibrary target, Action<ICategory> progressDelegate = null, bool overwrite = false)
    {
        // <VALIDATE>
        if (target == null)
            throw new ArgumentNullException(@"target");
        // </VALIDATE>

        if ((target.GetType() == typeof(LocalShapeLibrary)) && (ShapeLibrary.GetType() == typeof(LocalShapeLibrary)))
        {
            // The fast path is taken only when both the target and the source are exactly
            // LocalShapeLibrary. These locals are shared by the work and abort delegates, so an
            // abort can reach whichever sub-request is running. ddcr is declared first so the work
            // lambda can report progress on itself.
            IRequest copyRequestStepTwo = null;
            IRequest<bool> removeRequest = null;
            Request<ICategory> ddcr = null;

            // The abort delegate sets this switch under its LockToken, and each sub-request is
            // created under the same lock. So a sub-request either exists before abort runs and
            // gets aborted, or is never created.
            SynchronizedValue<bool> abortSwitch = new SynchronizedValue<bool>();

            // The copy is returned to the caller as a request; nothing below runs until that
            // request executes.
            ddcr = new Request<ICategory>(() =>
            {
                // <VALIDATE>
                var source = ShapeLibrary as LocalShapeLibrary;
                // This cast cannot fail because the exact target type was checked before the
                // request was built. The source is read again through ShapeLibrary at run time and
                // checked separately.
                var localTarget = (LocalShapeLibrary) target;
                if (source == null)
                    throw new InvalidOperationException(@"The source shape library isn't an instance of Lantevex.QuataTor.Core.ShapeLibrary.Local.ShapeLibrary.");
                // An abort that arrives before execution starts stops the copy before any lock is
                // taken or any target change is made.
                if (abortSwitch.Value)
                    throw new RequestAbortedException();
                // </VALIDATE>

                // <PROGRESSCODE>
                float iteration = 0f;
                // </PROGRESSCODE>

                // <IMPLEMENTATION>
                lock (SyncRoot)
                {
                    // Locks are always taken in the order this category first, then the source
                    // library; the second block below keeps the same order.
                    lock (source.SyncRoot)
                    {
                        // <COPYTOMETHOD>
                        if (overwrite)
                        {
                            // <ISCONTAINED>
                            if (target.Categories.Contains(this))
                                return this;

                            // With overwrite, the first target category with an equal Name is
                            // removed. Other categories with the same name stay. If this very
                            // object is already in the target, it is returned without copying
                            // anything.
                            ICategory categoryToRemove = target.Categories.FirstOrDefault((value) =>
                            {
                                return value.Name == Name;
                            });
                            // </ISCONTAINED>

                            if (categoryToRemove != null)
                            {
                                // The abort check and the creation of the removal request share
                                // one lock, so an abort either sees removeRequest or stops the
                                // copy here.
                                lock (abortSwitch.LockToken)
                                {
                                    if (abortSwitch.Value)
                                        throw new RequestAbortedException();
                                    removeRequest = target.RemoveCategory(categoryToRemove);
                                }

                                // Removal progress is scaled into the first 3% of the overall
                                // copy; for example, removal at 0.5 reports 0.015.
                                removeRequest.Progress +=
                                    (sender, e) =>
                                    {
                                        ddcr.OnProgress(e.Progress*0.03);
                                    };
                                removeRequest.Execute();
                                // Records the 3% already used so the archive copy starts its range
                                // from there. Without a removal, iteration stays 0.
                                iteration = 0.03f;
                            }
                        }
                        // </COPYTOMETHOD>
                    }
                }

                LocalCategory copiedCategory;
                // The archive copy, wrapping and adding happen in a second lock block after the
                // removal finished.
                lock (SyncRoot)
                {
                    lock (source.SyncRoot)
                    {
                        // <PROGRESSCODE>
                        ProgressDelegate PD = (progress) =>
                        {
                            // Maps archive-copy progress from iteration up to 0.93. With iteration
                            // 0.03 and progress 0.5 this reports 0.03 + 0.5 × 0.90 = 0.48.
                            ddcr.OnProgress(iteration + progress*(0.93f - iteration));
                        };
                        // </PROGRESSCODE>

                        // <COPYTO>
                        ICategoryArchive copiedArchive = _categoryArchive.CopyTo(localTarget.GetArchive(), PD);
                        // </COPYTO>

                        // <ADDCATEGORY>
                        try
                        {
                            // Checked after the archive copy, which cannot be interrupted here. An
                            // abort at this point deletes the copied archive in the catch below.
                            if (abortSwitch.Value)
                                throw new RequestAbortedException();

                            // The target library wraps the copied archive in a category.
                            // progressDelegate receives it before its config and children are
                            // loaded.
                            copiedCategory = localTarget.CreateLoader(copiedArchive);

                            if (progressDelegate != null)
                                progressDelegate.Invoke(copiedCategory);

                            lock (abortSwitch.LockToken)
                            {
                                if (abortSwitch.Value)
                                    throw new RequestAbortedException();
                                // The icon request loads the copy's config and its whole child
                                // tree; it is created under the abort lock for the same reason as
                                // the removal request.
                                copyRequestStepTwo = copiedCategory.CreateIconRequest();
                            }

                            // Loading the copy's tree is mapped to 0.93–0.98; the last 0.02 is not
                            // reported by this request.
                            copyRequestStepTwo.Progress +=
                                (sender, e) =>
                                    ddcr.OnProgress(0.93 + 0.05*e.Progress);

                            copyRequestStepTwo.Execute();

                            if (abortSwitch.Value)
                                throw new RequestAbortedException();

                            // The copy is renamed through the target library's
                            // GenerateRootCategoryName before it is added to the target.
                            copiedCategory.Name = localTarget.GenerateRootCategoryName(copiedCategory.Name);
                        }
                        catch (RequestAbortedException)
                        {
                            // Only an abort deletes the copied archive, and the exception is
                            // rethrown to the caller. Any other exception passes this catch
                            // without the deletion.
                            copiedArchive.Delete();
                            throw;
                        }

                        // Added outside the try, so once the category is in the target, an abort
                        // no longer undoes the copy.
                        localTarget.AddCategory(copiedCategory);
                        // </ADDCATEGORY>
                    }
                }

                return copiedCategory;
                // </IMPLEMENTATION>
            }, abort:() =>
            {
                // Sets the switch and aborts any sub-request that exists, all under the lock that
                // also guards their creation.
                lock (abortSwitch.LockToken)
                {
                    abortSwitch.Value = true;
                    if (copyRequestStepTwo != null)
                        copyRequestStepTwo.Abort(false);
                    // The removal request is aborted as well if the overwrite step has started it.
                    if (removeRequest != null)
                        removeRequest.Abort(false);
                }
            });
            return ddcr;
        }

        // Any other combination of library types uses the base copy, and the caller's overwrite
        // flag is replaced by false.
        return base.CopyTo(target, progressDelegate, false);
    }

    /// <inheritdoc/>
    public override void Export(string path)
    {
        // The export runs under SyncRoot, so it does not interleave with config or image saves on
        // this category.
        lock (SyncRoot)
        {
            _categoryArchive.Export(path);
        }
    }

    /// <inheritdoc/>
    public override IRequest<IShape> AddShape(Image iconImage, Image iconPreviewImage, Stream rawData, string rawDataFormat, string shapeFormat, PointF? rawDataViewPoint, string name = null, string tags = "")
    {
        // <VALIDATE>
        if (iconImage == null)
            throw new ArgumentNullException("iconImage");
        // The arguments are checked when the request is created rather than when it runs.
        // shapeFormat, rawDataViewPoint and name may be null; tags defaults to an empty string.
        if (iconPreviewImage == null)
            throw new ArgumentNullException("iconPreviewImage");
        if (rawData == null)
            throw new ArgumentNullException("rawData");
        if (rawDataFormat == null)
            throw new ArgumentNullException("rawDataFormat");

        // </VALIDATE>

        var dr = new Request<IShape>(
            () =>
            {
                // <IMPLEMENTATION>
                IShape newShape;

                // <INVOCATION>

                lock (SyncRoot)
                {
                    // If no name is provided, generate one
                    string shapeNameGenerator()
                    {
                        // Runs only when no usable name was given. It derives the name from the
                        // localized default shape name through GenerateShapeName.
                        return GenerateShapeName(Strings.ShapeDefaultName);
                    }

                    // An empty name is treated like null, so "" also gets a generated name.
                    string shapeName = !string.IsNullOrEmpty(name) ? name : shapeNameGenerator();

                    // The shape is created while SyncRoot is held. This lock also covers the
                    // archive work and the list update done by CreateShape.
                    newShape = CreateShape(shapeName, iconImage, iconPreviewImage, rawData, rawDataFormat, shapeFormat, rawDataViewPoint, tags);
                }

                return newShape;
                // </INVOCATION>

                // </IMPLEMENTATION>
            });

        return dr;
    }

    /// <inheritdoc/>
    public override IRequest<ICategory> AddCategory(string name)
    {
        // name is passed to AddSubCategory2 without checks. The new category is added to this
        // category's list and announced to the owning library.
        var dr = new Request<ICategory>(() =>
                                        {
                                            LocalCategory newCategory = AddSubCategory2(name);

                                            // The list is updated only after the child's archive
                                            // and config have been written.
                                            categoryList.Add(newCategory);

                                            // Tells an owning LocalShapeLibrary about the change;
                                            // with another library type this does nothing.
                                            NotifyChanged();

                                            return newCategory;
                                        });
        return dr;
    }

    /// <summary>
    /// Wraps the given shape archive in an approriate shape object (for the specific implementation).
    /// </summary>
    /// <param name="archive">The shape archive to wrap.</param>
    /// <returns>The created shape object.</returns>
    internal virtual CachedShape CreateShapeWrapper(IShapeArchive archive)
    {
        // A virtual hook so subclasses can return their own shape type. Every wrapper shares this
        // category's ShapeCache.
        return new CachedShape(this, archive, ShapeCache);
    }

    /// <summary>
    /// Despite its name, this request loads the category's config and then its whole subtree of
    /// categories and shapes.
    /// </summary>
    internal IRequest CreateIconRequest()
    {
        // <IMPLEMENTATION>
        SynchronizedValue<bool> abortSwitch = new SynchronizedValue<bool>();
        IRequest loadTreeRequest = null;
        Request request = null;
        request =  new Request(
            () =>
            {
                // <VALIDATE>
                if (abortSwitch.Value)
                    throw new RequestAbortedException();
                // </VALIDATE>

                LoadConfig();

                // The child-loading request is created under the abort lock, so abort either finds
                // it and aborts it, or the check here stops the load.
                lock (abortSwitch.LockToken)
                {
                    // <VALIDATE>
                    if (abortSwitch.Value)
                        throw new RequestAbortedException();
                    // </VALIDATE>

                    loadTreeRequest = CreateLoadChildrenRequest();
                }

                // Config loading counts as the first 2% and the subtree as the remaining 98%;
                // subtree progress 0.5 reports 0.02 + 0.49 = 0.51.
                EventHandler<ProgressEventArgs> EH =
                    (HEsender, HEe) =>
                        request.OnProgress(0.02f + HEe.Progress*0.98f);

                loadTreeRequest.Progress += EH;

                loadTreeRequest.Execute();
            }, abort:() =>
                    {
                        // Sets the switch first so that later checks see it, then aborts the
                        // subtree load if it exists.
                        lock (abortSwitch.LockToken)
                        {
                            abortSwitch.Value = true;
                            if (loadTreeRequest != null)
                                loadTreeRequest.Abort(true);
                        }
                    });
        return request;
        // </IMPLEMENTATION>

    }

    internal void LoadConfig()
    {
        // Every config field overwrites the matching in-memory value through the virtual
        // ApplyConfig.
        ICategoryConfig config = _categoryArchive.LoadCategoryConfig();
        ApplyConfig(config);
    }

    internal void SetLastModifiedBy(string lastModifiedBy)
    {
        // The value is stored only at the topmost LocalCategory; each child forwards upward. If
        // the parent is not a LocalCategory, the value is stored here.
        lock (SyncRoot)
        {
            // <EARLYOUT>
            if (parentCategoryRef is LocalCategory)
            {
                ((LocalCategory) parentCategoryRef).SetLastModifiedBy(lastModifiedBy);
                return;
            }
            // </EARLYOUT>

            // <SIDEEFFECT>
            if (lastModifiedBy != lastModifiedText)
            {
                // The config is written only when the value actually changes, so repeated calls
                // with the same editor do not touch the archive.
                lastModifiedText = lastModifiedBy;
                SaveConfig();
            }
            // </SIDEEFFECT>
        }
    }

    /// <summary>
    /// Sets information about the category.
    /// </summary>
    /// <param name="property">The category property which should be set.</param>
    /// <param name="value">The value for the property.</param>
    /// <param name="announceChanges">if set to <c>true</c> [announce changes].</param>
    /// <param name="performSave">Determines if a request is to be performed to save the category</param>
    /// <returns><see langword="true"/> if the category property was set and saved; <see langword="false"/> otherwise.</returns>
    /// <exception cref="ArgumentException">
    /// <paramref name="value"/> possesses an invalid data type for the given <paramref name="property"/>.
    /// </exception>
    protected bool SetPropertyValue(CategoryProperty property, object value, bool announceChanges, bool performSave)
    {
        // Icon and screenshot values are handled here: they are written to the archive and put
        // into the cache at once. Other properties go to the base class.
        var result = false;
        
        lock (SyncRoot)
        {
            switch (property)
            {
                case CategoryProperty.Icon:
                    // A null value clears the stored icon and caches null, so the getter returns
                    // null without reading the archive.
                    if (value == null)
                    {
                        SaveIconStream(null);

                        Image newIcon = null;
                        ImageCache.GetCategoryThumbnailCache().Add(this, newIcon);
                    }
                    else if (value is Stream)
                    {
                        // A stream is passed to the archive as is and then decoded for the cache.
                        SaveIconStream((Stream) value);

                        Image newIcon = Utils.CreateImageFromStream((Stream) value);
                        ImageCache.GetCategoryThumbnailCache().Add(this, newIcon);
                    }
                    else if (value is Image)
                    {
                        // An image is encoded as PNG in memory before it is saved. The cache gets
                        // the result of Utils.CopyImage, not the argument itself.
                        using (var imageStream = new MemoryStream())
                        {
                            ((Image) value).Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                            SaveIconStream(imageStream);
                        }
                        Image newIcon = Utils.CopyImage((Image) value);
                        ImageCache.GetCategoryThumbnailCache().Add(this, newIcon);
                    }
                    else
                        throw new ArgumentException(@"Expecting Image or Stream as value for property.");
                    // Any accepted value counts as set, including null.
                    result = true;
                    break;
                case CategoryProperty.Screenshot:
                    // Same handling as the icon, but it uses the screenshot store and the preview
                    // cache.
                    if (value == null)
                    {
                        SaveScreenshotStream(null);

                        Image newScreenshot = null;
                        ImageCache.GetCategoryPreviewCache().Add(this, newScreenshot);
                    }
                    else if (value is Stream)
                    {
                        SaveScreenshotStream((Stream) value);

                        Image newScreenshot = Utils.CreateImageFromStream((Stream) value);
                        ImageCache.GetCategoryPreviewCache().Add(this, newScreenshot);
                    }
                    else if (value is Image)
                    {
                        using (var imageStream = new MemoryStream())
                        {
                            ((Image)value).Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                            SaveScreenshotStream(imageStream);
                        }

                        Image newScreenshot = Utils.CopyImage((Image)value);
                        ImageCache.GetCategoryPreviewCache().Add(this, newScreenshot);
                    }
                    else
                        throw new ArgumentException(@"Expecting Image or Stream as value for property.");
                    result = true;
                    break;
                default:
                    // announceChanges is passed as false so the base class does not raise its own
                    // event; announcing happens once, further down.
                    result = base.SetPropertyValue(property, value, false);
                    break;
            }

            // performSave false lets SetPropertyValues collect several properties and write the
            // config only once.
            if (result && performSave)
                SaveConfig();
        }

        // Notification and events run after SyncRoot is released. They happen only when a property
        // was actually set.
        if (result)
        {
            NotifyChanged();

            if (announceChanges)
            {
                var categoryProperties = new List<CategoryProperty>();
                categoryProperties.Add(property);
                RaisePropertiesChanged(categoryProperties);
            }
        }

        return result;
    }

    /// <inheritdoc/>
    protected override bool SetPropertyValue(CategoryProperty property, object value, bool announceChanges = true)
    {
        // The single-property override always saves the config at once.
        return SetPropertyValue(property, value, announceChanges, performSave: true);
    }

    /// <summary>
    /// Sets the specified category properties at once.
    /// </summary>
    /// <param name="properties">The properties and their associated values which should be set.</param>
    /// <param name="announceChanges">if set to <c>true</c> [announce changes].</param>
    /// <returns>The category properties which were set.</returns>
    protected override IEnumerable<CategoryProperty> SetPropertyValues(Dictionary<CategoryProperty, object> properties, bool announceChanges = true)
    {
        // Each property is set without its own save or event. One SaveConfig follows if any
        // property was set, then one event lists all of them. NotifyChanged still runs once per
        // property. If an invalid value throws, the loop stops: earlier properties stay set, but
        // the config is not saved.
        var setProperties = new List<CategoryProperty>();

        lock (SyncRoot)
        {
            foreach (var kv in properties)
            {
                if (SetPropertyValue(kv.Key, kv.Value, announceChanges: false, performSave: false))
                    setProperties.Add(kv.Key);
            }

            if (setProperties.Count() > 0)
                SaveConfig();
        }

        if (announceChanges)
        {
            if (setProperties.Count > 0)
                RaisePropertiesChanged(setProperties);
        }

        return setProperties;
    }

    /// <inheritdoc/>
    protected override void SetExpandedRecursive(bool isExpanded)
    {
        // Only a main category opens its archive for the recursive walk; for child categories no
        // Open or Close is done here.
        lock (SyncRoot)
        {
            if (parentCategoryRef == null)
                _categoryArchive.Open();

            try
            {
                base.SetExpandedRecursive(isExpanded);
            }
            finally
            {
                // Close runs in finally, so the archive is closed even when the base recursion
                // throws.
                if (parentCategoryRef == null)
                    _categoryArchive.Close(null);
            }
        }
    }

    /// <summary>
    /// Wraps the given category archive in an approriate category object (for the specific implementation).
    /// </summary>
    /// <param name="archive">The category archive to wrap.</param>
    /// <returns>The created category object.</returns>
    protected virtual LocalCategory CreateChildCategory(ICategoryArchive archive)
    {
        // The protected constructor makes this category the parent, so the new child forwards
        // LastModifiedBy and has no images. It shares both caches.
        return new LocalCategory(this, archive, ImageCache, ShapeCache);
    }

    /// <inheritdoc />
    protected override void RaiseIsExpandedChanged()
    {
        // A failed save is logged rather than thrown, so the expanded-changed event is still
        // raised.
        try
        {
            SaveConfig();
        }
        catch (Exception ex)
        {
            Logger.Error(@"Failed to save the new IsFavorite status.", ex);
        }

        base.RaiseIsExpandedChanged();
    }

    /// <summary>
    /// Creates the child archive while this archive is open, and closes it in finally on every
    /// path.
    /// </summary>
    protected LocalCategory AddSubCategory2(string name)
    {
        // Create an archive in the file system
        _categoryArchive.Open();
        try
        {
            ICategoryArchive categoryArchive = _categoryArchive.AddSubCategory(name);

            // Extract the properties from the archive and create a wrapper (which refers to the other properties)
            LocalCategory category = CreateChildCategory(categoryArchive);

            // The child's fields are set directly, without SetPropertyValue, so no events fire;
            // the child takes the name plus the icon size and the show-names flag of this
            // category. SaveConfig writes them to the child's own archive.
            category.categoryName = name;
            category.iconSizeValue = iconSizeValue;
            category.showNamesFlag = showNamesFlag;
            category.SaveConfig();

            return category;
        }
        finally
        {
            _categoryArchive.Close(null);
        }
    }

    /// <summary>
    /// The checks repeat those in AddShape because this protected method can be called directly;
    /// rawDataFormat is checked only in AddShape.
    /// </summary>
    protected IShape CreateShape(string name, Image iconImage, Image iconPreviewImage, Stream rawData, string rawDataFormat, string shapeFormat, PointF? rawDataViewPoint, string tags)
    {
        #region Required

        // <VALIDATE>
        if (iconImage == null)
            throw new ArgumentNullException("iconImage");
        if (iconPreviewImage == null)
            throw new ArgumentNullException("iconPreviewImage");
        if (rawData == null)
            throw new ArgumentNullException("rawData");

        // </VALIDATE>

        #endregion

        // Open the archive because we're going to add a new shape
        _categoryArchive.Open();
        CachedShape shape;
        try
        {
            // Cause extraction of the archive and get reference to the new shapeArchive
            IShapeArchive shapeArchive = _categoryArchive.AddShape(name);

            // Extract the properties from the archive and create a wrapper (which refers to the other properties)
            shape = CreateShapeWrapper(shapeArchive);

            // Assign the shape properties
            var categoryProperties = new Dictionary<ShapeProperty, object>();
            // All eight properties go into one dictionary and are applied through a single
            // SetProperties request that runs right away.
            categoryProperties.Add(ShapeProperty.Name, name);
            categoryProperties.Add(ShapeProperty.Tags, tags);
            categoryProperties.Add(ShapeProperty.RawDataViewPoint, rawDataViewPoint);
            categoryProperties.Add(ShapeProperty.IconImage, iconImage);
            categoryProperties.Add(ShapeProperty.IconPreviewImage, iconPreviewImage);
            categoryProperties.Add(ShapeProperty.RawData, rawData);
            categoryProperties.Add(ShapeProperty.RawDataFormat, rawDataFormat);
            categoryProperties.Add(ShapeProperty.ShapeFormat, shapeFormat);

            shape.SetProperties(categoryProperties).Execute();

            // The library is notified while the archive is still open, before the finally block
            // closes it.
            NotifyChanged();
        }
        finally
        {
            // Now close the archive
            _categoryArchive.Close(null);
        }

        // The shape is added to the list only if every step above succeeded and the archive was
        // closed.
        shapeList.Add(shape);

        return shape;
    }

    /// <summary>
    /// Saves the metadata and configuration of the category.
    /// </summary>
    protected void SaveConfig()
    {
        // A fresh config is filled from the current fields and written to the archive, so every
        // field is rewritten, not just the changed one.
        lock (SyncRoot)
        {
            // Save the config data
            var categoryConfig = new CategoryConfig();
            WriteConfig(categoryConfig);
            _categoryArchive.SaveCategoryConfig(categoryConfig);
        }
    }


    /// <summary>
    /// The reverse of WriteConfig, covering the same fields, so loading a saved config gives back
    /// the saved state.
    /// </summary>
    protected virtual void ApplyConfig(ICategoryConfig config)
    {
        lock (SyncRoot)
        {
            lastModifiedText = config.LastModifiedBy;
            categoryName = config.Name;

            // The stored integer must match a ShapeIconSize member; any other number logs a
            // warning and falls back to Size32.
            if (Enum.IsDefined(typeof(ShapeIconSize), config.ShapeIconSize))
                iconSizeValue = (ShapeIconSize) config.ShapeIconSize;
            else
            {
                Logger.Warn(@"Failed to determine desired category shape size. Fall back to default.");
                iconSizeValue = ShapeIconSize.Size32;
            }
            showNamesFlag = config.ShowShapeNames;
            sortKeyText = config.SortKey;
            slugText = config.Slug;
            authorText = config.Author;
            authorWebsiteText = config.AuthorWebsite;
            licenseText = config.License;
            licenseLinkText = config.LicenseLink;
            descriptionText = config.Description;
            tagsText = config.Tags;
            paidFlag = config.IsPaid;
            costValue = config.Cost;
            publicFlag = config.IsPublic;
            featuredFlag = config.IsFeatured;
            trialShapeLimit = config.TrialShapesPerCategory;
            expandedFlag = config.IsExpanded;
            cachedShapeCount = config.ShapeCount;
        }
    }

    /// <summary>
    /// Writes exactly the fields that ApplyConfig reads. A field added to one method must be added
    /// to the other, or it is lost on a save and load round trip.
    /// </summary>
    protected virtual void WriteConfig(ICategoryConfig config)
    {
        lock (SyncRoot)
        {
            config.LastModifiedBy = lastModifiedText;
            config.Name = categoryName;
            config.ShapeIconSize = (int) iconSizeValue;
            config.ShowShapeNames = showNamesFlag;
            config.SortKey = sortKeyText;
            config.Slug = slugText;
            config.Author = authorText;
            config.AuthorWebsite = authorWebsiteText;
            config.License = licenseText;
            config.LicenseLink = licenseLinkText;
            config.Description = descriptionText;
            config.Tags = tagsText;
            config.IsPaid = paidFlag;
            config.Cost = costValue;
            config.IsPublic = publicFlag;
            config.IsFeatured = featuredFlag;
            config.TrialShapesPerCategory = trialShapeLimit;
            config.IsExpanded = expandedFlag;
            config.ShapeCount = cachedShapeCount;
        }
    }

    /// <summary>
    /// Loads the image data of the category icon from the category archive.
    /// </summary>
    /// <returns>The image data; or <see langword="null"/> if no image exists.</returns>
    protected virtual Stream LoadIconStream()
    {
        // Virtual hook used by the Icon getter; the archive returns null when no icon exists.
        Stream imageData = _categoryArchive.LoadCategoryIcon();
        return imageData;
    }

    /// <summary>
    /// Saves the image data of the category icon to the category archive.
    /// </summary>
    /// <param name="value">The image data to save.</param>
    protected virtual void SaveIconStream(Stream value)
    {
        // Used by SetPropertyValue with null to clear the icon, or with data to store it.
        _categoryArchive.SaveCategoryIcon(value);
    }

    /// <summary>
    /// Loads the image data of the category preview/screenshot from the category archive.
    /// </summary>
    /// <returns>The image data; or <see langword="null"/> if no image exists.</returns>
    protected virtual Stream LoadScreenshotStream()
    {
        // Virtual hook used by the Screenshot getter, with the same null rule as the icon.
        Stream imageData = _categoryArchive.LoadCategoryScreenshot();
        return imageData;
    }

    /// <summary>
    /// Saves the image data of the category preview/screenshot to the category archive.
    /// </summary>
    /// <param name="value">The image data to save.</param>
    protected virtual void SaveScreenshotStream(Stream value)
    {
        // Used by SetPropertyValue to clear or store the preview image.
        _categoryArchive.SaveCategoryScreenshot(value);
    }

    /// <summary>
    /// Notifies the owning local shape library about a change of this category.
    /// </summary>
    protected void NotifyChanged()
    {
        // Only an owning LocalShapeLibrary is notified, by handing it this category through
        // ApplyLoader.
        var subParent = this.ShapeLibrary as LocalShapeLibrary;
        if (subParent != null)
            subParent.ApplyLoader(this);
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Is called when the category removal event is triggered.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="ItemEventArgs&lt;ICategory&gt;"/> instance containing the event data.</param>
    private void shapeLibrary_CategoryRemoved(object sender, ItemEventArgs<ICategory> e)
    {
        // Detect if entire category was removed
        if ((!shapeLibraryRef.IsLoading) && (e.Item == this))
        {
            // In this case, physically remove everything
            if (parentCategoryRef != null)
                parentCategoryRef.CategoryRemoved -= shapeLibrary_CategoryRemoved;
            // Runs only when the event names this exact object and the library is not loading. A
            // child unsubscribes from its parent first, then the whole archive is deleted. A child
            // also notifies the library so the change is recorded.
            _categoryArchive.Delete();

            // Even if not in the main tree, we may need to save stuff in the root categories
            if (parentCategoryRef != null)
                NotifyChanged();
        }
    }

    #endregion

    /// <summary>
    /// Loads the category archive and all its sub items.
    /// </summary>
    /// <returns>The request which loads the sub categories and shapes.</returns>
    private IRequest CreateLoadChildrenRequest()
    {
        // The switch and handlerRequest are shared with the abort delegate, as in
        // CreateIconRequest.
        var abortSwitch = new SynchronizedValue<bool>();
        Request request = null;
        IRequest handlerRequest = null;
        
        request =  new Request(() =>
        {
            // <INIT>
            lock (SyncRoot)
            {
                // Both lists are cleared first, so reloading replaces the children instead of
                // adding duplicates.
                categoryList.Clear();
                shapeList.Clear();
            }

            if (abortSwitch.Value)
                throw new RequestAbortedException();

            // Progress reaches 0.01, 0.02 and 0.03 after clearing and after each of the two
            // archive listings. The remaining 0.96 is shared between categories and shapes.
            request.OnProgress(0.01f);
            // </INIT>

            // <LOAD>
            IList<ICategoryArchive> categoryArchives = _categoryArchive.GetSubCategories();

            if (abortSwitch.Value)
                throw new RequestAbortedException();

            request.OnProgress(0.02f);

            IList<IShapeArchive> shapeArchives = _categoryArchive.GetShapes();

            if (abortSwitch.Value)
                throw new RequestAbortedException();

            request.OnProgress(0.03f);
            // </LOAD>

            // <CALC>
            double subCategoryPercentOfProgress = categoryArchives.Count > 0 ? 0.5f : 0f;
            // With any subcategories, categories and shapes each get half of the 0.96; with none,
            // shapes get all of it.
            var shapePercentOfProgress = 1.00 - subCategoryPercentOfProgress;
            // </CALC>

            // <SUBCATEGORYIMPLEMENTATION>
            for (int i = 0; i < categoryArchives.Count; i++)
            {
                ICategoryArchive subCategoryArchive = categoryArchives[i];

                LocalCategory subCategory;
                // The child and its request are created under the abort lock, so abort always
                // finds the request that is about to run.
                lock (abortSwitch.LockToken)
                {
                    if (abortSwitch.Value)
                        throw new RequestAbortedException();
                    subCategory = CreateChildCategory(subCategoryArchive);
                    handlerRequest = subCategory.CreateIconRequest();
                }


                // Maps the child's progress into its share. With 4 subcategories, i = 1 and child
                // progress 0.5: 0.03 + 1.5 / 4 × 0.5 × 0.96 = 0.21.
                handlerRequest.Progress
                    += (HEsender, HEe) =>
                        request.OnProgress(0.03f + (i + HEe.Progress)
                                           /categoryArchives.Count
                                           *subCategoryPercentOfProgress*0.96f);

                
                // A child that fails to load is logged, disposed and left out, and loading
                // continues with the next one. An abort exception from the child is caught here as
                // well, and the switch check below turns it back into an abort.
                Boolean mDone = false;
                try
                {
                    handlerRequest.Execute();
                    mDone = true;
                }
                catch(Exception ex)
                {
                    Logger.Error(@"Error loading category from workspace archive.", ex, 
                        new string[]{subCategoryArchive.Directory, subCategoryArchive.ArchiveFileName});
                    subCategory.Dispose();
                }

                if(mDone)
                    categoryList.Add(subCategory);
                if (abortSwitch.Value)
                    throw new RequestAbortedException();
            }
            // </SUBCATEGORYIMPLEMENTATION>

            // <SHAPEIMPLEMENTATION>
            for (int i = 0; i < shapeArchives.Count; i++)
            {
                // Each shape archive is wrapped through the virtual CreateShapeWrapper, and
                // Refresh loads its data.
                IShapeArchive shapeArchive = shapeArchives[i];

                CachedShape shape = CreateShapeWrapper(shapeArchive);

                var madeIt = false;
                try
                {
                    // A failed refresh is logged and the wrapper disposed, so one broken shape
                    // does not stop the rest.
                    shape.Refresh();
                    madeIt = true;
                }
                catch (Exception ex)
                {
                    Logger.Error(@"Error loading shape from workspace archive.", ex, 
                        new string[]{shapeArchive.Directory, shapeArchive.ArchiveFileName});
                    shape.Dispose();
                }

                if (madeIt)
                    shapeList.Add(shape);

                // Aborts are checked only between shapes; a Refresh call that is running is not
                // interrupted.
                if (abortSwitch.Value)
                    throw new RequestAbortedException();

                // With half the range for categories and 10 shapes, shape i = 4 reports 0.03 +
                // (0.5 + 5 / 10 × 0.5) × 0.96 = 0.75. The last shape reaches 0.99.
                request.OnProgress(0.03f + ((subCategoryPercentOfProgress + (i + 1.0)
                                            /shapeArchives.Count*shapePercentOfProgress))*0.96f);
            }
            // </SHAPEIMPLEMENTATION>
            // </IMPLEMENTATION>
        }, abort:() =>
                {
                    lock (abortSwitch.LockToken)
                    {
                        // Sets the switch and aborts the subcategory request currently stored;
                        // shape loading sees the switch at its next check.
                        abortSwitch.Value = true;
                        if (handlerRequest != null)
                            handlerRequest.Abort(false);
                    }
                    
                });
            
        return request;
    }
}
