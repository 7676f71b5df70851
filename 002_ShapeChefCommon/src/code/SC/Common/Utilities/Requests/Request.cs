using System;

using Lantevex.ShapeChef.Common.Utilities;

namespace Lantevex.ShapeChef.Common.Utilities.Requests
{
	public class Request : RequestBase<object>, IRequest, IRequestBase
	{
		protected Action onExecute;

		public Request(Action onExecute, Action onAbort = null)
			: base(onAbort)
		{
			if (onExecute == null)
			{
				throw new ArgumentNullException("onExecute");
			}

			this.onExecute = onExecute;
		}

		public void Execute()
		{
			this.Execute(delegate()
			{
				this.onExecute.Invoke();
				return null;
			});
		}

		// void implementation of ExecuteAsync using Func<object>
		public void ExecuteAsync(Action onComplete, Action<Exception> onError)
		{
			this.ExecuteAsync(
				delegate()
				{
					this.onExecute.Invoke();
					return null;
				},
				delegate(object result)
				{
					onComplete.Invoke();
				},
				onError);
		}
	}
}
