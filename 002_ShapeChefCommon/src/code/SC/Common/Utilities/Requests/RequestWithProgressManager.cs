using System;

namespace Lantevex.ShapeChef.Common.Utilities.Requests
{
	public class RequestWithProgressManager : Request
	{
		private ProgressManager progressManager;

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
			this.progressManager.SetProgress(
				e.Progress,
				Math.Min(e.Progress + 0.05, 1.0),
				1000);
		}
	}
}
