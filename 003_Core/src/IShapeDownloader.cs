/*
 * Declares a disposable shape downloader that fetches a shape's preview, data or thumbnail as a
 * stream and can cancel a shape's download.
 */
using System;
using System.IO;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Core.ShapeLibrary.Online;

/// <summary>Downloads the images and data of shapes.</summary>
internal interface IShapeDownloader : IDisposable {
    IDownloadManager Manager { get; }
    void CancelShapeDownload(Shape shape);
    /// <summary>
    /// Each download takes completion, cancel and error callbacks plus the account credentials to
    /// use for the request.
    /// </summary>
    void DownloadShapePreview(Shape shape, Action<Stream> onCompleted, Action onCanceled, Action<Exception> onError, AccountCredentials credentials);
    void DownloadShapeData(Shape shape, Action<Stream> onCompleted, Action onCanceled, Action<Exception> onError, AccountCredentials credentials);
    void DownloadShapeThumbnail(Shape shape, Action<Stream> onCompleted, Action onCanceled, Action<Exception> onError, AccountCredentials credentials);
}
