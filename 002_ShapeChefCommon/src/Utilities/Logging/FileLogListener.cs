using System.IO;

namespace Lantevex.QuataTor.Common.Utilities.Logging
{
    /// <summary>
    /// Writes log lines to a file.
    /// </summary>
    public class FileLogListener : ILogListener
    {
        private readonly StreamWriter writer;

        public FileLogListener(string path, FileMode mode)
        {
            writer = new StreamWriter(new FileStream(path, mode, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
        }

        public void WriteLine(string message)
        {
            lock (writer)
            {
                writer.WriteLine(message);
            }
        }

        public void Dispose()
        {
            lock (writer)
            {
                writer.Dispose();
            }
        }
    }
}
