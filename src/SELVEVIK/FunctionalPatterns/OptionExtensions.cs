namespace SELVEVIK.FunctionalPatterns
{
    public static class OptionExtensions
    {
        /// <summary>
        /// The value as an option, as Option.Some: none when the value is null.
        /// </summary>
        public static Option<T> Some<T>(this T value) => Option.Some(value);
    }
}
