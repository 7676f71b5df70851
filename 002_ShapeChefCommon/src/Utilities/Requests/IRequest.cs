/*
 * Request with no result, run either by Execute or by ExecuteAsync with completion and error
 * callbacks.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities.Requests {

    public interface IRequest : IRequestBase {
        
        // Methods
        void Execute();        
        void ExecuteAsync(Action onComplete, Action<Exception> onError);
    }
}
