/*
 * Keeps a locally stored shape library in step with a server copy, and sends user edits to the
 * server before applying them locally. Each public operation (adding or removing a root category,
 * setting properties, adding a user, validating the password, downloading a root category) wraps
 * one repository request in an abortable Request. That Request registers in publicOperations and
 * suspends automatic updates while it runs. After Load, a background worker calls Update whenever
 * updateSchedule is due and nothing has suspended updates. Update runs InquireStatus, which
 * fetches the remote library and, when its revision is newer, applies it through SyncFromEntity.
 * revisionCount counts local changes, so a sync that sees a change it did not make gives up with
 * WrappedException and is retried later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibraryUser;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;

namespace Lantevex.QuataTor.Core.ShapeLibrary.Online
{
    /// <summary>
    /// Online shape library. The local archive, category list and configuration come from
    /// LocalShapeLibrary; this class adds the server id and revision, upload-first edits and the
    /// automatic update loop. Most mutable state is read and written under SyncRoot.
    /// publicOperations and the shutdown flag are guarded by shuttingDown.LockToken. The hand-over
    /// between concurrent Update calls uses updateControl.SyncRoot.
    /// </summary>
    internal sealed class ShapeLibrary : LocalShapeLibrary, IOnlineShapeLibrary
    {
        #region Private fields

        /// <summary>
        /// Every server call goes through this repository, and each call is passed id and
        /// accountCredentials.
        /// </summary>
        private readonly IShapeLibraryRepository repository;
        private readonly AccountCredentials accountCredentials;
        /// <summary>
        /// Passed on to every online Category built by CreateLoader. Its canceling event is also
        /// hooked from construction until Dispose.
        /// </summary>
        private readonly ICategoryDownloader shapeIconManager;
        private readonly IShapeDownloader shapeImageManager;
        /// <summary>
        /// When true, the first request in InquireStatus asks for
        /// GetShapeLibraryIncludeOptions.Categories instead of only the revision. It also skips the
        /// second, categories-only fetch on the first update.
        /// </summary>
        private readonly bool enableGoogleAnalytics;
        private readonly bool enableGeoLocationAnalytics;
        private readonly bool expandCategory;
        /// <summary>
        /// Delay in seconds before the next update after a successful one. ScheduleUpdate(int)
        /// spreads it by plus or minus ten percent, so 30 gives a delay between 27 and 33 seconds.
        /// </summary>
        private int updateInterval = 30;
        /// <summary>
        /// Server id of the library. It may be empty until SyncFromEntity adopts the id carried by
        /// the remote entity.
        /// </summary>
        private string id;
        /// <summary>
        /// Server revision last applied locally. Null means unknown: InquireStatus then passes null
        /// to the repository and cannot find the library up to date, so it runs a full sync. Forced
        /// updates, immediate schedules, failed syncs and failed first-update checks clear it.
        /// </summary>
        private int? revision;
        private bool isPublic;
        /// <summary>
        /// DateTime.MinValue means no update has succeeded yet. InquireStatus uses this to detect
        /// the first update, and the worker waits more than one second past this time before
        /// starting another update.
        /// </summary>
        private DateTime lastUpdated = DateTime.MinValue;
        /// <summary>
        /// UTC time at which the worker should next run Update. Its initial MinValue makes the
        /// first worker pass after Load update straight away.
        /// </summary>
        private DateTime updateSchedule = DateTime.MinValue;
        /// <summary>
        /// Counter of local changes. Property changes, added and removed categories, change
        /// callbacks from root categories and removal of this library from its collection each add
        /// one. Sync code takes snapshots of it and compares them to spot changes it did not cause.
        /// </summary>
        private long revisionCount;
        /// <summary>
        /// Requests of public operations that are currently executing, kept so that
        /// CancelPendingWork can abort them. Guarded by shuttingDown.LockToken.
        /// </summary>
        private readonly List<IRequestBase> publicOperations = new List<IRequestBase>();
        /// <summary>
        /// Created at most once by StartUpdateWorker and stopped by CancelPendingWork.
        /// </summary>
        private Worker autoUpdateWorker;
        /// <summary>
        /// Number of failed automatic updates in a row. AutoUpdateWorkerError uses it to choose a
        /// growing retry delay, and a successful Update resets it to zero.
        /// </summary>
        private int consecutiveUpdateErrors;
        /// <summary>
        /// While above zero, the worker does not start an update. Every SuspendUpdate in this class
        /// is paired with a ResumeUpdate in a finally block, so an exception cannot leave updates
        /// suspended.
        /// </summary>
        private int suspendUpdateCount;

        /// <summary>
        /// Set by CancelPendingWork. Its lock token also guards publicOperations. A request
        /// therefore either sees the flag before it registers, or is registered early enough to be
        /// in the snapshot that gets aborted.
        /// </summary>
        private readonly SynchronizedValue<bool> shuttingDown = new SynchronizedValue<bool>(false);

        /// <summary>
        /// Shared by all Update calls, so that only one of them runs InquireStatus at a time and
        /// later callers can reuse a finished result.
        /// </summary>
        private readonly RequestState updateControl = new RequestState();

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Checks the dependencies and hooks events. A change of the account credentials makes an
        /// update due at once. Removal of this library from its collection bumps revisionCount, so
        /// an update in progress stops at its next revision check.
        /// </summary>
        public ShapeLibrary(
            IShapeLibraryCollection shapeLibraryCollection,
            int tabIndex,
            int tabPosition,
            IShapeLibraryArchive fileArchive,
            IShapeLibraryRepository repository,
            ICategoryDownloader shapeIconManager,
            IShapeDownloader shapeImageManager,
            ICategoryImageCaches categoryImageCaches,
            IShapeImageCaches shapeImageCaches,
            bool enableGoogleAnalytics,
            AccountCredentials accountCredentials,
            bool enableGeoLocationAnalytics,
            bool expandCategory)
            : base(
                shapeLibraryCollection,
                tabIndex,
                tabPosition,
                fileArchive,
                categoryImageCaches,
                shapeImageCaches,
                null)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            if (shapeIconManager == null)
            {
                throw new ArgumentNullException("shapeIconManager");
            }

            if (shapeImageManager == null)
            {
                throw new ArgumentNullException("shapeImageManager");
            }

            if (accountCredentials == null)
            {
                throw new ArgumentNullException("accountCredentials");
            }

            this.repository = repository;

            this.shapeIconManager = shapeIconManager;
            // The icon manager is shared across libraries, so the handler passes on only events
            // for shapes of this library. Dispose removes it again.
            shapeIconManager.Manager.AddShapeCancelingHandler(ShapeIconManagerBeforeShapeIconDownload);

            this.shapeImageManager = shapeImageManager;

            this.enableGoogleAnalytics = enableGoogleAnalytics;

            this.accountCredentials = accountCredentials;
            // ScheduleUpdate(false) keeps the known revision but sets the schedule to now. The
            // worker therefore runs an update with the new credentials on its next pass.
            accountCredentials.Changed += (sender, evt) => this.ScheduleUpdate(false);

            shapeLibraryCollection.Removed += (sender, item) =>
            {
                if (item.Item == this)
                {
                    lock (SyncRoot)
                    {
                        // Bumping the counter makes a running SyncFromEntity or InquireStatus fail
                        // its next snapshot comparison and end with WrappedException, which the
                        // update path treats as a quiet abort.
                        revisionCount++;
                    }
                }
            };

            this.enableGeoLocationAnalytics = enableGeoLocationAnalytics;
            this.expandCategory = expandCategory;
        }

        /// <summary>
        /// Constructor for a library whose server id is already known. After the shared constructor
        /// has set everything else up, it stores the id and saves the configuration straight away.
        /// </summary>
        public ShapeLibrary(
            IShapeLibraryCollection shapeLibraryCollection,
            int tabIndex,
            int tabPosition,
            string id,
            IShapeLibraryArchive fileArchive,
            IShapeLibraryRepository repository,
            ICategoryDownloader shapeIconManager,
            IShapeDownloader shapeImageManager,
            ICategoryImageCaches categoryImageCaches,
            IShapeImageCaches shapeImageCaches,
            bool enableGoogleAnalytics,
            AccountCredentials accountCredentials,
            bool enableGeoLocationAnalytics,
            bool expandCategory)
            : this(
                shapeLibraryCollection,
                tabIndex,
                tabPosition,
                fileArchive,
                repository,
                shapeIconManager,
                shapeImageManager,
                categoryImageCaches,
                shapeImageCaches,
                enableGoogleAnalytics,
                accountCredentials,
                enableGeoLocationAnalytics,
                expandCategory)
        {
            // The id is assigned before SaveConfig, so the save sees the new id rather than an
            // empty one.
            this.id = id;
            SaveConfig();
        }

        /// <summary>
        /// Teardown order matters. It first unhooks from the shared icon manager so no more
        /// download events arrive, then stops the worker and aborts running requests, and only then
        /// disposes the categories and the base library.
        /// </summary>
        public override void Dispose()
        {
            shapeIconManager.Manager.RemoveShapeCancelingHandler(ShapeIconManagerBeforeShapeIconDownload);

            CancelPendingWork();

            lock (SyncRoot)
            {
                // The categories are walked under SyncRoot so code that changes the list under the
                // same lock cannot modify it during the loop.
                foreach (ICategory category in OrderedCategories)
                {
                    category.Dispose();
                }
            }

            base.Dispose();
        }
        #endregion

        #region Stuff

        /// <summary>
        /// BeforeUpdate, UpdateStart, UpdateProgress and UpdateEnd are raised from InquireStatus on
        /// the thread that executes the update. UpdateError is raised from the worker's error
        /// handler.
        /// </summary>
        public event CancelEventHandler BeforeUpdate;
        public event EventHandler UpdateStart;
        public event EventHandler<ProgressEventArgs> UpdateProgress;
        public event EventHandler<ItemEventArgs<bool>> UpdateEnd;
        public event EventHandler<ItemEventArgs<Exception>> UpdateError;

        /// <summary>
        ///     Event when an icon for an IShape is about to be downloaded
        /// </summary>
        public event EventHandler<CancelItemEventArgs<IShape>> BeforeShapeIconDownload;

        public bool IsPublic
        {
            get
            {
                lock (SyncRoot)
                {
                    return isPublic;
                }
            }
        }

        /// <summary>
        /// Getting and setting both lock SyncRoot. The setter ignores a value equal to the current
        /// one.
        /// </summary>
        public int UpdateInterval
        {
            get
            {
                lock (SyncRoot)
                {
                    return updateInterval;
                }
            }
            set
            {
                lock (SyncRoot)
                {
                    if (updateInterval == value)
                    {
                        return;
                    }

                    int prevUpdateInterval = updateInterval;

                    updateInterval = value;

                    // Reschedule?
                    if (updateSchedule != DateTime.MinValue)
                    {
                        ScheduleUpdate(updateInterval - prevUpdateInterval);
                    }
                }
            }
        }

        public DateTime LastUpdated
        {
            get
            {
                lock (SyncRoot)
                {
                    return lastUpdated;
                }
            }
        }

        /// <summary>
        /// Read without taking SyncRoot, unlike the other properties.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// A single property goes through the same upload-then-apply path as SetProperties.
        /// </summary>
        public override IRequest SetProperty(ShapeLibraryProperty name, object value)
        {
            return SetProperties(new Dictionary<ShapeLibraryProperty, object> { { name, value } });
        }

        /// <summary>
        /// Wraps the private request in a plain Request whose execute and abort delegates forward
        /// to it. Progress is forwarded too, so callers see one request with progress. Event
        /// raising is requested for the local apply.
        /// </summary>
        public override IRequest SetProperties(Dictionary<ShapeLibraryProperty, object> properties)
        {
            IRequest<IEnumerable<ShapeLibraryProperty>> innerRequest = SetPropertiesRequest(properties, true);
            var request = new Request(() => innerRequest.Execute(), () => innerRequest.Abort(false));

            innerRequest.Progress += (sender, e) => request.OnProgress(e.Progress);
            return new RequestWithProgressManager(request);
        }

        /// <summary>
        /// The update worker starts only after a load that completed without abort and left the
        /// library loaded, so automatic updates never run against a library that failed to load.
        /// </summary>
        public override IRequest Load()
        {
            // Start asynchronous update worker
            IRequest request = base.Load();
            request.Complete += delegate
            {
                if (!request.IsAborted && IsLoaded)
                {
                    StartUpdateWorker();
                }
            };
            return request;
        }

        /// <summary>
        ///     Add a category to this shape library
        /// </summary>
        /// <param name="name">Category name</param>
        /// <returns>Request object used to perform this request</returns>
        public override IRequest<ICategory> AddCategory(string name)
        {
            // The request, the inner repository request and the abort flag are shared by the
            // execute and abort delegates through closure capture.
            Request<ICategory> request = null;
            IRequest<string> addRootCategoryRequest = null;
            var aborted = false;
            request = new Request<ICategory>(delegate
            {
                var addRootCategoryEntity = new AddOrUpdateRootCategoryEntity
                {
                    Name = name
                };

                // The abort check and the creation and registration of the server request happen
                // under one lock. The abort delegate takes the same lock, so either the executor
                // sees aborted = true and throws, or the abort delegate finds
                // addRootCategoryRequest set and aborts it.
                lock (shuttingDown.LockToken)
                {
                    if (aborted || shuttingDown.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    addRootCategoryRequest = repository.AddRootCategory(id, addRootCategoryEntity,
                                                                        accountCredentials);
                    publicOperations.Add(request);
                }

                addRootCategoryRequest.Progress += (sender, e) => request.OnProgress(e.Progress);
                // Keeps the worker from starting an update while the server change is in flight;
                // the matching ResumeUpdate is in the finally block.
                SuspendUpdate();
                try
                {
                    // The server assigns the new category's id. That id is set on the locally
                    // created category so later syncs can match it.
                    string categoryId = addRootCategoryRequest.Execute();

                    var category = (Category)CreateCategory(name);
                    category.SetId(categoryId);
                    // If a sync has already added a category with the same Id, the
                    // AddCategoryToCollection override disposes this one and keeps the existing
                    // one.
                    AddCategoryToCollection(category);
                    return category;
                }
                finally
                {
                    ResumeUpdate();

                    // Unregisters even on failure or abort, so CancelPendingWork does not abort a
                    // finished request.
                    lock (shuttingDown.LockToken)
                    {
                        publicOperations.Remove(request);
                    }
                }
            }, () =>
            {
                // Aborting only marks the flag and aborts the inner request if it exists. The
                // executing delegate then ends with an exception from Execute or from its own
                // check.
                lock (shuttingDown.LockToken)
                {
                    aborted = true;
                    if (addRootCategoryRequest != null)
                    {
                        addRootCategoryRequest.Abort(false);
                    }
                }
            });

            return new RequestWithProgressManager<ICategory>(request);
        }

        /// <summary>
        ///     Remove a category from this shape library
        /// </summary>
        /// <param name="category">Category to remove</param>
        /// <returns>Request object used to perform this request</returns>
        public override IRequest<bool> RemoveCategory(ICategory category)
        {
            Request<bool> request = null;
            IRequest deleteRootCategoryRequest = null;
            var aborted = false;
            request = new Request<bool>(delegate
            {
                lock (shuttingDown.LockToken)
                {
                    if (aborted || shuttingDown.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    // The category must be an online Category, because the cast throws otherwise.
                    // The server delete uses its server Id, not its name.
                    deleteRootCategoryRequest = repository.DeleteRootCategory(id, ((Category)category).Id,
                                                                              accountCredentials);
                    publicOperations.Add(request);
                }

                deleteRootCategoryRequest.Progress += (sender, e) => request.OnProgress(e.Progress);
                SuspendUpdate();
                try
                {
                    // Stop pending work of the category while changes are uploaded
                    ((Category)category).CancelAll();

                    // Upload changes
                    deleteRootCategoryRequest.Execute();

                    // Also remove locally
                    return base.RemoveCategory(category).Execute();
                }
                finally
                {
                    ResumeUpdate();

                    lock (shuttingDown.LockToken)
                    {
                        publicOperations.Remove(request);
                    }
                }
            }, () =>
            {
                lock (shuttingDown.LockToken)
                {
                    aborted = true;
                    if (deleteRootCategoryRequest != null)
                    {
                        deleteRootCategoryRequest.Abort(false);
                    }
                }
            });

            return new RequestWithProgressManager<bool>(request);
        }

        /// <summary>
        ///     Explicitly schedule an update for this shape library
        /// </summary>
        /// <param name="immediate">Set to true to schedule immediately</param>
        public void ScheduleUpdate(bool immediate = false)
        {
            // An immediate schedule also clears the known revision, so the update that follows
            // runs a full sync instead of a revision check.
            lock (SyncRoot)
            {
                if (immediate)
                {
                    revision = null;
                }

                // Setting the schedule to now makes the worker's due check true on its next pass,
                // subject to suspension and the one-second guard.
                updateSchedule = DateTime.UtcNow;
            }
        }

        /// <summary>
        ///     Update this shape library
        /// </summary>
        /// <param name="force">Force update, i.e. ignore revision number</param>
        /// <returns>Request object used to perform this request</returns>
        public IRequest Update(bool force = false)
        {
            // Execute either starts a new update or waits for one already running and reuses its
            // result. Abort sets the flag and aborts the InquireStatus request if one was created.
            var aborted = new SynchronizedValue<bool>();
            Request request = null;
            IRequest<bool> inquireStatusRequest = null;
            request = new Request(delegate
            {
                if (aborted.Value)
                {
                    throw new RequestAbortedException();
                }

                // If no update is running, this request claims updateControl at once and records
                // whether it was forced.
                var inheritReq = false;
                lock (updateControl.SyncRoot)
                {
                    if (updateControl.IsExecuting)
                    {
                        inheritReq = true;
                    }
                    else
                    {
                        updateControl.ExecutingRequest = request;
                        updateControl.IsExecuting = true;
                        updateControl.Succeeded = false;
                        updateControl.Force = force;
                    }
                }
                if (inheritReq)
                {
                    // Polls every millisecond until the running update finishes. The abort flag is
                    // checked on each round, so a waiting caller can still be aborted.
                    while (true)
                    {
                        if (aborted.Value)
                        {
                            throw new RequestAbortedException();
                        }

                        lock (updateControl.SyncRoot)
                        {
                            if (!updateControl.IsExecuting)
                            {
                                if (updateControl.Succeeded)
                                {
                                    // A finished, successful update is reused if it was forced, or
                                    // if its force flag equals this one. For example, an unforced
                                    // caller reuses any success, and a forced caller reuses only a
                                    // forced one. Otherwise this request takes over and runs its
                                    // own update.
                                    if (updateControl.Force || updateControl.Force == force)
                                    {
                                        return;
                                    }
                                }

                                updateControl.ExecutingRequest = request;
                                updateControl.IsExecuting = true;
                                updateControl.Succeeded = false;
                                updateControl.Force = force;
                                break;
                            }
                        }
                        Thread.Sleep(1);
                    }
                }

                var retVal = false;
                try
                {
                    // Update suspends automatic updates itself, so the worker does not queue
                    // another update while this one runs.
                    SuspendUpdate();
                    try
                    {
                        lock (aborted.LockToken)
                        {
                            if (aborted.Value)
                            {
                                throw new RequestAbortedException();
                            }

                            // Created under the abort lock so an abort that arrives now either
                            // stops creation or finds the request to abort.
                            inquireStatusRequest = InquireStatus();
                        }

                        inquireStatusRequest.Progress += (sender, e) => request.OnProgress(e.Progress);

                        // InquireStatus reads revision only when it executes, so clearing it here,
                        // after creating the request but before Execute, makes this run a full
                        // sync.
                        if (force)
                        {
                            lock (SyncRoot)
                            {
                                revision = null;
                            }
                        }

                        try
                        {
                            retVal = inquireStatusRequest.Execute();
                        }
                        catch (Exception exex)
                        {
                            // After any failure the next attempt is due about two seconds later
                            // (between 1.8 and 2.2). A WrappedException, raised when local changes
                            // overlapped the sync, is only logged and the request ends normally.
                            // Other exceptions propagate to the caller or to the worker's error
                            // handler.
                            ScheduleUpdate(2);
                            if (exex is WrappedException)
                            {
                                Logger.Verbose("Aborted update of '{ShapeLibraryId}'", Id);
                            }
                            else
                            {
                                throw;
                            }
                        }

                        // A false result, for example from a BeforeUpdate cancel or a failed
                        // first-update check, leaves the schedule unchanged. A schedule that was
                        // already due therefore triggers another attempt on a later worker pass.
                        if (retVal)
                        {
                            lock (SyncRoot)
                            {
                                // On success the library records the time, schedules the next run
                                // one interval (plus or minus ten percent) ahead and clears the
                                // error streak that drives the back-off.
                                lastUpdated = DateTime.UtcNow;
                                ScheduleUpdate(updateInterval);
                                consecutiveUpdateErrors = 0;
                            }
                        }
                    }
                    finally
                    {
                        ResumeUpdate();
                    }
                }
                finally
                {
                    // Releases updateControl even on exceptions, and publishes the result for any
                    // caller that is waiting to reuse it.
                    lock (updateControl.SyncRoot)
                    {
                        updateControl.Succeeded = retVal;
                        updateControl.IsExecuting = false;
                        updateControl.ExecutingRequest = null;
                    }
                }
            }, () =>
            {
                lock (aborted.LockToken)
                {
                    aborted.Value = true;
                    if (inquireStatusRequest != null)
                    {
                        inquireStatusRequest.Abort(false);
                    }
                }
            });
            return request;
        }

        /// <summary>
        ///     Suspend updates
        /// </summary>
        public void SuspendUpdate()
        {
            lock (SyncRoot)
            {
                suspendUpdateCount++;
            }
        }

        /// <summary>
        ///     Resume updates
        /// </summary>
        public void ResumeUpdate()
        {
            lock (SyncRoot)
            {
                suspendUpdateCount--;
                // Extra ResumeUpdate calls clamp the counter at zero instead of letting it go
                // negative.
                if (suspendUpdateCount < 0)
                {
                    suspendUpdateCount = 0;
                }
            }
        }

        /// <summary>
        ///     Validate the password for this shape library
        /// </summary>
        public IRequest ValidatePassword()
        {
            Request request = null;
            IRequest<ShapeLibraryEntity> validatePasswordRequest = null;
            var aborted = false;
            request = new Request(delegate
            {
                lock (shuttingDown.LockToken)
                {
                    if (aborted || shuttingDown.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    // The request uses the Validate include option and the current revision. The
                    // server's answer carries the access rights granted to these credentials.
                    validatePasswordRequest = repository.GetShapeLibrary(id, revision, GetShapeLibraryIncludeOptions.Validate,
                                                                         accountCredentials);
                    publicOperations.Add(request);
                }

                validatePasswordRequest.Progress += (sender, e) => request.OnProgress(e.Progress);
                SuspendUpdate();
                try
                {
                    ShapeLibraryEntity response = validatePasswordRequest.Execute();

                    // Missing rights leave the current access rights unchanged. So does a string
                    // that ParseAccessRights cannot parse, which is only logged as a warning.
                    if (response.AccessRights != null)
                    {
                        ShapeLibraryAccessRights? accessRights = ParseAccessRights(response.AccessRights);
                        if (accessRights.HasValue)
                        {
                            SetAccessRights(accessRights.Value);
                        }
                    }
                }
                finally
                {
                    ResumeUpdate();

                    lock (shuttingDown.LockToken)
                    {
                        publicOperations.Remove(request);
                    }
                }
            }, () =>
            {
                lock (shuttingDown.LockToken)
                {
                    aborted = true;
                    if (validatePasswordRequest != null)
                    {
                        validatePasswordRequest.Abort(false);
                    }
                }
            });

            return new RequestWithProgressManager(request);
        }

        #endregion

        #region Request methods - Root

        /// <summary>
        ///     Download a root category into another shape library
        /// </summary>
        /// <param name="category">Category</param>
        /// <param name="shapeLibrary">Destination shape library</param>
        /// <param name="downloadRemoteUrlImages">Also download images referenced by URL</param>
        /// <returns>Request object used to perform this request</returns>
        public IRequest<ICategory> DownloadRootCategory(ICategory category, IShapeLibrary shapeLibrary,
                                                        bool downloadRemoteUrlImages)
        {
            // The arguments are checked when the request is created, not when it is executed. The
            // source must be an online Category because the archive is fetched by its server Id.
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            if (shapeLibrary == null)
            {
                throw new ArgumentNullException("shapeLibrary");
            }

            var sourceCategory = category as Category;
            if (sourceCategory == null)
            {
                throw new ArgumentException("Category can not be downloaded as it is not an online category");
            }

            Request<ICategory> request = null;

            IRequest<Stream> download = null;
            IRequest<ICategory> importShapeFiles = null;
            var aborted = false;

            request = new Request<ICategory>(delegate
            {
                // Progress is split between the two phases: the download fills 0 to 0.88 and the
                // import fills 0.88 to 0.99. For example, a download half done reports 0.44, and
                // an import half done reports 0.88 + 0.5 × 0.11 = 0.935.
                const float fileTransferFactor = 0.88f;
                const float shapesImportFactor = 0.11f;
                ProgressDelegate progress = value => request.OnProgress(value);
                var total = .0;

                lock (shuttingDown.LockToken)
                {
                    if (aborted || shuttingDown.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    // Fetches the archive of the whole root category from the server as a stream.
                    // The stream is disposed by the using block once the import has finished or
                    // failed.
                    download = repository.GetRootCategoryArchiveFile(id, sourceCategory.Id,
                                                                     accountCredentials);
                    publicOperations.Add(request);
                }

                download.Progress += (sender, e) => total = progress.Invoke(e.Progress * fileTransferFactor, total);
                SuspendUpdate();
                try
                {
                    using (Stream fileStream = download.Execute())
                    {
                        // Imported categories must not keep the online configuration
                        Action<ICategory> clearOnlineConfig = importedCategory =>
                        {
                            var localCategory = importedCategory as LocalCategory;
                            if (localCategory != null)
                            {
                                localCategory.GetArchive().ClearOnlineConfig(true);
                            }
                        };

                        // Abort and shutdown are checked again before the import starts, because
                        // the download may have taken a long time.
                        lock (shuttingDown.LockToken)
                        {
                            if (aborted || shuttingDown.Value)
                            {
                                throw new RequestAbortedException();
                            }

                            // The import goes into the destination library, which may be a
                            // different one. clearOnlineConfig is applied to each imported
                            // category so the copy is detached from the server.
                            importShapeFiles = shapeLibrary.ImportShapesFile(fileStream, null, clearOnlineConfig,
                                                                             downloadRemoteUrlImages);
                        }

                        importShapeFiles.Progress += (sender, e) => total = progress.Invoke(fileTransferFactor + e.Progress * shapesImportFactor, total);

                        ICategory destinationCategory = importShapeFiles.Execute();

                        var destinationLocalCategory = destinationCategory as LocalCategory;
                        if (destinationLocalCategory != null)
                        {
                            // The copied category's last-modified-by value is cleared on the
                            // destination.
                            destinationLocalCategory.SetLastModifiedBy(string.Empty);
                        }

                        return destinationCategory;
                    }
                }
                finally
                {
                    ResumeUpdate();
                    lock (shuttingDown.LockToken)
                    {
                        publicOperations.Remove(request);
                    }
                }
            }, () =>
            {
                // Either phase may be running, so both inner requests are aborted if they exist.
                lock (shuttingDown.LockToken)
                {
                    aborted = true;
                    if (download != null)
                    {
                        download.Abort(false);
                    }

                    if (importShapeFiles != null)
                    {
                        importShapeFiles.Abort(false);
                    }
                }
            });

            return new RequestWithProgressManager<ICategory>(request);
        }

        #endregion

        #region Request methods - Access

        /// <summary>
        ///     Add (another) user to this shape library, or update an existing one
        /// </summary>
        /// <param name="name">Full name</param>
        /// <param name="emailAddress">Email address</param>
        /// <param name="accessRights">Access rights</param>
        /// <returns>Request object used to perform this request</returns>
        public IRequest AddUser(string name, string emailAddress, ShapeLibraryAccessRights accessRights)
        {
            Request request = null;
            IRequest addShapeLibraryUserRequest = null;
            var aborted = false;
            request = new Request(delegate
            {
                // Access rights are sent as the enum member name. That is the same form that
                // ParseAccessRights reads back with Enum.Parse.
                var addOrUpdateShapeLibraryUserEntity = new AddOrUpdateShapeLibraryUserEntity
                {
                    Name = name,
                    EmailAddress = emailAddress,
                    AccessRights = accessRights.ToString()
                };

                lock (shuttingDown.LockToken)
                {
                    if (aborted || shuttingDown.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    addShapeLibraryUserRequest = repository.AddShapeLibraryUser(id, addOrUpdateShapeLibraryUserEntity,
                                                                                accountCredentials);
                    publicOperations.Add(request);
                }

                addShapeLibraryUserRequest.Progress += (sender, e) => request.OnProgress(e.Progress);
                SuspendUpdate();
                try
                {
                    addShapeLibraryUserRequest.Execute();
                }
                finally
                {
                    ResumeUpdate();

                    lock (shuttingDown.LockToken)
                    {
                        publicOperations.Remove(request);
                    }
                }
            }, () =>
            {
                lock (shuttingDown.LockToken)
                {
                    aborted = true;
                    if (addShapeLibraryUserRequest != null)
                    {
                        addShapeLibraryUserRequest.Abort(false);
                    }
                }
            });

            return new RequestWithProgressManager(request);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Online categories whose server Id is already in the list are disposed and not added.
        /// This keeps a category added by AddCategory and the same one added by a sync from
        /// appearing twice. Categories that are not online Category instances go straight to the
        /// base.
        /// </summary>
        internal override void AddCategoryToCollection(ICategory category)
        {
            var onlineCategory = category as Category;
            if (onlineCategory != null)
            {
                bool exists;
                lock (SyncRoot)
                {
                    exists = OrderedCategories.Any(item =>
                    {
                        var existing = item as Category;
                        return existing != null && existing.Id == onlineCategory.Id;
                    });
                }

                if (exists)
                {
                    Logger.Verbose("Root category '{CategoryName}' ({CategoryId}) already exists", category.Name, onlineCategory.Id);
                    category.Dispose();
                    return;
                }
            }

            base.AddCategoryToCollection(category);
        }

        /// <summary>
        /// Every category loaded from the archive becomes an online Category that shares this
        /// library's repository, credentials, downloaders, store and options.
        /// </summary>
        internal override LocalCategory CreateLoader(ICategoryArchive categoryArchive)
        {
            return new Category(this, categoryArchive, repository, accountCredentials, shapeIconManager, shapeImageManager,
                                Store, Options, enableGeoLocationAnalytics, expandCategory);
        }

        /// <summary>
        /// Shuts down all background activity in a fixed order. It stops the worker, aborts the
        /// update that is running, raises the shutdown flag, then aborts every registered operation
        /// and cancels each category's pending work.
        /// </summary>
        internal void CancelPendingWork()
        {
            if (autoUpdateWorker != null)
            {
                autoUpdateWorker.Stop(true);
            }

            List<IRequestBase> operations;
            List<ICategory> categories;

            lock (updateControl.SyncRoot)
            {
                // The running update is aborted under updateControl's lock, so ExecutingRequest
                // cannot be cleared between the check and the abort.
                if (updateControl.IsExecuting)
                {
                    updateControl.ExecutingRequest.Abort(true);
                }
            }

            // After this flag is set, any public request that has not registered yet throws
            // RequestAbortedException at its check. Operations and categories are copied under the
            // same lock so the later loops work on a fixed snapshot.
            lock (shuttingDown.LockToken)
            {
                shuttingDown.Value = true;
                operations = new List<IRequestBase>(publicOperations);
                categories = new List<ICategory>(OrderedCategories);
            }

            // The snapshot is iterated outside the lock. Finished requests remove themselves from
            // publicOperations in their finally blocks on other threads, which would otherwise
            // change the list during the loop.
            foreach (IRequestBase operation in operations)
            {
                operation.Abort(true);
            }

            foreach (ICategory category in categories)
            {
                ((Category)category).CancelAll();
            }
        }

        /// <summary>
        /// Applies a remote library entity to the local library and returns how many revisionCount
        /// increments the sync itself caused. Any change to revisionCount that the sync did not
        /// cause ends it with WrappedException. rev tracks the expected counter and is refreshed
        /// after each step this method takes.
        /// </summary>
        internal IRequest<long> SyncFromEntity(ShapeLibraryEntity remoteShapeLibrary)
        {
            Request<long> request = null;

            IRequest<long> childRequest = null;

            // Despite its name, this flag is set by the abort delegate and means the request was
            // aborted.
            var executing = new SynchronizedValue<bool>();
            long startRevision;
            long rev;
            lock (SyncRoot)
            {
                startRevision = revisionCount;
                rev = revisionCount;
            }

            request = new Request<long>(delegate
            {
                lock (SyncRoot)
                {
                    if (rev != revisionCount)
                    {
                        throw new WrappedException();
                    }
                }

                // Without a Categories map, only the library's own information at the end is
                // applied.
                if (remoteShapeLibrary.Categories != null)
                {
                    var progressOffset = .0f;

                    // Delete missing root categories
                    if (!remoteShapeLibrary.FromRevision.HasValue)
                    {
                        int count = OrderedCategories.Count;
                        // Walks backwards so removing an entry does not shift the indexes still to
                        // be visited.
                        for (int i = count - 1; i >= 0; i--)
                        {
                            lock (SyncRoot)
                            {
                                if (rev != revisionCount)
                                {
                                    throw new WrappedException();
                                }
                                var category = OrderedCategories[i] as Category;
                                if (category != null)
                                {
                                    RootCategoryEntity online =
                                        remoteShapeLibrary.Categories.Select(x => x.Value).FirstOrDefault(
                                            x => x != null && x.Id == category.Id);
                                    if (online == null)
                                    {
                                        Logger.Verbose("Root category '{CategoryId}' deleted", category.Id);
                                        OrderedCategories.Remove(category);
                                    }
                                }
                                // The counter is re-read after a possible removal, so this
                                // method's own change is not later seen as a foreign one.
                                rev = revisionCount;
                            }

                            if (executing.Value)
                            {
                                throw new RequestAbortedException();
                            }

                            // This phase reports up to 0.03. With four categories, i = 3 reports
                            // 1/4 × 0.03 = 0.0075 and i = 0 reports 0.03.
                            request.OnProgress((float)(count - i) / count * 0.03f);
                        }
                        if (count > 0)
                        {
                            progressOffset = 0.03f;
                        }
                    }

                    // Calculate number of categories and shapes
                    var progressDivider = 0;
                    var progress = 0;
                    var rootCategoryProgress = new Dictionary<string, int>();

                    foreach (KeyValuePair<string, RootCategoryEntity> kv in remoteShapeLibrary.Categories)
                    {
                        int selectionProgress = CountCategories(kv.Value);
                        rootCategoryProgress.Add(kv.Key, selectionProgress);
                        progressDivider = progressDivider + selectionProgress + 1;
                    }

                    if (executing.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    // Process categories
                    foreach (KeyValuePair<string, RootCategoryEntity> kv in remoteShapeLibrary.Categories)
                    {
                        // Matching is by the dictionary key, treated as the category's server Id.
                        Category category = FindCategory(kv.Key);

                        // A null entry means the server removed this root category. A null entry
                        // with no local match is skipped.
                        if (kv.Value == null)
                        {
                            // Category removed
                            if (category != null)
                            {
                                Logger.Verbose("Root category '{CategoryId}' deleted", category.Id);
                                lock (SyncRoot)
                                {
                                    if (rev != revisionCount)
                                    {
                                        throw new WrappedException();
                                    }

                                    OrderedCategories.Remove(category);
                                    rev = revisionCount;
                                }
                            }
                        }
                        else if (category != null)
                        {
                            Logger.Verbose("Updating root category '{CategoryId}'", category.Id);

                            int target = rootCategoryProgress[kv.Key];

                            IRequest<long> destSelectionsRequest;
                            lock (SyncRoot)
                            {
                                if (rev != revisionCount)
                                {
                                    throw new WrappedException();
                                }

                                // An existing category gets a full sync when the entity is a full
                                // listing, and a delta sync otherwise.
                                destSelectionsRequest =
                                    category.SyncFromRootEntity(kv.Value, !remoteShapeLibrary.FromRevision.HasValue);
                            }

                            // The child request is published under the abort lock so an abort at
                            // this moment either stops here or aborts the child.
                            lock (executing.LockToken)
                            {
                                if (executing.Value)
                                {
                                    throw new RequestAbortedException();
                                }

                                childRequest = destSelectionsRequest;
                            }

                            // Maps the child's 0 to 1 progress onto its weighted share between the
                            // offset and 0.98.
                            destSelectionsRequest.Progress +=
                                (sender, e) => request.OnProgress(progressOffset + (progress + target * e.Progress) / progressDivider * (0.98f - progressOffset));

                            long res1 = destSelectionsRequest.Execute();

                            lock (SyncRoot)
                            {
                                // The child returns the number of increments it caused through
                                // this library's counter, so exactly that many are allowed. Any
                                // others mean a concurrent local change.
                                if (rev + res1 != revisionCount)
                                {
                                    throw new WrappedException();
                                }

                                rev = revisionCount;
                            }
                        }
                        else
                        {
                            Logger.Verbose("Adding root category '{CategoryId}'", kv.Value.Id);

                            // A new archive category is created first and the online category is
                            // loaded from it. The whole root category then comes from the entity,
                            // so no full-listing flag is needed.
                            ICategoryArchive destRootCategory = GetArchive().AddCategory(kv.Value.Name, null);
                            var createdCategory = false;

                            try
                            {
                                var category1 = (Category)CreateLoader(destRootCategory);
                                int target = rootCategoryProgress[kv.Key];

                                IRequest<long> destSelectionsRequest;
                                lock (SyncRoot)
                                {
                                    if (rev != revisionCount)
                                    {
                                        throw new WrappedException();
                                    }

                                    destSelectionsRequest = category1.SyncFromRootEntity(kv.Value, false);
                                }

                                lock (executing.LockToken)
                                {
                                    if (executing.Value)
                                    {
                                        throw new RequestAbortedException();
                                    }

                                    childRequest = destSelectionsRequest;
                                }

                                destSelectionsRequest.Progress +=
                                    (sender, e) => request.OnProgress(progressOffset + (progress + target * e.Progress) / progressDivider * (0.98f - progressOffset));

                                destSelectionsRequest.Execute();

                                lock (SyncRoot)
                                {
                                    // Here the counter must be exactly unchanged since the last
                                    // check, with no allowance for the child's work, before the
                                    // new category is added to the list.
                                    if (rev != revisionCount)
                                    {
                                        throw new WrappedException();
                                    }

                                    AddCategoryToCollection(category1);

                                    createdCategory = true;

                                    rev = revisionCount;
                                }
                            }
                            finally
                            {
                                // If the sync failed, was aborted or hit a foreign change, the
                                // freshly created archive category is deleted so no orphan stays
                                // on disk.
                                if (!createdCategory)
                                {
                                    // Rollback failed changes
                                    destRootCategory.Delete();
                                }
                            }
                        }

                        if (executing.Value)
                        {
                            throw new RequestAbortedException();
                        }

                        // Adds this category's weight plus one and reports the finished share.
                        // With the earlier example, after both categories 7/7 maps to 0.98.
                        progress = progress + rootCategoryProgress[kv.Key] + 1;
                        request.OnProgress(progressOffset + (float)progress / progressDivider * (0.98f - progressOffset));
                    }
                }

                if (executing.Value)
                {
                    throw new RequestAbortedException();
                }

                request.OnProgress(0.98f);

                // Update shape library information
                lock (SyncRoot)
                {
                    if (rev != revisionCount)
                    {
                        throw new WrappedException();
                    }

                    var updateConfig = false;

                    // A library without an id takes the server's id, and the configuration is then
                    // saved.
                    if (string.IsNullOrEmpty(id) && remoteShapeLibrary.Id != null)
                    {
                        id = remoteShapeLibrary.Id;

                        updateConfig = true;
                    }

                    // Each remote field replaces local state only when the entity carries it.
                    // Missing values keep the current ones.
                    if (remoteShapeLibrary.Revision.HasValue)
                    {
                        revision = remoteShapeLibrary.Revision;
                    }

                    if (remoteShapeLibrary.IsPublic.HasValue)
                    {
                        isPublic = remoteShapeLibrary.IsPublic.Value;
                    }

                    var changeMap = new Dictionary<ShapeLibraryProperty, object>();
                    if (remoteShapeLibrary.Name != null)
                    {
                        changeMap.Add(ShapeLibraryProperty.Name, remoteShapeLibrary.Name);
                    }
                    if (remoteShapeLibrary.AccessRights != null)
                    {
                        ShapeLibraryAccessRights? accessRights = ParseAccessRights(remoteShapeLibrary.AccessRights);
                        if (accessRights.HasValue)
                        {
                            changeMap.Add(ShapeLibraryProperty.AccessRights, accessRights.Value);
                        }
                    }

                    var propertiesChanged = 0;
                    if (changeMap.Count > 0)
                    {
                        // Name and access rights are applied through the base, and the count says
                        // how many actually changed. Each property change bumps revisionCount
                        // through RaisePropertiesChanged, and rev is re-read below.
                        propertiesChanged = base.SetPropertyValues(changeMap, true).Count();
                    }

                    // SaveConfig runs here only if the id or revision changed and no property
                    // changed.
                    if ((updateConfig || remoteShapeLibrary.Revision.HasValue) && propertiesChanged == 0)
                    {
                        SaveConfig();
                    }

                    rev = revisionCount;
                }

                // For example, if startRevision was 10 and the sync removed a category and changed
                // the name, rev is 12 and the request returns 2. InquireStatus then expects
                // revisionCount to equal its snapshot plus 2.
                return rev - startRevision;
            }, () =>
            {
                // The abort sets the flag checked between steps and aborts the category sync in
                // progress, if any.
                lock (executing.LockToken)
                {
                    executing.Value = true;

                    if (childRequest != null)
                    {
                        childRequest.Abort(false);
                    }
                }
            });

            return request;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Every property change counts as a local change, so an overlapping sync fails its next
        /// snapshot comparison.
        /// </summary>
        protected override void RaisePropertiesChanged(
            IEnumerable<ShapeLibraryProperty> properties)
        {
            lock (SyncRoot)
            {
                revisionCount++;
            }

            base.RaisePropertiesChanged(properties);
        }

        /// <summary>
        /// Besides counting the change, it hooks the category's change notifications so edits
        /// inside a root category also bump revisionCount.
        /// </summary>
        protected override void RaiseCategoryAdded(ICategory category)
        {
            lock (SyncRoot)
            {
                revisionCount++;

                var rootCategory = category as Category;
                if (rootCategory != null)
                {
                    rootCategory.AddChangedHandler(CategoryUpdateCallback);
                }
            }

            base.RaiseCategoryAdded(category);
        }

        /// <summary>
        /// The handler is unhooked before the event is raised. The category is disposed only after
        /// the base has raised the removal, so listeners still get a usable object.
        /// </summary>
        protected override void RaiseCategoryRemoved(ICategory category)
        {
            lock (SyncRoot)
            {
                revisionCount++;

                var rootCategory = category as Category;
                if (rootCategory != null)
                {
                    rootCategory.RemoveChangedHandler(CategoryUpdateCallback);
                }
            }

            base.RaiseCategoryRemoved(category);

            category.Dispose();
        }

        /// <summary>
        /// Reads the online fields from the stored configuration under SyncRoot, after the base has
        /// applied its own part.
        /// </summary>
        protected override void ApplyConfig(IShapeLibraryConfig shapeLibraryConfig)
        {
            lock (SyncRoot)
            {
                base.ApplyConfig(shapeLibraryConfig);

                id = shapeLibraryConfig.Id;
                revision = shapeLibraryConfig.Revision;

                isPublic = shapeLibraryConfig.IsPublic;
            }
        }

        /// <summary>
        /// Writes the same three fields that ApplyConfig reads back, so Id, Revision and IsPublic
        /// survive a reload.
        /// </summary>
        protected override void WriteConfig(IShapeLibraryConfig shapeLibraryConfig)
        {
            lock (SyncRoot)
            {
                base.WriteConfig(shapeLibraryConfig);

                shapeLibraryConfig.Id = id;
                shapeLibraryConfig.Revision = revision;
                shapeLibraryConfig.IsPublic = isPublic;
            }
        }

        /// <summary>
        ///     Forward event BeforeUpdate
        /// </summary>
        /// <returns>True if the update was cancelled</returns>
        protected bool RaiseBeforeUpdate()
        {
            // All handlers get the same arguments, so the result is the Cancel value left after
            // the last handler ran. With no handlers the update is not cancelled.
            CancelEventHandler handler = BeforeUpdate;
            if (handler != null)
            {
                var evt = new CancelEventArgs();
                handler(this, evt);
                return evt.Cancel;
            }

            return false;
        }

        /// <summary>
        ///     Forward event UpdateStart
        /// </summary>
        protected void RaiseUpdateStart()
        {
            EventHandler handler = UpdateStart;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     Forward event UpdateProgress
        /// </summary>
        /// <param name="progress"></param>
        protected void RaiseUpdateProgress(double progress)
        {
            EventHandler<ProgressEventArgs> handler = UpdateProgress;
            if (handler != null)
            {
                handler(this, new ProgressEventArgs(progress));
            }
        }

        /// <summary>
        ///     Forward event UpdateEnd
        /// </summary>
        /// <param name="newDataFetched"></param>
        protected void RaiseUpdateEnd(bool newDataFetched)
        {
            EventHandler<ItemEventArgs<bool>> handler = UpdateEnd;
            if (handler != null)
            {
                handler(this, new ItemEventArgs<bool>(newDataFetched));
            }
        }

        /// <summary>
        ///     Forward event UpdateError
        /// </summary>
        /// <param name="error"></param>
        protected void RaiseUpdateError(Exception error)
        {
            EventHandler<ItemEventArgs<Exception>> handler = UpdateError;
            if (handler != null)
            {
                handler(this, new ItemEventArgs<Exception>(error));
            }
        }

        /// <summary>
        ///     Forward event BeforeShapeIconDownload
        /// </summary>
        /// <param name="shape"></param>
        /// <returns>True if the download was cancelled</returns>
        protected bool RaiseBeforeShapeIconDownload(IShape shape)
        {
            EventHandler<CancelItemEventArgs<IShape>> handler = BeforeShapeIconDownload;
            if (handler != null)
            {
                var evt = new CancelItemEventArgs<IShape>(shape);
                handler(this, evt);
                return evt.Cancel;
            }

            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the weight of a root category for progress: each sub-category counts one plus
        /// its own weight, and each shape counts one. The root itself is not counted. A root with
        /// two sub-categories of three shapes each and one direct shape gives (1+3)+(1+3)+1 = 9. A
        /// null entity counts 0.
        /// </summary>
        private static int CountCategories(RootCategoryEntity categoryEntity)
        {
            var retVal = 0;

            if (categoryEntity != null)
            {
                // Count sub categories and shapes
                if (categoryEntity.Categories != null)
                {
                    foreach (KeyValuePair<string, SubCategoryEntity> kv in categoryEntity.Categories)
                    {
                        retVal += 1 + CountCategories(kv.Value);
                    }
                }
                if (categoryEntity.Shapes != null)
                {
                    retVal += categoryEntity.Shapes.Count;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same count for a sub-category entity, recursing through nested sub-categories.
        /// </summary>
        private static int CountCategories(SubCategoryEntity categoryEntity)
        {
            var retVal = 0;

            if (categoryEntity != null)
            {
                // Count sub categories and shapes
                if (categoryEntity.Categories != null)
                {
                    foreach (KeyValuePair<string, SubCategoryEntity> kv in categoryEntity.Categories)
                    {
                        retVal += 1 + CountCategories(kv.Value);
                    }
                }
                if (categoryEntity.Shapes != null)
                {
                    retVal += categoryEntity.Shapes.Count;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Parse access rights from their string value
        /// </summary>
        /// <param name="accessRights">Input string value</param>
        /// <returns>Parsed access rights, or null</returns>
        private static ShapeLibraryAccessRights? ParseAccessRights(string accessRights)
        {
            // Null or empty input returns null without logging.
            if (string.IsNullOrEmpty(accessRights))
            {
                return null;
            }

            ShapeLibraryAccessRights? retVal = null;
            try
            {
                // Enum.Parse is case-sensitive here and also accepts numeric strings. Any parse
                // failure is logged and turned into null.
                retVal = (ShapeLibraryAccessRights)Enum.Parse(typeof(ShapeLibraryAccessRights), accessRights);
            }
            catch
            {
                Logger.Warn("Unable to parse AccessRights from string value '{Value}'", accessRights);
            }

            return retVal;
        }

        /// <summary>
        /// Schedules the next update updateAfter seconds from now, scaled by a random factor
        /// between 0.9 and 1.1 so libraries do not all update at once. For example, 5 gives 4.5 to
        /// 5.5 seconds. A negative value puts the schedule in the past, which makes it due at once.
        /// </summary>
        private void ScheduleUpdate(int updateAfter)
        {
            var rand = new Random();
            double randomSeconds = (0.9f + (rand.NextDouble() * 0.2f)) * updateAfter;

            lock (SyncRoot)
            {
                updateSchedule = DateTime.UtcNow.AddSeconds(randomSeconds);
            }
        }

        private void ShapeIconManagerBeforeShapeIconDownload(object sender, CancelItemEventArgs<Shape> e)
        {
            // Only shapes whose category belongs to this library are forwarded. The |= keeps a
            // cancel already set by another handler.
            if (e.Item.Category.ShapeLibrary == this)
            {
                e.Cancel |= RaiseBeforeShapeIconDownload(e.Item);
            }
        }

        private void CategoryUpdateCallback(object sender, EventArgs eventArgs)
        {
            // Any change reported by a root category counts as a local change for the sync
            // snapshot checks.
            lock (SyncRoot)
            {
                revisionCount++;
            }
        }

        private IRequest<IEnumerable<ShapeLibraryProperty>> SetPropertiesRequest(Dictionary<ShapeLibraryProperty, object> properties, bool raiseEvents)
        {
            Request<IEnumerable<ShapeLibraryProperty>> request = null;

            IRequest updateShapeLibraryRequest = null;
            var aborted = false;

            request = new Request<IEnumerable<ShapeLibraryProperty>>(delegate
            {
                // An empty dictionary returns an empty list without any server call.
                if (properties.Count == 0)
                {
                    return new List<ShapeLibraryProperty>();
                }

                // Access rights alone are a local setting and are applied without a server call.
                if (properties.Count == 1 && properties.ContainsKey(ShapeLibraryProperty.AccessRights))
                {
                    // Not online, just set the property
                    return base.SetPropertyValues(properties, true);
                }

                // Prepare for upload
                var profile = new AddOrUpdateShapeLibraryEntity();

                // Only the name is sent to the server. Every key in the dictionary is applied
                // locally afterwards, and only if the upload returned without throwing.
                if (properties.ContainsKey(ShapeLibraryProperty.Name))
                {
                    profile.Name = (string)properties[ShapeLibraryProperty.Name];
                }

                lock (shuttingDown.LockToken)
                {
                    if (aborted || shuttingDown.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    updateShapeLibraryRequest = repository.UpdateShapeLibrary(id, profile, accountCredentials);
                    publicOperations.Add(request);
                }

                updateShapeLibraryRequest.Progress += (sender, e) => request.OnProgress(e.Progress);
                SuspendUpdate();
                try
                {
                    // Upload
                    updateShapeLibraryRequest.Execute();

                    // Apply locally
                    return base.SetPropertyValues(properties, true);
                }
                finally
                {
                    ResumeUpdate();

                    lock (shuttingDown.LockToken)
                    {
                        publicOperations.Remove(request);
                    }
                }
            }, () =>
            {
                lock (shuttingDown.LockToken)
                {
                    aborted = true;
                    if (updateShapeLibraryRequest != null)
                    {
                        updateShapeLibraryRequest.Abort(false);
                    }
                }
            });

            return request;
        }

        /// <summary>
        /// Linear search by server Id under SyncRoot. It returns null when no online category
        /// matches.
        /// </summary>
        private Category FindCategory(string categoryId)
        {
            lock (SyncRoot)
            {
                foreach (ICategory item in OrderedCategories)
                {
                    var category = item as Category;
                    if (category != null && category.Id == categoryId)
                    {
                        return category;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creates and starts the background worker at most once; later calls return immediately.
        /// Each DoWork pass checks whether an update is due, runs it synchronously, then sleeps 100
        /// ms.
        /// </summary>
        private void StartUpdateWorker()
        {
            // Set when the worker stops, so a pass that is between its due check and starting an
            // update does not start a new one.
            var isSuspended = new SynchronizedValue<bool>();

            lock (SyncRoot)
            {
                if (autoUpdateWorker != null)
                {
                    return;
                }

                autoUpdateWorker = new Worker(ThreadPriority.BelowNormal);
            }

            IRequest updateRequest = null;

            autoUpdateWorker.DoWork += delegate
            {
                var updateScheduled = false;

                lock (SyncRoot)
                {
                    // An update is due only when nothing has suspended updates, the schedule time
                    // has passed and the last success was more than a second ago.
                    updateScheduled = suspendUpdateCount == 0 && DateTime.UtcNow >= updateSchedule &&
                        // Make sure update was not done within the second
                                      (DateTime.UtcNow > lastUpdated.AddSeconds(1));
                }

                if (updateScheduled)
                {
                    // The update request is created under the same lock the Stopping handler uses,
                    // so a stop either prevents creation or aborts the request that was just
                    // created.
                    lock (isSuspended.LockToken)
                    {
                        if (isSuspended.Value)
                        {
                            return;
                        }

                        updateRequest = Update(false);
                    }
                    // Runs on the worker thread. Exceptions from it are not caught here and reach
                    // AutoUpdateWorkerError through the worker's Error event.
                    updateRequest.Execute();
                }

                Thread.Sleep(100);
            };

            // On stop, the update request from the latest pass is aborted, if one was created.
            autoUpdateWorker.Stopping += delegate
            {
                lock (isSuspended.LockToken)
                {
                    isSuspended.Value = true;
                    if (updateRequest != null)
                    {
                        updateRequest.Abort(true);
                    }
                }
            };

            autoUpdateWorker.Error += AutoUpdateWorkerError;

            autoUpdateWorker.Start();
        }

        private void AutoUpdateWorkerError(object sender, ItemEventArgs<Exception> e)
        {
            // Aborts and overlapping local changes are not counted as errors and do not change the
            // schedule.
            if (e.Item is RequestAbortedException || e.Item is WrappedException)
            {
                return;
            }

            lock (SyncRoot)
            {
                consecutiveUpdateErrors++;

                int scheduleDelay;
                // The retry delay grows with the error streak: 5, 10, 30 and 60 seconds for the
                // first four failures, then 180 seconds, each spread by plus or minus ten percent.
                // A success resets the streak.
                if (consecutiveUpdateErrors == 1)
                {
                    scheduleDelay = 5;
                }
                else if (consecutiveUpdateErrors == 2)
                {
                    scheduleDelay = 10;
                }
                else if (consecutiveUpdateErrors == 3)
                {
                    scheduleDelay = 30;
                }
                else if (consecutiveUpdateErrors == 4)
                {
                    scheduleDelay = 60;
                }
                else
                {
                    scheduleDelay = 180;
                }
                ScheduleUpdate(scheduleDelay);
            }

            if (e.Item is WebApiConnectionException)
            {
                // Connection errors log only the first line of the exception text. Other errors
                // log the full exception.
                string firstLine = ArrayHelper.FirstOrDefault(e.Item.ToString().Split(new[] { Environment.NewLine }, 2, StringSplitOptions.None));
                Logger.Error("Update error on shape libary '{ShapeLibraryId}': {ErrorMessage}", Id, firstLine);
            }
            else
            {
                Logger.Error("Update error on shape libary '{ShapeLibraryId}'", e.Item, Id);
            }

            RaiseUpdateError(e.Item);
        }

        /// <summary>
        /// Performs one update check and reports whether it completed. It fetches the remote
        /// library, syncs it if the revision is newer, applies the access rights and, on a first
        /// update, checks the local tree against the server. False means cancelled or needing
        /// another run. Progress runs from 0 to 0.4 for the fetch, 0.4 to 0.9 for the sync and 0.9
        /// to 0.98 for the first-update check.
        /// </summary>
        private IRequest<bool> InquireStatus()
        {
            var executing = new SynchronizedValue<bool>();

            Request<bool> request = null;
            IRequest<ShapeLibraryEntity> inquireStatusRequest = null;
            IRequest<long> inquireRootCategoriesRequest = null;
            request = new Request<bool>(delegate
            {
                // A cancel from BeforeUpdate returns before UpdateStart, so in that case neither
                // UpdateStart nor UpdateEnd is raised.
                if (RaiseBeforeUpdate())
                {
                    return false;
                }

                // Forwards this request's progress to UpdateProgress only for this run; the
                // finally block removes the handler.
                request.Progress += ForwardUpdateProgress;

                Logger.Verbose("Checking for updates on '{ShapeLibraryId}'", Id);

                RaiseUpdateStart();

                var ret = true;

                try
                {
                    var firstTimeUpdate = false;
                    long startRevision;
                    ShapeLibraryEntity remoteShapeLibrary;
                    bool upToDate;

                    lock (SyncRoot)
                    {
                        firstTimeUpdate = (lastUpdated == DateTime.MinValue);

                        // The snapshot is taken before the fetch, so any local change made during
                        // the network call is caught below.
                        startRevision = revisionCount;

                        lock (executing.LockToken)
                        {
                            if (executing.Value)
                            {
                                throw new RequestAbortedException();
                            }

                            inquireStatusRequest = repository.GetShapeLibrary(id, revision,
                                                                              enableGoogleAnalytics
                                                                                  ? GetShapeLibraryIncludeOptions.Categories
                                                                                  : GetShapeLibraryIncludeOptions.Revision,
                                                                              accountCredentials);
                        }
                    }

                    inquireStatusRequest.Progress += (sender, e) => request.OnProgress(e.Progress * 0.4f);

                    remoteShapeLibrary = inquireStatusRequest.Execute();

                    if (executing.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    lock (SyncRoot)
                    {
                        if (startRevision != revisionCount)
                        {
                            throw new WrappedException();
                        }

                        // Comparisons with a null revision on either side are false. The library
                        // therefore counts as up to date only when both revisions are known and
                        // the remote one is not newer.
                        upToDate = revision.HasValue && remoteShapeLibrary.Revision <= revision;
                    }

                    if (!upToDate)
                    {
                        Logger.Verbose("Update on '{ShapeLibraryId}' detected", Id,
                                       revision.HasValue ? revision.ToString() : "<unknown>", remoteShapeLibrary.Revision);

                        lock (executing.LockToken)
                        {
                            if (executing.Value)
                            {
                                throw new RequestAbortedException();
                            }

                            lock (SyncRoot)
                            {
                                if (startRevision != revisionCount)
                                {
                                    throw new WrappedException();
                                }

                                // SyncFromEntity is created while SyncRoot is held and right after
                                // the snapshot check, so it starts from the same counter value
                                // this method expects.
                                inquireRootCategoriesRequest = SyncFromEntity(remoteShapeLibrary);
                            }
                        }

                        inquireRootCategoriesRequest.Progress += (sender, e) => request.OnProgress(0.4f + e.Progress * 0.5);

                        long diff;
                        try
                        {
                            diff = inquireRootCategoriesRequest.Execute();
                        }
                        catch (Exception catchEx)
                        {
                            // Revision update failed, so force a full update next time unless the library just changed locally
                            if (!(catchEx is WrappedException))
                            {
                                revision = null;
                            }

                            throw;
                        }

                        lock (SyncRoot)
                        {
                            // The counter may only have moved by the sync's own increments.
                            // Anything else is a concurrent local change, which ends this run with
                            // WrappedException.
                            if (startRevision + diff != revisionCount)
                            {
                                throw new WrappedException();
                            }

                            startRevision = revisionCount;
                        }
                    }
                    else
                    {
                        Logger.Verbose("No new updates on '{ShapeLibraryId}'", Id);
                    }

                    if (executing.Value)
                    {
                        throw new RequestAbortedException();
                    }

                    // Apply access rights
                    ShapeLibraryAccessRights? accessRights = ParseAccessRights(remoteShapeLibrary.AccessRights);
                    if (accessRights.HasValue)
                    {
                        // Access rights are set only when they differ from the current ones, which
                        // avoids a property change and a counter bump.
                        if (accessRights.Value != AccessRights)
                        {
                            SetAccessRights(accessRights.Value);
                        }
                    }

                    // Really update at first update?
                    if (firstTimeUpdate && !GetArchive().IsSingleFile && !enableGoogleAnalytics)
                    {
                        // We need online tree structure to update categories
                        lock (executing.LockToken)
                        {
                            if (executing.Value)
                            {
                                throw new RequestAbortedException();
                            }

                            lock (SyncRoot)
                            {
                                // The second fetch asks for the categories with a null revision,
                                // so the server returns the complete current tree to compare
                                // against.
                                inquireStatusRequest = repository.GetShapeLibrary(id, null,
                                                                                  GetShapeLibraryIncludeOptions.Categories,
                                                                                  accountCredentials);
                            }
                        }

                        inquireStatusRequest.Progress += (sender, e) => request.OnProgress(0.9f + e.Progress * 0.08f);

                        Logger.Verbose("Getting shape library '{ShapeLibraryId}' details before root categories", Id);

                        remoteShapeLibrary = inquireStatusRequest.Execute();

                        if (executing.Value)
                        {
                            throw new RequestAbortedException();
                        }

                        lock (SyncRoot)
                        {
                            // The check only counts as passed when the server's revision matches
                            // the one just applied. Otherwise the library changed again in between
                            // and this run returns false.
                            if (remoteShapeLibrary.Revision == revision)
                            {
                                bool updateCategories = true;

                                // Sanity check - does number of categories match?
                                if (remoteShapeLibrary.Categories.Count == OrderedCategories.Count)
                                {
                                    foreach (KeyValuePair<string, RootCategoryEntity> kv in remoteShapeLibrary.Categories)
                                    {
                                        if (executing.Value)
                                        {
                                            throw new RequestAbortedException();
                                        }

                                        if (kv.Value == null)
                                        {
                                            Logger.Verbose("Missing root category information");
                                            updateCategories = false;
                                            break;
                                        }

                                        // The key lookup relies on each root category's server Id.
                                        // A category not found locally is not compared by shape
                                        // count.
                                        Category category = FindCategory(kv.Value.Id);
                                        if (category != null)
                                        {
                                            int shapeCount = category.CountShapes();
                                            if (shapeCount != kv.Value.ShapeCount)
                                            {
                                                Logger.Verbose(
                                                    "Number of shapes ({LocalCount}) does not match online number of shapes for '{CategoryName}' ({CategoryId}), online =  {OnlineCount}",
                                                    shapeCount, category.Name,
                                                    category.Id, kv.Value.ShapeCount);
                                                updateCategories = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Logger.Verbose(
                                        "Number of catgories do not match. Local = {LocalCount}, Online = {WebCount}",
                                        OrderedCategories.Count, remoteShapeLibrary.Categories.Count);
                                    updateCategories = false;
                                }

                                Logger.Verbose(
                                    "Updating root categories for '{ShapeLibraryId}', updateCategories = {Update}",
                                    Id, updateCategories ? string.Empty : "false");

                                // Start over if categories need to be refetched
                                if (!updateCategories)
                                {
                                    // A mismatch clears the revision so the next run syncs in
                                    // full. Returning false leaves the schedule as it was.
                                    revision = null;
                                    ret = false;
                                    return ret;
                                }
                            }
                            else
                            {
                                Logger.Verbose(
                                    "Unable to update, revision has changed {RemoteRevision} != {LocalRevision} for '{Id}'",
                                    remoteShapeLibrary.Revision,
                                    revision.HasValue ? revision.ToString() : "<unknown>", Id);
                                ret = false;
                                return ret;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception marks the run as unsuccessful before it is rethrown, so
                    // UpdateEnd reports false.
                    ret = false;
                    throw;
                }
                finally
                {
                    Logger.Verbose("Finished checking for updates on '{ShapeLibraryId}' with success = {Result}", Id);

                    request.Progress -= ForwardUpdateProgress;

                    // UpdateEnd is raised on every path after UpdateStart, including early returns
                    // and exceptions.
                    RaiseUpdateEnd(ret);
                }
                return ret;
            }, () =>
            {
                lock (executing.LockToken)
                {
                    executing.Value = true;
                    if (inquireStatusRequest != null)
                    {
                        inquireStatusRequest.Abort(false);
                    }

                    if (inquireRootCategoriesRequest != null)
                    {
                        inquireRootCategoriesRequest.Abort(false);
                    }
                }
            });

            return request;
        }

        private void ForwardUpdateProgress(object sender, ProgressEventArgs e)
        {
            RaiseUpdateProgress(e.Progress);
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Shared record of the update that is currently executing. The outer lock on SyncRoot and
        /// the property locks use the same object, and C# locks are re-entrant, so reading several
        /// properties inside one lock is consistent.
        /// </summary>
        private sealed class RequestState
        {
            private readonly object syncRoot;
            private IRequest executingRequest;
            private bool isExecuting;
            private bool succeeded;
            private bool force;

            public RequestState()
            {
                syncRoot = new object();
            }

            public object SyncRoot
            {
                get { return syncRoot; }
            }

            public IRequest ExecutingRequest
            {
                get
                {
                    lock (syncRoot)
                    {
                        return executingRequest;
                    }
                }
                set
                {
                    lock (syncRoot)
                    {
                        executingRequest = value;
                    }
                }
            }

            public bool IsExecuting
            {
                get
                {
                    lock (syncRoot)
                    {
                        return isExecuting;
                    }
                }
                set
                {
                    lock (syncRoot)
                    {
                        isExecuting = value;
                    }
                }
            }

            public bool Succeeded
            {
                get
                {
                    lock (syncRoot)
                    {
                        return succeeded;
                    }
                }
                set
                {
                    lock (syncRoot)
                    {
                        succeeded = value;
                    }
                }
            }

            public bool Force
            {
                get
                {
                    lock (syncRoot)
                    {
                        return force;
                    }
                }
                set
                {
                    lock (syncRoot)
                    {
                        force = value;
                    }
                }
            }
        }

        #endregion
    }
}
