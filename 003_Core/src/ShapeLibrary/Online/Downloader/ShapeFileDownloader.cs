/*
 * Queues three kinds of downloads per shape (icon, preview and data file) and runs them through
 * the base class's concurrency-limited runner, keyed by shape for cancellation. Each queued
 * closure turns the shape's library, root category, parent path and shape id into a repository
 * request only when it is dequeued, so the path reflects the shape's category at that time. Data
 * tasks run before preview tasks, which run before icon tasks, and each list is first in, first
 * out. Only icon downloads check whether the shape is being deleted before the request executes.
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
    internal sealed class ShapeFileDownloader : FileDownloaderBase, IShapeDownloader
    {
        /// <summary>
        /// Pending tasks for each kind, paired with their shape. The shape is the key for
        /// cancellation and for registering running requests.
        /// </summary>
        private List<KeyValuePair<Shape, Action>> iconTasks = new List<KeyValuePair<Shape, Action>>();
        private List<KeyValuePair<Shape, Action>> previewTasks = new List<KeyValuePair<Shape, Action>>();
        private List<KeyValuePair<Shape, Action>> fileTasks = new List<KeyValuePair<Shape, Action>>();

        public ShapeFileDownloader(IDownloadManager manager, IShapeLibraryRepository repository) : 
            base(manager, repository)
        {
        }

        /// <summary>
        /// A null shape cancels every queued and running task of this downloader. The call waits
        /// until the affected requests have unregistered.
        /// </summary>
        public void CancelDownloads(Shape shape = null)
        {
            base.AbortRequests(shape);
        }

        void IShapeDownloader.CancelShapeDownload(Shape shape) { CancelDownloads(shape); }

        /// <summary>
        /// The interface names map as follows: preview to the icon download, thumbnail to the
        /// preview download and data to the data download.
        /// </summary>
        void IShapeDownloader.DownloadShapePreview(Shape shape, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials) { QueueIconDownload(shape, completed, finished, error, accountCredentials); }

        void IShapeDownloader.DownloadShapeData(Shape shape, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials) { QueueDataDownload(shape, completed, finished, error, accountCredentials); }

        void IShapeDownloader.DownloadShapeThumbnail(Shape shape, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials) { QueuePreviewDownload(shape, completed, finished, error, accountCredentials); }

        public void QueueIconDownload(Shape shape, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials)
        {
            lock (this.SyncRoot)
            {
                this.iconTasks.Add(new KeyValuePair<Shape, Action>(shape,
                    () =>
                    {
                        // The casts require the concrete ShapeLibrary and Category types. The
                        // request uses the library id, the root category id, the category's parent
                        // path and the shape id.
                        IRequest<Stream> request = this.Repository.GetShapeIconFile(((ShapeLibrary)shape.Category.ShapeLibrary).Id, ((Category)shape.Category.RootCategory).Id, ((Category)shape.Category).GetParentPath(),
                            shape.GetShapeId(), accountCredentials);

                        // If the manager is an OnlineShapeLibrary and RaiseShapeDeleting returns
                        // true, the request is not executed, and ExecuteRequest still calls
                        // finished.
                        Func<bool> aborted = () =>
                        {
                            OnlineShapeLibrary onlineLibrary = this.Manager as OnlineShapeLibrary;
                            if (onlineLibrary != null && onlineLibrary.RaiseShapeDeleting(shape))
                                return true;

                            return false;
                        };

                        // note that the abortion of current requests will return immediately
                        this.ExecuteRequest(shape, request, aborted, completed, finished, error);
                    }));
            }

            this.StartNextDownload();
        }

        public void QueuePreviewDownload(Shape shape, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials)
        {
            lock (this.SyncRoot)
            {
                this.previewTasks.Add(new KeyValuePair<Shape, Action>(shape,
                    () =>
                    {
                        // These locals hold the same references as the captured parameters. The
                        // request and callbacks below use them, while the registration key stays
                        // the captured shape.
                        Shape currentShape = shape;
                        AccountCredentials currentAccountCredentials = accountCredentials;
                        Action<Stream> currentCompleted = completed;
                        Action currentFinished = finished;
                        Action<Exception> currentError = error;

                        IRequest<Stream> request = this.Repository.GetShapePreviewFile(((ShapeLibrary)currentShape.Category.ShapeLibrary).Id, ((Category)currentShape.Category.RootCategory).Id, ((Category)currentShape.Category).GetParentPath(),
                            currentShape.GetShapeId(), currentAccountCredentials);

                        // Preview downloads have no deletion check and run unless the shape's
                        // tasks are cancelled or the request was already aborted.
                        Func<bool> aborted = () => false;

                        // note that the abortion of current requests will return immediately
                        this.ExecuteRequest(shape, request, aborted, currentCompleted, currentFinished, currentError);
                    }));
            }

            this.StartNextDownload();
        }

        public void QueueDataDownload(Shape shape, Action<Stream> completed, Action finished, Action<Exception> error, AccountCredentials accountCredentials)
        {
            lock (this.SyncRoot)
            {
                this.fileTasks.Add(new KeyValuePair<Shape, Action>(shape,
                    () =>
                    {
                        // As in the preview task, the request is built from the shape's category
                        // when the task starts, not when it is queued.
                        Shape currentShape = shape;
                        AccountCredentials currentAccountCredentials = accountCredentials;
                        Action<Stream> currentCompleted = completed;
                        Action currentFinished = finished;
                        Action<Exception> currentError = error;

                        IRequest<Stream> request = this.Repository.GetShapeData(((ShapeLibrary)currentShape.Category.ShapeLibrary).Id, ((Category)currentShape.Category.RootCategory).Id, ((Category)currentShape.Category).GetParentPath(),
                            currentShape.GetShapeId(), currentAccountCredentials);

                        // Data downloads likewise skip the deletion check.
                        Func<bool> aborted = () => false;

                        // note that the abortion of current requests will return immediately
                        this.ExecuteRequest(shape, request, aborted, currentCompleted, currentFinished, currentError);
                    }));
            }

            this.StartNextDownload();
        }

        protected override Action DequeueNextDownload()
        {
            Action result = null;

            lock (this.SyncRoot)
            {
                // Example: with icon I1, preview P1 and data D1 queued in that order and no free
                // slot, the runner later starts D1, then P1, then I1. A data task queued later
                // still overtakes any waiting preview or icon task.
                if (this.fileTasks.Count > 0)
                {
                    result = this.fileTasks[0].Value;
                    this.fileTasks.RemoveAt(0);
                }
                else 
                    if (this.previewTasks.Count > 0)
                    {
                        result = this.previewTasks[0].Value;
                        this.previewTasks.RemoveAt(0);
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
                    // This is a reference comparison, so only the same Shape instance is removed.
                    // Tasks already dequeued are handled by AbortRequests, not here.
                    this.iconTasks.RemoveAll(element => element.Key == obj);
                    this.previewTasks.RemoveAll(element => element.Key == obj);
                    this.fileTasks.RemoveAll(element => element.Key == obj);
                }
                else
                {
                    // With no shape given, every pending list is emptied.
                    this.iconTasks.Clear();
                    this.previewTasks.Clear();
                    this.fileTasks.Clear();
                }
            }
        }
    }
}
