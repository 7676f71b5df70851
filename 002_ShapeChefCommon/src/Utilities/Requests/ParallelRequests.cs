/*
 * Runs a set of requests concurrently as one request whose result maps each child request to its
 * return value. On execution each child is started through reflection with a completion callback
 * and an error callback, and the calling thread then polls until every child is recorded as
 * completed. The first failure aborts all children, and a non-abort exception from any child is
 * rethrown once they have all finished. Child progress reports are averaged into this request's
 * progress, and the shared collections are guarded by lockToken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Reflection;

namespace Lantevex.QuataTor.Common.Utilities.Requests
{
    public class ParallelRequests : Request<IDictionary<IRequestBase, object>>
    {
        private IEnumerable<IRequestBase> requests = null;
        private Dictionary<IRequestBase, double> requestsProgress = new Dictionary<IRequestBase, double>();
        private List<IRequestBase> completedRequests = new List<IRequestBase>();
        private Dictionary<IRequestBase, RequestResult> results = new Dictionary<IRequestBase, RequestResult>();
        private bool abortInvoked = false;

        /// <summary>
        /// A placeholder goes to the base, then the real execute and abort handlers are swapped in;
        /// child progress subscriptions are made once here, not on each execution.
        /// </summary>
        public ParallelRequests(IEnumerable<IRequestBase> requests)
            : base(() => null, null)
        {
            if (requests == null)
                throw new ArgumentNullException("requests");

            this.requests = requests;
            this.onExecute = RequestsCompleted;
            this.onAbort = RequestsAbort;


            foreach (IRequestBase request in requests)
                request.Progress += OnRequestProgress;
        }

        private bool IsCompleted()
        {
            lock (lockToken)
            {
                foreach (IRequestBase request in requests)
                {
                    if (!completedRequests.Contains(request))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Resets state so the same instance can run again, starts every child, waits for all of
        /// them, then either throws or returns the collected values.
        /// </summary>
        private IDictionary<IRequestBase, object> RequestsCompleted()
        {
            OnProgress(0);

            // Children are started while holding the lock; lock is re-entrant on the same thread,
            // so callbacks run synchronously still proceed, while callbacks from other threads
            // wait until every child has been started.
            lock (lockToken)
            {
                completedRequests.Clear();
                results.Clear();

                abortInvoked = false;

                if (requests.Count() > 0)
                {
                    Type thisType = GetType();

                    foreach (IRequestBase request in requests)
                    {
                        Type requestType = request.GetType();

                        // Picks the GetCompleteHandler overload whose generic-ness matches the
                        // child's type and closes a generic one over the child's first type
                        // argument, so a generic child gets an Action<T> that also stores its
                        // value.
                        MethodInfo genericMethod = thisType.GetMethods(BindingFlags.NonPublic | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where((MethodInfo a) => a.Name == "GetCompleteHandler" && a.IsGenericMethod == requestType.IsGenericType)
                            .FirstOrDefault();

                        if (requestType.IsGenericType)
                            genericMethod = genericMethod.MakeGenericMethod(requestType.GetGenericArguments()[0]);

                        object completeHandler = genericMethod.Invoke(this, new object[] { request });

                        MethodInfo genericExecuteMethod = requestType.GetMethod("ExecuteAsync");

                        // The result slot is created before the child starts so both callbacks
                        // find it.
                        results[request] = new RequestResult();
                        // The error callback also marks the child completed; only the first
                        // failing child sets abortInvoked and calls Abort, and it does so after
                        // leaving the lock.
                        results[request].SetReturnValue(genericExecuteMethod.Invoke(request, new object[] { completeHandler, new Action<Exception>(exception =>
                        {
                            lock (lockToken)
                            {
                                results[request].SetException(exception);
                                completedRequests.Add(request);

                                if (abortInvoked) return;

                                abortInvoked = true;
                            }

                            Abort(false);
                        }) }));
                    }
                }
            }


            // Polls every millisecond and ends only once every child has reported completion or
            // failure.
            while (!IsCompleted())
                Thread.Sleep(1);


            Dictionary<IRequestBase, object> returnValue = new Dictionary<IRequestBase, object>();


            lock (lockToken)
            {
                // A non-abort exception wins: with one child aborted and another failing with an
                // IOException, the IOException is thrown; if only abort exceptions exist, the last
                // one enumerated is thrown.
                Exception exception = null;

                foreach (KeyValuePair<IRequestBase, RequestResult> request in results)
                {
                    if (request.Value.Exception != null)
                    {
                        exception = request.Value.Exception;

                        if (exception is RequestAbortedException)
                            continue;

                        break;
                    }
                }

                if (exception != null)
                    throw exception;

                foreach (KeyValuePair<IRequestBase, RequestResult> request in results)
                {
                    returnValue.Add(request.Key, request.Value.ReturnValue);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Aborts every child whatever its state.
        /// </summary>
        private void RequestsAbort()
        {
            foreach (IRequestBase request in requests)
                request.Abort(false);
        }

        /// <summary>
        /// Completion handler for non-generic children: it only marks the child done, so its stored
        /// value stays whatever ExecuteAsync returned.
        /// </summary>
        private Action GetCompleteHandler(IRequest request)
        {
            return () =>
            {
                lock (lockToken)
                {
                    completedRequests.Add((IRequestBase)request);
                }
            };
        }

        /// <summary>
        /// Completion handler for generic children: it marks the child done and overwrites its
        /// result slot with the delivered value.
        /// </summary>
        private Action<T> GetCompleteHandler<T>(IRequest<T> request)
        {
            return returnValue =>
            {
                lock (lockToken)
                {
                    completedRequests.Add((IRequestBase)request);
                    results[(IRequestBase)request].SetReturnValue(returnValue);
                }
            };
        }

        /// <summary>
        /// Averages over all children and counts those that have not reported as zero: with three
        /// children and one at 0.6, overall progress is 0.6 / 3 = 0.2.
        /// </summary>
        private void OnRequestProgress(object sender, ProgressEventArgs e)
        {
            double progress = 0;

            lock (lockToken)
            {
                requestsProgress[(IRequestBase)sender] = e.Progress;

                foreach (KeyValuePair<IRequestBase, double> request in requestsProgress)
                    progress += request.Value;

                progress /= requests.Count();
            }

            OnProgress(progress);
        }

        /// <summary>
        /// Per-child outcome; the setters are internal, so only this assembly fills it in.
        /// </summary>
        public class RequestResult
        {
            private object returnValue;
            private Exception exception;

            internal RequestResult()
            {
            }

            public object ReturnValue
            {
                get { return returnValue; }
            }

            internal void SetReturnValue(object value)
            {
                returnValue = value;
            }

            public Exception Exception
            {
                get { return exception; }
            }

            internal void SetException(Exception exception)
            {
                this.exception = exception;
            }
        }
    }
}
