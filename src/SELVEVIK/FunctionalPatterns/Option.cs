/*
 * Extension methods that give Option<T> map, bind, filter, zip and applicative operations, each
 * built on Option<T>.Match, so an empty option short-circuits and the mapping delegates never run.
 * Select, SelectMany and Where carry the names that C# query syntax looks for, so
 * from/where/select expressions work over options. The last two methods turn an option into a Try
 * or a Validation.
 */
namespace SELVEVIK.FunctionalPatterns
{
    using System.Linq;
    using System;
    using System.Collections.Generic;

    public static class Option
    {
        /// <summary>
        /// The lambdas below return None in their empty branch, where it is converted to the Option
        /// type that the method returns.
        /// </summary>
        public static NoValue None => default;

        public static void Match<T>(this Option<T> option, Action<T> haveValue, Action noValue)
            => option.Match<ValueTuple>(haveValue.ToFunc(), noValue.ToFunc());
        public static Option<T> Some<T>(T value) => Option<T>.Some(value);
        public static Option<TResult> Select<T, TResult>(this Option<T> option, Func<T, TResult> f)
            => option.Match(value => Some(f(value)), () => None);
        public static Option<TResult> Bind<T, TResult>(this Option<T> option, Func<T, Option<TResult>> f)
            => option.Match(f, () => None);
        public static Option<TResult> SelectMany<T, TResult>(this Option<T> option, Func<T, Option<TResult>> f)
            => option.Bind(f);
        /// <summary>
        /// Backs `from a in x from b in f(a) select g(a, b)`: the result has a value only when x
        /// and f(a) both have one, and project runs only then.
        /// </summary>
        public static Option<TResult> SelectMany<T1, T2, TResult>(this Option<T1> option, Func<T1, Option<T2>> bind, Func<T1, T2, TResult> project)
            => option.Match(
                t =>
                    {
                        Option<T2> option2 = bind(t);
                        return option2.Match(v => project(t, v), () => Option<TResult>.None);
                    },
                () => Option<TResult>.None);
        public static Option<T> Where<T>(this Option<T> option, Func<T, bool> predicate)
            => option.Match(value => predicate(value) ? Some(value) : None, () => None);
        public static Option<T> WhereNot<T>(this Option<T> option, Func<T, bool> predicate)
            => option.Match(value => predicate(value) ? None : Some(value), () => None);
        public static void Do<T>(this Option<T> option, Action<T> action)
            => option.Select(action.ToFunc());
        public static void Do<T, W>(this Option<(T, W)> option, Action<T, W> action)
            => option.Select(pair => action.ToFunc()(pair.Item1, pair.Item2));

        /// <summary>
        /// Elements for which f returns None drop out, and the values of the others are
        /// concatenated into one sequence.
        /// </summary>
        public static IEnumerable<TResult> Bind<T, TResult>(this IEnumerable<T> source, Func<T, Option<TResult>> f)
            => source.SelectMany(t => f(t).AsEnumerable());
        public static IEnumerable<TResult> SelectMany<T, TResult>(this Option<T> source, Func<T, IEnumerable<TResult>> f)
            => source.AsEnumerable().SelectMany(f);

        public static Option<(T, W)> Zip<T, W>(this Option<T> option, Option<W> other)
            => option.Zip(other, (t, w) => (t, w));
        /// <summary>
        /// Some(2).Zip(Some(3), (a, b) =&gt; a * b) gives Some(6); if either side is empty the
        /// result is None and zip is not called.
        /// </summary>
        public static Option<TResult> Zip<T, W, TResult>(this Option<T> option, Option<W> other, Func<T, W, TResult> zip)
            => option.Bind(value => other.Select(otherValue => zip(value, otherValue)));

        /// <summary>
        /// Runs action for its side effect and returns the same option, so it can sit in the middle
        /// of a chain; an empty option skips the action.
        /// </summary>
        public static Option<T> Then<T>(this Option<T> option, Action<T> action)
            => option.Bind(
                    value =>
                        {
                            action(value);
                            return option;
                        }
                );

        public static Option<TResult> Apply<T, TResult>(this Option<Func<T, TResult>> option, Option<T> val)
            => option.Match(
                    f => val.Match(
                            v => Some(f(v)),
                            () => None
                        ),
                    () => None
                );

        /// <summary>
        /// Curries the function, then applies the first argument: Some((a, b) =&gt; a +
        /// b).Apply(Some(1)) holds a function of b returning 1 + b, and a further .Apply(Some(2))
        /// gives Some(3).
        /// </summary>
        public static Option<Func<T2, TResult>> Apply<T1, T2, TResult>(this Option<Func<T1, T2, TResult>> option, Option<T1> val)
            => option.Select(FunctionalExtensions.Curry).Apply(val);

        public static Option<Func<T2, Func<T3, TResult>>> Apply<T1, T2, T3, TResult>(this Option<Func<T1, T2, T3, TResult>> option, Option<T1> val)
            => option.Select(FunctionalExtensions.Curry).Apply(val);

        public static Option<Func<T2, Func<T3, Func<T4, TResult>>>> Apply<T1, T2, T3, T4, TResult>(this Option<Func<T1, T2, T3, T4, TResult>> option, Option<T1> val)
            => option.Select(FunctionalExtensions.Curry).Apply(val);

        public static Option<Func<T2, Func<T3, Func<T4, Func<T5, TResult>>>>> Apply<T1, T2, T3, T4, T5, TResult>(this Option<Func<T1, T2, T3, T4, T5, TResult>> option, Option<T1> val)
            => option.Select(FunctionalExtensions.Curry).Apply(val);

        /// <summary>
        /// onFailure runs only for an empty option; a present null value makes Try&lt;T&gt;.Success
        /// throw NullReferenceException.
        /// </summary>
        public static Try<T> ToTry<T>(this Option<T> option, Func<Exception> onFailure)
            => option.Match(value => Try<T>.Success(value), () => Try<T>.Failure(onFailure()));
        public static Validation<T> ToValidation<T>(this Option<T> option, Func<IEnumerable<Error>> onFailure)
            => option.Match(value => Validation<T>.Valid(value), () => Validation<T>.Invalid(onFailure()));
    }
}
