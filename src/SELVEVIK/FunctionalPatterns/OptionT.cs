namespace SELVEVIK.FunctionalPatterns
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A value that may be missing. A null counts as missing: Some(null), and a null converted
    /// implicitly, both give None, so a lookup or a Select that yields null ends the chain.
    /// </summary>
    public readonly struct Option<T> : IEquatable<Option<T>>
    {
        private readonly T value;
        private readonly bool isSome;

        private Option(T value)
        {
            this.value = value;
            this.isSome = value != null;
        }

        public static Option<T> None => default;
        public static Option<T> Some(T value) => new Option<T>(value);

        public static implicit operator Option<T>(NoValue noValue) => None;
        public static implicit operator Option<T>(T value) => Some(value);

        /// <summary>
        /// Exactly one of the two functions runs: haveValue with the value, or noValue.
        /// </summary>
        public R Match<R>(Func<T, R> haveValue, Func<R> noValue)
            => isSome ? haveValue(value) : noValue();

        /// <summary>
        /// The value, or what noValue gives when there is none; noValue is not called when a value
        /// is present.
        /// </summary>
        public T Reduce(Func<T> noValue)
            => isSome ? value : noValue();

        /// <summary>
        /// Runs noValue only when there is no value.
        /// </summary>
        public void Reduce(Action noValue)
        {
            if (!isSome)
            {
                noValue();
            }
        }

        /// <summary>
        /// One element when a value is present, none otherwise.
        /// </summary>
        public IEnumerable<T> AsEnumerable()
        {
            if (isSome)
            {
                yield return value;
            }
        }

        public bool Equals(Option<T> other)
            => isSome == other.isSome && (!isSome || EqualityComparer<T>.Default.Equals(value, other.value));

        public override bool Equals(object obj) => obj is Option<T> other && Equals(other);

        public override int GetHashCode() => isSome ? EqualityComparer<T>.Default.GetHashCode(value) : 0;

        public static bool operator ==(Option<T> left, Option<T> right) => left.Equals(right);
        public static bool operator !=(Option<T> left, Option<T> right) => !left.Equals(right);
    }
}
