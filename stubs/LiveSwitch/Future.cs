// Stand-in for LiveSwitch's Future<T>: the result of a media pipe's work. The stand-in's pipes work at
// once, so a future is resolved when it is returned and Then runs its callback straight away. It also
// reads as its value (an implicit conversion), as a caller may take the result directly.
namespace FM.LiveSwitch
{
    public sealed class Future<T>
    {
        internal Future(T result)
        {
            Result = result;
        }

        public T Result { get; private set; }

        public Future<T> Then(Action1<T> resolveAction)
        {
            resolveAction(Result);
            return this;
        }

        public static implicit operator T(Future<T> future)
        {
            return future == null ? default(T) : future.Result;
        }
    }
}
