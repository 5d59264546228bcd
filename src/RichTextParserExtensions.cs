/*
 * Normalizes tags before list processing. FixSizeTags turns font-size span wrappers into
 * <size=Npx> tags. RemoveUnknownTags deletes every <...> tag that is neither in KnownTags nor of
 * the <size=Npx> form. KnownTags is static, and each ReplacedText key passed in is added to it for
 * the rest of the run.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class RichTextParserExtensions
{
    /// <summary>
    /// Example: &lt;span style="font-size: 14px"&gt;hi&lt;/span&gt; becomes
    /// &lt;size=14px&gt;hi&lt;/size&gt;. The lazy .*? stops at the first &lt;/span&gt; that
    /// follows.
    /// </summary>
    private static readonly Regex SizeRegex = new Regex(@"<span\s+style=['""]font-size:\s*(\d+)px;?['""]>(.*?)</span>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
    private static readonly HashSet<string> KnownTags = new HashSet<string>()
    {
        "<ul>",
        "</ul>",
        "<ol>",
        "</ol>",
        "<li>",
        "</li>",
        "<strong>",
        "</strong>",
        "<u>",
        "</u>",
        "<size>",
        "</size>"
    };
    private const string TagsPattern = @"<[^>]+>";
    private const string SizePattern = @"<size=\d+px>";
    
    public static string FixSizeTags(this string input)
    {
        return SizeRegex.Replace(input, "<size=$1px>$2</size>");
    }
    
    public static string RemoveUnknownTags(this string text, List<ReplacedText> ReplacedText)
    {
        foreach (var replacement in ReplacedText)
        {
            KnownTags.Add(replacement.Key);
        }
        return Regex.Replace(text, TagsPattern, HandleTag);
    }

    private static string HandleTag(Match match)
    {
        var tag = match.Value;

        // SizePattern is not anchored, so any tag containing <size=Npx> is kept.
        if (KnownTags.Contains(tag) || Regex.IsMatch(tag, SizePattern))
        {
            return tag; // מחזיר את התגיות המוכרות כפי שהן
        }

        return ""; // מסיר את כל התגיות האחרות
    }
}
