using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace Lantevex.QuataTor.Common.Utilities.Logging
{
    /// <summary>
    /// Writes log messages of the enabled levels to the registered listeners.
    /// </summary>
    public static class Logger
    {
        private static readonly object syncRoot = new object();
        private static readonly List<ILogListener> listeners = new List<ILogListener>();

        public static TraceLevel LogLevel { get; set; } = TraceLevel.Info;

        public static void AddListener(ILogListener listener)
        {
            lock (syncRoot)
            {
                listeners.Add(listener);
            }
        }

        public static void ClearListeners()
        {
            lock (syncRoot)
            {
                foreach (ILogListener listener in listeners)
                {
                    listener.Dispose();
                }
                listeners.Clear();
            }
        }

        public static void Error(string message, params object[] args) { Write(TraceLevel.Error, message, null, args); }
        public static void Error(string message, Exception ex, params object[] args) { Write(TraceLevel.Error, message, ex, args); }
        public static void Warn(string message, params object[] args) { Write(TraceLevel.Warning, message, null, args); }
        public static void Warn(string message, Exception ex, params object[] args) { Write(TraceLevel.Warning, message, ex, args); }
        public static void Info(string message, params object[] args) { Write(TraceLevel.Info, message, null, args); }
        public static void Info(string message, Exception ex, params object[] args) { Write(TraceLevel.Info, message, ex, args); }
        public static void Verbose(string message, params object[] args) { Write(TraceLevel.Verbose, message, null, args); }
        public static void Verbose(string message, Exception ex, params object[] args) { Write(TraceLevel.Verbose, message, ex, args); }

        // Messages with named placeholders ("{ShapeLibraryId}") get their arguments appended.
        private static string Format(string message, object[] args)
        {
            try
            {
                return string.Format(CultureInfo.InvariantCulture, message, args);
            }
            catch (FormatException)
            {
                return message + " (" + string.Join(", ", args) + ")";
            }
        }

        private static void Write(TraceLevel level, string message, Exception ex, object[] args)
        {
            if (level > LogLevel)
            {
                return;
            }
            string text = args != null && args.Length > 0 ? Format(message ?? string.Empty, args) : message;
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2,-7} {3}{4}",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, text, ex == null ? string.Empty : Environment.NewLine + ex);
            lock (syncRoot)
            {
                foreach (ILogListener listener in listeners)
                {
                    listener.WriteLine(line);
                }
            }
        }
    }
}
