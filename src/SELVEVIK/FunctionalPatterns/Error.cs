namespace SELVEVIK.FunctionalPatterns
{
    /// <summary>
    /// One reason why a Validation failed, with the text shown to the user.
    /// </summary>
    public class Error
    {
        public string Message { get; set; }

        public override string ToString() => Message;
    }
}
