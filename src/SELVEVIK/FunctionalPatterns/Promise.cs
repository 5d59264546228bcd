namespace SELVEVIK.FunctionalPatterns
{
    using System;
    using System.Threading;
    using Cysharp.Threading.Tasks;
    using UnityEngine;

    /// <summary>
    /// Typed promise: success callbacks added with Then(Action&lt;T&gt;) receive the result value;
    /// those added with the base Then(Action) run after them.
    /// </summary>
    public class Promise<T> : Promise
    {
        private Action<T> successEventT;

        internal Promise()
        {}

        /// <summary>
        /// Like the base OnSuccess, this cancels the token first to mark the promise done, and the
        /// base successEvent runs after the typed callbacks.
        /// </summary>
        internal void OnSuccess(T result)
        {
            Cancel();
            try
            {
                // Progress is forced to 1 before the success callbacks, reusing the last reported
                // message.
                progressEvent?.Invoke(lastMessage, 1f);
                successEventT?.Invoke(result);
                successEvent?.Invoke();
                finallyEvent?.Invoke();
            }
            catch (Exception e)
            {
                // A throwing success callback sends the promise down the fail path, so
                // finallyEvent can run twice: once here if it was reached, and again in OnFail.
                UnityEngine.Debug.LogError("Promise failed when invoking success event! Proceed to invoke the fail event.");
                OnFail(e);
            }
        }

        /// <summary>
        ///     Set action to be executed when this Promise is fulfilled successfully.
        /// </summary>
        /// <param name="callback"> Callback to be executed. </param>
        public new Promise<T> Then(Action<T> callback)
        {
            // Callbacks are added with +=, so several can be registered and they run in the order
            // they were added.
            successEventT += callback;
            return this;
        }
    }

    public class Promise
    {
        private readonly CancellationTokenSource cancellationTokenSource;

        public CancellationToken CancellationToken => cancellationTokenSource.Token;
        public bool WasCancelled => CancellationToken.IsCancellationRequested;

        protected Action successEvent;
        public delegate void ProgressReporter(string message, float percentage);

        /// <summary>
        ///     Create a fail event that will be invoked if the promise is failed. 
        /// </summary>
        protected Action<Exception> failEvent;

        /// <summary>
        ///     Create a progress event that will report the progress (in percentage) of the promise execution. 
        ///     Can be used to report the progress of current executing UniTask.
        /// </summary>
        protected ProgressReporter progressEvent;

        /// <summary>
        ///     Create an event that will be invoked when the task is finish. Finish event will be invoked regardless of the task was successful or not.
        /// </summary>
        protected Action finallyEvent;
        protected string lastMessage;

        private bool isProcessing = true;

        /// <summary>
        ///     Constructor for Promise that will create an instance of cancellation token source, used to cancel running UniTask operations. 
        /// </summary>
        internal Promise()
        {
            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        ///     Cancel running UniTask operations, which will immediate stop further executing the task and then trigger OperationCancelledException to all awaiters.
        /// </summary>
        public void Cancel()
        {
            // Guarded so the token source is cancelled at most once; after that, calls only keep
            // isProcessing false.
            if (isProcessing)
            {
                cancellationTokenSource.Cancel();
            }

            isProcessing = false;
        }

        internal void OnSuccess()
        {
            // Marks the promise as done by cancelling its token, so WasCancelled is true after
            // completion too, not only after a user cancel.
            Cancel();
            try
            {
                progressEvent?.Invoke(lastMessage, 1f);
                successEvent?.Invoke();
                finallyEvent?.Invoke();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Promise failed when invoking success event! Proceed to invoke the fail event.");
                OnFail(e);
            }
        }

        /// <summary>
        /// Stores the message so that completion can report 1 with the same text.
        /// </summary>
        internal void OnProgress(string message, float percentage)
        {
            lastMessage = message;
            progressEvent?.Invoke(message, percentage);
        }

        /// <summary>
        /// Fail callbacks are optional: if none are registered, the exception is not rethrown.
        /// </summary>
        internal void OnFail(Exception e)
        {
            Cancel();
            try
            {
                failEvent?.Invoke(e);
            }
            catch (Exception invokeException)
            {
                UnityEngine.Debug.LogError($"Promise failed when invoking fail event!" +
                    $".\nReason: {invokeException}" + $"\nPromise failed because: {e}");
                // Rethrows the callback's exception, not the original one; finallyEvent still runs
                // first because of the finally block.
                throw;
            }
            finally
            {
                finallyEvent?.Invoke();
            }
        }

        /// <summary>
        ///     Set action to be executed when this Promise is fulfilled successfully.
        /// </summary>
        /// <param name="callback"> Callback to be executed. </param>
        public Promise Then(Action callback)
        {
            successEvent += callback;
            return this;
        }

        /// <summary>
        ///     Set action to be executed when this Promise fails.
        /// </summary>
        /// <param name="callback"> Callback to be executed. </param>
        public Promise Fail(Action<Exception> callback)
        {
            failEvent += callback;
            return this;
        }

        /// <summary>
        ///     Set action to be executed when this Promise fails, without the exception.
        /// </summary>
        /// <param name="callback"> Callback to be executed. </param>
        public Promise Fail(Action callback)
        {
            failEvent += _ => callback();
            return this;
        }

        /// <summary>
        ///     Set action to be executed every time Promise is progress reported.
        /// </summary>
        /// <param name="callback"> Callback to be executed. </param>
        public Promise Progress(ProgressReporter callback)
        {
            progressEvent += callback;
            return this;
        }

        /// <summary>
        ///     Set action to be executed regardless of Promise is successful or not.
        /// </summary>
        /// <param name="callback"> Callback to be executed. </param>
        public Promise Finally(Action callback)
        {
            finallyEvent += callback;
            return this;
        }

        /// <summary>
        /// Resolves once every promise has succeeded, and fails on the first failure; later
        /// callbacks are ignored once it has failed.
        /// </summary>
        public static Promise All<T>(params Promise<T>[] promises)
        {
            int promisesCount = promises.Length;
            // An empty array would never reach the success count, so it is rejected here.
            if (promisesCount == 0)
                throw new ArgumentException("Promises array is empty!");

            var wasPromiseFail = false;
            var successCount = 0;
            var averageProgress = 0f;

            var result = new Promise();
            foreach (var promise in promises)
            {
                // Declared per iteration, so each promise tracks its own previous progress.
                var lastProgress = 0f;
                promise.Then(v =>
                {
                    if (wasPromiseFail) return;
                    if (++successCount == promisesCount) result.OnSuccess();
                }).Progress((message, p) =>
                {
                    if (wasPromiseFail) return;

                    // Adds only this promise's change, scaled by the count. For example, with 4
                    // promises, one going from 0 to 0.5 adds 0.125 to the average.
                    averageProgress += (p - lastProgress) / promisesCount;
                    lastProgress = p;
                    result.OnProgress(message, averageProgress);
                }).Fail(e =>
                {
                    if (wasPromiseFail) return;
                    wasPromiseFail = true;

                    result.OnFail(e);
                });
            }

            return result;
        }

        /// <summary>
        /// Succeeds on the first success and fails only once every promise has failed, passing on
        /// the last exception. An empty array never settles.
        /// </summary>
        public static Promise Any<T>(params Promise<T>[] promises)
        {
            int promisesCount = promises.Length;
            var wasPromiseSuccess = false;
            var failCount = 0;
            var averageProgress = 0f;

            var result = new Promise();
            foreach (var promise in promises)
            {
                var lastProgress = 0f;
                promise.Then(v =>
                {
                    if (wasPromiseSuccess) return;
                    wasPromiseSuccess = true;
                    result.OnSuccess();
                }).Progress((message, p) =>
                {
                    if (wasPromiseSuccess) return;

                    averageProgress += (p - lastProgress) / promisesCount;
                    lastProgress = p;
                    result.OnProgress(message, averageProgress);
                }).Fail(e =>
                {
                    if (wasPromiseSuccess) return;
                    if (++failCount == promisesCount) result.OnFail(e);
                });
            }

            return result;
        }

        /// <summary>
        /// Starts the async function without awaiting it; the function must report completion
        /// through the Deferred, or the promise never settles.
        /// </summary>
        public static Promise UniTask(Func<Deferred, UniTask> f)
        {
            var d = new Deferred();
            f(d).Forget();
            return d.Promise;
        }

        public static Promise UniTask<T>(Func<Deferred, T, UniTask> f, T t)
        {
            var d = new Deferred();
            f(d, t).Forget();
            return d.Promise;
        }

        public static Promise UniTask<T1, T2>(Func<Deferred, T1, T2, UniTask> f, T1 t1, T2 t2)
        {
            var d = new Deferred();
            f(d, t1, t2).Forget();
            return d.Promise;
        }

        public static Promise UniTask<T1, T2, T3>(Func<Deferred, T1, T2, T3, UniTask> f, T1 t1, T2 t2, T3 t3)
        {
            var d = new Deferred();
            f(d, t1, t2, t3).Forget();
            return d.Promise;
        }

        public static Promise UniTask<T1, T2, T3, T4>(Func<Deferred, T1, T2, T3, T4, UniTask> f, T1 t1, T2 t2, T3 t3, T4 t4)
        {
            var d = new Deferred();
            f(d, t1, t2, t3, t4).Forget();
            return d.Promise;
        }

        /// <summary>
        /// Typed version of the factory: the Deferred&lt;R&gt; supplies the result value that the
        /// Then callbacks receive.
        /// </summary>
        public static Promise<R> UniTask<R>(Func<Deferred<R>, UniTask> f)
        {
            var d = new Deferred<R>();
            f(d).Forget();
            return d.Promise;
        }

        public static Promise<R> UniTask<T1, R>(Func<Deferred<R>, T1, UniTask> f, T1 t)
        {
            var d = new Deferred<R>();
            f(d, t).Forget();
            return d.Promise;
        }

        public static Promise<R> UniTask<T1, T2, R>(Func<Deferred<R>, T1, T2, UniTask> f, T1 t1, T2 t2)
        {
            var d = new Deferred<R>();
            f(d, t1, t2).Forget();
            return d.Promise;
        }

        public static Promise<R> UniTask<T1, T2, T3, R>(Func<Deferred<R>, T1, T2, T3, UniTask> f, T1 t1, T2 t2, T3 t3)
        {
            var d = new Deferred<R>();
            f(d, t1, t2, t3).Forget();
            return d.Promise;
        }

        public static Promise<R> UniTask<T1, T2, T3, T4, R>(Func<Deferred<R>, T1, T2, T3, T4, UniTask> f, T1 t1, T2 t2, T3 t3, T4 t4)
        {
            var d = new Deferred<R>();
            f(d, t1, t2, t3, t4).Forget();
            return d.Promise;
        }
    }
}
