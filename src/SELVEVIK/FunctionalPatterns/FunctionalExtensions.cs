namespace SELVEVIK.FunctionalPatterns
{
    using System;

    public static class FunctionalExtensions
    {
        /// <summary>
        /// Turns an action into a function that returns the empty ValueTuple, so the Func-based
        /// Match and Select can run actions.
        /// </summary>
        public static Func<ValueTuple> ToFunc(this Action action)
            => () =>
                {
                    action();
                    return default;
                };

        public static Func<T, ValueTuple> ToFunc<T>(this Action<T> action)
            => t =>
                {
                    action(t);
                    return default;
                };

        public static Func<T1, T2, ValueTuple> ToFunc<T1, T2>(this Action<T1, T2> action)
            => (t1, t2) =>
                {
                    action(t1, t2);
                    return default;
                };

        /// <summary>
        /// Takes the arguments one at a time: Curry(f)(a)(b) is f(a, b).
        /// </summary>
        public static Func<T1, Func<T2, R>> Curry<T1, T2, R>(this Func<T1, T2, R> f)
            => t1 => t2 => f(t1, t2);

        public static Func<T1, Func<T2, Func<T3, R>>> Curry<T1, T2, T3, R>(this Func<T1, T2, T3, R> f)
            => t1 => t2 => t3 => f(t1, t2, t3);

        public static Func<T1, Func<T2, Func<T3, Func<T4, R>>>> Curry<T1, T2, T3, T4, R>(this Func<T1, T2, T3, T4, R> f)
            => t1 => t2 => t3 => t4 => f(t1, t2, t3, t4);

        public static Func<T1, Func<T2, Func<T3, Func<T4, Func<T5, R>>>>> Curry<T1, T2, T3, T4, T5, R>(this Func<T1, T2, T3, T4, T5, R> f)
            => t1 => t2 => t3 => t4 => t5 => f(t1, t2, t3, t4, t5);
    }
}
