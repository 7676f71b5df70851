/*
 * Base for requests that run a delegate once per call, with abort support and Progress and
 * Complete events. Execute checks the abort flag and marks the request busy under lockToken. It
 * raises Progress at 0 and 1 around the delegate, then clears the busy flag and raises Complete
 * even when the delegate threw. Abort sets the flag and, when an abort callback exists, can block
 * until a running Execute finishes. ExecuteAsync runs that same Execute on a thread-pool thread
 * through delegate BeginInvoke.
 */
using System;
using System.Threading;

using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Common.Utilities.Requests
{
	public abstract class RequestBase<T>
	{
		protected Action onAbort;

		/// <summary>
		/// Guards isAborted and isProcessing; subclasses can lock on it too.
		/// </summary>
		protected object lockToken = new object();

		private bool isAborted = false;

		private bool isProcessing = false;

		private EventHandler<ProgressEventArgs> progressHandler;

		private EventHandler completeHandler;

		public RequestBase(Action onAbort = null)
		{
			this.onAbort = onAbort;
		}

		/// <summary>
		/// Subscriptions use a compare-and-swap loop instead of a lock: if another thread changed
		/// the handler between the read and the swap, the combine is retried on the newer value.
		/// Complete works the same way.
		/// </summary>
		public event EventHandler<ProgressEventArgs> Progress
		{
			add
			{
				EventHandler<ProgressEventArgs> onProgress = this.progressHandler;
				EventHandler<ProgressEventArgs> value2;
				do
				{
					value2 = onProgress;
					EventHandler<ProgressEventArgs> progressHandler = (EventHandler<ProgressEventArgs>)Delegate.Combine(value2, value);
					onProgress = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref this.progressHandler, progressHandler, value2);
				}
				while (onProgress != value2);
			}
			remove
			{
				EventHandler<ProgressEventArgs> onProgress = this.progressHandler;
				EventHandler<ProgressEventArgs> value2;
				do
				{
					value2 = onProgress;
					EventHandler<ProgressEventArgs> progressHandler = (EventHandler<ProgressEventArgs>)Delegate.Remove(value2, value);
					onProgress = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref this.progressHandler, progressHandler, value2);
				}
				while (onProgress != value2);
			}
		}

		public event EventHandler Complete
		{
			add
			{
				EventHandler onComplete = this.completeHandler;
				EventHandler value2;
				do
				{
					value2 = onComplete;
					EventHandler complete = (EventHandler)Delegate.Combine(value2, value);
					onComplete = Interlocked.CompareExchange<EventHandler>(ref this.completeHandler, complete, value2);
				}
				while (onComplete != value2);
			}
			remove
			{
				EventHandler onComplete = this.completeHandler;
				EventHandler value2;
				do
				{
					value2 = onComplete;
					EventHandler onCompleteHandler = (EventHandler)Delegate.Remove(value2, value);
					onComplete = Interlocked.CompareExchange<EventHandler>(ref this.completeHandler, onCompleteHandler, value2);
				}
				while (onComplete != value2);
			}
		}

		public bool IsAborted
		{
			get
			{
				bool isAborted;
				lock (this.lockToken)
				{
					isAborted = this.isAborted;
				}
				return isAborted;
			}
		}

		/// <summary>
		/// Setting the flag only makes later Execute calls throw; a running delegate is stopped
		/// only by whatever the abort callback does. Without a callback the method returns at once
		/// and waitForComplete has no effect.
		/// </summary>
		public void Abort(bool waitForComplete = true)
		{
			lock (this.lockToken)
			{
				this.isAborted = true;
			}
			if (this.onAbort != null)
			{
				this.onAbort.Invoke();
				// Polls every millisecond until the current Execute clears isProcessing. Because
				// the flag is cleared before Complete is raised, Complete handlers may still be
				// running when this returns.
				while (waitForComplete)
				{
					lock (this.lockToken)
					{
						if (!this.isProcessing)
						{
							break;
						}
					}
					Thread.Sleep(1);
				}
			}
		}

		public void OnProgress(double progress)
		{
			EventHandler<ProgressEventArgs> h = this.progressHandler;
			if (h != null)
			{
				h(this, new ProgressEventArgs(progress));
			}
		}

		protected virtual void OnComplete()
		{
			EventHandler h = this.completeHandler;
			if (h != null)
			{
				h(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Provides the framework for executing the request.
		/// </summary>
		/// <param name="requestDelegate">The delegate that performs the request.</param>
		/// <returns>The value returned from the request.</returns>
		protected virtual T Execute(Func<T> requestDelegate)
		{
			// Checking the flag and setting isProcessing under one lock means that an Abort
			// arriving after this point waits for this call to finish.
			lock (this.lockToken)
			{
				if (this.isAborted)
				{
					throw new RequestAbortedException();
				}
				this.isProcessing = true;
			}
			T result;
			try
			{
				this.OnProgress(0.0);
				result = requestDelegate.Invoke();
				// Reached only when the delegate returns normally; on an exception no 1.0 progress
				// is reported, but Complete still fires.
				this.OnProgress(1.0);
			}
			finally
			{
				lock (this.lockToken)
				{
					this.isProcessing = false;
				}
				this.OnComplete();
			}
			return result;
		}

		// Execution can be inherited from but the inheriting class must
		// provide a publically accessible ExecuteAsync())
		protected void ExecuteAsync(Func<T> requestDelegate, Action<T> onComplete, Action<Exception> onError)
		{
			// Since we should execute asynchronously, we wrap the execution into an Action which can then be
			// executed asynchronously
			Action asyncAction = delegate()
			{
				T result;
				try
				{
					result = this.Execute(requestDelegate);
				}
				catch (Exception e)
				{
					if (onError != null)
					{
						onError(e);
						return;
					}

					// Without an error callback the exception leaves the pooled call, and
					// EndInvoke in the completion callback rethrows it.
					throw;
				}

				// onComplete runs only after a successful Execute, on the same pool thread.
				if (onComplete != null)
				{
					onComplete(result);
				}
			};

			// Begin asynchronous execution.
			asyncAction.BeginInvoke(delegate(IAsyncResult result)
			{
				asyncAction.EndInvoke(result);
			}, null);

		}

	}
}
