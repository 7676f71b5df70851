using System;

namespace Lantevex.QuataTor.Common.Utilities
{
    /// <summary>
    /// Event args that provide the progress (0 to 1) of an operation.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(double progress)
        {
            Progress = progress;
        }

        public double Progress { get; private set; }
    }
}
