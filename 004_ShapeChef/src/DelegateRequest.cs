/*
 * Wraps a caller-supplied function of IWebApiClient as a weighted request. The blocking Execute
 * and the callback-based ExecuteAsync both pass that function, through a private wrapper, to the
 * base class's execution helpers. The two progress weights go unchanged to the base constructor.
 */
#region

using System;
using Lantevex.QuataTor.Common.Utilities.Requests;

#endregion

internal sealed class DelegateRequest<T> : WeightedRequestBase<T>, IRequest<T>, IRequestBase {
    #region Data Members

    protected Func<IWebApiClient, T> Producer;
    #endregion

    #region Constructors and Destructors

    public DelegateRequest(IWebApiClientProvider provider, Func<IWebApiClient, T> action, double _progressWeight = 0.45f, double _deserializationProgressWeight = 0.1f)
        : base(provider, _progressWeight, _deserializationProgressWeight) {
        // A null function is rejected here, so neither execution path needs to check it before
        // calling.
        if (action == null) {
            throw new ArgumentNullException("action");
        }

        this.Producer = action;
    }

    #endregion

    #region Public Methods and Operators

    public T Execute() {
        return base.ExecuteSync(this.OnExecuteSync);
    }

    public void ExecuteAsync(Action<T> success, Action<Exception> failure) {
        base.ExecuteAsyncWithCallbacks(this.OnExecuteAsync, success, failure);
    }

    #endregion
    #region Methods

    private T OnExecuteSync(IWebApiClient responser) {
        return this.Producer(responser);
    }

    private T OnExecuteAsync(IWebApiClient responser) {
        return this.Producer(responser);
    }

    #endregion
}
