using System;

/// <summary>
/// String checks the project calls as extension methods on possibly-null strings.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// True for a null or empty string, as string.IsNullOrEmpty.
    /// </summary>
    public static bool IsNullOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// True when the url names no host: null, blank, or a scheme alone such as the "http://" that a
    /// blank custom server input becomes.
    /// </summary>
    public static bool IsEmptyUrl(this string url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return true;
        }

        int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
        return string.IsNullOrWhiteSpace(schemeEnd < 0 ? url : url.Substring(schemeEnd + 3));
    }
}
