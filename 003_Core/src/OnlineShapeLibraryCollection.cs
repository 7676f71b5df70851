/*
 * Keeps a set of shape libraries whose contents live on a remote server, while a local archive
 * records which libraries are active. Load builds one ShapeLibrary per archived entry without
 * fetching contents. The request-returning methods talk to the repository and then update the
 * archive and the ordered list. Requests that have started are tracked in activeRequests under the
 * isDisposing lock. Dispose can therefore flag shutdown and abort them before it disposes the
 * downloaders that every library shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Core.ShapeLibrary.Online;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary;

/// <summary>
/// <see cref="IShapeLibraryCollection"/> implementation that manages <see cref="IOnlineShapeLibrary"/> instances.
/// </summary>
internal sealed class OnlineShapeLibraryCollection : ShapeLibraryCollection, IShapeLibraryCollection, IOnlineShapeLibraryCollection
{
    #region Fields

    /// <summary>
    /// Requests currently executing a body, added and removed only while holding
    /// isDisposing.LockToken; AbortActiveRequests walks this list to stop them.
    /// </summary>
    readonly List<IRequestBase> activeRequests = new List<IRequestBase>();
    /// <summary>
    /// Set to true once, in AbortActiveRequests; every request body checks it together with its own
    /// aborted flag under this lock before each step.
    /// </summary>
    readonly SynchronizedValue<bool> isDisposing = new SynchronizedValue<bool>(false);

    IShapeLibraryCollectionArchive archive;
    IShapeLibraryRepository repository;
    ICategoryImageCaches categoryImageCaches;
    IShapeImageCaches shapeImageCaches;
    ICategoryDownloader categoryDownloader;
    IShapeDownloader shapeDownloader;
    bool loadImagesWhenLoading;
    /// <summary>
    /// Credentials handed to the repository calls and to every library created here;
    /// CreateAccountAndShapeLibrary can overwrite their username and password after an account is
    /// created.
    /// </summary>
    AccountCredentials credentials;
    bool saveLinkCredentials;
    bool suppressChangeLogging;

    #endregion

    #region Constructor & destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="OnlineShapeLibraryCollection"/> class.
    /// </summary>
    /// <param name="archive"><see cref="IShapeLibraryCollectionArchive"/> instance providing access to the local
    /// database persisting the active shape libraries we operate on.</param>
    /// <param name="remoteRepository"><see cref="IShapeLibraryRepository"/> instance providing the access to the
    /// remote servers our shape libraries are persisted on; must not be <c>null</c>.</param>
    /// <param name="categoryImageCaches"><see cref="ICategoryImageCaches"/> instance handed to the shape
    /// libraries; must not be <c>null</c>.</param>
    /// <param name="shapeImageCaches"><see cref="IShapeImageCaches"/> instance handed to the shape
    /// libraries; must not be <c>null</c>.</param>
    /// <param name="clipboard"><see cref="IShapeLibraryClipboard"/> instance that will be used by the
    /// shape libraries.</param>
    /// <param name="loadImagesWhenLoading"><c>true</c> to eagerly load images with metadata;
    /// <c>false</c> to lazy-load them when needed.</param>
    /// <param name="credentials">The <see cref="AccountCredentials"/> instance encapsulating the credentials to use
    /// on the server-side for all operations.</param>
    /// <param name="saveLinkCredentials">A <see cref="bool"/> value indicating whether
    /// that account credentials related to links should be send when the link is saved to the shape library.</param>
    /// <param name="suppressChangeLogging">A <see cref="bool"/> value indicating whether changes at
    /// a shape primitive level should create log entries.</param>
    /// <param name="checkoutTimeoutInMinutes">Time in minutes to checkout a document or shape.</param>
    /// <param name="wizardCache">Time in minutes to cache wizards.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="archive"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentNullException"><paramref name="remoteRepository"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentNullException"><paramref name="categoryImageCaches"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentNullException"><paramref name="shapeImageCaches"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is <c>null</c>.</exception>
    public OnlineShapeLibraryCollection(
        IShapeLibraryCollectionArchive archive,
        IShapeLibraryRepository remoteRepository,
        ICategoryImageCaches categoryImageCaches,
        IShapeImageCaches shapeImageCaches,
        IShapeLibraryClipboard clipboard,
        bool loadImagesWhenLoading,
        AccountCredentials credentials,
        bool saveLinkCredentials,
        bool suppressChangeLogging,
        int checkoutTimeoutInMinutes,
        int wizardCache)
        : base(clipboard, checkoutTimeoutInMinutes, wizardCache)
    {
        // Each of these checks runs before any field is assigned, so a null argument leaves no
        // half-built instance.
        if (archive == null)
            throw new ArgumentNullException("archive");
        if (remoteRepository == null)
            throw new ArgumentNullException("remoteRepository");
        if (categoryImageCaches == null)
            throw new ArgumentNullException("localRepository");
        if (shapeImageCaches == null)
            throw new ArgumentNullException("textMeasurer");
        if (credentials == null)
            throw new ArgumentNullException("credentials");

        this.archive = archive;
        this.repository = remoteRepository;
        this.categoryImageCaches = categoryImageCaches;
        this.shapeImageCaches = shapeImageCaches;
        this.loadImagesWhenLoading = loadImagesWhenLoading;
        this.credentials = credentials;
        this.saveLinkCredentials = saveLinkCredentials;
        this.suppressChangeLogging = suppressChangeLogging;

        // This OnlineShapeLibrary instance is used only to obtain the two downloaders; every
        // library built by CreateShapeLibraryForArchive receives the same pair.
        var repositoryFactory = new OnlineShapeLibrary(remoteRepository);

        this.categoryDownloader = repositoryFactory.GetCategoryDownloader();
        this.shapeDownloader = repositoryFactory.GetShapeDownloader();
    } // constructor


    /// <summary>
    /// Clears up this instance.
    /// </summary>
    public override void Dispose()
    {
        // Aborting first sets the disposing flag and stops in-flight requests, so no request body
        // starts another step with the downloaders that are disposed next.
        AbortActiveRequests();

        if (categoryDownloader != null)
        {
            // Fields are nulled after disposal so a second Dispose call skips them instead of
            // disposing them twice.
            categoryDownloader.Dispose();
            categoryDownloader = null;
        }

        if (shapeDownloader != null)
        {
            shapeDownloader.Dispose();
            shapeDownloader = null;
        }

        base.Dispose();
    } // Dispose

    #endregion

    #region IShapeLibraryCollection & IShapeLibraryProvider Members

    /// <summary>
    /// Loads all shape libraries available and refreshes this instance.
    /// </summary>
    /// <param name="progressCallback">The progress callback used to report
    /// loading progress, may be <c>null</c>.</param>
    /// <remarks>
    /// This <see cref="Load(ProgressDelegate)"/> version creates a <see cref="IShapeLibrary"/> instance for each
    /// archived shape library but won't load its contents yet.
    /// </remarks>
    public override void Load(ProgressDelegate progressCallback = null)
    {
        // One lock guards both flags, so concurrent or repeated calls see either loading or loaded
        // and return; nothing in this class resets loadedState, so the body runs once per
        // instance.
        lock (loadingState.LockToken)
        {
            // ignore repeated calls
            if (loadingState.Value || loadedState.Value)
                return;

            loadingState.Value = true;
        }

        Logger.Info("Starting to load shape library collection shape libraries...");
        // Each callback call receives the value returned by the previous call, and its return
        // value is carried into the next call.
        double progress = progressCallback.Invoke(0, double.NaN);

        // Any libraries added before loading are discarded, because the list is rebuilt from the
        // archive.
        orderedLibraries.Clear();

        var shapeLibraryArchives = archive.GetShapeLibraries();
        progress = progressCallback.Invoke(0.05f, progress);

        // create a new IShapeLibrary for each archived shape library
        for (int i = 0; i < shapeLibraryArchives.Count; i++)
        {
            var shapeLibrary = CreateShapeLibraryForArchive(shapeLibraryArchives[i]);
            orderedLibraries.Add(shapeLibrary);

            // Libraries fill the range 0.05 to 0.99; with 4 archives, the second reports 0.05 +
            // 2/4 * 0.94 = 0.52 and the last 0.99. With no archives, the loop is skipped and
            // progress jumps from 0.05 to 1.
            progress = progressCallback.Invoke(
                0.05f + (double)(i + 1) / shapeLibraryArchives.Count * 0.94f,
                progress);
        }
        Logger.Info("Finished loading shape library collection shape libraries");

        // generate final (100%) progress notification
        progress = progressCallback.Invoke(1, progress);

        // set some state fields
        lock (loadingState.LockToken)
        {
            // Flags are set before OnLoaded, so handlers that call Load again return at once.
            loadedState.Value = true;
            loadingState.Value = false;
        }

        OnLoaded();
    } // Load


    /// <summary>
    /// Registers a library in the local archive and appends it at the end of the list without
    /// contacting the server; the result has its config loaded.
    /// </summary>
    public IOnlineShapeLibrary AddShapeLibrary(string id, string name)
    {
        var shapeLibraryArchive = archive.AddShapeLibrary(id, name);
        var shapeLibrary = CreateShapeLibraryForArchive(shapeLibraryArchive);
        shapeLibrary.LoadConfig();
        orderedLibraries.Add(shapeLibrary);
        return shapeLibrary;
    }

    /// <summary>
    /// Returns a request that creates a new account and a library for it. The empty password makes
    /// CreateShapeLibrary fill in the account fields of the entity.
    /// </summary>
    public IRequest<IOnlineShapeLibrary> CreateAccountAndShapeLibrary(
        string username, string accountName, string accountPassword)
    {
        var requestCredentials = new AccountCredentials(username, string.Empty);
        // Any Changed notification from requestCredentials copies its username and password into
        // the shared credentials. This includes the change made when CreateShapeLibrary assigns
        // the account password after the server call, so libraries created afterwards use the new
        // account.
        requestCredentials.Changed += (sender, e) => this.credentials.Set(requestCredentials.Username, requestCredentials.Password);
        return new RequestWithProgressManager<IOnlineShapeLibrary>(this.CreateShapeLibrary(requestCredentials, accountName, accountPassword));
    }

    /// <summary>
    /// Creates a library under the current account; accountName and accountPassword are null, so
    /// the account fields are filled only when the shared password is empty.
    /// </summary>
    public IRequest<IOnlineShapeLibrary> CreateShapeLibrary()
    {
        return new RequestWithProgressManager<IOnlineShapeLibrary>(this.CreateShapeLibrary(this.credentials, null, null));
    }

    /// <summary>
    /// Downloads an existing library by id in three stages: fetch the entity, sync its contents
    /// into a new archive entry, then load it. Progress is mapped to 0 to 0.5, 0.51 to 0.95 and
    /// 0.95 to 0.99.
    /// </summary>
    public IRequest<IOnlineShapeLibrary> DownloadShapeLibrary(string shapeLibraryId)
    {
        bool aborted = false;
        IRequest<ShapeLibraryEntity> loadShapeLibraryRequest = null;
        IRequest<long> loadContentPackageRequest = null;
        IRequest loadShapeLibraryRequestRequest = null;

        Request<IOnlineShapeLibrary> result = null;
        // The lambda captures result, so result is declared null first; the body adds the request
        // to activeRequests and reports progress through it.
        result = new Request<IOnlineShapeLibrary>(
        () =>
        {
            // Creating the sub-request and checking for abort share the abort delegate's lock. A
            // sub-request is then either created before the abort and aborted by it, or never
            // created because this check throws.
            lock (this.isDisposing.LockToken)
            {
                if (aborted || isDisposing.Value)
                    throw new RequestAbortedException();
                loadShapeLibraryRequest = this.repository.GetShapeLibrary(shapeLibraryId, null, this.loadImagesWhenLoading ? GetShapeLibraryIncludeOptions.Images : GetShapeLibraryIncludeOptions.Default, credentials);
                this.activeRequests.Add(result);
            }

            // Entity download fills the first half of the progress range; e.Progress 0.4 reports
            // 0.2.
            loadShapeLibraryRequest.Progress += (sender, e) => result.OnProgress(e.Progress * 0.5);

            ShapeLibrary newShapeLibrary = null;
            try
            {
                // load entity
                var shapeLibraryEntity = loadShapeLibraryRequest.Execute();
                // Re-checked after each blocking Execute, because abort or dispose may have
                // happened while it ran.
                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();
                }

                // add archive
                var newShapeLibraryArchive = this.archive.AddShapeLibrary(shapeLibraryEntity.Name, shapeLibraryId);
                // The ShapeLibrary is created while holding the collection's SyncRoot.
                lock (this.SyncRoot)
                {
                    newShapeLibrary = CreateShapeLibraryForArchive(newShapeLibraryArchive);
                }

                // save shape contents
                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();
                    loadContentPackageRequest = newShapeLibrary.SyncFromEntity(shapeLibraryEntity);
                }

                // Content sync maps onto 0.51 to 0.95; e.Progress 0.5 reports 0.51 + 0.22 = 0.73.
                loadContentPackageRequest.Progress += (sender, e) => result.OnProgress(0.51f + e.Progress * 0.44f);
                loadContentPackageRequest.Execute();

                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();

                    // load contents
                    loadShapeLibraryRequestRequest = newShapeLibrary.Load();

                }
                loadShapeLibraryRequestRequest.Progress += (sender, e) => result.OnProgress(0.95f + e.Progress * 0.04f);
                loadShapeLibraryRequestRequest.Execute();

                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();
                }
                // The library is appended only after every stage and the final abort check have
                // passed; the finally block uses this membership to tell success from failure.
                orderedLibraries.Add(newShapeLibrary);
            }
            finally
            {
                // Runs on success, abort and error alike, so the request always leaves
                // activeRequests.
                lock (this.isDisposing.LockToken)
                {
                    this.activeRequests.Remove(result);
                }

                // A library that was created but never added means a later stage threw. Its
                // archive entry is deleted so no orphaned local entry remains, and the exception
                // still propagates.
                if (newShapeLibrary != null && !orderedLibraries.Contains(newShapeLibrary))
                {
                    // error
                    newShapeLibrary.GetArchive().Delete();
                    newShapeLibrary = null;
                }
            }

            return newShapeLibrary;
        },
        () =>
        {
            // abort our queries
            lock (this.isDisposing.LockToken)
            {
                // Setting aborted under the lock makes the body's next check throw; sub-requests
                // already created are aborted directly.
                aborted = true;
                if (loadShapeLibraryRequest != null)
                    loadShapeLibraryRequest.Abort(false);
                if (loadContentPackageRequest != null)
                    loadContentPackageRequest.Abort(false);
                if (loadShapeLibraryRequestRequest != null)
                    loadShapeLibraryRequestRequest.Abort(false);
            }
        });
        return new RequestWithProgressManager<IOnlineShapeLibrary>(result);
    } // DownloadShapeLibrary

    /// <summary>
    /// Deletes a library on the server and then removes it locally. Anything that is not a
    /// ShapeLibrary is rejected at once, before a request object exists.
    /// </summary>
    public IRequest<bool> RemoveShapeLibraryCompletely(IShapeLibrary shapeLibrary)
    {
        var onlineShapeLibrary = shapeLibrary as ShapeLibrary;
        if (onlineShapeLibrary == null)
            throw new ArgumentException(Strings.ErrInvalidShapeLibraryType);

        bool aborted = false;
        IRequest deleteRequest = null;
        Request<bool> result = null;
        result = new Request<bool>(
        () =>
        {
            lock (this.isDisposing.LockToken)
            {
                if (aborted || isDisposing.Value)
                    throw new RequestAbortedException();
                deleteRequest = this.repository.DeleteShapeLibrary(onlineShapeLibrary.Id, this.credentials);
                this.activeRequests.Add(result);
            }

            try
            {
                // The server deletion fills 0 to 0.8 of the progress range; the local removal that
                // follows reports no progress of its own.
                deleteRequest.Progress += (sender, e) => result.OnProgress(e.Progress * 0.8f);
                deleteRequest.Execute();
            }
            finally
            {
                lock (this.isDisposing.LockToken)
                {
                    this.activeRequests.Remove(result);
                }
            }

            // An abort that arrives during or after the server deletion stops the local removal,
            // so the library stays listed even though the server call finished.
            lock (this.isDisposing.LockToken)
            {
                if (aborted || isDisposing.Value)
                    throw new RequestAbortedException();
            }
            // Returns the result of RemoveShapeLibrary, which is false when the library is no
            // longer in the list.
            return RemoveShapeLibrary(shapeLibrary);
        },
        () =>
        {
            lock (this.isDisposing.LockToken)
            {
                aborted = true;
                if (deleteRequest != null)
                    deleteRequest.Abort(false);
            }
        });
        return result;
    } // RemoveShapeLibraryCompletely

    /// <summary>
    /// Returns false without side effects for libraries not in the list. The type check follows
    /// that membership test, so an unknown library of another type returns false rather than
    /// throwing.
    /// </summary>
    public override bool RemoveShapeLibrary(IShapeLibrary shapeLibrary)
    {
        if (!orderedLibraries.Contains(shapeLibrary))
            return false;

        var onlineShapeLibrary = shapeLibrary as ShapeLibrary;
        if (onlineShapeLibrary == null)
            throw new ArgumentException(Strings.ErrInvalidShapeLibraryType);
        // Pending work is cancelled before the base removal and the archive deletion, so nothing
        // keeps working on a library whose archive entry is gone.
        onlineShapeLibrary.CancelPendingWork();

        bool result = base.RemoveShapeLibrary(shapeLibrary);
        onlineShapeLibrary.GetArchive().Delete();
        return result;
    } // RemoveShapeLibrary

    #endregion

    #region Private methods

    /// <summary>
    /// Shared by both public creation methods. An empty password on the given credentials means a
    /// new account must be made, so the account name, email and password go into the entity;
    /// otherwise those fields are null and the library is added under the existing account.
    /// </summary>
    private IRequest<IOnlineShapeLibrary> CreateShapeLibrary(
        AccountCredentials newShapeLibraryCredentials, string accountName, string accountPassword)
    {
        bool aborted = false;
        IRequest<ShapeLibraryAccessDetailsEntity> loadAccessDetailsRequest = null;
        IRequest<ShapeLibraryEntity> loadShapeLibraryRequest = null;
        IRequest<long> loadContentPackageRequest = null;
        IRequest loadShapeLibraryRequestRequest = null;

        Request<IOnlineShapeLibrary> result = null;
        result = new Request<IOnlineShapeLibrary>(
        () =>
        {
            lock (this.isDisposing.LockToken)
            {
                if (aborted || isDisposing.Value)
                    throw new RequestAbortedException();

                var shapeLibraryEntity = new AddOrUpdateShapeLibraryEntity
                {
                    Name = Strings.OnlineShapeLibraryDefaultName,
                    AccountName = string.IsNullOrEmpty(newShapeLibraryCredentials.Password) ? accountName : null,
                    AccountEmailAddress = string.IsNullOrEmpty(newShapeLibraryCredentials.Password) ? newShapeLibraryCredentials.Username : null,
                    AccountPassword = string.IsNullOrEmpty(newShapeLibraryCredentials.Password) ? accountPassword : null
                };
                // The server answers with access details whose Id is used both to fetch the new
                // library and as its local archive key.
                loadAccessDetailsRequest = this.repository.AddShapeLibrary(shapeLibraryEntity, newShapeLibraryCredentials);
                this.activeRequests.Add(result);
            }

            loadAccessDetailsRequest.Progress += (sender, e) => result.OnProgress(e.Progress * 0.5);

            ShapeLibrary newShapeLibrary = null;
            try
            {
                var accessDetails = loadAccessDetailsRequest.Execute();

                // After account creation the supplied password becomes the credentials' password,
                // so the following GetShapeLibrary call authenticates as the new account.
                if (string.IsNullOrEmpty(newShapeLibraryCredentials.Password))
                    newShapeLibraryCredentials.Password = accountPassword;

                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();
                    loadShapeLibraryRequest = this.repository.GetShapeLibrary(accessDetails.Id, null, this.loadImagesWhenLoading ? GetShapeLibraryIncludeOptions.Images : GetShapeLibraryIncludeOptions.Default, newShapeLibraryCredentials);
                    this.activeRequests.Add(result);
                }

                // Fetching the created library maps to 0.5 to 0.9; then 0.92 is reported once the
                // local archive entry and library exist.
                loadShapeLibraryRequest.Progress += (sender, e) => result.OnProgress(0.5 + e.Progress * 0.4f);
                var newRemoteShapeLibrary = loadShapeLibraryRequest.Execute();

                var newArchive = this.archive.AddShapeLibrary(newRemoteShapeLibrary.Name, accessDetails.Id);
                newShapeLibrary = CreateShapeLibraryForArchive(newArchive);
                result.OnProgress(0.92f);

                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();
                    loadContentPackageRequest = newShapeLibrary.SyncFromEntity(newRemoteShapeLibrary);
                }

                // Content sync covers 0.92 to 0.95 and loading covers 0.95 to 0.99; as in Load, 1
                // is not reported here.
                loadContentPackageRequest.Progress += (sender, e) => result.OnProgress(0.92f + e.Progress * 0.03f);
                loadContentPackageRequest.Execute();
                result.OnProgress(0.95f);

                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();

                    // load contents
                    loadShapeLibraryRequestRequest = newShapeLibrary.Load();
                }
                loadShapeLibraryRequestRequest.Progress += (sender, e) => result.OnProgress(0.95f + e.Progress * 0.04f);
                loadShapeLibraryRequestRequest.Execute();

                lock (this.isDisposing.LockToken)
                {
                    if (aborted || isDisposing.Value)
                        throw new RequestAbortedException();
                }
                orderedLibraries.Add(newShapeLibrary);
            }
            finally
            {
                lock (this.isDisposing.LockToken)
                {
                    this.activeRequests.Remove(result);
                }

                // As in DownloadShapeLibrary, a library built but never added means a stage failed
                // or was aborted, so its archive entry is deleted.
                if (newShapeLibrary != null && !orderedLibraries.Contains(newShapeLibrary))
                {
                    // error
                    newShapeLibrary.GetArchive().Delete();
                    newShapeLibrary = null;
                }
            }
            return newShapeLibrary;
        },
        () =>
        {
            // abort our queries
            lock (this.isDisposing.LockToken)
            {
                // Aborts whichever of the four sub-requests already exist; those not yet created
                // are prevented by the aborted check in the body.
                aborted = true;
                if (loadAccessDetailsRequest != null)
                    loadAccessDetailsRequest.Abort(false);
                if (loadShapeLibraryRequest != null)
                    loadShapeLibraryRequest.Abort(false);
                if (loadContentPackageRequest != null)
                    loadContentPackageRequest.Abort(false);
                if (loadShapeLibraryRequestRequest != null)
                    loadShapeLibraryRequestRequest.Abort(false);
            }
        });
        return result;
    } // CreateShapeLibrary

    /// <summary>
    /// Called from Dispose. Raising the flag and aborting under the same lock means no request body
    /// can register a new sub-request after this point.
    /// </summary>
    private void AbortActiveRequests()
    {
        IEnumerable<ShapeLibrary> shapeLibraries;
        lock (isDisposing.LockToken)
        {
            isDisposing.Value = true;
            foreach (var request in activeRequests)
            {
                request.Abort(true);
            }
            // The library sequence is taken inside the lock, but each library's pending work is
            // cancelled after the lock is released.
            shapeLibraries = orderedLibraries.OfType<ShapeLibrary>();
        }

        foreach (var shapeLibrary in shapeLibraries)
        {
            shapeLibrary.CancelPendingWork();
        }
    } // AbortActiveRequests

    /// <summary>
    /// The single place that builds libraries: each one gets this collection, the current ranks,
    /// the shared repository, downloaders, caches and credentials, and its config is loaded before
    /// it is returned.
    /// </summary>
    private ShapeLibrary CreateShapeLibraryForArchive(IShapeLibraryArchive shapeLibraryArchive)
    {
        var shapeLibrary = new ShapeLibrary(this, primaryRank, secondaryRank, shapeLibraryArchive, repository,
            categoryDownloader, shapeDownloader, categoryImageCaches, shapeImageCaches, loadImagesWhenLoading,
            credentials, saveLinkCredentials, suppressChangeLogging);
        shapeLibrary.LoadConfig();
        return shapeLibrary;
    } // CreateShapeLibraryForArchive

    #endregion
} // class OnlineShapeLibraryCollection
