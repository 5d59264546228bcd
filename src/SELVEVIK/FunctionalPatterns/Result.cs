/*
 * Two-case value holding either a success or a failure, with implicit conversions so a method
 * returning Result<TSuccess, TFailure> can simply return either value. Result.Success and
 * Result.Failure wrap a value in a marker struct that says which case is meant without naming both
 * type parameters, and the conversion operators unwrap it.
 */
namespace SELVEVIK.FunctionalPatterns
{
    using System;

    public static class Result
    {
        /// <summary>
        /// In a method returning Result&lt;int, string&gt;, `return Result.Success(5);` infers only
        /// int here, and the operator supplies the string side.
        /// </summary>
        public static SuccessShort<T> Success<T>(T value) => new SuccessShort<T>(value);
        public static FailureShort<T> Failure<T>(T value) => new FailureShort<T>(value);

        public struct SuccessShort<T>
        {
            internal readonly T value;
            public SuccessShort(T value)
            {
                this.value = value;
            }
        }

        public struct FailureShort<T>
        {
            internal readonly T value;
            public FailureShort(T value)
            {
                this.value = value;
            }
        }
        
    }

    /// <summary>
    /// Which field counts is decided by isSuccess alone, so default(Result) reads as a failure
    /// holding default(TFailure).
    /// </summary>
    public readonly struct Result<TSuccess, TFailure>
    {
        private readonly TSuccess success;
        private readonly TFailure failure;
        private readonly bool isSuccess;

        public Result(TSuccess success)
        {
            this.success = success;
            this.failure = default;
            this.isSuccess = true;
        }

        public Result(TFailure failure)
        {
            this.success = default;
            this.failure = failure;
            this.isSuccess = false;
        }

        public static Result<TSuccess, TFailure> Success(TSuccess success)
            => new Result<TSuccess, TFailure>(success);

        public static Result<TSuccess, TFailure> Failure(TFailure failure)
            => new Result<TSuccess, TFailure>(failure);

        public static implicit operator Result<TSuccess, TFailure>(TSuccess success)
            => Success(success);
        public static implicit operator Result<TSuccess, TFailure>(Result.SuccessShort<TSuccess> successShort)
            => Success(successShort.value);
        public static implicit operator Result<TSuccess, TFailure>(TFailure failure)
            => Failure(failure);
        public static implicit operator Result<TSuccess, TFailure>(Result.FailureShort<TFailure> failureShort)
            => Failure(failureShort.value);

        public void Match(Action<TSuccess> success, Action<TFailure> failure)
        {
            if (isSuccess)
            {
                success(this.success);
            }
            else
            {
                failure(this.failure);
            }
        }

        /// <summary>
        /// Maps only the success value; a failure passes through unchanged under the new success
        /// type W, and both returns rely on the implicit conversions.
        /// </summary>
        public Result<W, TFailure> Select<W>(Func<TSuccess, W> func)
        {
            if (!isSuccess)
            {
                return failure;
            }
            else
            {
                return func(success);
            }
        }

    }

    /// <summary>
    /// Fixes the failure type once so the success type is inferred:
    /// ResultExt&lt;string&gt;.Success(42) is a Result&lt;int, string&gt;.
    /// </summary>
    public static class ResultExt<TFailure>
    {
        public static Result<TSuccess, TFailure> Success<TSuccess>(TSuccess value) => Result<TSuccess, TFailure>.Success(value);
    }
}
