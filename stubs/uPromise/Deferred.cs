// Stand-in for uPromise: the side that settles a Promise. Only the first Resolve or Reject counts.
// Not the real library.
namespace uPromise
{
    public class Deferred
    {
        public Promise Promise { get; }

        public Deferred()
            : this(new Promise())
        {
        }

        protected Deferred(Promise promise)
        {
            Promise = promise;
        }

        public void Resolve() => Promise.Settle(true, null);

        public void Resolve(object value) => Promise.Settle(true, value);

        public void Reject() => Promise.Settle(false, null);

        public void Reject(object error) => Promise.Settle(false, error);

        public void Reject<TError>(TError error) => Promise.Settle(false, error);

        /// <summary>Passes a progress value to the promise's Progress callbacks.</summary>
        public void Notify(float progress) => Promise.Notify(progress);
    }

    public class Deferred<T> : Deferred
    {
        public new Promise<T> Promise => (Promise<T>)base.Promise;

        public Deferred()
            : base(new Promise<T>())
        {
        }

        public void Resolve(T value) => base.Resolve(value);
    }
}
