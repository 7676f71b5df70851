using System;
using System.Threading;
using System.Diagnostics;

namespace Lantevex.QuataTor.Common.Utilities
{
	/// <summary>
	/// Provides an implementation of a progress manager.
	/// </summary>
	public class ProgressManager : IDisposable
	{
		private bool hasInitialValue = false;

		private double internalProgress;
		private double lastInternalProgress;
		private double userProgress;
		private double nextValueProgress;
		private double expectedTransitionTime;

		private object dataLock = new object();

		private Stopwatch transitionTimer = new Stopwatch();
		private Stopwatch nextValueTimer = new Stopwatch();

		private EventHandler<ProgressEventArgs> changedEvent;

		// reporting the current progress uses rounded to 1/1000 steps
		// we save the latest reported progress to ensure to only report
		// unique progress values
		private double lastReportedProgress = double.MinValue;

		// we need to synchronize the UI updates
		// we do that by means of a manager thread
		// we ensure to start only one thread at a
		// time by means of a synchronized value
		private SynchronizedValue<bool> isManagerThreadRunning =
			new SynchronizedValue<bool>(false);

		private SynchronizedValue<bool> isStopping =
			new SynchronizedValue<bool>(false);

		/// <summary>
		/// Convenience event for listeners
		/// to be notified of progress changes
		/// </summary>
		public event EventHandler<ProgressEventArgs> Changed
		{
			add
			{
				EventHandler<ProgressEventArgs> onChange = this.changedEvent;
				EventHandler<ProgressEventArgs> value2;
				do
				{
					value2 = onChange;
					EventHandler<ProgressEventArgs> changedHandler = (EventHandler<ProgressEventArgs>)Delegate.Combine(value2, value);
					onChange = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref this.changedEvent, changedHandler, value2);
				}
				while (onChange != value2);
			}
			remove
			{
				EventHandler<ProgressEventArgs> onChange = this.changedEvent;
				EventHandler<ProgressEventArgs> value2;
				do
				{
					value2 = onChange;
					EventHandler<ProgressEventArgs> changedHandler = (EventHandler<ProgressEventArgs>)Delegate.Remove(value2, value);
					onChange = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref this.changedEvent, changedHandler, value2);
				}
				while (onChange != value2);
			}
		}

		public ProgressManager() { }


		/// <summary>
		///  Gets or sets the progress of the task.
		///  The value ranges from 0 (0%) to 1 (100%). 
		/// </summary>
		public double Progress
		{
			get
			{
				double result;
				object obj = this.dataLock;
				lock (obj)
				{
					result = Math.Max(this.internalProgress, this.userProgress);
				}
				return result;
			}
			set
			{
				this.SetProgress(value, 0.0, 1000);
			}
		}

		/// <summary>
		/// Tells the progress manager to set the progress to the specified 
		/// value and displays a smooth transition until the progress is actually 
		/// reached. The transition takes the estimated remaining time into account.
		/// </summary>
		/// <param name="value">
		/// The value which indicates the progress.
		/// The value is in the range from 0 (0%) to 1 (100%).
		/// </param>
		/// <param name="expectedNextValue">
		/// The value which indicates the expected progress of the next progress change.
		/// The value is in the range from 0 (0%) to 1 (100%).
		/// </param>
		/// <param name="expectedTimeToNextValue">
		/// The time in milliseconds to the next progress change.
		/// </param>
		public void SetProgress(double value, double expectedNextValue = 0.0, int expectedTimeToNextValue = 1000)
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new ArgumentOutOfRangeException("value", "Value must be in the range from 0 (0%) to 1 (100%).");
			}
			if (expectedNextValue < 0.0 || expectedNextValue > 1.0)
			{
				throw new ArgumentOutOfRangeException("expectedNextValue", "Value must be in the range from 0 (0%) to 1 (100%).");
			}
			if (expectedTimeToNextValue < 0)
			{
				throw new ArgumentOutOfRangeException("expectedTimeToNextValue", "Value must be greater than or equal to 0.");
			}
			bool raiseChangedEvent = false;
			object obj = this.dataLock;
			lock (obj)
			{
				if (this.hasInitialValue && value <= this.userProgress)
				{
					return;
				}
				this.CalculateInternalProgress();
				this.lastInternalProgress = this.internalProgress;
				this.userProgress = Math.Max(this.internalProgress, Math.Max(this.userProgress, value));
				this.nextValueProgress = Math.Min(expectedNextValue, 0.99);
				this.expectedTransitionTime = (double)expectedTimeToNextValue;
				if (!this.isManagerThreadRunning.Value)
				{
					if (expectedNextValue == 0.0 && ((!this.hasInitialValue && value == 0.0) || value - this.internalProgress <= 0.01))
					{
						this.internalProgress = value;
						if (value == 1.0 || value - this.lastReportedProgress > 0.0010000000474974513)
						{
							this.lastReportedProgress = value;
							raiseChangedEvent = true;
						}
					}
					else
					{
						this.isManagerThreadRunning.Value = true;
						this.isStopping.Value = false;
						this.transitionTimer.Reset();
						this.transitionTimer.Start();
						new Thread(delegate()
						{
							this.ManagerThread();
						})
						{
							IsBackground = true
						}.Start();
					}
				}
				else
				{
					this.transitionTimer.Reset();
					this.transitionTimer.Start();
					if (this.nextValueTimer.IsRunning)
					{
						this.nextValueTimer.Reset();
						this.nextValueTimer.Start();
					}
				}
				this.hasInitialValue = true;
			}
			if (raiseChangedEvent)
			{
				this.OnChanged(value);
			}
		}


		public void Dispose()
		{
			if (this.isManagerThreadRunning.Value)
			{
				this.isStopping.Value = true;
				while (this.isManagerThreadRunning.Value)
				{
					Thread.Sleep(0);
				}
			}
		}

		/// <summary>
		/// Raises the Changed event.
		/// </summary>
		/// <param name="progress">The progress at the time of the event.</param>
		protected void OnChanged(double progress)
		{
			EventHandler<ProgressEventArgs> h = this.changedEvent;
			if (h != null)
			{
				this.changedEvent(this, new ProgressEventArgs(progress));
			}
		}

		/// <summary>
		/// Calculates the current, internal progress value.
		/// </summary>
		private void CalculateInternalProgress()
		{
			int transitionMilliseconds = 500;
			if (this.userProgress == 1.0)
			{
				transitionMilliseconds = 200;
			}
			if (this.internalProgress < this.userProgress)
			{
				long nowMilliseconds = this.transitionTimer.ElapsedMilliseconds;
				if (nowMilliseconds < (long)transitionMilliseconds)
				{
					this.internalProgress = this.lastInternalProgress + (this.userProgress - this.lastInternalProgress) * ((float)nowMilliseconds / (float)transitionMilliseconds);
					return;
				}
				this.internalProgress = this.userProgress;
				return;
			}
			else
			{
				if (this.expectedTransitionTime > 0.0)
				{
					this.internalProgress = this.userProgress + (this.nextValueProgress - this.userProgress) * Math.Round(1.0 - Math.Pow(2.0, (double)(-(double)((float)this.nextValueTimer.ElapsedMilliseconds / (float)this.expectedTransitionTime))), 2);
					return;
				}
				this.internalProgress = this.nextValueProgress;
				return;
			}
		}

		/// <summary>
		/// Manages GUI synchronization and progress calculation.
		/// </summary>
		private void ManagerThread()
		{
			int SyncInterval = 33;
			Stopwatch syncTimer = new Stopwatch();
			bool shouldRaiseChangedEvent = false;
			double raisedChangedEventProgress = 0.0;
			while (!this.isStopping.Value)
			{
				bool shouldWait = false;
				shouldRaiseChangedEvent = false;
				syncTimer.Reset();
				syncTimer.Start();
				object obj = this.dataLock;
				lock (obj)
				{
					if (this.internalProgress >= this.userProgress && this.transitionTimer.IsRunning)
					{
						this.transitionTimer.Stop();
						if (this.internalProgress < this.nextValueProgress)
						{
							this.nextValueTimer.Reset();
							this.nextValueTimer.Start();
						}
					}
					if (this.internalProgress >= this.userProgress && this.internalProgress >= this.nextValueProgress)
					{
						this.transitionTimer.Stop();
						this.nextValueTimer.Stop();
						this.isManagerThreadRunning.Value = false;
						return;
					}
					this.CalculateInternalProgress();
					raisedChangedEventProgress = this.internalProgress;
					if (this.internalProgress == this.userProgress || this.internalProgress - this.lastReportedProgress >= 0.0010000000474974513)
					{
						this.lastReportedProgress = this.internalProgress;
						shouldRaiseChangedEvent = true;
					}
					if (this.internalProgress < this.userProgress || this.internalProgress < this.nextValueProgress)
					{
						shouldWait = true;
					}
				}
				if (shouldRaiseChangedEvent)
				{
					this.OnChanged(raisedChangedEventProgress);
				}
				if (!this.isStopping.Value && shouldWait)
				{
					do
					{
						Thread.Sleep(1);
						if (this.isStopping.Value)
						{
							break;
						}
					}
					while (syncTimer.ElapsedMilliseconds < (long)SyncInterval);
				}
			}
			object obj2 = this.dataLock;
			lock (obj2)
			{
				if (this.internalProgress < this.userProgress)
				{
					this.internalProgress = this.userProgress;
					raisedChangedEventProgress = this.internalProgress;
					shouldRaiseChangedEvent = true;
				}
				else
				{
					shouldRaiseChangedEvent = false;
				}
			}
			if (shouldRaiseChangedEvent)
			{
				this.OnChanged(raisedChangedEventProgress);
			}
			this.isManagerThreadRunning.Value = false;
		}
	}
}
