/*
 * Wraps a caller-supplied action as a request with no result of its own. Both run paths hand the
 * action the web API client and report null as the object result.
 */
using System;
using Lantevex.QuataTor.Common.Utilities.Requests;

sealed class ActionRequest : WeightedRequestBase<object>, IRequest
{
	protected Action<IWebApiClient> Work;

	public ActionRequest(IWebApiClientProvider httpRequestFactory,
		Action<IWebApiClient> processor,
		double bodyProgressCoeff = 0.45f,
		double responseProgressCoeff = 0.1f)
		: base(httpRequestFactory, bodyProgressCoeff, responseProgressCoeff)
	{
		if(processor == null)
		{
			throw new ArgumentNullException("processor");
		}

		this.Work = processor;
	}

	public void Execute()
	{
		ExecuteSync(x =>
		{
			Work(x);
			// Return null because the base needs an object result and the action produces none.
			return null;
		});
	}

	public void ExecuteAsync(Action completionCallback,
		Action<Exception> abortCallback)
	{
		ExecuteAsyncWithCallbacks(x =>
		{
			Work(x);
			return null;
		}, delegate
		{
			completionCallback();
		},
		abortCallback);
	}
}
