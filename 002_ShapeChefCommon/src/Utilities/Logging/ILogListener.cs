/*
 * Disposable log sink that takes one message per WriteLine call.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities.Logging {
    
    public interface ILogListener : IDisposable {

        // Methods
        void WriteLine(String message);
    }
}
