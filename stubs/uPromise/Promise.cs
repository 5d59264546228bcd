// Stand-in for uPromise: a promise that settles once, resolved or rejected through its Deferred.
// Callbacks added before it settles run when it settles, in the order they were added; callbacks
// added afterwards run at once. A callback that throws is logged and the others still run. Not the
// real library.
using System;
using System.Collections.Generic;

namespace uPromise
{
    public class Promise
    {
        private enum PromiseState
        {
            Pending,
            Resolved,
            Rejected,
        }

        private readonly object gate = new object();
        private readonly List<Action> settledCallbacks = new List<Action>();
        private readonly List<Action<float>> progressCallbacks = new List<Action<float>>();
        private PromiseState state = PromiseState.Pending;

        private object value;
        private object error;

        private bool IsResolved => state == PromiseState.Resolved;
        private bool IsRejected => state == PromiseState.Rejected;

        public Promise Then(Action callback)
        {
            OnSettled(() =>
            {
                if (IsResolved)
                {
                    callback();
                }
            });
            return this;
        }

        public Promise Then(Action<object> callback)
        {
            OnSettled(() =>
            {
                if (IsResolved)
                {
                    callback(value);
                }
            });
            return this;
        }

        public Promise Fail(Action<object> callback)
        {
            OnSettled(() =>
            {
                if (IsRejected)
                {
                    callback(error);
                }
            });
            return this;
        }

        public Promise Fail(Action callback)
        {
            OnSettled(() =>
            {
                if (IsRejected)
                {
                    callback();
                }
            });
            return this;
        }

        /// <summary>Runs once the promise settles, resolved or rejected.</summary>
        public Promise Finally(Action callback)
        {
            OnSettled(callback);
            return this;
        }

        /// <summary>Receives each progress value notified while the promise is pending.</summary>
        public Promise Progress(Action<float> callback)
        {
            lock (gate)
            {
                progressCallbacks.Add(callback);
            }

            return this;
        }

        /// <summary>
        /// Resolves with the values of all the promises, in their order, once every one has
        /// resolved; rejects with the first rejection.
        /// </summary>
        public static Promise<object[]> All(params Promise[] promises)
        {
            var deferred = new Deferred<object[]>();
            var values = new object[promises.Length];
            int remaining = promises.Length;
            if (remaining == 0)
            {
                deferred.Resolve(values);
                return deferred.Promise;
            }

            for (int i = 0; i < promises.Length; i++)
            {
                int index = i;
                promises[i]
                    .Then(value =>
                    {
                        values[index] = value;
                        if (--remaining == 0)
                        {
                            deferred.Resolve(values);
                        }
                    })
                    .Fail(error => deferred.Reject(error));
            }

            return deferred.Promise;
        }

        internal void Settle(bool resolved, object valueOrError)
        {
            List<Action> callbacks;
            lock (gate)
            {
                if (state != PromiseState.Pending)
                {
                    return;
                }

                if (resolved)
                {
                    value = valueOrError;
                }
                else
                {
                    error = valueOrError;
                }

                state = resolved ? PromiseState.Resolved : PromiseState.Rejected;
                callbacks = new List<Action>(settledCallbacks);
                settledCallbacks.Clear();
                progressCallbacks.Clear();
            }

            foreach (Action callback in callbacks)
            {
                Run(callback);
            }
        }

        internal void Notify(float progress)
        {
            List<Action<float>> callbacks;
            lock (gate)
            {
                if (state != PromiseState.Pending)
                {
                    return;
                }

                callbacks = new List<Action<float>>(progressCallbacks);
            }

            foreach (Action<float> callback in callbacks)
            {
                Run(() => callback(progress));
            }
        }

        private void OnSettled(Action callback)
        {
            lock (gate)
            {
                if (state == PromiseState.Pending)
                {
                    settledCallbacks.Add(callback);
                    return;
                }
            }

            Run(callback);
        }

        private static void Run(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception exception)
            {
                UnityEngine.StandIn.Player.LogException(exception, null);
            }
        }
    }

    public class Promise<T> : Promise
    {
        public Promise<T> Then(Action<T> callback)
        {
            base.Then(value => callback((T)value));
            return this;
        }

        public new Promise<T> Then(Action callback)
        {
            base.Then(callback);
            return this;
        }

        public new Promise<T> Fail(Action<object> callback)
        {
            base.Fail(callback);
            return this;
        }

        public new Promise<T> Fail(Action callback)
        {
            base.Fail(callback);
            return this;
        }

        public new Promise<T> Finally(Action callback)
        {
            base.Finally(callback);
            return this;
        }

        public new Promise<T> Progress(Action<float> callback)
        {
            base.Progress(callback);
            return this;
        }
    }
}
