namespace SELVEVIK.FunctionalPatterns
{
    using System;
    using Cysharp.Threading.Tasks;

    /// <summary>
    /// The working side of a Promise: the code doing the job resolves, rejects and reports progress
    /// through it, and hands out its Promise to whoever waits for the result. A promise settled
    /// before any callback is attached keeps no outcome, so it is settled at the next frame instead,
    /// once the caller has attached its callbacks.
    /// </summary>
    public class Deferred
    {
        private readonly WatchedPromise promise = new WatchedPromise();

        public Promise Promise => promise;

        public void Resolve() => Settle(promise.IsWatched, promise.OnSuccess);

        public void Reject(Exception exception) => Settle(promise.IsWatched, () => promise.OnFail(exception));

        public void BroadcastProgress(string message, float percentage) => Promise.OnProgress(message, percentage);

        /// <summary>
        /// Settles the promise at once when a callback waits on it, else at the next frame.
        /// </summary>
        internal static void Settle(bool isWatched, Action settle)
        {
            if (isWatched)
            {
                settle();
                return;
            }

            SettleNextFrame(settle).Forget();
        }

        private static async UniTaskVoid SettleNextFrame(Action settle)
        {
            await UniTask.Yield();
            settle();
        }

        /// <summary>
        /// The promise a Deferred hands out, telling whether any callback is attached to it yet.
        /// </summary>
        private sealed class WatchedPromise : Promise
        {
            public bool IsWatched => successEvent != null || failEvent != null || finallyEvent != null || progressEvent != null;
        }
    }

    /// <summary>
    /// Typed version: the value given to Resolve is what the promise's Then callbacks receive.
    /// </summary>
    public class Deferred<T>
    {
        private readonly WatchedPromise promise = new WatchedPromise();

        public Promise<T> Promise => promise;

        public void Resolve(T result) => Deferred.Settle(promise.IsWatched, () => promise.OnSuccess(result));

        public void Reject(Exception exception) => Deferred.Settle(promise.IsWatched, () => promise.OnFail(exception));

        public void BroadcastProgress(string message, float percentage) => Promise.OnProgress(message, percentage);

        /// <summary>
        /// The promise a Deferred hands out, telling whether any callback is attached to it yet;
        /// the typed Then callbacks are not seen, so a promise with only those settles at the next
        /// frame.
        /// </summary>
        private sealed class WatchedPromise : Promise<T>
        {
            public bool IsWatched => successEvent != null || failEvent != null || finallyEvent != null || progressEvent != null;
        }
    }
}
