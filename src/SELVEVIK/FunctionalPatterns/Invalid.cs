namespace SELVEVIK.FunctionalPatterns
{
    using System.Collections.Generic;

    /// <summary>
    /// Untyped invalid result: it converts to a Validation of any type, carrying its errors.
    /// </summary>
    public readonly struct Invalid
    {
        public readonly IEnumerable<Error> errors;
        public Invalid(IEnumerable<Error> errors)
        {
            this.errors = errors;
        }
    }
}
