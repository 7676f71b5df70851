/*
 * Declares a disposable downloader that fetches a category's preview or data as a stream,
 * reporting through completion, cancel and error callbacks, and can cancel a category's downloads.
 */
using System;
using System.IO;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Core.ShapeLibrary.Online;

/// <summary>Downloads the preview and data of categories.</summary>
internal interface ICategoryDownloader : IDisposable {
    IDownloadManager Manager { get; }
    void CancelDownloads(Category category);
    void DownloadCategoryPreview(Category category, Action<Stream> onCompleted, Action onCanceled, Action<Exception> onError, AccountCredentials credentials);
    void DownloadCategoryData(Category category, Action<Stream> onCompleted, Action onCanceled, Action<Exception> onError, AccountCredentials credentials);
}
