/*
 * Maps a WebExceptionStatus to a message string resolved from a decoded string id, with one id for
 * each listed status. The switch keeps no state. UnknownError and the default branch share an id,
 * so a status with no case of its own yields the same text as UnknownError.
 */
using System.Net;

/// <summary>
/// Messages for web exception states
/// </summary>
internal static class WebExceptionMessages
{
    public static string GetStatusMessage(WebExceptionStatus status)
    {
        switch (status)
        {
            // Success is mapped like any other status, so a message is returned even when the
            // request did not fail.
            case WebExceptionStatus.Success:
                return StringResolver.DecodeString(-1594013209);
            case WebExceptionStatus.NameResolutionFailure:
                return StringResolver.DecodeString(-1594013241);
            case WebExceptionStatus.ConnectFailure:
                return StringResolver.DecodeString(-1594013294);
            case WebExceptionStatus.ReceiveFailure:
                return StringResolver.DecodeString(-1594013358);
            case WebExceptionStatus.SendFailure:
                return StringResolver.DecodeString(-1594013410);
            case WebExceptionStatus.PipelineFailure:
                return StringResolver.DecodeString(-1594013468);
            case WebExceptionStatus.RequestCanceled:
                return StringResolver.DecodeString(-1594013571);
            // Only the enum value is passed in, so the message returned for ProtocolError cannot
            // include the response's status code.
            case WebExceptionStatus.ProtocolError:
                return StringResolver.DecodeString(-1594013603);
            case WebExceptionStatus.ConnectionClosed:
                return StringResolver.DecodeString(-1594013681);
            case WebExceptionStatus.TrustFailure:
                return StringResolver.DecodeString(-1594011688);
            case WebExceptionStatus.SecureChannelFailure:
                return StringResolver.DecodeString(-1594011729);
            case WebExceptionStatus.ServerProtocolViolation:
                return StringResolver.DecodeString(-1594011806);
            case WebExceptionStatus.KeepAliveFailure:
                return StringResolver.DecodeString(-1594011861);
            case WebExceptionStatus.Pending:
                return StringResolver.DecodeString(-1594011899);
            case WebExceptionStatus.Timeout:
                return StringResolver.DecodeString(-1594011960);
            case WebExceptionStatus.ProxyNameResolutionFailure:
                return StringResolver.DecodeString(-1594011992);
            case WebExceptionStatus.UnknownError:
                return StringResolver.DecodeString(-1594012039);
            case WebExceptionStatus.MessageLengthLimitExceeded:
                return StringResolver.DecodeString(-1594012082);
            case WebExceptionStatus.CacheEntryNotFound:
                return StringResolver.DecodeString(-1594012157);
            case WebExceptionStatus.RequestProhibitedByCachePolicy:
                return StringResolver.DecodeString(-1594012206);
            case WebExceptionStatus.RequestProhibitedByProxy:
                return StringResolver.DecodeString(-1594012261);
            // Any status not listed above falls back to the UnknownError message, including an
            // integer cast that matches no enum member.
            default:
                return StringResolver.DecodeString(-1594012039);
        }
    }
}
