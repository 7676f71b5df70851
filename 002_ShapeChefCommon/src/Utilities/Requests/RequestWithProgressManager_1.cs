/*
 * Generic counterpart of the non-generic wrapper: it runs the inner IRequest<T> as its own
 * delegate and returns its result. Inner progress goes into a ProgressManager, whose smoothed
 * Changed values are raised again as this request's Progress.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities.Requests
{
	public class RequestWithProgressManager<T> : Request<T>
	{
		private ProgressManager progressManager;

		public RequestWithProgressManager(IRequest<T> request)
			: base(request.Execute, () => request.Abort(false))
		{
			this.progressManager = new ProgressManager();
			this.progressManager.Changed += (sender, e) => this.OnProgress(e.Progress);
			request.Progress += this.OnRequestProgress;
		}

		protected override void OnComplete()
		{
			if (this.progressManager != null)
			{
				this.progressManager.Dispose();
			}
			base.OnComplete();
		}

		private void OnRequestProgress(object sender, ProgressEventArgs e)
		{
			if (this.progressManager != null)
			{
				// Example: inner progress 0.97 sets 0.97 with an expected next value of
				// Math.Min(1.02, 1.0) = 1.0. A progress value outside 0 to 1 makes SetProgress
				// throw.
				this.progressManager.SetProgress(
					e.Progress, Math.Min(e.Progress + 0.05, 1.0), 1000);
			}
		}
	}
}
