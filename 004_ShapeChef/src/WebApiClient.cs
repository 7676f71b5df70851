/*
 * Runs one HTTP call at a time against a JSON web API. Each public call first goes through
 * PrepareRequest, which claims _currentRequest under _lock and sets the base URI, credentials,
 * user agent and headers. Request then sends it and turns statuses outside 200–299 into WebApi
 * exceptions. It returns nothing, a copied stream or a deserialized object. CancelAll shares
 * _currentRequest and _aborted with running calls; once a cancel takes effect, the instance
 * refuses every new call. Progress from the request handler and from reading the body is raised
 * through three private events.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;

#endregion

internal sealed class WebApiClient : IWebApiClient {
    #region Data Members

    /// <summary>
    /// Guards _currentRequest and _aborted, which CancelAll can change while a call is running.
    /// </summary>
    private readonly object _lock = new object();

    /// <summary>
    /// Set by CancelAll and never cleared, so after a cancel every later PrepareRequest throws
    /// WebApiNetworkException.
    /// </summary>
    private bool _aborted;

    /// <summary>
    /// Non-null only from PrepareRequest until Request finishes; while it is set, a second call on
    /// this instance is refused.
    /// </summary>
    private IWebRequestHandler _currentRequest;

    private IJsonSerializer _restSerializer;

    private IWebRequestHandlerProvider _restSockets;

    /// <summary>
    /// Sent as the QuataTorVisitorId header only when non-empty; the constructor may replace this
    /// default with null, which is also skipped.
    /// </summary>
    private string _visitorId = string.Empty;

    #endregion

    #region Constructors and Destructors

    public WebApiClient(IWebRequestHandlerProvider restSockets, IJsonSerializer restSerializer, string visitorId) {
        if (restSockets == null) {
            throw new ArgumentNullException("restSockets");
        }

        if (restSerializer == null) {
            throw new ArgumentNullException("restSerializer");
        }

        _restSockets = restSockets;
        _restSerializer = restSerializer;
        this._visitorId = visitorId;
    }

    #endregion

    #region Events

    /// <summary>
    /// DownloadProgressChanging is raised from the request handler's progress events,
    /// UploadProgressChanging from its completed events, and DeserializeProgressChanging while the
    /// response body is read.
    /// </summary>
    private event EventHandler<ProgressEventArgs> DownloadProgressChanging;

    private event EventHandler<ProgressEventArgs> UploadProgressChanging;

    private event EventHandler<ProgressEventArgs> DeserializeProgressChanging;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// AddRequestProgressHandler attaches to DownloadProgressChanging, AddResponseProgressHandler
    /// to UploadProgressChanging and AddUploadProgressHandler to DeserializeProgressChanging; each
    /// Remove method detaches from the same event.
    /// </summary>
    public void AddRequestProgressHandler(EventHandler<ProgressEventArgs> handler) {
        this.DownloadProgressChanging += handler;
    }

    public void RemoveRequestProgressHandler(EventHandler<ProgressEventArgs> handler) {
        this.DownloadProgressChanging -= handler;
    }

    public void AddResponseProgressHandler(EventHandler<ProgressEventArgs> handler) {
        this.UploadProgressChanging += handler;
    }

    public void RemoveResponseProgressHandler(EventHandler<ProgressEventArgs> handler) {
        this.UploadProgressChanging -= handler;
    }

    public void AddUploadProgressHandler(EventHandler<ProgressEventArgs> handler) {
        this.DeserializeProgressChanging += handler;
    }

    public void RemoveUploadProgressHandler(EventHandler<ProgressEventArgs> handler) {
        this.DeserializeProgressChanging -= handler;
    }

    /// <summary>
    /// Does nothing when no request is active or a cancel already happened, so calling it while
    /// idle leaves the instance usable. Otherwise it marks the instance aborted and resets the
    /// active handler; a resulting cancelled WebException is then mapped to WebApiNetworkException.
    /// </summary>
    public void CancelAll() {
        lock (this._lock) {
            if (this._aborted || this._currentRequest == null) {
                return;
            }

            this._aborted = true;
            this._currentRequest.Reset();
        }
    }

    /// <summary>
    /// Any response body is ignored, but a non-success status still throws.
    /// </summary>
    public void DeleteRequest(Uri baseUri, string login, string password) {
        this.PrepareRequest(baseUri, login, password);

        // Get response
        this.Request(HttpMethod.DELETE);
    }

    /// <summary>
    /// T is deserialized from the JSON body, or filled by copying the body when T is a Stream type.
    /// </summary>
    public T GetJson<T>(Uri baseUri, string login, string password) where T : new() {
        this.PrepareRequest(baseUri, login, password);

        // Get response
        return this.Request<T>(HttpMethod.GET);
    }

    public void PostRequest(Uri baseUri, object data, string login, string password) {
        this.PostRequestWithParameters(baseUri, data, new List<FilePayload>(), login, password);
    }

    public void PostRequestWithParameters(Uri baseUri, object data, IEnumerable<FilePayload> files, string login,
        string password) {
        this.PostResult(baseUri, data, files, null, login, password);
    }

    public T PostJson<T>(Uri baseUri, object data, string login, string password) where T : new() {
        return this.PostJsonWithParameters<T>(baseUri, data, new List<FilePayload>(), login, password);
    }

    /// <summary>
    /// Because responseType is typeof(T), Request never takes its null-result branch, so the cast
    /// receives a deserialized object or a stream.
    /// </summary>
    public T PostJsonWithParameters<T>(Uri baseUri, object data, IEnumerable<FilePayload> files, string login,
        string password) where T : new() {
        return (T)this.PostResult(baseUri, data, files, typeof(T), login, password);
    }

    #endregion

    #region Methods

    protected void OnRequestProgress(double progress) {
        EventHandler<ProgressEventArgs> handler = this.DownloadProgressChanging;
        if (handler != null) {
            handler(this, new ProgressEventArgs(progress));
        }
    }

    protected void OnUploadProgress(double progress) {
        EventHandler<ProgressEventArgs> handler = this.UploadProgressChanging;
        if (handler != null) {
            handler(this, new ProgressEventArgs(progress));
        }
    }

    /// <summary>
    /// Also passed as the progress callback when bodies are read, so it reports reading progress
    /// for both error and success responses.
    /// </summary>
    protected void OnDownloadProgress(double progress) {
        if (this.DeserializeProgressChanging != null) {
            this.DeserializeProgressChanging(this, new ProgressEventArgs(progress));
        }
    }

    /// <summary>
    /// Copies the response stream into a new stream of the given type and reports the progress.
    /// </summary>
    private Stream DownloadContent(HttpWebResponse response, Type responseType,
                                   ProgressDelegate progressChanged) {
        // responseType must be a Stream type with a public parameterless constructor, or Activator
        // throws.
        var result = (Stream)Activator.CreateInstance(responseType);
        try {
            using (Stream stream = response.GetResponseStream()) {
                long total = 0;
                // Progress starts at 0, and each report's return value is passed back as the
                // previous value for the next report.
                double previousProgress = progressChanged.Invoke(0.0, Double.NaN);
                Utils.CopyStream(stream, result, 4096, (bytesProcessed) => {
                                                    // With an unknown or zero ContentLength, only the
                                                    // starting 0 and the final 1.0 are reported.
                                                    if (response.ContentLength <= 0) {
                                                        return;
                                                    }

                                                    total += bytesProcessed;
                                                    // Fractions are reported only below the full length,
                                                    // so 1.0 is reported once, after the copy. Example:
                                                    // ContentLength 10000 read in 4096-byte chunks
                                                    // reports about 0.41 and 0.82, skips the last chunk
                                                    // (total 10000), then reports 1.0.
                                                    if (total < response.ContentLength) {
                                                        previousProgress = progressChanged.Invoke((float)total / response.ContentLength, previousProgress);
                                                    }
                                                });
                previousProgress = progressChanged.Invoke(1.0, previousProgress);
            }
        } catch (Exception ex) {
            // The partly filled stream belongs to this method until it is returned, so any failure
            // disposes it.
            result.Dispose();
            var ex1 = ex as WebException;
            bool aborted;
            lock (this._lock) {
                aborted = this._aborted;
            }

            // A cancelled transfer becomes WebApiNetworkException only when CancelAll caused it;
            // every other exception propagates unchanged.
            if (ex1 != null && ex1.Status == WebExceptionStatus.RequestCanceled && aborted) {
                throw new WebApiNetworkException(ex1);
            }

            throw;
        }

        // The stream is not rewound here.
        return result;
    }

    /// <summary>
    /// Reads the whole response content as a UTF-8 string.
    /// </summary>
    private string DownloadErrorContent(HttpWebResponse response, ProgressDelegate progressChanged) {
        // Used for successful JSON bodies as well as error bodies; the memory stream is rewound
        // before decoding and is disposed along with the reader.
        Stream stream = this.DownloadContent(response, typeof(MemoryStream), progressChanged);
        stream.Seek(0, SeekOrigin.Begin);
        using (var sr = new StreamReader(stream, Encoding.UTF8)) {
            return sr.ReadToEnd();
        }
    }

    /// <summary>
    /// Returns null when the body cannot be read or parsed, so Request falls back to a plain HTTP
    /// status error; a WebApiException still propagates.
    /// </summary>
    private ServerErrorResponse GetResponseErrorInfo(HttpWebResponse response, ProgressDelegate progressChanged) {
        try {
            string responseString = this.DownloadErrorContent(response, progressChanged);
            return this._restSerializer.Deserialize<ServerErrorResponse>(responseString);
        } catch (Exception ex) {
            if (ex is WebApiException) {
                throw;
            }

            return null;
        }
    }

    /// <summary>
    /// Claiming _currentRequest under the lock makes an overlapping call on the same instance fail
    /// with InvalidOperationException instead of sharing the handler.
    /// </summary>
    private void PrepareRequest(Uri baseUri, string login, string password) {
        lock (this._lock) {
            if (this._currentRequest != null) {
                throw new InvalidOperationException(
                    "The previous request is not finished. Only one request per RestClient instance is supported.");
            }

            if (this._aborted) {
                throw new WebApiNetworkException(null);
            }

            // Create new request
            this._currentRequest = this._restSockets.CreateWebRequest();
        }

        this._currentRequest.SetBaseUri(baseUri);
        // Credentials are applied only when both login and password are non-empty.
        if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password)) {
            this._currentRequest.PatchText(login, password);
        }

        this._currentRequest.SetUserAgent(Consts.UserAgent);
        this._currentRequest.PutText("Accept", "application/json");
        if (!String.IsNullOrEmpty(this._visitorId)) {
            this._currentRequest.PutText("QuataTorVisitorId", this._visitorId);
        }

        this._currentRequest.AddProgressHandler((sender, eventArgs) => this.OnRequestProgress(eventArgs.Progress));
        this._currentRequest.AddCompletedHandler((sender, eventArgs) => this.OnUploadProgress(eventArgs.Progress));
    }

    private object Request(HttpMethod method, Type responseType) {
        object result = null;
        try {
            using (HttpWebResponse response = this._currentRequest.SendRequest(method)) {
                // Any status below 200 or at 300 (Ambiguous) or above is an error. Example, a 404:
                // if the body's Code names a WebApiServerError, WebApiServerException is thrown;
                // an unknown Code gives WebApiException "Message (Code)"; with no usable body or
                // code, the text is "Http error 404. (Not Found)".
                if (response.StatusCode < HttpStatusCode.OK || response.StatusCode >= HttpStatusCode.Ambiguous) {
                    // Error
                    ServerErrorResponse errorResp = this.GetResponseErrorInfo(response, this.OnDownloadProgress);
                    if (errorResp != null && !String.IsNullOrEmpty(errorResp.Code)) {
                        WebApiServerError code;
                        try {
                            code = ServerErrorParser.ParseServerError(errorResp.Code);
                        } catch {
                            throw new WebApiException(String.Format("{0} ({1})", errorResp.Message,
                                                                    errorResp.Code));
                        }

                        throw new WebApiServerException(code, errorResp.Message);
                    }

                    throw new WebApiException(String.Format("Http error {0}.{1}",
                                                            (int)response.StatusCode,
                                                            String.IsNullOrEmpty(response.StatusDescription)
                                                                ? string.Empty
                                                                : String.Format(" ({0})", response.StatusDescription)));
                }

                // Nothing to process
                if (responseType == null) {
                    // The finally block still clears _currentRequest on this early return.
                    return null;
                }

                // For Stream response types, the raw body is copied rather than parsed; failures
                // other than WebApiException become a deserialize error.
                if (typeof(Stream).IsAssignableFrom(responseType)) {
                    try {
                        result = DownloadContent(response, responseType, (p) => this.OnDownloadProgress(p));
                    } catch (WebApiException) {
                        throw;
                    } catch (Exception ex) {
                        throw new WebApiException(@"Response deserialize error.", ex);
                    }

                    return result;
                }

                //  Deserialize result
                string resultString;
                try {
                    resultString = this.DownloadErrorContent(response, this.OnDownloadProgress);
                } catch (WebApiException) {
                    throw;
                } catch (Exception ex) {
                    throw new WebApiException(@"Response deserialize error.", ex);
                }

                // A null deserialization result counts as failure, so GetJson and PostJson never
                // return null.
                result = this._restSerializer.Deserialize(resultString, responseType);
                if (result == null) {
                    throw new WebApiException(@"Response deserialize error.");
                }
            }
        } catch (WebException ex) {
            bool aborted;
            lock (this._lock) {
                aborted = this._aborted;
            }

            // Cancels caused by CancelAll become WebApiNetworkException; every other WebException
            // becomes WebApiConnectionException, carrying its status and a message for it.
            if (ex.Status == WebExceptionStatus.RequestCanceled && aborted) {
                throw new WebApiNetworkException(ex);
            }

            throw new WebApiConnectionException(ex.Status, WebExceptionMessages.GetStatusMessage(ex.Status), ex);
        } finally {
            // The slot is cleared on every exit, success or failure, so the next call can proceed
            // unless the instance was aborted.
            lock (this._lock) {
                this._currentRequest = null;
            }
        }

        return result;
    }

    private T Request<T>(HttpMethod method) {
        return (T)this.Request(method, typeof(T));
    }

    private void Request(HttpMethod method) {
        this.Request(method, null);
    }

    /// <summary>
    /// files must not be null; it is enumerated twice, once to count and once to post.
    /// </summary>
    private object PostResult(Uri baseUri, object data, IEnumerable<FilePayload> files, Type responseType,
                              string login, string password) {
        // Prepare Request
        this.PrepareRequest(baseUri, login, password);

        // Add Request parameters
        if (files.Count() > 0) {
            // With files, each file is posted as its own part, and the serialized data goes in a
            // text field named content.
            foreach (var file in files) {
                this._currentRequest.PostFile(file.FileName, file.MimeType, file.Content);
            }

            this._currentRequest.PostText("content", this._restSerializer.Serialize(data));
        } else {
            // Without files, SetAcceptLanguage receives the JSON media type and the serialized
            // data is passed to SetAccessToken.
            this._currentRequest.SetAcceptLanguage("application/json");
            this._currentRequest.SetAccessToken(this._restSerializer.Serialize(data));
        }

        // Get response
        return this.Request(HttpMethod.POST, responseType);
    }

    #endregion

    #region Nested Types

    /// <summary>
    /// Expected shape of an error body: ServerErrorParser parses Code, and Message goes into the
    /// exception text.
    /// </summary>
    private sealed class ServerErrorResponse {
        public string Code { get; set; }

        public string Message { get; set; }
    }

    #endregion
}
