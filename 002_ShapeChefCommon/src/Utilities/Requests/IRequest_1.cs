/*
 * Typed request. Execute returns the result, and ExecuteAsync passes it to onComplete.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities.Requests {

    public interface IRequest<T> : IRequestBase {
        
        // Methods
        T Execute();        
        void ExecuteAsync(Action<T> onComplete, Action<Exception> onError);

    }
}
