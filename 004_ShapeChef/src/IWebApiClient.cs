/*
 * Web API client contract: each call takes a Uri plus a user name and password, and posts data
 * with optional file payloads, gets JSON or deletes. Request, response and upload progress each
 * have their own add and remove handler methods, and CancelAll is offered alongside.
 */
using System;
using System.Collections.Generic;

using Lantevex.QuataTor.Common.Utilities;


internal interface IWebApiClient
{
    #region Methods (13) 

    void AddRequestProgressHandler(EventHandler<ProgressEventArgs> handler);
    void RemoveRequestProgressHandler(EventHandler<ProgressEventArgs> handler);
    void AddResponseProgressHandler(EventHandler<ProgressEventArgs> handler);
    void RemoveResponseProgressHandler(EventHandler<ProgressEventArgs> handler);
    void AddUploadProgressHandler(EventHandler<ProgressEventArgs> handler);
    void RemoveUploadProgressHandler(EventHandler<ProgressEventArgs> handler);
    void PostRequest(Uri uri, object data, string userName, string password);
    void PostRequestWithParameters(Uri uri, object data, IEnumerable<FilePayload> files, string userName, string password);
    /// <summary>
    /// The new() constraint requires T to have a public parameterless constructor.
    /// </summary>
    T PostJson<T>(Uri uri, object data, string userName, string password) where T : new();
    T PostJsonWithParameters<T>(Uri uri, object data, IEnumerable<FilePayload> files, string userName, string password) where T : new();
    T GetJson<T>(Uri uri, string userName, string password) where T : new();
    void DeleteRequest(Uri uri, string userName, string password);
    void CancelAll();

    #endregion Methods 
}
