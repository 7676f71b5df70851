using System.Collections.Generic;

/// <summary>
/// Texts of the obfuscated string ids of the data layer
/// </summary>
internal static class StringResolver
{
    // URL texts are the ones stubs/ShapeLibraryServer serves.
    private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
    {
        { -1594005061, "https://api.example/" },
        { -1594005096, "/" },
        { -1594005104, "{0}accounts" },
        { -1594005114, "{0}/{1}" },
        { -1594005140, "?password={0}" },
        { -1594005168, "{0}shapelibraries" },
        { -1594012851, "{0}/{1}" },
        { -1594012865, "?fromRevision={0}" },
        { -1594012892, "?" },
        { -1594012900, "&" },
        { -1594012908, "include=rootCategories" },
        { -1594012949, "include=all" },
        { -1594012974, "{0}/categories" },
        { -1594012985, "{0}/icon" },
        { -1594013002, "{0}/screenshot" },
        { -1594013029, "{0}/archive" },
        { -1594013047, "/{0}" },
        { -1594013069, "{0}/shapes" },
        { -1594013088, "{0}/preview" },
        { -1594013098, "{0}/data" },
        { -1594013119, "{0}/users" },
        { -1594013209, "No error was encountered." },
        { -1594013241, "The name resolver service could not resolve the host name." },
        { -1594013294, "The remote service point could not be contacted at the transport level." },
        { -1594013358, "A complete response was not received from the remote server." },
        { -1594013410, "A complete request could not be sent to the remote server." },
        { -1594013468, "The request was a pipelined request and the connection was closed before the response was received." },
        { -1594013571, "The request was canceled." },
        { -1594013603, "The response received from the server was complete but indicated a protocol-level error." },
        { -1594013681, "The connection was prematurely closed." },
        { -1594011688, "A server certificate could not be validated." },
        { -1594011729, "An error occurred while establishing a connection using SSL." },
        { -1594011806, "The server response was not a valid HTTP response." },
        { -1594011861, "The connection for a request that specifies the Keep-alive header was closed unexpectedly." },
        { -1594011899, "An internal asynchronous request is pending." },
        { -1594011960, "No response was received during the time-out period for a request." },
        { -1594011992, "The name resolver service could not resolve the proxy host name." },
        { -1594012039, "An exception of unknown type has occurred." },
        { -1594012082, "A message was received that exceeded the specified limit." },
        { -1594012157, "The specified cache entry was not found." },
        { -1594012206, "The request was not permitted by the cache policy." },
        { -1594012261, "This request was not permitted by the proxy." },
        { -1593999974, string.Empty },
        { -1594000202, "*/metadata.xml" },
        { -1594005307, "." },
        { -1594001625, "{0} {1}" },
        { -1594001647, "." },
    };

    public static string DecodeString(int id)
    {
        return Texts[id];
    }
}
