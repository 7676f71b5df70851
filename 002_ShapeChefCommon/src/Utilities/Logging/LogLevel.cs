using System.Diagnostics;

namespace Lantevex.QuataTor.Common.Utilities.Logging
{
    /// <summary>
    /// The log levels that callers compare <see cref="Logger.LogLevel"/> with.
    /// </summary>
    public static class LogLevel
    {
        public const TraceLevel Error = TraceLevel.Error;
        public const TraceLevel Warning = TraceLevel.Warning;
        public const TraceLevel Info = TraceLevel.Info;
        public const TraceLevel Verbose = TraceLevel.Verbose;
    }
}
