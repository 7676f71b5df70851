/*
 * Runs a request body against a web API client and merges the client's three progress events into
 * one overall figure. Each run fetches a client into Session under lockToken, and the abort hook
 * set in the constructor cancels that same Session under the same lock. The async path runs the
 * sync path on a worker and routes its result or exception to the callbacks.
 */
using System;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Requests;

abstract class WeightedRequestBase<T0> : RequestBase<T0>
{
	/// <summary>
	/// Scales every figure these handlers report, so they top out at 0.99 rather than 1.
	/// </summary>
	private const float WatchdogKoeff = 0.99f;

	private readonly IWebApiClientProvider httpRequestFactory;
	private readonly double bodyProgressCoeff;
	private readonly double responseProgressCoeff;
	protected IWebApiClient Session;

	/// <summary>
	/// Initializes a new instance of the <see cref="WeightedRequestBase&lt;T0&gt;"/> class.
	/// </summary>
	/// <param name="httpRequestFactory">The web API client provider.</param>
	/// <param name="bodyProgressCoeff">The body progress coeff.</param>
	/// <param name="responseProgressCoeff">The response progress coeff.</param>
	public WeightedRequestBase(IWebApiClientProvider httpRequestFactory,
		double bodyProgressCoeff = 0.45f,
		double responseProgressCoeff = 0.1f)
		: base(null)
	{
		if(httpRequestFactory == null)
		{
			throw new ArgumentNullException("httpRequestFactory");
		}

		if(bodyProgressCoeff < 0 ||
			bodyProgressCoeff > 1)
		{
			throw new ArgumentOutOfRangeException("bodyProgressCoeff");
		}

		if(responseProgressCoeff < 0 ||
			responseProgressCoeff > 1)
		{
			throw new ArgumentOutOfRangeException("responseProgressCoeff");
		}

		// The sum must stay at most 1 so the third band, 1 minus both, is not negative; for
		// example, 0.6 and 0.5 are rejected.
		if(bodyProgressCoeff + responseProgressCoeff > 1)
		{
			throw new ArgumentOutOfRangeException("bodyProgressCoeff + responseProgressCoeff");
		}

		this.httpRequestFactory = httpRequestFactory;
		this.bodyProgressCoeff = bodyProgressCoeff;
		this.responseProgressCoeff = responseProgressCoeff;
		// Hooks into the base's abort path so that aborting cancels the current session.
		onAbort = OnAbort;
	}

	protected T0 ExecuteSync(Func<IWebApiClient, T0> doGet)
	{
		if(doGet == null)
		{
			throw new ArgumentNullException("doGet");
		}

		return base.Execute(() =>
		{
			// Assign under the lock that OnAbort takes, so an abort sees either the old or the new
			// session, never a half-set one.
			lock(lockToken)
			{
				Session = httpRequestFactory.GetWebApiClient();
			}

			var progressCallback = new ProgressDelegate(p => OnProgress(p));
			double progress = 0;
			// With the defaults 0.45 and 0.1, a request event of 1 maps to 0.45 × 0.99 = 0.4455, a
			// response event of 1 to 0.55 × 0.99 = 0.5445, and an upload event of 1 to 1.0 × 0.99
			// = 0.99.
			Session.AddRequestProgressHandler(delegate(object sender, ProgressEventArgs e)
			{
				progress = ProgressDelegateExtensions.Invoke(progressCallback,
					e.Progress * bodyProgressCoeff * WatchdogKoeff, progress);
			});
			Session.AddResponseProgressHandler(delegate(object sender, ProgressEventArgs e)
			{
				progress = ProgressDelegateExtensions.Invoke(progressCallback,
					(bodyProgressCoeff + e.Progress * responseProgressCoeff) * WatchdogKoeff, progress);
			});
			Session.AddUploadProgressHandler(delegate(object sender, ProgressEventArgs e)
			{
				var progressPart = 1d - bodyProgressCoeff - responseProgressCoeff;
				progress = ProgressDelegateExtensions.Invoke(progressCallback,
					(bodyProgressCoeff + responseProgressCoeff + progressPart * e.Progress) * WatchdogKoeff, progress);
			});
			try
			{
				return doGet(Session);
			}
			catch(WebApiNetworkException ex)
			{
				// Network failures surface as RequestAbortedException, with the original exception
				// as the inner cause.
				throw new RequestAbortedException(ex);
			}
		});
	}

	protected void ExecuteAsyncWithCallbacks(Func<IWebApiClient, T0> doGet,
		Action<T0> completionCallback,
		Action<Exception> abortCallback)
	{
		Action runner = null;
		runner = delegate
		{
			T0 result;
			try
			{
				result = ExecuteSync(doGet);
			}
			catch(Exception ex)
			{
				// With an abort callback, the exception is handed over and swallowed; without one,
				// it is rethrown and reaches EndInvoke in the completion delegate.
				if(abortCallback != null)
				{
					abortCallback(ex);
					return;
				}

				throw;
			}

			if(completionCallback != null)
			{
				completionCallback(result);
			}
		};
		runner.BeginInvoke(delegate(IAsyncResult asyncResult)
		{
			runner.EndInvoke(asyncResult);
		}, null);
	}

	private void OnAbort()
	{
		lock(lockToken)
		{
			if(Session != null)
			{
				Session.CancelAll();
			}
		}
	}
}
