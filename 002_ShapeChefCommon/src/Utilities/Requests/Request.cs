/*
 * Adapts a parameterless Action to the RequestBase<object> pipeline by wrapping it in a function
 * that returns null. Synchronous and asynchronous execution, abort handling and the events all
 * come from the base class.
 */
using System;

using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Common.Utilities.Requests
{
	public class Request : RequestBase<object>, IRequest, IRequestBase
	{
		protected Action onExecute;

		public Request(Action onExecute, Action abort = null)
			: base(abort)
		{
			// A missing action is rejected when the request is built rather than when it runs.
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
					// The null result is discarded; only the caller's callback, if given, learns
					// that the work finished.
					if (onComplete != null)
					{
						onComplete.Invoke();
					}
				},
				onError);
		}
	}
}
