using System;
using System.Diagnostics;
using System.Threading;

namespace Lantevex.QuataTor.UI.Common.Controls
{
    /// <summary>
    /// Runs a timed animation: calls a step with the elapsed fraction (0..1) on the given synchronization context.
    /// </summary>
    internal sealed class FrameAnimator
    {
        private const int FrameInterval = 15;

        private readonly SynchronizationContext m_context;
        private Timer m_timer;
        private int m_generation;

        public FrameAnimator(SynchronizationContext context)
        {
            m_context = context ?? new SynchronizationContext();
        }

        /// <summary>
        /// Starts an animation, cancelling a running one.
        /// </summary>
        /// <param name="duration">Duration in milliseconds.</param>
        /// <param name="start">Called once before the first step, may be null.</param>
        /// <param name="step">Called with the elapsed fraction of the duration; the last call passes 1.</param>
        /// <param name="done">Called after the last step, may be null.</param>
        public void Animate(int duration, Action start, Action<float> step, Action done)
        {
            Cancel();
            int generation = m_generation;
            Stopwatch watch = Stopwatch.StartNew();
            if (start != null) start();
            if (duration <= 0)
            {
                step(1f);
                if (done != null) done();
                return;
            }
            m_timer = new Timer(_ => m_context.Post(__ =>
            {
                if (generation != m_generation) return;
                float value = Math.Min(1f, (float)watch.ElapsedMilliseconds / duration);
                step(value);
                if (value >= 1f)
                {
                    Cancel();
                    if (done != null) done();
                }
            }, null), null, 0, FrameInterval);
        }

        public void Cancel()
        {
            m_generation++;
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }
        }
    }
}
