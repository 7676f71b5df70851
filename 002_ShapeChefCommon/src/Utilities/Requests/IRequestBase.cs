/*
 * Shared base for requests: progress and completion events, an aborted flag, and Abort. When the
 * argument is omitted, Abort's waitForComplete defaults to true.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities.Requests {
    public interface IRequestBase {
        
        // Events
        event EventHandler<ProgressEventArgs> Progress;
        event EventHandler Complete;

        // Properties
        Boolean IsAborted { get; }

        // Methods
        void Abort(Boolean waitForComplete = true);
    }
}
