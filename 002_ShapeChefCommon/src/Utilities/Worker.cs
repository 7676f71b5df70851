using System;
using System.Threading;

namespace Lantevex.QuataTor.Common.Utilities
{
    /// <summary>
    /// Runs <see cref="DoWork"/> repeatedly on a background thread until it is stopped.
    /// </summary>
    public class Worker
    {
        private readonly ThreadPriority priority;
        private volatile bool stopped;
        private Thread thread;

        public Worker(ThreadPriority priority)
        {
            this.priority = priority;
        }

        public event EventHandler DoWork;
        public event EventHandler Stopping;
        public event EventHandler<ItemEventArgs<Exception>> Error;

        public void Start()
        {
            stopped = false;
            thread = new Thread(Run) { IsBackground = true, Priority = priority };
            thread.Start();
        }

        public void Stop(bool waitForComplete)
        {
            stopped = true;
            Stopping?.Invoke(this, EventArgs.Empty);
            if (waitForComplete && thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        private void Run()
        {
            while (!stopped)
            {
                try
                {
                    DoWork?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    Error?.Invoke(this, new ItemEventArgs<Exception>(ex));
                }
            }
        }
    }
}
