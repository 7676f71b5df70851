/*
 * Keeps a category of a server-backed shape library in step with its local archive. Edits made
 * here are first sent to the shape library repository and only then applied locally. The sync
 * methods walk a root or subcategory entity tree from the server and add, update or delete local
 * child categories and shapes to match. Repository calls run inside cancellable requests
 * registered in _asyncTransactions under _suspendLoading's lock, so CancelAll can abort them and
 * block new ones. A per-instance _version counter, bumped by FireChanged and by changes bubbling
 * up from children, lets sync requests detect concurrent edits. The Icon and Screenshot getters
 * compare SHA-256 hashes of local images with server hashes and download in the background when
 * they differ.
 */
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

namespace Lantevex.QuataTor.Core.ShapeLibrary.Online
{
    /// <summary>
    /// Local storage and property handling come from LocalCategory. The overrides here send
    /// property writes and structural edits through the repository before touching local state.
    /// </summary>
    internal sealed class Category : LocalCategory, IOnlineCategory
    {
        /// <summary>
        /// Server id of this category. It stays null or empty until SetId, ApplyConfig or a sync
        /// that carries an id assigns it.
        /// </summary>
        private string _id;
        /// <summary>
        /// SHA-256 of the icon currently stored locally, set by LoadIconStream and SaveIconStream.
        /// string.Empty means no local icon.
        /// </summary>
        private string _iconHashLocal;
        /// <summary>
        /// Icon hash last reported by the server, or taken over from a local save. While it is null
        /// the Icon getter starts no download.
        /// </summary>
        private string _iconHash;
        /// <summary>
        /// Screenshot counterpart of _iconHashLocal, with string.Empty meaning no local screenshot.
        /// </summary>
        private string _screenshotHashLocal;
        /// <summary>
        /// Screenshot counterpart of _iconHash; null keeps the Screenshot getter from downloading.
        /// </summary>
        private string _screenshotHash;
        private IShapeLibraryRepository _shapeLibraryRepository;
        private AccountCredentials _accountCredentials;
        private ICategoryDownloader _categoryDownloader;
        private IShapeDownloader _shapeDownloader;
        /// <summary>
        /// Passed on unchanged to every online Shape and child Category created here.
        /// </summary>
        private bool _validateSubscription;
        private bool _showSubscriptionException;
        /// <summary>
        /// Set while an icon download is in flight, so repeated Icon reads start only one download.
        /// The download's completion callback clears it.
        /// </summary>
        private bool _downloadingIcon;
        private bool _downloadingScreenshot;
        /// <summary>
        /// True when the last SaveIconStream produced a hash that differs from the previously known
        /// _iconHash. RaisePropertiesChanged uses it to ignore a lone Icon change that left the
        /// image as it was.
        /// </summary>
        private bool _updatedIcon;
        private bool _updatedScreenshot;
        /// <summary>
        /// Marks that a SyncFromRootEntity run currently holds the archive open. A second run does
        /// not open it again, and only the run that opened it closes it.
        /// </summary>
        private bool _openedLocal;
        /// <summary>
        /// Change counter, incremented by FireChanged. Sync requests compare it before and after
        /// each step to detect outside changes.
        /// </summary>
        private long _version;
        /// <summary>
        /// Handlers notified on every FireChanged, managed through the lock-free add and remove
        /// methods below.
        /// </summary>
        private EventHandler _changed;
        /// <summary>
        /// Requests currently executing against the repository. It is guarded by
        /// _suspendLoading.LockToken, so CancelAll can take a consistent snapshot and abort them.
        /// </summary>
        private List<IRequestBase> _asyncTransactions = new List<IRequestBase>();
        /// <summary>
        /// CancelAll sets this to true. From then on, every add, remove or property-update request
        /// of this instance throws RequestAbortedException at its first check. Its lock token also
        /// guards _asyncTransactions and the per-request aborted flags.
        /// </summary>
        private SynchronizedValue<bool> _suspendLoading = new SynchronizedValue<bool>(false);

        /// <summary>
        /// Creates a root category that belongs directly to the library. It listens for the
        /// library's CategoryRemoved so that its own removal bumps _version.
        /// </summary>
        internal Category(IShapeLibrary shapeLibrary, ICategoryArchive archive, IShapeLibraryRepository shapeLibraryRepository, AccountCredentials accountCredentials, ICategoryDownloader categoryDownloader, IShapeDownloader shapeDownloader, ICategoryImageCaches imageCaches, IShapeImageCaches shapeImageCaches, bool validateSubscription, bool showSubscriptionException)
            : base(shapeLibrary, archive, imageCaches, shapeImageCaches)
        {
            _shapeLibraryRepository = shapeLibraryRepository;
            _accountCredentials = accountCredentials;
            _categoryDownloader = categoryDownloader;
            _shapeDownloader = shapeDownloader;
            _validateSubscription = validateSubscription;
            _showSubscriptionException = showSubscriptionException;
            shapeLibrary.CategoryRemoved += OnCategoryRemoved;
        }

        /// <summary>
        /// Creates a child category, reached through CreateChildCategory. It watches the parent's
        /// CategoryRemoved instead of the library's.
        /// </summary>
        private Category(ICategory parentCategory, ICategoryArchive archive, IShapeLibraryRepository shapeLibraryRepository, AccountCredentials accountCredentials, ICategoryDownloader categoryDownloader, IShapeDownloader shapeDownloader, ICategoryImageCaches imageCaches, IShapeImageCaches shapeImageCaches, bool validateSubscription, bool showSubscriptionException)
            : base(parentCategory, archive, imageCaches, shapeImageCaches)
        {
            _shapeLibraryRepository = shapeLibraryRepository;
            _accountCredentials = accountCredentials;
            _categoryDownloader = categoryDownloader;
            _shapeDownloader = shapeDownloader;
            _validateSubscription = validateSubscription;
            _showSubscriptionException = showSubscriptionException;
            parentCategory.CategoryRemoved += OnCategoryRemoved;
        }

        /// <summary>
        /// Adds a handler without taking SyncRoot. It builds a combined delegate from a snapshot
        /// and publishes it only if _changed still holds that snapshot, retrying otherwise, so two
        /// threads adding at once cannot lose a handler.
        /// </summary>
        internal void AddChangedHandler(EventHandler handler)
        {
            EventHandler original;
            EventHandler combined;
            do
            {
                original = _changed;
                combined = (EventHandler)Delegate.Combine(original, handler);
            }
            while (Interlocked.CompareExchange(ref _changed, combined, original) != original);
        }

        /// <summary>
        /// Mirror of AddChangedHandler. Removing a handler that was not added leaves the delegate
        /// as it was, so the exchange succeeds on the first pass.
        /// </summary>
        internal void RemoveChangedHandler(EventHandler handler)
        {
            EventHandler original;
            EventHandler reduced;
            do
            {
                original = _changed;
                reduced = (EventHandler)Delegate.Remove(original, handler);
            }
            while (Interlocked.CompareExchange(ref _changed, reduced, original) != original);
        }

        /// <summary>
        /// Returns the locally stored icon at once. When the server hash differs from the local
        /// one, it also starts a background download whose result replaces the local icon for later
        /// reads.
        /// </summary>
        public override Image Icon
        {
            get
            {
                // Read before taking SyncRoot. This image is what the caller gets, even when a
                // download is started below.
                Image icon = base.Icon;
                lock (SyncRoot)
                {
                    // Example: a server hash A with a local hash B starts a download. Equal
                    // hashes, a null server hash or a download already running return the current
                    // image without one.
                    if (_downloadingIcon || _iconHash == null || _iconHashLocal == _iconHash)
                    {
                        return icon;
                    }
                    // Set inside the lock, so a second reader that races in sees the flag and
                    // returns early.
                    _downloadingIcon = true;
                }
                Logger.Verbose(@"Downloading icon for category '{0}'...", _id);
                // The callbacks receive the data stream, completion and errors. Completion clears
                // the flag, so after a failed download a later read can try again.
                _categoryDownloader.DownloadCategoryPreview(this, stream =>
                {
                    try
                    {
                        // Calls LocalCategory's SetPropertyValue directly rather than this class's
                        // override. The downloaded icon is therefore stored locally without going
                        // back to the repository through UpdateProperties.
                        base.SetPropertyValue(CategoryProperty.Icon, stream, true);
                    }
                    finally
                    {
                        // The callback owns the stream and disposes it even if storing the image
                        // throws.
                        stream.Dispose();
                    }
                }, () =>
                {
                    lock (SyncRoot)
                    {
                        _downloadingIcon = false;
                    }
                }, exception =>
                {
                    // Aborted downloads come from CancelAll cancelling this category's downloads,
                    // so only other failures are logged.
                    if (!(exception is RequestAbortedException))
                    {
                        Logger.Error(@"Error downloading category icon.", exception);
                    }
                }, _accountCredentials);
                return icon;
            }
            set { base.Icon = value; }
        }

        /// <summary>
        /// Same pattern as Icon, but fetched through DownloadCategoryData and tracked by the
        /// screenshot flags and hashes.
        /// </summary>
        public override Image Screenshot
        {
            get
            {
                Image screenshot = base.Screenshot;
                lock (SyncRoot)
                {
                    if (_downloadingScreenshot || _screenshotHash == null || _screenshotHashLocal == _screenshotHash)
                    {
                        return screenshot;
                    }
                    _downloadingScreenshot = true;
                }
                Logger.Verbose(@"Downloading screenshot for category '{0}'...", _id);
                _categoryDownloader.DownloadCategoryData(this, stream =>
                {
                    try
                    {
                        // Goes through the base implementation, so the screenshot is stored
                        // locally without being sent to the repository again.
                        base.SetPropertyValue(CategoryProperty.Screenshot, stream, true);
                    }
                    finally
                    {
                        stream.Dispose();
                    }
                }, () =>
                {
                    lock (SyncRoot)
                    {
                        _downloadingScreenshot = false;
                    }
                }, exception =>
                {
                    if (!(exception is RequestAbortedException))
                    {
                        Logger.Error(@"Error downloading category screenshot.", exception);
                    }
                }, _accountCredentials);
                return screenshot;
            }
            set { base.Screenshot = value; }
        }

        public string Id
        {
            get
            {
                lock (SyncRoot)
                {
                    return _id;
                }
            }
        }

        /// <summary>
        /// Acts only when the id actually differs: it then persists the config and bumps _version.
        /// Setting the same id again changes nothing and fires nothing.
        /// </summary>
        internal void SetId(string id)
        {
            lock (SyncRoot)
            {
                if (_id != id)
                {
                    _id = id;
                    SaveConfig();
                    FireChanged();
                }
            }
        }

        public bool IsDownloadingScreenshot
        {
            get
            {
                lock (SyncRoot)
                {
                    return _downloadingScreenshot;
                }
            }
        }

        /// <summary>
        /// Snapshot of the change counter. Comparing two snapshots tells a caller whether this
        /// category, or a subscribed child, fired a change in between.
        /// </summary>
        internal long GetChangeVersion()
        {
            lock (SyncRoot)
            {
                return _version;
            }
        }

        /// <summary>
        /// Single-property form of SetProperties, taking the same server-first path.
        /// </summary>
        public override IRequest SetProperty(CategoryProperty property, object value)
        {
            return SetProperties(new Dictionary<CategoryProperty, object>() { { property, value } });
        }

        /// <summary>
        /// Wraps the UpdateProperties request so that the caller's execute and abort reach it.
        /// Abort is forwarded with false.
        /// </summary>
        public override IRequest SetProperties(Dictionary<CategoryProperty, object> properties)
        {
            IRequest<IEnumerable<CategoryProperty>> atomicRequest = UpdateProperties(properties, true);
            Request request = new Request(() => atomicRequest.Execute(), () => atomicRequest.Abort(false));
            // Progress of the inner request is passed through unchanged.
            atomicRequest.Progress += (sender, args) => request.OnProgress(args.Progress);
            return new RequestWithProgressManager(request);
        }

        /// <summary>
        /// Cancels work in this subtree first, so no running request touches disposed children. It
        /// then disposes every child category and shape before the base class releases its own
        /// resources.
        /// </summary>
        public override void Dispose()
        {
            lock (SyncRoot)
            {
                CancelAll();
                foreach (ICategory childCategory in categoryList)
                {
                    ((IDisposable)childCategory).Dispose();
                }
                foreach (IShape shape in shapeList)
                {
                    ((IDisposable)shape).Dispose();
                }
            }
            // Runs outside SyncRoot, after the children are gone.
            base.Dispose();
        }

        /// <summary>
        /// Creates the subcategory on the server first and locally only after that. A failed or
        /// aborted server call therefore leaves no local category. The returned request can be
        /// aborted before or during execution.
        /// </summary>
        public override IRequest<ICategory> AddCategory(string name)
        {
            /*--- variables ---*/
            IOnlineShapeLibrary shapeLibrary;
            string newSubCategoryId = null;
            IRequest<string> addSubCategoryRequest = null;
            bool aborted = false;
            // Declared before it is assigned because the execute lambda refers to its own request,
            // both to relay progress and to register itself in _asyncTransactions.
            Request<ICategory> request = null;
            /*-----------------*/
            request = new Request<ICategory>(() =>
            {
                /*--- initialization ---*/
                AddOrUpdateSubCategoryEntity entity = new AddOrUpdateSubCategoryEntity
                {
                    Name = name,
                };
                // The abort check and the registration share the lock that CancelAll uses for its
                // snapshot. A request therefore either sees the suspension and throws, or is
                // already listed when CancelAll aborts it.
                lock (_suspendLoading.LockToken)
                {
                    if (aborted || _suspendLoading.Value)
                    {
                        throw new RequestAbortedException();
                    }
                    // Passes this category's own path below the root, which makes this category
                    // the parent of the new subcategory.
                    addSubCategoryRequest = _shapeLibraryRepository.AddSubCategory(((ShapeLibrary)shapeLibraryRef).Id, ((Category)RootCategory).Id, GetParentPath(), entity, _accountCredentials);
                    _asyncTransactions.Add(request);
                }
                addSubCategoryRequest.Progress += (sender, args) => request.OnProgress(args.Progress);
                /*----------------------*/
                /*--- online category creation ---*/
                lock (SyncRoot)
                {
                    shapeLibrary = shapeLibraryRef as IOnlineShapeLibrary;
                }
                // Paired with ResumeUpdate in the finally block, so the library resumes updates
                // even if the server call or the local creation throws.
                shapeLibrary.SuspendUpdate();
                try
                {
                    // Blocks until the server returns the new subcategory id.
                    newSubCategoryId = addSubCategoryRequest.Execute();
                    Category newCategory = (Category)AddSubCategory2(name);
                    // The new category receives its server id before it is added to categoryList
                    // and the change is announced.
                    newCategory.SetId(newSubCategoryId);
                    categoryList.Add(newCategory);
                    NotifyChanged();
                    return newCategory;
                }
                finally
                {
                    shapeLibrary.ResumeUpdate();
                    lock (_suspendLoading.LockToken)
                    {
                        // Unregistered whether the call succeeded or failed, so CancelAll only
                        // sees work that is still running.
                        _asyncTransactions.Remove(request);
                    }
                }
                /*--------------------------------*/
            }, () =>
            {
                /*--- cancellation ---*/
                lock (_suspendLoading.LockToken)
                {
                    // If execution has not reached its check yet, this flag makes it throw there.
                    // If the server request already exists, it is aborted directly.
                    aborted = true;
                    addSubCategoryRequest?.Abort(false);
                }
                /*--------------------*/
            });
            return new RequestWithProgressManager<ICategory>(request);
        }

        /// <summary>
        /// Uploads a new shape and, once the server returns an id, creates the local shape carrying
        /// that id. icon, preview and data are required; position, name and tags are optional. A
        /// null or empty name is replaced by a generated default name when the request executes.
        /// </summary>
        public override IRequest<IShape> AddShape(
            Image icon,
            Image preview,
            Stream data,
            string dataFormat,
            string editShapeName,
            PointF? position,
            string shapeName = null,
            string tags = ""
        )
        {
            /*--- parameter checks ---*/
            if (icon == null) throw new ArgumentNullException(nameof(icon));
            if (preview == null) throw new ArgumentNullException(nameof(preview));
            if (data == null) throw new ArgumentNullException(nameof(data));
            /*--- variables ---*/
            IOnlineShapeLibrary shapeLibrary;
            IRequest<string> addShapeRequest = null;
            bool aborted = false;
            Request<IShape> request = null;
            /*-----------------*/
            request = new Request<IShape>(() =>
            {
                /*--- initialization ---*/
                AddOrUpdateShapeEntity entity = new AddOrUpdateShapeEntity
                {
                    Name = !string.IsNullOrEmpty(shapeName) ? shapeName : GenerateShapeName(Strings.ShapeDefaultName),
                    Tags = tags,
                    Position = position,
                    Icon = icon,
                    Preview = preview,
                    Data = data,
                    DataFormat = dataFormat,
                    EditShapeName = editShapeName,
                };
                // Same abort check and registration as in AddCategory, under the shared suspension
                // lock.
                lock (_suspendLoading.LockToken)
                {
                    if (aborted || _suspendLoading.Value)
                    {
                        throw new RequestAbortedException();
                    }
                    // The shape is placed under this category, addressed by the root's id and this
                    // category's path.
                    addShapeRequest = _shapeLibraryRepository.AddShape(((ShapeLibrary)shapeLibraryRef).Id, ((Category)RootCategory).Id, GetParentPath(), entity, _accountCredentials);
                    _asyncTransactions.Add(request);
                }
                addShapeRequest.Progress += (sender, args) => request.OnProgress(args.Progress);
                /*----------------------*/
                /*--- online shape creation ---*/
                lock (SyncRoot)
                {
                    shapeLibrary = shapeLibraryRef as IOnlineShapeLibrary;
                }
                shapeLibrary.SuspendUpdate();
                try
                {
                    string shapeId = addShapeRequest.Execute();
                    // Uses entity.Name, so the local shape carries the same name, generated or
                    // given, that was sent to the server.
                    Shape newShape = (Shape)CreateShape(entity.Name, icon, preview, data, dataFormat, editShapeName, position, tags);
                    // The server id is attached to the new local shape before it is returned.
                    newShape.SetShapeId(shapeId);
                    return newShape;
                }
                finally
                {
                    shapeLibrary.ResumeUpdate();
                    lock (_suspendLoading.LockToken)
                    {
                        _asyncTransactions.Remove(request);
                    }
                }
                /*-----------------------------*/
            }, () =>
            {
                /*--- cancellation ---*/
                lock (_suspendLoading.LockToken)
                {
                    aborted = true;
                    addShapeRequest?.Abort(false);
                }
                /*--------------------*/
            });
            return new RequestWithProgressManager<IShape>(request);
        }

        /// <summary>
        /// Deletes a child category on the server and then locally. The target's own pending work
        /// is cancelled before the server call, so it stops writing while it is being removed.
        /// </summary>
        public override IRequest<bool> RemoveCategory(ICategory category)
        {
            /*--- variables ---*/
            IOnlineShapeLibrary shapeLibrary;
            ICategory targetCategory = category;
            Request<bool> request = null;
            IRequest deleteRootCategoryRequest = null;
            bool aborted = false;
            /*-----------------*/
            request = new Request<bool>(() =>
            {
                /*--- category deletion ---*/
                lock (_suspendLoading.LockToken)
                {
                    if (aborted || _suspendLoading.Value)
                    {
                        throw new RequestAbortedException();
                    }
                    // Uses the target's root id and the target's path, which ends with the
                    // target's own id. Example: under root R with child A holding B, B's path is
                    // [A-id, B-id].
                    deleteRootCategoryRequest = _shapeLibraryRepository.DeleteSubCategory(((ShapeLibrary)shapeLibraryRef).Id, ((Category)targetCategory.RootCategory)._id, ((Category)targetCategory).GetParentPath(), _accountCredentials);
                    _asyncTransactions.Add(request);
                }
                deleteRootCategoryRequest.Progress += (sender, args) => request.OnProgress(args.Progress);
                lock (SyncRoot)
                {
                    shapeLibrary = shapeLibraryRef as IOnlineShapeLibrary;
                }
                shapeLibrary.SuspendUpdate();
                try
                {
                    /*--- online category deletion ---*/
                    ((Category)targetCategory).CancelAll();
                    // Local removal runs only after this succeeds, executed synchronously inside
                    // this request. If the server call throws, the local category stays and the
                    // finally block still resumes updates.
                    deleteRootCategoryRequest.Execute();
                    /*--------------------------------*/
                    /*--- offline category deletion ---*/
                    return base.RemoveCategory(targetCategory).Execute();
                    /*---------------------------------*/
                }
                finally
                {
                    shapeLibrary.ResumeUpdate();
                    lock (_suspendLoading.LockToken)
                    {
                        _asyncTransactions.Remove(request);
                    }
                }
            }, () =>
            {
                /*--- cancellation ---*/
                lock (_suspendLoading.LockToken)
                {
                    aborted = true;
                    deleteRootCategoryRequest?.Abort(false);
                }
                /*--------------------*/
            });
            return new RequestWithProgressManager<bool>(request);
        }

        /// <summary>
        /// Deletes a shape on the server, using its id and the path of the category that holds it,
        /// then removes it locally. The shape's own requests are aborted before the server call.
        /// </summary>
        public override IRequest<bool> RemoveShape(IShape shape)
        {
            /*--- variables ---*/
            IOnlineShapeLibrary shapeLibrary;
            Request<bool> request = null;
            IRequest deleteShapeRequest = null;
            bool aborted = false;
            /*-----------------*/
            request = new Request<bool>(() =>
            {
                /*--- shape deletion ---*/
                lock (_suspendLoading.LockToken)
                {
                    if (aborted || _suspendLoading.Value)
                    {
                        throw new RequestAbortedException();
                    }
                    // The caller must pass an online Shape whose Category is an online Category;
                    // the casts throw otherwise.
                    deleteShapeRequest = _shapeLibraryRepository.DeleteShape(((ShapeLibrary)shapeLibraryRef).Id, ((Category)shape.Category.RootCategory)._id, ((Category)shape.Category).GetParentPath(), ((Shape)shape).GetShapeId(), _accountCredentials);
                    _asyncTransactions.Add(request);
                }
                deleteShapeRequest.Progress += (sender, args) => request.OnProgress(args.Progress);
                lock (SyncRoot)
                {
                    shapeLibrary = shapeLibraryRef as IOnlineShapeLibrary;
                }
                shapeLibrary.SuspendUpdate();
                try
                {
                    /*--- online shape deletion ---*/
                    ((Shape)shape).AbortRequests();
                    // Local removal follows only after the server delete returns, and runs
                    // synchronously inside this request.
                    deleteShapeRequest.Execute();
                    /*--------------------------------*/
                    /*--- offline shape deletion ---*/
                    return base.RemoveShape(shape).Execute();
                    /*---------------------------------*/
                }
                finally
                {
                    shapeLibrary.ResumeUpdate();
                    lock (_suspendLoading.LockToken)
                    {
                        _asyncTransactions.Remove(request);
                    }
                }
            }, () =>
            {
                /*--- cancellation ---*/
                lock (_suspendLoading.LockToken)
                {
                    aborted = true;
                    deleteShapeRequest?.Abort(false);
                }
                /*--------------------*/
            });
            return new RequestWithProgressManager<bool>(request);
        }

        /// <summary>
        /// Wraps onCreated. When this category is a root and the created copy is itself an online
        /// Category, the copy's archive online config is cleared with false before the caller's
        /// callback runs.
        /// </summary>
        public override IRequest<ICategory> CopyTo(ICategory destination, Action<ICategory> onCreated)
        {
            Action<ICategory> newOnCreated = category =>
            {
                if (parentCategoryRef == null && category is Category)
                {
                    ICategoryArchive categoryArchive = ((Category)category).GetArchive();
                    categoryArchive?.ClearOnlineConfig(false);
                }
                onCreated?.Invoke(category);
            };
            return base.CopyTo(destination, newOnCreated);
        }

        /// <summary>
        /// When this category is a root and the copy lands as a LocalCategory that is not an online
        /// Category, that copy's archive online config is cleared with false. The caller's callback
        /// then runs for every created category.
        /// </summary>
        public override IRequest<ICategory> CopyTo(IShapeLibrary destination, Action<ICategory> onCreated = null, bool cancelOnError = false)
        {
            Action<ICategory> newOnCreated = category =>
            {
                if (parentCategoryRef == null && category is LocalCategory && !(category is Category))
                {
                    ICategoryArchive categoryArchive = ((LocalCategory)category).GetArchive();
                    categoryArchive?.ClearOnlineConfig(false);
                }
                onCreated?.Invoke(category);
            };
            return base.CopyTo(destination, newOnCreated, cancelOnError);
        }

        /// <summary>
        /// Each wrapper made here is an online Shape that shares this category's repository,
        /// credentials, shape downloader, shape cache and subscription flags.
        /// </summary>
        internal override CachedShape CreateShapeWrapper(IShapeArchive archive)
        {
            return new Shape(this, archive, _shapeLibraryRepository, _accountCredentials, _shapeDownloader, ShapeCache, _validateSubscription, _showSubscriptionException);
        }

        /// <summary>
        /// Builds the list of ids from the first level below the root down to and including this
        /// category, walking up through parents and inserting each id at the front. Example: for
        /// root R, child A and grandchild B, B gives [A-id, B-id], A gives [A-id] and R an empty
        /// list.
        /// </summary>
        internal IEnumerable<string> GetParentPath()
        {
            List<string> result = new List<string>();
            ICategory category = this;
            while (category.ParentCategory != null)
            {
                result.Insert(0, ((Category)category)._id);
                category = category.ParentCategory;
            }
            return result;
        }

        /// <summary>
        /// Brings this root category in line with a server entity: subcategories first, then
        /// shapes, then the category's own properties. It returns how far _version advanced during
        /// the run, and throws WrappedException if anything else changed this category meanwhile.
        /// With forceUpdate, local children missing from the entity are also removed.
        /// </summary>
        internal IRequest<long> SyncFromRootEntity(RootCategoryEntity rootCategory, bool forceUpdate)
        {
            /*--- initialization ---*/
            long instanceVersion;
            long initialVersion;
            lock (SyncRoot)
            {
                // initialVersion stays fixed to compute the returned delta. instanceVersion moves
                // forward after each step that is expected to change the counter.
                initialVersion = _version;
                instanceVersion = _version;
            }
            /*----------------------*/
            Request<long> request = null;
            // A synchronized flag, because the abort callback and the execute lambda can run on
            // different threads.
            SynchronizedValue<bool> aborted = new SynchronizedValue<bool>();
            IRequest<long> lowerLevelRequest = null;
            request = new Request<long>(() =>
            {
                /*--- initialization ---*/
                lock (SyncRoot)
                {
                    // Example: if a user edit fires FireChanged between creating and executing
                    // this request, the counter no longer matches and the sync stops here.
                    if (instanceVersion != _version)
                    {
                        throw new WrappedException();
                    }
                }
                bool openedLocal = false;
                lock (SyncRoot)
                {
                    // Only a run that finds the archive closed opens it. openedLocal records that
                    // this run must also close it.
                    if (!_openedLocal)
                    {
                        GetArchive().Open();
                        openedLocal = true;
                        _openedLocal = true;
                    }
                }
                /*----------------------*/
                try
                {
                    float shapesProgressStart = 0;
                    /*--- save subcategories ---*/
                    if (rootCategory.Categories != null)
                    {
                        // Example: two subcategories with three shapes each plus four root shapes
                        // give 12 entities, 4 of them root shapes. categoriesShare is then 8/12 ×
                        // 0.9 = 0.6 when this run opened the archive, or 8/12 × 0.98 ≈ 0.65
                        // otherwise.
                        int totalEntityCount = GetNumberOfCategoriesAndShapes(rootCategory);
                        int shapeCount = rootCategory.Shapes != null ? rootCategory.Shapes.Count : 0;
                        // With an empty tree the whole range goes to categories, and no division
                        // by zero occurs.
                        float categoriesShare = (totalEntityCount > 0 ? (float)(totalEntityCount - shapeCount) / totalEntityCount : 1) * (openedLocal ? 0.9f : 0.98f);
                        IRequest<long> categoriesRequest;
                        lock (SyncRoot)
                        {
                            if (instanceVersion != _version) throw new WrappedException();
                            // The version check and the creation of the nested request happen
                            // under the same lock, so both see the same state.
                            categoriesRequest = UpdateCategories(rootCategory.Categories, forceUpdate);
                        }
                        // The nested request is published under the abort flag's lock. An abort
                        // either comes first and stops the run here, or finds lowerLevelRequest
                        // set and aborts it.
                        lock (aborted.LockToken)
                        {
                            if (aborted.Value) throw new RequestAbortedException();
                            lowerLevelRequest = categoriesRequest;
                        }
                        categoriesRequest.Progress += (sender, args) => request.OnProgress(args.Progress * categoriesShare);
                        long progressIncrement = categoriesRequest.Execute();
                        lock (SyncRoot)
                        {
                            // Nested work bumps this counter, either directly or through child
                            // change handlers. The step is accepted only if the counter moved by
                            // exactly the delta the nested request reports, so an extra change
                            // from elsewhere is detected.
                            if (instanceVersion + progressIncrement != _version) throw new WrappedException();
                            instanceVersion = _version;
                        }
                        shapesProgressStart = categoriesShare;
                    }
                    // An unlocked read is enough to stop between phases. A later abort is handled
                    // by the nested request's own checks.
                    if (aborted.Value) throw new RequestAbortedException();
                    /*--------------------------*/
                    /*--- save shapes ---*/
                    if (rootCategory.Shapes != null)
                    {
                        // Shapes fill the range from categoriesShare, or 0 without subcategories,
                        // up to the same 0.9 or 0.98 ceiling.
                        float shapesProgressEnd = openedLocal ? 0.9f : 0.98f;
                        IRequest<long> shapesRequest;
                        lock (SyncRoot)
                        {
                            if (instanceVersion != _version) throw new WrappedException();
                            shapesRequest = UpdateShapes(rootCategory.Shapes, forceUpdate);
                        }
                        lock (aborted.LockToken)
                        {
                            if (aborted.Value) throw new RequestAbortedException();
                            lowerLevelRequest = shapesRequest;
                        }
                        // Example: with a start of 0.6 and an end of 0.9, a shapes request halfway
                        // done reports 0.6 + 0.5 × 0.3 = 0.75.
                        shapesRequest.Progress += (sender, args) => request.OnProgress(shapesProgressStart + args.Progress * (shapesProgressEnd - shapesProgressStart));
                        long progressIncrement = shapesRequest.Execute();
                        lock (SyncRoot)
                        {
                            if (instanceVersion + progressIncrement != _version) throw new WrappedException();
                            instanceVersion = _version;
                        }
                    }
                    /*-------------------*/
                }
                finally
                {
                    // Closing happens even when a step throws, so an archive opened by this run
                    // does not stay open. Close progress is mapped onto 0.9 to 0.98.
                    if (openedLocal)
                    {
                        GetArchive().Close(progress => request.OnProgress(0.9f + progress * 0.08f));
                        lock (SyncRoot)
                        {
                            _openedLocal = false;
                        }
                    }
                }
                // Checked again after closing, so an abort during the close still ends the run
                // before properties change.
                if (aborted.Value) throw new RequestAbortedException();
                request.OnProgress(0.98f);
                lock (SyncRoot)
                {
                    if (instanceVersion != _version) throw new WrappedException();
                    /*--- update category properties ---*/
                    bool changedId = false;
                    // The server id is taken over only when none is set yet; an existing id is
                    // kept.
                    if (string.IsNullOrEmpty(_id) && rootCategory.Id != null)
                    {
                        _id = rootCategory.Id;
                        changedId = true;
                    }
                    // Only fields present in the entity are copied, so a partial entity leaves the
                    // other properties as they are.
                    Dictionary<CategoryProperty, object> changedProperties = new Dictionary<CategoryProperty, object>();
                    if (rootCategory.Name != null)
                    {
                        changedProperties.Add(CategoryProperty.Name, rootCategory.Name);
                    }
                    if (rootCategory.SortKey != null)
                    {
                        changedProperties.Add(CategoryProperty.SortKey, rootCategory.SortKey);
                    }
                    if (rootCategory.ShapeIconSize.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.ShapeIconSize, rootCategory.ShapeIconSize);
                    }
                    if (rootCategory.ShowShapeNames.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.ShowShapeNames, rootCategory.ShowShapeNames);
                    }
                    if (rootCategory.Slug != null)
                    {
                        changedProperties.Add(CategoryProperty.Slug, rootCategory.Slug);
                    }
                    if (rootCategory.Author != null)
                    {
                        changedProperties.Add(CategoryProperty.Author, rootCategory.Author);
                    }
                    if (rootCategory.AuthorWebsite != null)
                    {
                        changedProperties.Add(CategoryProperty.AuthorWebsite, rootCategory.AuthorWebsite);
                    }
                    if (rootCategory.License != null)
                    {
                        changedProperties.Add(CategoryProperty.License, rootCategory.License);
                    }
                    if (rootCategory.LicenseLink != null)
                    {
                        changedProperties.Add(CategoryProperty.LicenseLink, rootCategory.LicenseLink);
                    }
                    if (rootCategory.Description != null)
                    {
                        changedProperties.Add(CategoryProperty.Description, rootCategory.Description);
                    }
                    if (rootCategory.Tags != null)
                    {
                        changedProperties.Add(CategoryProperty.Tags, rootCategory.Tags);
                    }
                    if (rootCategory.IsPaid != null)
                    {
                        changedProperties.Add(CategoryProperty.IsPaid, rootCategory.IsPaid);
                    }
                    if (rootCategory.Cost.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.Cost, rootCategory.Cost);
                    }
                    // Records the server icon hash. An empty hash while a local icon exists clears
                    // the local icon. A differing non-empty hash is left for the Icon getter to
                    // download.
                    if (rootCategory.IconHash != null)
                    {
                        _iconHash = rootCategory.IconHash;
                        if (_iconHash == string.Empty && _iconHashLocal != string.Empty)
                        {
                            changedProperties.Add(CategoryProperty.Icon, null);
                        }
                    }
                    // Same handling for the screenshot hash: an empty server hash clears a local
                    // screenshot, and other differences are fetched on the next Screenshot read.
                    if (rootCategory.ScreenshotHash != null)
                    {
                        _screenshotHash = rootCategory.ScreenshotHash;
                        if (_screenshotHash == string.Empty && _screenshotHashLocal != string.Empty)
                        {
                            changedProperties.Add(CategoryProperty.Screenshot, null);
                        }
                    }
                    if (rootCategory.IsPublic.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.IsPublic, rootCategory.IsPublic);
                    }
                    if (rootCategory.IsFeatured.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.IsFeatured, rootCategory.IsFeatured);
                    }
                    if (rootCategory.TrialShapesPerCategory.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.TrialShapesPerCategory, rootCategory.TrialShapesPerCategory);
                    }
                    if (rootCategory.ShapeCount.HasValue)
                    {
                        // ShapeCount is stored only when the entity does not carry both categories
                        // and shapes.
                        if (rootCategory.Categories == null || rootCategory.Shapes == null)
                        {
                            changedProperties.Add(CategoryProperty.ShapeCount, rootCategory.ShapeCount);
                        }
                    }
                    int updatedPropertyCount = 0;
                    if (changedProperties.Count > 0)
                    {
                        // base.SetPropertyValues stores the values locally, without the repository
                        // round trip of this class's override. The count is the number of
                        // properties it reports as updated.
                        updatedPropertyCount = base.SetPropertyValues(changedProperties, true).Count();
                    }
                    // When the id was the only change, it is saved and signalled here. When
                    // properties were updated as well, this block is skipped.
                    if (changedId && updatedPropertyCount == 0)
                    {
                        SaveConfig();
                        FireChanged();
                    }
                    // Includes the bumps caused by the property update in the returned delta.
                    instanceVersion = _version;
                    /*----------------------------------*/
                }
                // Example: one bump from nested work plus one from the property update return 2.
                return instanceVersion - initialVersion;
            }, () =>
            {
                /*--- cancellation ---*/
                lock (aborted.LockToken)
                {
                    // Sets the flag and forwards the abort to whichever nested request is current.
                    aborted.Value = true;
                    lowerLevelRequest?.Abort(false);
                }
                /*--------------------*/
            });
            return request;
        }

        /// <summary>
        /// Stops all work in this category subtree. It marks the category suspended, aborts every
        /// registered request, recurses into child categories and shapes, and cancels this
        /// category's downloads. The lists are copied under the lock and worked through outside it,
        /// so requests that unregister themselves as they end do not disturb the iteration.
        /// </summary>
        internal void CancelAll()
        {
            List<IRequestBase> transactions;
            List<ICategory> categories;
            List<IShape> shapes;
            lock (_suspendLoading.LockToken)
            {
                _suspendLoading.Value = true;
                transactions = new List<IRequestBase>(_asyncTransactions);
                categories = new List<ICategory>(categoryList);
                shapes = new List<IShape>(shapeList);
            }
            foreach (IRequestBase transaction in transactions)
            {
                transaction.Abort(true);
            }
            foreach (ICategory childCategory in categories)
            {
                ((Category)childCategory).CancelAll();
            }
            foreach (IShape shape in shapes)
            {
                ((Shape)shape).AbortRequests();
            }
            // Also cancels icon and screenshot downloads started by the Icon and Screenshot
            // getters for this category.
            _categoryDownloader.CancelDownloads(this);
        }

        /// <summary>
        /// Bumps _version for any change except a lone Icon or Screenshot change whose new image
        /// hash equals the previously known hash. Example: a downloaded icon matching the hash the
        /// server reported leaves _updatedIcon false. The change still reaches the base class but
        /// does not fire Changed.
        /// </summary>
        protected override void RaisePropertiesChanged(IEnumerable<CategoryProperty> properties)
        {
            bool changed;
            lock (SyncRoot)
            {
                // && binds tighter than ||. This reads: more or fewer than one property, or the
                // single property is neither an unchanged Icon nor an unchanged Screenshot.
                changed = properties.Count() != 1
                    || (properties.First() != CategoryProperty.Icon || _updatedIcon)
                    && (properties.First() != CategoryProperty.Screenshot || _updatedScreenshot);
            }
            if (changed)
            {
                FireChanged();
            }
            base.RaisePropertiesChanged(properties);
        }

        /// <summary>
        /// Bumps _version and subscribes to the new child. Any later change inside the child then
        /// bumps this counter too, and from here the parent's, which keeps the sync version checks
        /// consistent.
        /// </summary>
        protected override void RaiseCategoryAdded(ICategory category)
        {
            lock (SyncRoot)
            {
                FireChanged();
                Category childCategory = category as Category;
                if (childCategory != null)
                {
                    childCategory.AddChangedHandler(ChildCategoryUpdated);
                }
            }
            base.RaiseCategoryAdded(category);
        }

        /// <summary>
        /// Unsubscribes from the removed child, lets the base class raise the event, and then
        /// disposes the child, so callers must not use it afterwards.
        /// </summary>
        protected override void RaiseCategoryRemoved(ICategory category)
        {
            lock (SyncRoot)
            {
                FireChanged();
                Category childCategory = category as Category;
                if (childCategory != null)
                {
                    childCategory.RemoveChangedHandler(ChildCategoryUpdated);
                }
            }
            base.RaiseCategoryRemoved(category);
            ((IDisposable)category).Dispose();
        }

        /// <summary>
        /// Bumps _version and subscribes to the shape's changes, so edits to the shape count as
        /// changes of this category.
        /// </summary>
        protected override void RaiseShapeAdded(IShape shape)
        {
            lock (SyncRoot)
            {
                FireChanged();
                Shape onlineShape = shape as Shape;
                if (onlineShape != null)
                {
                    onlineShape.AddChangedHandler(ChildShapeUpdated);
                }
            }
            base.RaiseShapeAdded(shape);
        }

        /// <summary>
        /// Unsubscribes, lets the base class raise the event, and then disposes the removed shape.
        /// </summary>
        protected override void RaiseShapeRemoved(IShape shape)
        {
            lock (SyncRoot)
            {
                FireChanged();
                Shape onlineShape = shape as Shape;
                if (onlineShape != null)
                {
                    onlineShape.RemoveChangedHandler(ChildShapeUpdated);
                }
            }
            base.RaiseShapeRemoved(shape);
            ((IDisposable)shape).Dispose();
        }

        /// <summary>
        /// Child categories share this category's repository, credentials, downloaders, image
        /// caches and subscription flags.
        /// </summary>
        protected override LocalCategory CreateChildCategory(ICategoryArchive archive)
        {
            return new Category(this, archive, _shapeLibraryRepository, _accountCredentials, _categoryDownloader, _shapeDownloader, ImageCache, ShapeCache, _validateSubscription, _showSubscriptionException);
        }

        /// <summary>
        /// Any property write that reaches this override goes to the repository first and runs
        /// synchronously on the calling thread.
        /// </summary>
        protected override IEnumerable<CategoryProperty> SetPropertyValues(Dictionary<CategoryProperty, object> properties, bool updateArchive = true)
        {
            return UpdateProperties(properties, updateArchive).Execute();
        }

        /// <summary>
        /// Returns true when at least one property was reported as updated.
        /// </summary>
        protected override bool SetPropertyValue(CategoryProperty property, object value, bool updateArchive = true)
        {
            return SetPropertyValues(new Dictionary<CategoryProperty, object> { { property, value } }, updateArchive).Count() > 0;
        }

        /// <summary>
        /// Restores the server id and server hashes from the stored config. The local hashes are
        /// filled in again when streams are loaded.
        /// </summary>
        protected override void ApplyConfig(ICategoryConfig config)
        {
            lock (SyncRoot)
            {
                base.ApplyConfig(config);
                _id = config.Id;
                _iconHash = config.IconHash;
                _screenshotHash = config.ScreenshotHash;
            }
        }

        /// <summary>
        /// Persists the id and the server hashes along with the base config; the local hashes are
        /// not written.
        /// </summary>
        protected override void WriteConfig(ICategoryConfig config)
        {
            lock (SyncRoot)
            {
                base.WriteConfig(config);
                config.Id = _id;
                config.IconHash = _iconHash;
                config.ScreenshotHash = _screenshotHash;
            }
        }

        /// <summary>
        /// Hashes whatever the base class loads, so the Icon getter can compare it with the server
        /// hash. With no stream the hash is string.Empty, which matches an empty server hash and
        /// suppresses a download.
        /// </summary>
        protected override Stream LoadIconStream()
        {
            lock (SyncRoot)
            {
                Stream result = base.LoadIconStream();
                if (result != null)
                {
                    _iconHashLocal = Utils.ComputeSha256Hash(result);
                }
                else
                {
                    _iconHashLocal = string.Empty;
                }
                return result;
            }
        }

        /// <summary>
        /// After saving, the server hash is set to the new local hash, so the Icon getter does not
        /// download the same image again. _updatedIcon records whether the saved image differs from
        /// the hash known before.
        /// </summary>
        protected override void SaveIconStream(Stream value)
        {
            lock (SyncRoot)
            {
                base.SaveIconStream(value);
                if (value != null)
                {
                    _iconHashLocal = Utils.ComputeSha256Hash(value);
                }
                else
                {
                    _iconHashLocal = string.Empty;
                }
                _updatedIcon = _iconHash != _iconHashLocal;
                _iconHash = _iconHashLocal;
            }
        }

        /// <summary>
        /// Screenshot counterpart of LoadIconStream; no stream gives string.Empty.
        /// </summary>
        protected override Stream LoadScreenshotStream()
        {
            lock (SyncRoot)
            {
                Stream screenshot = base.LoadScreenshotStream();
                if (screenshot != null)
                {
                    _screenshotHashLocal = Utils.ComputeSha256Hash(screenshot);
                }
                else
                {
                    _screenshotHashLocal = string.Empty;
                }
                return screenshot;
            }
        }

        /// <summary>
        /// Screenshot counterpart of SaveIconStream. It sets _updatedScreenshot from the old server
        /// hash and then aligns the server hash with the saved image.
        /// </summary>
        protected override void SaveScreenshotStream(Stream value)
        {
            lock (SyncRoot)
            {
                base.SaveScreenshotStream(value);
                if (value != null)
                {
                    _screenshotHashLocal = Utils.ComputeSha256Hash(value);
                }
                else
                {
                    _screenshotHashLocal = string.Empty;
                }
                _updatedScreenshot = _screenshotHash != _screenshotHashLocal;
                _screenshotHash = _screenshotHashLocal;
            }
        }

        /// <summary>
        /// Reads _changed once, so handlers added or removed meanwhile do not affect this call.
        /// </summary>
        protected void RaiseChanged()
        {
            _changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Counts every subcategory in the tree plus every shape. Example: one subcategory holding
        /// two shapes and a sub-subcategory with one shape, plus three root shapes, gives 1 + (1 +
        /// 1 + 2) + 3 = 8. A null entry, used as a deletion marker, counts as 1.
        /// </summary>
        private static int GetNumberOfCategoriesAndShapes(RootCategoryEntity rootCategory)
        {
            int result = 0;
            if (rootCategory != null)
            {
                if (rootCategory.Categories != null)
                {
                    foreach (KeyValuePair<string, SubCategoryEntity> category in rootCategory.Categories)
                    {
                        result += 1 + GetNumberOfCategoriesAndShapes(category.Value);
                    }
                }
                if (rootCategory.Shapes != null)
                {
                    result += rootCategory.Shapes.Count;
                }
            }
            return result;
        }

        /// <summary>
        /// Same count for a subcategory's contents; the subcategory itself is not included, because
        /// its caller adds it.
        /// </summary>
        private static int GetNumberOfCategoriesAndShapes(SubCategoryEntity subCategory)
        {
            int result = 0;
            if (subCategory != null)
            {
                if (subCategory.Categories != null)
                {
                    foreach (KeyValuePair<string, SubCategoryEntity> category in subCategory.Categories)
                    {
                        result += 1 + GetNumberOfCategoriesAndShapes(category.Value);
                    }
                }
                if (subCategory.Shapes != null)
                {
                    result += subCategory.Shapes.Count;
                }
            }
            return result;
        }

        /// <summary>
        /// Increments the counter and notifies handlers while holding SyncRoot, so neither can
        /// interleave with the version checks of sync requests. Handlers therefore run under this
        /// lock.
        /// </summary>
        private void FireChanged()
        {
            lock (SyncRoot)
            {
                _version++;
                RaiseChanged();
            }
        }

        /// <summary>
        /// Sends the changed properties to the server and, once they are accepted, stores them
        /// locally through the base class. It returns the base class's list of updated properties.
        /// An empty input returns an empty list without any server call.
        /// </summary>
        private IRequest<IEnumerable<CategoryProperty>> UpdateProperties(Dictionary<CategoryProperty, object> properties, bool updateArchive)
        {
            Request<IEnumerable<CategoryProperty>> request = null;
            bool aborted = false;
            IRequest lowerLevelRequest = null;
            request = new Request<IEnumerable<CategoryProperty>>(() =>
            {
                if (properties.Count == 0)
                {
                    return new List<CategoryProperty>();
                }
                AddOrUpdateRootCategoryEntity requestRootEntity;
                // Root categories are updated with the full root entity. Subcategories send only
                // name, sort key, icon size, name display and trial count; the other properties
                // are still applied locally after the server call.
                if (parentCategoryRef == null)
                {
                    requestRootEntity = new AddOrUpdateRootCategoryEntity();
                    if (properties.ContainsKey(CategoryProperty.Name))
                    {
                        // Values are cast to their exact types. A value of another type, or null
                        // for a bool, int, decimal or ShapeIconSize property, throws when the
                        // request executes.
                        requestRootEntity.Name = (string)properties[CategoryProperty.Name];
                    }
                    if (properties.ContainsKey(CategoryProperty.SortKey))
                    {
                        requestRootEntity.SortKey = (string)properties[CategoryProperty.SortKey];
                    }
                    if (properties.ContainsKey(CategoryProperty.ShapeIconSize))
                    {
                        requestRootEntity.ShapeIconSize = (ShapeIconSize)properties[CategoryProperty.ShapeIconSize];
                    }
                    if (properties.ContainsKey(CategoryProperty.ShowShapeNames))
                    {
                        requestRootEntity.ShowShapeNames = (bool)properties[CategoryProperty.ShowShapeNames];
                    }
                    if (properties.ContainsKey(CategoryProperty.Slug))
                    {
                        requestRootEntity.Slug = (string)properties[CategoryProperty.Slug];
                    }
                    if (properties.ContainsKey(CategoryProperty.Author))
                    {
                        requestRootEntity.Author = (string)properties[CategoryProperty.Author];
                    }
                    if (properties.ContainsKey(CategoryProperty.AuthorWebsite))
                    {
                        requestRootEntity.AuthorWebsite = (string)properties[CategoryProperty.AuthorWebsite];
                    }
                    if (properties.ContainsKey(CategoryProperty.License))
                    {
                        requestRootEntity.License = (string)properties[CategoryProperty.License];
                    }
                    if (properties.ContainsKey(CategoryProperty.LicenseLink))
                    {
                        requestRootEntity.LicenseLink = (string)properties[CategoryProperty.LicenseLink];
                    }
                    if (properties.ContainsKey(CategoryProperty.Description))
                    {
                        requestRootEntity.Description = (string)properties[CategoryProperty.Description];
                    }
                    if (properties.ContainsKey(CategoryProperty.Tags))
                    {
                        requestRootEntity.Tags = (string)properties[CategoryProperty.Tags];
                    }
                    if (properties.ContainsKey(CategoryProperty.IsPaid))
                    {
                        requestRootEntity.IsPaid = (bool)properties[CategoryProperty.IsPaid];
                    }
                    if (properties.ContainsKey(CategoryProperty.Cost))
                    {
                        requestRootEntity.Cost = (decimal)properties[CategoryProperty.Cost];
                    }
                    if (properties.ContainsKey(CategoryProperty.Icon))
                    {
                        requestRootEntity.Icon = (Image)properties[CategoryProperty.Icon];
                    }
                    if (properties.ContainsKey(CategoryProperty.Screenshot))
                    {
                        requestRootEntity.Screenshot = (Image)properties[CategoryProperty.Screenshot];
                    }
                    if (properties.ContainsKey(CategoryProperty.IsPublic))
                    {
                        requestRootEntity.IsPublic = (bool)properties[CategoryProperty.IsPublic];
                    }
                    if (properties.ContainsKey(CategoryProperty.IsFeatured))
                    {
                        requestRootEntity.IsFeatured = (bool)properties[CategoryProperty.IsFeatured];
                    }
                    if (properties.ContainsKey(CategoryProperty.TrialShapesPerCategory))
                    {
                        requestRootEntity.TrialShapesPerCategory = (int)properties[CategoryProperty.TrialShapesPerCategory];
                    }
                    lock (_suspendLoading.LockToken)
                    {
                        if (aborted || _suspendLoading.Value)
                        {
                            throw new RequestAbortedException();
                        }
                        // The root category is addressed by its own id.
                        lowerLevelRequest = _shapeLibraryRepository.UpdateRootCategory(((ShapeLibrary)shapeLibraryRef).Id, _id, requestRootEntity, _accountCredentials);
                        _asyncTransactions.Add(request);
                    }
                }
                else
                {
                    AddOrUpdateSubCategoryEntity requestEntity = new AddOrUpdateSubCategoryEntity();
                    if (properties.ContainsKey(CategoryProperty.Name))
                    {
                        requestEntity.Name = (string)properties[CategoryProperty.Name];
                    }
                    if (properties.ContainsKey(CategoryProperty.SortKey))
                    {
                        requestEntity.SortKey = (string)properties[CategoryProperty.SortKey];
                    }
                    if (properties.ContainsKey(CategoryProperty.ShapeIconSize))
                    {
                        requestEntity.ShapeIconSize = (ShapeIconSize)properties[CategoryProperty.ShapeIconSize];
                    }
                    if (properties.ContainsKey(CategoryProperty.ShowShapeNames))
                    {
                        requestEntity.ShowShapeNames = (bool)properties[CategoryProperty.ShowShapeNames];
                    }
                    if (properties.ContainsKey(CategoryProperty.TrialShapesPerCategory))
                    {
                        requestEntity.TrialShapesPerCategory = (int)properties[CategoryProperty.TrialShapesPerCategory];
                    }
                    lock (_suspendLoading.LockToken)
                    {
                        if (aborted || _suspendLoading.Value)
                        {
                            throw new RequestAbortedException();
                        }
                        // A subcategory is addressed by its root's id and its own path.
                        lowerLevelRequest = _shapeLibraryRepository.UpdateSubCategory(((ShapeLibrary)shapeLibraryRef).Id, ((Category)RootCategory).Id, GetParentPath(), requestEntity, _accountCredentials);
                        _asyncTransactions.Add(request);
                    }
                }
                // Progress comes only from the server request; the local store afterwards reports
                // none.
                lowerLevelRequest.Progress += (sender, args) => request.OnProgress(args.Progress);
                IOnlineShapeLibrary onlineShapeLibrary;
                lock (SyncRoot)
                {
                    onlineShapeLibrary = shapeLibraryRef as IOnlineShapeLibrary;
                }
                onlineShapeLibrary.SuspendUpdate();
                try
                {
                    // Local state changes only after the server accepts the update, so a failure
                    // leaves the local values as they were.
                    lowerLevelRequest.Execute();
                    // Calls LocalCategory's SetPropertyValues directly, which avoids this class's
                    // override and a second server call.
                    return base.SetPropertyValues(properties, updateArchive);
                }
                finally
                {
                    onlineShapeLibrary.ResumeUpdate();
                    lock (_suspendLoading.LockToken)
                    {
                        _asyncTransactions.Remove(request);
                    }
                }
            }, () =>
            {
                lock (_suspendLoading.LockToken)
                {
                    aborted = true;
                    lowerLevelRequest?.Abort(false);
                }
            });
            return request;
        }

        /// <summary>
        /// Matches the local child categories to a server dictionary keyed by category id, where a
        /// null value marks a deleted category. It returns the change in _version and uses the same
        /// version checks as the sync methods. Progress runs from 0 to 0.03 for pruning when
        /// forceUpdate is set, then up to 0.97 across subcategories weighted by size.
        /// </summary>
        private IRequest<long> UpdateCategories(IDictionary<string, SubCategoryEntity> subCategories, bool forceUpdate)
        {
            /*--- initialization ---*/
            long instanceVersion;
            long initialVersion;
            lock (SyncRoot)
            {
                initialVersion = _version;
                instanceVersion = _version;
            }
            /*----------------------*/
            Request<long> request = null;
            SynchronizedValue<bool> aborted = new SynchronizedValue<bool>();
            IRequest<long> lowerLevelRequest = null;
            request = new Request<long>(() =>
            {
                /*--- initialization ---*/
                lock (SyncRoot)
                {
                    if (instanceVersion != _version)
                    {
                        throw new WrappedException();
                    }
                }
                float deletionProgress = 0;
                if (forceUpdate)
                {
                    /*--- remove obsolete categories ---*/
                    int localCategoryCount = categoryList.Count;
                    // Walks backwards, so removing an entry does not shift those still to be
                    // visited. Example: with four local categories, the first pass (i = 3) reports
                    // 1/4 × 0.03 = 0.0075.
                    for (int i = localCategoryCount - 1; i >= 0; i--)
                    {
                        lock (SyncRoot)
                        {
                            if (instanceVersion != _version)
                            {
                                throw new WrappedException();
                            }
                            Category category = categoryList[i] as Category;
                            // A child is removed when no non-null entity has its id. Children that
                            // are not online categories are kept.
                            if (category != null && !subCategories.Select(x => x.Value).Any(x => x != null && x.Id == category.Id))
                            {
                                Logger.Verbose(@"Deleting local category '{0}'...", category.Id);
                                categoryList.Remove(category);
                            }
                            // Re-reads the counter, so the bump from a removal is not mistaken for
                            // an outside change.
                            instanceVersion = _version;
                        }
                        if (aborted.Value) throw new RequestAbortedException();
                        request.OnProgress((localCategoryCount - i) / (float)localCategoryCount * 0.03f);
                    }
                    // Pruning claims its 3% only when there were local categories to walk.
                    if (localCategoryCount > 0)
                    {
                        deletionProgress = 0.03f;
                    }
                    /*---------------------------------*/
                }
                /*--- count categories, subcategories and shapes ---*/
                int totalCategoriesAndShapesCount = 0;
                int processedCategoriesAndShapesCount = 0;
                Dictionary<string, int> childCounts = new Dictionary<string, int>();
                foreach (KeyValuePair<string, SubCategoryEntity> subCategory in subCategories)
                {
                    // Each entry weighs itself plus its descendants. Example: entries with 3 and 5
                    // descendants give a total of 4 + 6 = 10.
                    int count = GetNumberOfCategoriesAndShapes(subCategory.Value);
                    childCounts.Add(subCategory.Key, count);
                    totalCategoriesAndShapesCount += count + 1;
                }
                /*--------------------------------------------------*/
                if (aborted.Value) throw new RequestAbortedException();
                /*--- update categories ---*/
                foreach (KeyValuePair<string, SubCategoryEntity> subCategory in subCategories)
                {
                    // Keys are matched against local category ids.
                    Category category = GetCategoryById(subCategory.Key);
                    if (subCategory.Value == null)
                    {
                        /*--- delete category ---*/
                        if (category != null)
                        {
                            Logger.Verbose(@"Deleting local category '{0}'...", category.Id);
                            lock (SyncRoot)
                            {
                                if (instanceVersion != _version)
                                {
                                    throw new WrappedException();
                                }
                                categoryList.Remove(category);
                                instanceVersion = _version;
                            }
                        }
                        /*-----------------------*/
                    }
                    else if (category != null)
                    {
                        /*--- existing category? -> update ---*/
                        Logger.Verbose(@"Updating category '{0}'...", category.Id);
                        int childCount = childCounts[subCategory.Key];
                        IRequest<long> updateRequest;
                        lock (SyncRoot)
                        {
                            if (instanceVersion != _version)
                            {
                                throw new WrappedException();
                            }
                            // Existing categories receive the caller's forceUpdate, so pruning
                            // reaches the whole tree.
                            updateRequest = category.SyncFromSubCategoryEntity(subCategory.Value, forceUpdate);
                        }
                        lock (aborted.LockToken)
                        {
                            if (aborted.Value) throw new RequestAbortedException();
                            lowerLevelRequest = updateRequest;
                        }
                        // Example with a total of 10, deletionProgress 0.03 and the first entry
                        // (weight 4) done: halfway through a second entry with 5 descendants
                        // reports 0.03 + (4 + 2.5) / 10 × 0.94 ≈ 0.641.
                        updateRequest.Progress += (sender, args) => request.OnProgress(deletionProgress + (processedCategoriesAndShapesCount + childCount * args.Progress) / totalCategoriesAndShapesCount * (0.97f - deletionProgress));
                        long progressIncrement = updateRequest.Execute();
                        lock (SyncRoot)
                        {
                            if (instanceVersion + progressIncrement != _version)
                            {
                                throw new WrappedException();
                            }
                            instanceVersion = _version;
                        }
                        /*-------------------------------------*/
                    }
                    else
                    {
                        /*--- non-existing sub-category? -> create ---*/
                        Logger.Verbose(@"Creating local category '{0}'...", subCategory.Value.Id);
                        // A local archive is created first. The finally block deletes it unless
                        // the new category was synced and added.
                        ICategoryArchive localCategoryArchive = GetArchive().AddSubCategory(subCategory.Value.Name);
                        bool categoryCreated = false;
                        try
                        {
                            Category newCategory = (Category)CreateChildCategory(localCategoryArchive);
                            int childCount = childCounts[subCategory.Key];
                            IRequest<long> createRequest;
                            lock (SyncRoot)
                            {
                                if (instanceVersion != _version)
                                {
                                    throw new WrappedException();
                                }
                                // A new category has nothing local to prune, so forceUpdate is
                                // false.
                                createRequest = newCategory.SyncFromSubCategoryEntity(subCategory.Value, false);
                            }
                            lock (aborted.LockToken)
                            {
                                if (aborted.Value) throw new RequestAbortedException();
                                lowerLevelRequest = createRequest;
                            }
                            createRequest.Progress += (sender, args) => request.OnProgress(deletionProgress + (processedCategoriesAndShapesCount + childCount * args.Progress) / totalCategoriesAndShapesCount * (0.97f - deletionProgress));
                            createRequest.Execute();
                            lock (SyncRoot)
                            {
                                // The new category is not yet in categoryList and has no handler
                                // from this instance, so its sync is expected to leave this
                                // counter unchanged.
                                if (instanceVersion != _version)
                                {
                                    throw new WrappedException();
                                }
                                categoryList.Add(newCategory);
                                categoryCreated = true;
                                instanceVersion = _version;
                            }
                        }
                        finally
                        {
                            if (!categoryCreated)
                            {
                                localCategoryArchive.Delete();
                            }
                        }
                        /*---------------------------------------------*/
                    }
                    if (aborted.Value) throw new RequestAbortedException();
                    // Example: after the first entry of weight 4, with a total of 10 and
                    // deletionProgress 0.03, progress is 0.03 + 0.4 × 0.94 = 0.406.
                    processedCategoriesAndShapesCount += childCounts[subCategory.Key] + 1;
                    request.OnProgress(deletionProgress + (float)processedCategoriesAndShapesCount / totalCategoriesAndShapesCount * (0.97f - deletionProgress));
                }
                /*---------------------------*/
                return instanceVersion - initialVersion;
            }, () =>
            {
                /*--- cancellation ---*/
                lock (aborted.LockToken)
                {
                    aborted.Value = true;
                    lowerLevelRequest?.Abort(false);
                }
                /*--------------------*/
            });
            return request;
        }

        /// <summary>
        /// Same matching for shapes, keyed by shape id with null marking a deletion. Each shape is
        /// applied synchronously under SyncRoot, so there is no nested request to abort. Progress
        /// runs from 0 to 0.03 for pruning, then up to 0.99 by shape index.
        /// </summary>
        private IRequest<long> UpdateShapes(IDictionary<string, ShapeEntity> shapes, bool forceUpdate)
        {
            /*--- initialization ---*/
            long instanceVersion;
            long initialVersion;
            lock (SyncRoot)
            {
                initialVersion = _version;
                instanceVersion = _version;
            }
            /*----------------------*/
            Request<long> request = null;
            // The only cancellation signal, checked after each shape. Cancelling just sets it,
            // since there is nothing nested to abort.
            SynchronizedValue<bool> aborted = new SynchronizedValue<bool>();
            request = new Request<long>(() =>
            {
                /*--- initialization ---*/
                lock (SyncRoot)
                {
                    if (instanceVersion != _version)
                    {
                        throw new WrappedException();
                    }
                }
                float deletionProgress = 0;
                /*--- remove obsolete shapes ---*/
                if (forceUpdate)
                {
                    int localShapeCount = shapeList.Count;
                    for (int i = localShapeCount - 1; i >= 0; i--)
                    {
                        lock (SyncRoot)
                        {
                            if (instanceVersion != _version)
                            {
                                throw new WrappedException();
                            }
                            Shape shape = shapeList[i] as Shape;
                            // A local shape is removed when no non-null entity carries its id.
                            // Shapes that are not online shapes are kept.
                            if (shape != null && !shapes.Select(x => x.Value).Any(x => x != null && x.Id == shape.GetShapeId()))
                            {
                                Logger.Verbose(@"Deleting local shape '{0}'...", shape.GetShapeId());
                                shapeList.Remove(shape);
                            }
                            instanceVersion = _version;
                        }
                        if (aborted.Value) throw new RequestAbortedException();
                        request.OnProgress((localShapeCount - i) / (float)localShapeCount * 0.03f);
                    }
                    if (localShapeCount > 0)
                    {
                        deletionProgress = 0.03f;
                    }
                }
                /*------------------------------*/
                /* ---   update shapes --- */
                int shapeIndex = -1;
                foreach (KeyValuePair<string, ShapeEntity> shape in shapes)
                {
                    shapeIndex++;
                    Shape shapeObject = GetShapeById(shape.Key);
                    if (shape.Value == null)
                    {
                        /*--- delete shape ---*/
                        if (shapeObject != null)
                        {
                            Logger.Verbose(@"Deleting local shape '{0}'...", shapeObject.GetShapeId());
                            lock (SyncRoot)
                            {
                                if (instanceVersion != _version)
                                {
                                    throw new WrappedException();
                                }
                                shapeList.Remove(shapeObject);
                                instanceVersion = _version;
                            }
                        }
                        /*--------------------*/
                    }
                    else if (shapeObject != null)
                    {
                        /*--- existing shape? -> update ---*/
                        Logger.Verbose(@"Updating shape '{0}'...", shapeObject.GetShapeId());
                        lock (SyncRoot)
                        {
                            if (instanceVersion != _version)
                            {
                                throw new WrappedException();
                            }
                            // Existing shapes take on the entity's values in place.
                            shapeObject.ApplyEntity(shape.Value);
                            instanceVersion = _version;
                        }
                        /*-------------------------------------*/
                    }
                    else
                    {
                        /*--- non-existing shape? -> create ---*/
                        Logger.Verbose(@"Creating local shape '{0}'...", shape.Value.Id);
                        lock (SyncRoot)
                        {
                            if (instanceVersion != _version)
                            {
                                throw new WrappedException();
                            }
                            // Archive, wrapper, entity values and list insertion all happen under
                            // one lock, so no version check can run between them.
                            IShapeArchive localShapeArchive = GetArchive().AddShape(shape.Value.Name);
                            Shape newShape = CreateShapeWrapper(localShapeArchive) as Shape;
                            newShape.ApplyEntity(shape.Value);
                            shapeList.Add(newShape);
                            instanceVersion = _version;
                        }
                        /*---------------------------------------*/
                    }
                    if (aborted.Value) throw new RequestAbortedException();
                    // Example: with four entries after pruning, the second reports 0.03 + 2/4 ×
                    // 0.96 = 0.51. Entries that delete or skip still advance the index.
                    request.OnProgress(deletionProgress + (float)(shapeIndex + 1) / shapes.Count * (0.99f - deletionProgress));
                }
                return instanceVersion - initialVersion;
            }, () =>
            {
                /*--- cancellation ---*/
                aborted.Value = true;
                /*--------------------*/
            });
            return request;
        }

        /// <summary>
        /// Subcategory counterpart of SyncFromRootEntity, with the same ordering and version
        /// checks. It does not open or close the archive, scales subcategories and shapes into 0 to
        /// 0.97, and copies only the five subcategory properties.
        /// </summary>
        private IRequest<long> SyncFromSubCategoryEntity(SubCategoryEntity subCategory, bool forceUpdate)
        {
            /*--- initialization ---*/
            long instanceVersion;
            long initialVersion;
            lock (SyncRoot)
            {
                initialVersion = _version;
                instanceVersion = _version;
            }
            /*----------------------*/
            Request<long> request = null;
            SynchronizedValue<bool> aborted = new SynchronizedValue<bool>();
            IRequest<long> lowerLevelRequest = null;
            request = new Request<long>(() =>
            {
                lock (SyncRoot)
                {
                    if (instanceVersion != _version)
                    {
                        throw new WrappedException();
                    }
                }
                float shapesProgressStart = 0;
                /*--- save subcategories ---*/
                if (subCategory.Categories != null)
                {
                    int totalEntityCount = GetNumberOfCategoriesAndShapes(subCategory);
                    int shapeCount = subCategory.Shapes != null ? subCategory.Shapes.Count : 0;
                    // Example: 6 entities of which 2 are shapes give 4/6 × 0.97 ≈ 0.647 for
                    // subcategories.
                    float categoriesShare = (totalEntityCount > 0 ? (float)(totalEntityCount - shapeCount) / totalEntityCount : 1) * 0.97f;
                    IRequest<long> categoriesRequest;
                    lock (SyncRoot)
                    {
                        if (instanceVersion != _version) throw new WrappedException();
                        categoriesRequest = UpdateCategories(subCategory.Categories, forceUpdate);
                    }
                    lock (aborted.LockToken)
                    {
                        if (aborted.Value) throw new RequestAbortedException();
                        lowerLevelRequest = categoriesRequest;
                    }
                    categoriesRequest.Progress += (sender, args) => request.OnProgress(args.Progress * categoriesShare);
                    long progressIncrement = categoriesRequest.Execute();
                    lock (SyncRoot)
                    {
                        if (instanceVersion + progressIncrement != _version) throw new WrappedException();
                        instanceVersion = _version;
                    }
                    shapesProgressStart = categoriesShare;
                }
                if (aborted.Value) throw new RequestAbortedException();
                /*--------------------------*/
                /*--- save shapes ---*/
                if (subCategory.Shapes != null)
                {
                    IRequest<long> shapesRequest;
                    lock (SyncRoot)
                    {
                        if (instanceVersion != _version) throw new WrappedException();
                        shapesRequest = UpdateShapes(subCategory.Shapes, forceUpdate);
                    }
                    lock (aborted.LockToken)
                    {
                        if (aborted.Value) throw new RequestAbortedException();
                        lowerLevelRequest = shapesRequest;
                    }
                    // Shapes fill the range from categoriesShare up to 0.97, leaving the rest for
                    // the property update.
                    shapesRequest.Progress += (sender, args) => request.OnProgress(shapesProgressStart + args.Progress * (0.97f - shapesProgressStart));
                    long progressIncrement = shapesRequest.Execute();
                    lock (SyncRoot)
                    {
                        if (instanceVersion + progressIncrement != _version) throw new WrappedException();
                        instanceVersion = _version;
                    }
                }
                if (aborted.Value) throw new RequestAbortedException();
                /*-------------------*/
                request.OnProgress(0.98f);
                lock (SyncRoot)
                {
                    if (instanceVersion != _version) throw new WrappedException();
                    /*--- update category properties ---*/
                    bool changedId = false;
                    // The server id is taken over only when none is set yet.
                    if (string.IsNullOrEmpty(_id) && subCategory.Id != null)
                    {
                        _id = subCategory.Id;
                        changedId = true;
                    }
                    Dictionary<CategoryProperty, object> changedProperties = new Dictionary<CategoryProperty, object>();
                    if (subCategory.Name != null)
                    {
                        changedProperties.Add(CategoryProperty.Name, subCategory.Name);
                    }
                    if (subCategory.SortKey != null)
                    {
                        changedProperties.Add(CategoryProperty.SortKey, subCategory.SortKey);
                    }
                    if (subCategory.ShapeIconSize.HasValue)
                    {
                        // .Value unwraps the nullable, so the stored property holds the plain
                        // value.
                        changedProperties.Add(CategoryProperty.ShapeIconSize, subCategory.ShapeIconSize.Value);
                    }
                    if (subCategory.ShowShapeNames.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.ShowShapeNames, subCategory.ShowShapeNames.Value);
                    }
                    if (subCategory.TrialShapesPerCategory.HasValue)
                    {
                        changedProperties.Add(CategoryProperty.TrialShapesPerCategory, subCategory.TrialShapesPerCategory.Value);
                    }
                    int updatedPropertyCount = 0;
                    if (changedProperties.Count > 0)
                    {
                        updatedPropertyCount = base.SetPropertyValues(changedProperties, true).Count();
                    }
                    // When the id was the only change, it is saved and signalled here.
                    if (changedId && updatedPropertyCount == 0)
                    {
                        SaveConfig();
                        FireChanged();
                    }
                    instanceVersion = _version;
                    /*----------------------------------*/
                }
                return instanceVersion - initialVersion;
            }, () =>
            {
                /*--- cancellation ---*/
                lock (aborted.LockToken)
                {
                    aborted.Value = true;
                    lowerLevelRequest?.Abort(false);
                }
                /*--------------------*/
            });
            return request;
        }

        /// <summary>
        /// Linear search among online child categories; returns null when nothing matches. A null
        /// id matches a child whose id is also null.
        /// </summary>
        private Category GetCategoryById(string id)
        {
            lock (SyncRoot)
            {
                foreach (ICategory category in categoryList)
                {
                    Category realCategory = category as Category;
                    if (realCategory != null && realCategory.Id == id)
                    {
                        return realCategory;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search among online child shapes by shape id; returns null when nothing matches.
        /// </summary>
        private Shape GetShapeById(string id)
        {
            lock (SyncRoot)
            {
                foreach (IShape shape in shapeList)
                {
                    Shape realShape = shape as Shape;
                    if (realShape != null && realShape.GetShapeId() == id)
                    {
                        return realShape;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Raised for any category removed from the library or parent; only this instance's own
        /// removal bumps its counter.
        /// </summary>
        private void OnCategoryRemoved(object sender, ItemEventArgs<ICategory> args)
        {
            if (args.Item == this)
            {
                FireChanged();
            }
        }

        /// <summary>
        /// A change in a subscribed child category counts as a change of this category.
        /// </summary>
        private void ChildCategoryUpdated(object sender, EventArgs args)
        {
            FireChanged();
        }

        /// <summary>
        /// A change in a subscribed child shape counts as a change of this category.
        /// </summary>
        private void ChildShapeUpdated(object sender, EventArgs args)
        {
            FireChanged();
        }
    }
}
