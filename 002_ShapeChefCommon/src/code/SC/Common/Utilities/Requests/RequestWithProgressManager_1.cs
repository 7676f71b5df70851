using System;

namespace Lantevex.ShapeChef.Common.Utilities.Requests
{
	public class RequestWithProgressManager<T> : Request<T>
	{
		private ProgressManager progressManager;

		private void OnRequestProgress(object sender, ProgressEventArgs e)
		{
			if (this.progressManager != null)
			{
				this.progressManager.SetProgress(
					e.Progress, Math.Min(e.Progress + 0.05, 1.0), 1000);
			}
		}
	}
}
