/*
 * Runs queued downloads on background threads with a concurrency cap and lets callers cancel them
 * per owner object. Subclasses keep their own task queues keyed by an owner and implement
 * DequeueNextDownload and RemovePendingDownloads. After each queue call they call
 * StartNextDownload, which starts one dequeued task if fewer than the manager's limit are running,
 * and each task that returns normally calls it again. Each task runs its request through
 * ExecuteRequest, which registers the request in PendingRequests under its owner while it
 * executes. AbortRequests drops queued tasks, aborts registered requests and waits until the owner
 * has no registered request left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;

namespace Lantevex.QuataTor.Core.ShapeLibrary.Online.Downloader
{
    internal abstract class FileDownloaderBase : IDisposable
    {
        /// <summary>
        /// The single lock for PendingRequests, runningDownloads and the subclasses' task queues.
        /// </summary>
        protected readonly object SyncRoot = new object();

        protected IDownloadManager DownloadManager;
        protected IShapeLibraryRepository Repository;
        /// <summary>
        /// Requests that are currently executing, grouped by owner. An owner's entry is removed as
        /// soon as its list becomes empty, so a present key means at least one request is still
        /// running.
        /// </summary>
        protected IDictionary<object, IList<IRequestBase>> PendingRequests = new Dictionary<object, IList<IRequestBase>>();
        /// <summary>
        /// The number of started tasks that have not yet finished, changed only under SyncRoot.
        /// </summary>
        private int runningDownloads;

        public FileDownloaderBase(IDownloadManager manager, IShapeLibraryRepository repository)
        {
            this.DownloadManager = manager;
            this.Repository = repository;
        }

        public IDownloadManager Manager
        {
            get { return this.DownloadManager; }
        }

        /// <summary>
        /// Synchronously aborts all deferred requests on all objects or on the special given object.
        /// </summary>
        protected void AbortRequests(object obj)
        {
            lock (this.SyncRoot)
            {
                // drop all queued downloads
                this.RemovePendingDownloads(obj);

                // abort all current requests
                IList<IRequestBase> requests = null;
                if (obj != null)
                    this.PendingRequests.TryGetValue(obj, out requests);
                else
                    requests = this.PendingRequests.SelectMany(o => o.Value).ToList();

                if (requests != null)
                {
                    foreach (IRequestBase request in requests)
                        request.Abort(true);
                }
            }

            // wait until all requests are not deferred anymore
            while (true)
            {
                lock (this.SyncRoot)
                {
                    // With obj null the wait ends only when no owner has a running request;
                    // otherwise it ends when this owner's entry is gone. The sleep happens outside
                    // the lock so that ExecuteRequest's finally block can take SyncRoot and
                    // unregister; waiting while holding the lock would never end.
                    if ((obj == null && this.PendingRequests.Count == 0) || (obj != null && !this.PendingRequests.ContainsKey(obj)))
                        break;
                }

                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Releases all resources used by this downloader instance.
        /// </summary>
        public void Dispose()
        {
            this.AbortRequests(null);
        }

        /// <summary>
        /// Executes the given request and notifies the corresponding callbacks about the result.
        /// </summary>
        protected void ExecuteRequest<T>(object obj, IRequest<T> request, Func<bool> aborted, Action<T> callback, Action completed, Action<Exception> error)
        {
            // The outer finally makes completed run in every case, including the early returns
            // below and after error has been called.
            try
            {
                // don't execute the request, if it has been aborted already
                if (request.IsAborted)
                    return;

                // don't execute the request, if it isn't needed anymore
                if (aborted())
                    return;

                // execute the request within a try-catch block...
                try
                {
                    T result;

                    // register current request for the object
                    lock (this.SyncRoot)
                    {
                        IList<IRequestBase> requests;
                        if (this.PendingRequests.TryGetValue(obj, out requests))
                            requests.Add(request);
                        else
                            this.PendingRequests.Add(obj, new List<IRequestBase>() { request });
                    }

                    // Unregistering in finally clears the entry even when Execute throws or is
                    // aborted, which is what AbortRequests waits for.
                    try
                    {
                        // execute current request
                        result = request.Execute();
                    }
                    finally
                    {
                        // unregister current request
                        lock (this.SyncRoot)
                        {
                            IList<IRequestBase> requests;
                            if (this.PendingRequests.TryGetValue(obj, out requests))
                            {
                                requests.Remove(request);
                                if (requests.Count == 0)
                                    this.PendingRequests.Remove(obj);
                            }
                        }
                    }

                    // notify the callback
                    callback(result);
                }
                catch (Exception ex)
                {
                    // An aborted request surfaces as RequestAbortedException and is not reported.
                    // Any other failure, from Execute or from callback, goes to error. callback
                    // runs after the request is unregistered, so a waiting AbortRequests may
                    // already have returned while it runs.
                    if (!(ex is RequestAbortedException))
                        error(ex);
                }
            }
            finally
            {
                completed();
            }
        }

        /// <summary>
        /// Continues with the next element.
        /// </summary>
        protected void StartNextDownload()
        {
            lock (this.SyncRoot)
            {
                // Example: with a limit of 2 and two tasks running, this call returns without
                // dequeuing. When one task finishes, the count drops to 1 and that task's own call
                // starts the next one. Each call starts at most one task.
                int tasks = this.runningDownloads;
                if (tasks >= this.DownloadManager.GetConcurrentDownloadCount())
                    return;

                Action task = DequeueNextDownload();
                if (task != null)
                {
                    // continue with next task
                    this.runningDownloads++;
                    // The task runs through the delegate's asynchronous invocation. The completion
                    // callback frees the slot in finally, since EndInvoke rethrows a task's
                    // exception, and after a normal return it tries the next queued task.
                    task.BeginInvoke((IAsyncResult ar) =>
                    {
                        try
                        {
                            task.EndInvoke(ar);
                        }
                        finally
                        {
                            lock (this.SyncRoot)
                                this.runningDownloads--;
                        }

                        this.StartNextDownload();
                    }, null);
                }
            }
        }

        /// <summary>
        /// Returns the next task and removes it from its queue, or returns null when nothing is
        /// queued. It is called while SyncRoot is held.
        /// </summary>
        protected abstract Action DequeueNextDownload();
        /// <summary>
        /// Drops the queued, not yet started tasks for obj, or for all owners when obj is null.
        /// </summary>
        protected abstract void RemovePendingDownloads(object obj);
    }
}
