/*
 * Creates a new WebApiClient on every GetWebApiClient call; all of them share the handler
 * provider, serializer and visitor id given at construction. A WebApiClient takes one request at a
 * time and stays unusable after a cancel, so a fresh client per call keeps callers from blocking
 * or disabling each other.
 */
#region

using System;

#endregion

internal sealed class WebApiClientFactory : IWebApiClientProvider {
    #region Constructors and Destructors

    public WebApiClientFactory(IWebRequestHandlerProvider restSockets, IJsonSerializer restSerializer, string visitorId) {
        if (restSockets == null) {
            throw new ArgumentNullException("restSockets");
        }

        if (restSerializer == null) {
            throw new ArgumentNullException("restSerializer");
        }

        _restSockets = restSockets;
        _restSerializer = restSerializer;
        _visitorId = visitorId;
    }

    #endregion

    #region IWebApiClientProvider Members

    public IWebApiClient GetWebApiClient() {
        return new WebApiClient(this._restSockets, this._restSerializer, this._visitorId);
    }
    #endregion
    #region Data Members

    private IWebRequestHandlerProvider _restSockets;
    private IJsonSerializer _restSerializer;
    private string _visitorId = string.Empty;

    #endregion
}
