namespace SELVEVIK.FunctionalPatterns
{
    using System.Linq;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A default Validation is invalid with null errors, so the invalid branch of Match can receive
    /// null.
    /// </summary>
    public readonly struct Validation<T>
    {
        private readonly T value;
        /// <summary>
        /// Kept as a lazy IEnumerable: a deferred sequence passed in is enumerated each time the
        /// errors are read.
        /// </summary>
        private readonly IEnumerable<Error> errors;
        private readonly bool isValid;

        private Validation(T v, IEnumerable<Error> e, bool isValid)
        {
            this.value = v;
            this.errors = e;
            this.isValid = isValid;
        }

        public static Validation<T> Valid(T value)
        {
            // Same null rule as Try; for value types this check never fires.
            if (value == null)
                throw new NullReferenceException("Value of Validation cannot be null.");

            return new Validation<T>(value, null, true);
        }

        public static Validation<T> Invalid(IEnumerable<Error> errors)
        {
            if (errors == null)
                throw new NullReferenceException("Errors of Validation cannot be null.");

            return new Validation<T>(default, errors, false);
        }

        public static Validation<T> Invalid(Error error)
        {
            if (error == null)
                throw new NullReferenceException("Errors of Validation cannot be null.");

            // Wraps a single error as a one-element sequence, so Match always hands callers a
            // sequence of errors.
            return new Validation<T>(default, Enumerable.Empty<Error>().Append(error), false);
        }

        public static implicit operator Validation<T>(T value) => Valid(value);
        /// <summary>
        /// Unlike Invalid(Error), this path does not null-check the error, so a null element can
        /// end up in the sequence.
        /// </summary>
        public static implicit operator Validation<T>(Error error) => Invalid(Enumerable.Empty<Error>().Append(error));
        public static implicit operator Validation<T>(Invalid invalid) => Invalid(invalid.errors);

        /// <summary>
        ///     Extracts from a Validation by providing a pair of functions. <br/>
        ///     The first function is evaluated if the Validation is Valid. <br/>
        ///     The second function is evaluated if the Validation is Invalid. <br/>
        ///     The following code asserts to "Valid: 42".<br/>
        ///     var valid = Validation{int}.Valid(42);<br/>
        ///     string result = valid.Match(<br/>
        ///         x => $"Valid: {x}",<br/>
        ///         errors => $"Invalid: {String.Join(", ", errors)}");            
        /// </summary>
        /// <typeparam name="R">The return type of the result.</typeparam>
        /// <param name="valid">The function which is invoked by the valid branch.</param>
        /// <param name="invalid">The function which is invoked by the invalid branch.</param>
        public R Match<R>(Func<T, R> valid, Func<IEnumerable<Error>, R> invalid)
        {
            if (isValid)
                return valid(value);
            else
                return invalid(errors);
        }

        /// <summary>
        /// Action form of Match; exactly one of the two actions runs.
        /// </summary>
        public void Match(Action<T> valid, Action<IEnumerable<Error>> invalid)
            => this.Match(valid.ToFunc(), invalid.ToFunc());
    }
}
