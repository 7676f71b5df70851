/*
 * Contract for one configurable HTTP request: base URI, timeout, user agent, access token and
 * Accept-Language each have a getter and setter, content is posted, put or patched as text or
 * posted as a named file stream, and the Send methods return the HttpWebResponse. Progress and
 * completion handlers both receive ProgressEventArgs, and Reset is offered as well.
 */
using System;
using System.IO;
using System.Net;

using Lantevex.QuataTor.Common.Utilities;


internal interface IWebRequestHandler
{
    #region Methods (24) 

    void AddProgressHandler(EventHandler<ProgressEventArgs> handler);
    void RemoveProgressHandler(EventHandler<ProgressEventArgs> handler);
    void AddCompletedHandler(EventHandler<ProgressEventArgs> handler);
    void RemoveCompletedHandler(EventHandler<ProgressEventArgs> handler);
    Uri GetBaseUri();
    void SetBaseUri(Uri baseUri);
    int GetTimeout();
    void SetTimeout(int timeout);
    string GetUserAgent();
    void SetUserAgent(string userAgent);
    string GetAccessToken();
    void SetAccessToken(string accessToken);
    string GetAcceptLanguage();
    void SetAcceptLanguage(string acceptLanguage);
    void PostText(string content, string contentType);
    void PostFile(string name, string fileName, Stream content);
    void PutText(string content, string contentType);
    void PatchText(string content, string contentType);
    HttpWebResponse SendGetRequest();
    HttpWebResponse SendHeadRequest();
    HttpWebResponse SendOptionsRequest();
    HttpWebResponse SendTraceRequest();
    /// <summary>
    /// The verb comes from the HttpMethod enum, unlike the fixed-verb Send methods above.
    /// </summary>
    HttpWebResponse SendRequest(HttpMethod method);
    void Reset();

    #endregion Methods 
}
