namespace SELVEVIK.FunctionalPatterns
{
    using System;

    /// <summary>
    /// The working side of a Promise: the code doing the job resolves, rejects and reports progress
    /// through it, and hands out its Promise to whoever waits for the result.
    /// </summary>
    public class Deferred
    {
        public Promise Promise { get; }

        public Deferred()
        {
            Promise = new Promise();
        }

        public void Resolve() => Promise.OnSuccess();

        public void Reject(Exception exception) => Promise.OnFail(exception);

        public void BroadcastProgress(string message, float percentage) => Promise.OnProgress(message, percentage);
    }

    /// <summary>
    /// Typed version: the value given to Resolve is what the promise's Then callbacks receive.
    /// </summary>
    public class Deferred<T>
    {
        public Promise<T> Promise { get; }

        public Deferred()
        {
            Promise = new Promise<T>();
        }

        public void Resolve(T result) => Promise.OnSuccess(result);

        public void Reject(Exception exception) => Promise.OnFail(exception);

        public void BroadcastProgress(string message, float percentage) => Promise.OnProgress(message, percentage);
    }
}
