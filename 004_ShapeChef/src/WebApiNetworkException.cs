/*
 * Wraps a WebException as the inner exception under a fixed message saying the online library is
 * unavailable.
 */
using System.Net;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;

internal sealed class WebApiNetworkException : WebApiException
{
    public WebApiNetworkException(WebException exception) : base("The online shape library is not available, currently. Please try again later.", exception)
    {
    }
}
