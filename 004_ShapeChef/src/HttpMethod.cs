/// <summary>
/// HTTP verbs with fixed values 0 to 3, taken by IWebRequestHandler.SendRequest.
/// </summary>
internal enum HttpMethod
{
    GET = 0,
    POST = 1,
    PUT = 2,
    DELETE = 3
}
