/*
 * Adapts a Func<T> to RequestBase<T>. Execute returns the function's result, and ExecuteAsync
 * passes that result to the caller's completion callback.
 */
using System;

using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Common.Utilities.Requests
{
	public class Request<T> : RequestBase<T>, IRequest<T>, IRequestBase
	{
		protected Func<T> onExecute;

		public Request(Func<T> onExecute, Action abort = null)
			: base(abort)
		{
			// A missing function is rejected when the request is built rather than when it runs.
			if (onExecute == null)
			{
				throw new ArgumentNullException("onExecute");
			}

			this.onExecute = onExecute;
		}

		public T Execute()
		{
			return this.Execute(delegate()
			{
				return this.onExecute.Invoke();
			});
		}

		public void ExecuteAsync(Action<T> onComplete, Action<Exception> onError)
		{
			this.ExecuteAsync(
				delegate()
				{
					return this.onExecute.Invoke();
				},
				onComplete,
				onError);
		}
	}
}
