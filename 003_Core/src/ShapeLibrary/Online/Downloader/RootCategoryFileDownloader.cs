/*
 * Queues icon and screenshot downloads for root categories and feeds them to the base class's
 * concurrency-limited runner, keyed by category so they can be cancelled per category. Each queue
 * call stores a closure that builds the repository request only when the task is dequeued, then
 * calls StartNextDownload. Screenshot tasks run before icon tasks, and within each list tasks run
 * in the order they were queued.
 */
using System;
using System.Collections.Generic;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;
using System.IO;

namespace Lantevex.QuataTor.Core.ShapeLibrary.Online.Downloader
{
    internal sealed class RootCategoryFileDownloader : FileDownloaderBase, IRootCategoryDownloader
    {
        /// <summary>
        /// Pending tasks paired with the category that owns them. The category is the key used both
        /// for cancellation and for registering running requests.
        /// </summary>
        private List<KeyValuePair<Category, Action>> iconTasks = new List<KeyValuePair<Category, Action>>();
        private List<KeyValuePair<Category, Action>> screenshotTasks = new List<KeyValuePair<Category, Action>>();

        public RootCategoryFileDownloader(IDownloadManager manager, IShapeLibraryRepository repository) : 
            base(manager, repository)
        {
        }

        /// <summary>
        /// A null category cancels everything queued or running; otherwise only that category's
        /// work is cancelled. The call blocks until the affected requests have unregistered.
        /// </summary>
        public void CancelDownloads(Category category = null)
        {
            base.AbortRequests(category);
        }

        /// <summary>
        /// The interface's preview request maps to the icon download, and its data request maps to
        /// the screenshot download.
        /// </summary>
        void ICategoryDownloader.DownloadCategoryPreview(Category category, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials) { QueueIconDownload(category, completed, finished, error, accountCredentials); }

        void ICategoryDownloader.DownloadCategoryData(Category category, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials) { QueueScreenshotDownload(category, completed, finished, error, accountCredentials); }

        public void QueueIconDownload(Category category, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials)
        {
            // Only a category that is its own root is accepted, and the check runs before anything
            // is queued.
            if (category.RootCategory != category)
                throw new ArgumentException("Only root categories are allowed.", "category");

            lock (this.SyncRoot)
            {
                this.iconTasks.Add(new KeyValuePair<Category, Action>(category,
                    () =>
                    {
                        IRequest<Stream> request = this.Repository.GetRootCategoryIconFile(((ShapeLibrary)category.ShapeLibrary).Id, category.Id, accountCredentials);

                        // This is evaluated just before the request runs. If the manager is an
                        // OnlineShapeLibrary and RaiseCategoryDeleting returns true, the request
                        // is skipped and ExecuteRequest still calls finished.
                        Func<bool> aborted = () =>
                        {
                            OnlineShapeLibrary onlineLibrary = this.Manager as OnlineShapeLibrary;
                            if (onlineLibrary != null && onlineLibrary.RaiseCategoryDeleting(category))
                                return true;

                            return false;
                        };

                        // note that the abortion of current requests will return immediately
                        this.ExecuteRequest(category, request, aborted, completed, finished, error);
                    }));
            }

            this.StartNextDownload();
        }

        public void QueueScreenshotDownload(Category category, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials)
        {
            lock (this.SyncRoot)
            {
                this.screenshotTasks.Add(new KeyValuePair<Category, Action>(category,
                    () =>
                    {
                        IRequest<Stream> request = this.Repository.GetRootCategoryScreenshotFile(((ShapeLibrary)category.ShapeLibrary).Id, category.Id, accountCredentials);

                        // Screenshot downloads have no deletion check and run unless they are
                        // cancelled or the request was already aborted.
                        Func<bool> aborted = () => false;

                        // note that the abortion of current requests will return immediately
                        this.ExecuteRequest(category, request, aborted, completed, finished, error);
                    }));
            }

            this.StartNextDownload();
        }

        protected override Action DequeueNextDownload()
        {
            Action result = null;

            lock (this.SyncRoot)
            {
                // Example: with icons A and B queued and screenshot C added later, the order is C,
                // A, B.
                if (this.screenshotTasks.Count > 0)
                {
                    result = this.screenshotTasks[0].Value;
                    this.screenshotTasks.RemoveAt(0);
                }
                else
                   if (this.iconTasks.Count > 0)
                    {
                        result = this.iconTasks[0].Value;
                        this.iconTasks.RemoveAt(0);
                    }
            }

            return result;
        }

        protected override void RemovePendingDownloads(object obj)
        {
            lock (this.SyncRoot)
            {
                if (obj != null)
                {
                    // Key and obj are compared as references, so only the same Category instance
                    // is matched.
                    this.iconTasks.RemoveAll(element => element.Key == obj);
                    this.screenshotTasks.RemoveAll(element => element.Key == obj);
                }
                else
                {
                    this.iconTasks.Clear();
                    this.screenshotTasks.Clear();
                }
            }
        }
    }
}
