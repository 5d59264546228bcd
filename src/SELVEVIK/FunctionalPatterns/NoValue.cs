namespace SELVEVIK.FunctionalPatterns
{
    /// <summary>
    /// What Option.None returns: it holds nothing and converts implicitly to an empty Option of any
    /// type.
    /// </summary>
    public readonly struct NoValue
    {
    }
}
