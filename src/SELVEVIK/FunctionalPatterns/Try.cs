/*
 * Exception-carrying counterpart of Option: Try<T> holds either a non-null value or a non-null
 * exception, and the static Try class adds map, bind, query-syntax and applicative operations on
 * top of Try<T>.Match. A failure passes through every operation untouched and keeps the first
 * exception it met. The non-generic Failure struct lets Try.Failure(e) be returned from any method
 * whose result is some Try<T>, with the type supplied by the conversion.
 */
namespace SELVEVIK.FunctionalPatterns
{
    using System.Linq;
    using System;

    public readonly struct Try<T>
    {
        private readonly T value;
        private readonly Exception exception;
        private readonly bool isSuccess;
        private Try(T v, Exception e, bool isSuccess)
        {
            this.value = v;
            this.exception = e;
            this.isSuccess = isSuccess;
        }

        public static Try<T> Success(T value)
        {
            // For non-nullable value types this comparison is never true, so the check matters
            // only for reference and nullable types.
            if (value == null)
                throw new NullReferenceException("Value of Try cannot be null.");
            
            return new Try<T>(value, null, true);
        }

        public static Try<T> Failure(Exception exception)
        {
            if (exception == null)
                throw new NullReferenceException("Errors of Try cannot be null.");

            return new Try<T>(default, exception, false);
        }

        /// <summary>
        /// Both conversions go through the factories, so implicitly converting a null value or a
        /// null exception also throws.
        /// </summary>
        public static implicit operator Try<T>(T value) => Success(value);
        public static implicit operator Try<T>(Exception exception) => Failure(exception);
        /// <summary>
        /// default(Failure) carries a null exception, so converting it throws here.
        /// </summary>
        public static implicit operator Try<T>(Failure failure) => Failure(failure.exception);

        /// <summary>
        /// default(Try&lt;T&gt;) has isSuccess false, so Match on it calls failure with a null
        /// exception.
        /// </summary>
        public R Match<R>(Func<T, R> success, Func<Exception, R> failure)
        {
            if (isSuccess) 
                return success(value); 
            else 
                return failure(exception);
        }
    }
    
	public static class Try
    {
        public static Try<T> Success<T>(T value) => Try<T>.Success(value);
        public static Failure Failure(Exception exception) => new Failure(exception);
        /// <summary>
        /// The mapped result goes through Try&lt;R&gt;.Success, so an f that returns null throws
        /// instead of producing a failure; exceptions thrown by f are not caught here either.
        /// </summary>
        public static Try<R> Select<T, R>(this Try<T> t, Func<T, R> f) => t.Match(val => Try<R>.Success(f(val)), Try<R>.Failure);
        public static Try<R> Bind<T, R>(this Try<T> t, Func<T, Try<R>> f) => t.Match(f, Try<R>.Failure);
        public static Try<TResult> SelectMany<T, TResult>(this Try<T> t, Func<T, Try<TResult>> f) => t.Bind(f);
        public static Try<R> SelectMany<T1, T2, R>(this Try<T1> t, Func<T1, Try<T2>> bind, Func<T1, T2, R> project)
            => t.Match(
                    t1 => bind(t1).Match(
                        t2 => Try<R>.Success(project(t1, t2)),
                        Try<R>.Failure),
                        Try<R>.Failure);
        public static void Match<T>(this Try<T> t, Action<T> success, Action<Exception> failure) => t.Match(success.ToFunc(), failure.ToFunc());
        public static Try<R> Apply<T, R>(this Try<Func<T, R>> f, Try<T> t)
            => f.Match(func => t.Match(value => Success(func(value)), Try<R>.Failure),
                        Try<R>.Failure);

        public static Try<Func<T2, R>> Apply<T, T2, R>(this Try<Func<T, T2, R>> f, Try<T> t)
            => f.Select(FunctionalExtensions.Curry).Apply(t);

        public static Try<Func<T2, Func<T3, R>>> Apply<T1, T2, T3, R>(this Try<Func<T1, T2, T3, R>> f, Try<T1> t)
            => f.Select(FunctionalExtensions.Curry).Apply(t);

        public static Try<Func<T2, Func<T3, Func<T4, R>>>> Apply<T1, T2, T3, T4, R>(this Try<Func<T1, T2, T3, T4, R>> f, Try<T1> t)
            => f.Select(FunctionalExtensions.Curry).Apply(t);

        public static Try<Func<T2, Func<T3, Func<T4, Func<T5, R>>>>> Apply<T1, T2, T3, T4, T5, R>(this Try<Func<T1, T2, T3, T4, T5, R>> f, Try<T1> t)
            => f.Select(FunctionalExtensions.Curry).Apply(t);
    }

    public readonly struct Failure
    {
        public readonly Exception exception;
        public Failure(Exception exception)
        {
            this.exception = exception;
        }
    }
}
