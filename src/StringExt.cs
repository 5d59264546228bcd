/// <summary>
/// Shortens strings longer than maxLength to maxLength - 3 characters plus "...", giving exactly
/// maxLength characters: "abcdefghij" with 8 becomes "abcde...". Null, empty and short strings are
/// returned unchanged.
/// </summary>
public static class StringExt
{
    public static string Truncate(this string value, int maxLength)
    {
        if (string.IsNullOrEmpty(value)) return value;
        if (value.Length > maxLength)
        {
            return value.Substring(0, maxLength - 3) + "...";
        }
        return value;
    }
}
